/*
 * Abstract base for collection validators that can report which items failed through a list of
 * InvalidEntry records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELMEVEX.Data;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public abstract class CollectionValidationAttribute : ValidationAttribute
	{
		public DataStateType InvalidState { get; set; }

		public abstract bool IsValid(object value, List<InvalidEntry> entries);
		public override bool IsValid(object value)
		{
			// Passes no entry list, so implementations must accept null entries and then only
			// return the verdict.
			return IsValid(value, null);
		}

		/// <summary>
		/// Holds a failed item, its position in the collection and the member names involved.
		/// </summary>
		public class InvalidEntry
		{
			public int Index { get; private set; }
			public object Item { get; private set; }
			public IEnumerable<string> MemberNames { get; private set; }

			public InvalidEntry(int index, object item, IEnumerable<string> memberNames)
			{
				this.Index = index;
				this.Item = item;
				this.MemberNames = memberNames;
			}
		}
	}
}
