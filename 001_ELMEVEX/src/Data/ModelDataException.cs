using System;
using ELMEVEX.Collections;

namespace ELMEVEX.Data
{
	/// <summary>
	/// Exception thrown when something goes wrong in data model code.
	/// </summary>
	public class ModelDataException : Exception
	{
		/// <summary>
		/// A data source object which raised the exception. It can be null.
		/// </summary>
		public object DataSource
		{
			get;
		}

		/// <summary>
		/// An array of names which identify exact data member/s responsible for the exception. It can be empty but never null.
		/// </summary>
		public string[] DataMembers
		{
			get;
		}

		public ModelDataException(string message, object dataSource, string[] dataMembers) : this(message, dataSource, dataMembers, null)
		{
		}

		public ModelDataException(string message, object dataSource, string[] dataMembers, Exception innerException) : base(message, innerException)
		{
			this.DataSource = dataSource;
			// A null dataMembers is replaced with a shared empty array, so DataMembers is never
			// null.
			this.DataMembers = dataMembers ?? Boxes.EmptyStringArray;
		}
	}
}
