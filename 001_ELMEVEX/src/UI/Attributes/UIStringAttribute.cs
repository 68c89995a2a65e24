/*
 * Attribute describing how a string property is edited: string type, code syntax, alignment,
 * maximum length and line-count bounds. The line-count setters keep the minimum no greater than
 * the maximum by moving the other bound instead of rejecting the value.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class UIStringAttribute : UIDataTypeAttribute
	{
		// Fields
		internal const int DefaultMinimumLineCount = 3;
		internal const int DefaultMaximumLineCount = 10;
		private int _maximumLength = 32767;
		private int _minimumLineCount = DefaultMinimumLineCount;
		private int _maximumLineCount = DefaultMaximumLineCount;

		// Constructors
		public UIStringAttribute()
		{
		}

		public UIStringAttribute(UIStringType stringType)
		{
			StringType = stringType;
		}

		/// <summary>
		/// The order of assignment matters. Starting from the defaults 3 and 10, a minimum of 12
		/// first raises the maximum to 12, then a maximum of 5 lowers the minimum to 5, giving 5
		/// and 5.
		/// </summary>
		public UIStringAttribute(UIStringType stringType, int minimumLineCount, int maximumLineCount)
		{
			StringType = stringType;
			MinimumLineCount = minimumLineCount;
			MaximumLineCount = maximumLineCount;
		}

		// Properties
		public UIStringType StringType { get; private set; }
		public string CodeSyntax { get; set; }

		public int MaximumLength
		{
			get
			{
				return this._maximumLength;
			}
			set
			{
				Guard.ArgumentPositive(value, "value");
				this._maximumLength = value;
			}
		}

		public int MinimumLineCount
		{
			get
			{
				return this._minimumLineCount;
			}
			set
			{
				Guard.ArgumentPositive(value, "value");
				this._minimumLineCount = value;
				// A minimum above the current maximum pulls the maximum up to match.
				if (this._minimumLineCount > this._maximumLineCount)
					this._maximumLineCount = this._minimumLineCount;
			}
		}

		public int MaximumLineCount
		{
			get
			{
				return this._maximumLineCount;
			}
			set
			{
				Guard.ArgumentPositive(value, "value");
				this._maximumLineCount = value;
				// A maximum below the current minimum pulls the minimum down to match.
				if (this._minimumLineCount > this._maximumLineCount)
					this._minimumLineCount = this._maximumLineCount;
			}
		}

		public UIStringAlignment HorizontalAlignment { get; set; }
	}
}
