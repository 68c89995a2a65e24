using System;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.Collections.Specialized
{
	public class NamedList<T> : ListCollection<NamedValue<T>>
	{
		#region Public methods
		
		/// <summary>
		/// Matches by the wrapped value, not the name, and returns the first match; a null value in
		/// the list throws on Equals.
		/// </summary>
		public int IndexOf(T item)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Value.Equals(item)) 
					return i;
			return -1;
		}

		public bool Contains(T item)
		{
			return IndexOf(item) != -1;
		}

		public void Add(T item, string name)
		{
			// base. is needed: NamedValue<T> converts to T implicitly, so a plain Add would pick
			// Add(T) here and the two overloads would call each other forever.
			base.Add(new NamedValue<T>(item, name));
		}

		public void Add(T item)
		{
			// Uses the item's ToString as its display name, so a null item throws here.
			Add(item, item.ToString());
		}

		public T Insert(int index, T item)
		{
			// Inserts through the base list (a plain Insert would call this method again) and
			// returns the item through NamedValue's conversion; the name is again taken from ToString.
			var namedValue = new NamedValue<T>(item, item.ToString());
			base.Insert(index, namedValue);
			return namedValue;
		}

		public bool Remove(T item)
		{
			int index = IndexOf(item);
			if (index >= 0)
			{
				RemoveAt(index);
				return true;
			}
			return false;
		}

		#endregion

        #region Constructors

        public NamedList()
		{
		}

        #endregion
	}
}
