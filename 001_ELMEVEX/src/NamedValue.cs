/*
 * Pairs a value with a display name, compares and hashes by both, shows the name as its text, and
 * converts implicitly back to the bare value.
 */
#region Using directives

using System;

#endregion

namespace ELMEVEX
{
	public class NamedValue<T>
	{
		public T Value { get; }

		public string Name { get; }

		public NamedValue(T value, string name)
		{
			Value = value;
			Name = name;
		}

		public override int GetHashCode()
		{
			int hashCode = 0;
			if (Value != null)
				hashCode ^= Value.GetHashCode();
			if (Name != null)
				hashCode ^= Name.GetHashCode();

			return hashCode;
		}

		public override bool Equals(object obj)
		{
			var other = obj as NamedValue<T>;
			if (other == null)
				return false;

			return Object.Equals(other.Value, Value) && Object.Equals(other.Name, Name);
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// A null wrapper converts to default(T) instead of throwing.
		/// </summary>
		public static implicit operator T(NamedValue<T> nv)
		{
			return nv != null ? nv.Value : default(T);
		}
	}
}
