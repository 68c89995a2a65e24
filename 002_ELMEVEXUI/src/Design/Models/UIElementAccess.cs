/*
 * Pairs a required property name with a value and gives the pair value equality. Two instances are
 * equal when they have the same runtime type, an ordinal-equal name and object-equal values.
 */
using System;

using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIElementAccess
	{
		public string PropertyName { get; }

		public object Value { get; }

		protected UIElementAccess()
		{ }

		public UIElementAccess(string propertyName) : this(propertyName, null)
		{ }

		public UIElementAccess(string propertyName, object value)
		{
			Guard.ArgumentIsNotNullOrEmpty(propertyName, nameof(propertyName));

			PropertyName = propertyName;
			// A null value is replaced with Boxes.True, so new UIElementAccess("X") equals new
			// UIElementAccess("X", null).
			Value        = value ?? Boxes.True;
		}

		private bool Equals(UIElementAccess other) => string.Equals(PropertyName, other.PropertyName) && object.Equals(Value, other.Value);
		/// <summary>
		/// The runtime types must match, so a UIElementWriteAccess never equals a plain
		/// UIElementAccess that has the same name and value.
		/// </summary>
		public override bool Equals(object obj) => obj != null && (ReferenceEquals(this, obj) || (obj.GetType() == GetType() && Equals((UIElementAccess)obj)));
		public override int GetHashCode() => (PropertyName?.GetHashCode() ?? 0) * 397 ^ (Value?.GetHashCode() ?? 0);
		public static bool operator ==(UIElementAccess left, UIElementAccess right) => Equals(left, right);
		public static bool operator !=(UIElementAccess left, UIElementAccess right) => !Equals(left, right);
	} //end of class UIElementAccess
}
