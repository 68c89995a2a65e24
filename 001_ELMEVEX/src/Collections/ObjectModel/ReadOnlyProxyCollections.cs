/*
 * Read-only wrappers around a list, a sequence and a double-keyed dictionary that keep a reference
 * to the wrapped object and forward each read to it, so its later changes show through. Each
 * member that would modify data throws ReadOnlyException, and IList or ICollection members the
 * wrapped object cannot answer fall back to fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ELMEVEX.Utils;

namespace ELMEVEX.Collections.ObjectModel
{
	/// <summary>
	/// Представляет только чтение для заданного списка.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public sealed class ReadOnlyProxyList<T> : IList<T>, IList
	{
		/// <summary>
		/// Held by reference, not copied, so later changes to the wrapped list show through.
		/// </summary>
		private readonly IList<T> m_list;


		public ReadOnlyProxyList(IList<T> list)
		{
			Guard.ArgumentNotNull(list, "list");
			m_list = list;
		}


		public int Count => m_list.Count;

		public T this[int index] => m_list[index];


		public bool Contains(T item)
		{
			return m_list.Contains(item);
		}

		bool IList.Contains(object value)
		{
			// Null and values that are not T give false here and -1 in the non-generic IndexOf.
			return value is T && m_list.Contains((T)value);
		}


		public int IndexOf(T item)
		{
			return m_list.IndexOf(item);
		}

		int IList.IndexOf(object value)
		{
			if (!(value is T)) return -1;
			return m_list.IndexOf((T)value);
		}


		public void CopyTo(T[] array, int arrayIndex)
		{
			m_list.CopyTo(array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			// Copies element by element through SetValue, so the target array only needs an
			// element type each item can be stored as.
			for (int i = 0; i < Count; i++)
			{
				array.SetValue(this[i], index + i);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		bool IList.IsFixedSize
		{
			get
			{
				// A wrapped list that is not a non-generic IList is reported as fixed size;
				// otherwise its own flag is passed on.
				IList list = m_list as IList;
				return list == null || list.IsFixedSize;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				ICollection c = m_list as ICollection;
				return c != null && c.IsSynchronized;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				ICollection c = m_list as ICollection;
				// Without an ICollection to borrow from there is no sync root and null is
				// returned; IsSynchronized likewise reports false.
				return c != null ? c.SyncRoot : null;
			}
		}


		T IList<T>.this[int index]
		{
			get { return this[index]; }
			set { throw new ReadOnlyException(); }
		}

		object IList.this[int index]
		{
			get { return m_list[index]; }
			set { throw new ReadOnlyException(); }
		}

		/// <summary>
		/// Every mutating member, generic or not, throws ReadOnlyException, and both IsReadOnly
		/// flags report true.
		/// </summary>
		int IList.Add(object value)
		{
			throw new ReadOnlyException();
		}

		void ICollection<T>.Add(T item)
		{
			throw new ReadOnlyException();
		}


		void IList<T>.Insert(int index, T item)
		{
			throw new ReadOnlyException();
		}

		void IList.Insert(int index, object value)
		{
			throw new ReadOnlyException();
		}


		void IList<T>.RemoveAt(int index)
		{
			throw new ReadOnlyException();
		}

		bool ICollection<T>.Remove(T item)
		{
			throw new ReadOnlyException();
		}

		void IList.Remove(object value)
		{
			throw new ReadOnlyException();
		}

		void IList.RemoveAt(int index)
		{
			throw new ReadOnlyException();
		}


		void ICollection<T>.Clear()
		{
			throw new ReadOnlyException();
		}

		void IList.Clear()
		{
			throw new ReadOnlyException();
		}

		bool ICollection<T>.IsReadOnly => true;

		bool IList.IsReadOnly => true;
	}


	/// <summary>
	/// Представляет только чтение для заданного перечислимого.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public sealed class ReadOnlyProxyEnumerable<T> : IEnumerable<T>
	{
		/// <summary>
		/// Only enumeration is exposed; each GetEnumerator call is forwarded to the wrapped
		/// sequence.
		/// </summary>
		private readonly IEnumerable<T> m_enumerable;


		public ReadOnlyProxyEnumerable(IEnumerable<T> enumerable)
		{
			Guard.ArgumentNotNull(enumerable, "enumerable");
			m_enumerable = enumerable;
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_enumerable.GetEnumerator();
		}
	}


	/// <summary>
	/// Представляет только чтение для заданного двойного словаря.
	/// </summary>
	/// <typeparam name="TKeyFirst"></typeparam>
	/// <typeparam name="TKeySecond"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	public sealed class ReadOnlyProxyDoubleDictionary<TKeyFirst, TKeySecond, TValue>
		: IDoubleDictionary<TKeyFirst, TKeySecond, TValue>
	{
		/// <summary>
		/// Reads such as the indexer, ContainsKey and TryGetValue go to this dictionary, so its
		/// changes show through.
		/// </summary>
		private readonly IDoubleDictionary<TKeyFirst, TKeySecond, TValue> m_dictionary;


		public ReadOnlyProxyDoubleDictionary(IDoubleDictionary<TKeyFirst, TKeySecond, TValue> dictionary)
		{
			Guard.ArgumentNotNull(dictionary, "dictionary");
			m_dictionary = dictionary;
		}


		public IEnumerable<Tuple<TKeyFirst, TKeySecond>> Keys => m_dictionary.Keys;

		public IEnumerable<TValue> Values => m_dictionary.Values;

		public int Count => m_dictionary.Count;

		public TValue this[TKeyFirst keyFirst, TKeySecond keySecond] => m_dictionary[keyFirst, keySecond];

		bool IDoubleDictionary<TKeyFirst, TKeySecond, TValue>.IsReadOnly => true;

		TValue IDoubleDictionary<TKeyFirst, TKeySecond, TValue>.this[TKeyFirst keyFirst, TKeySecond keySecond]
		{
			get { return this[keyFirst, keySecond]; }
			set { throw new ReadOnlyException(); }
		}


		/// <summary>
		/// Set, both Remove overloads and Clear implement the interface publicly and each throws
		/// ReadOnlyException.
		/// </summary>
		public bool Set(TKeyFirst keyFirst, TKeySecond keySecond, TValue value)
		{
			throw new ReadOnlyException();
		}

		public bool Remove(TKeyFirst keyFirst)
		{
			throw new ReadOnlyException();
		}

		public bool Remove(TKeyFirst keyFirst, TKeySecond keySecond)
		{
			throw new ReadOnlyException();
		}


		public void Clear()
		{
			throw new ReadOnlyException();
		}


		public bool ContainsKey(TKeyFirst keyFirst)
		{
			return m_dictionary.ContainsKey(keyFirst);
		}

		public bool ContainsKey(TKeyFirst keyFirst, TKeySecond keySecond)
		{
			return m_dictionary.ContainsKey(keyFirst, keySecond);
		}


		public bool TryGetValue(TKeyFirst keyFirst, TKeySecond keySecond, out TValue value)
		{
			return m_dictionary.TryGetValue(keyFirst, keySecond, out value);
		}


		public IEnumerator<KeyValuePair<Tuple<TKeyFirst, TKeySecond>, TValue>> GetEnumerator()
		{
			return m_dictionary.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator comes from the dictionary's own non-generic
			// GetEnumerator, not from the generic one above.
			return ((System.Collections.IEnumerable)m_dictionary).GetEnumerator();
		}
	}
}
