/*
 * Presents lists in other forms for code and data binding. TransformProxyList shows a non-generic
 * source list as a list of proxies: the source list holds the items and the count, and a parallel
 * cache holds a proxy per index. The cache is padded with nulls and filled on read, and a proxy is
 * rebuilt whenever its source no longer matches the item at that position. Every write goes to the
 * source list first, then to the cache. ListCollectionView copies a sequence into a fixed array
 * and throws on every mutating interface call, and PropertyWatchList relays PropertyChanged from
 * its items, subscribing on insert and unsubscribing on removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ELMEVEX.Utils;


namespace ELMEVEX.Collections.ObjectModel
{
	/// <summary>
	/// Представляет коллекцию, которая преобразуется в прокси-коллекцию.
	/// </summary>
	/// <typeparam name="TSource">Исходный тип.</typeparam>
	/// <typeparam name="TProxy">Тип прокси.</typeparam>
	public partial class TransformProxyList<TSource, TProxy> : IList<TProxy>, IList, ITypedList
		where TSource : class
		where TProxy : class
	{
		/// <summary>
		/// Holds the items: Count, SyncRoot and the read-only and fixed-size flags all come from
		/// here, and it can be edited directly through Source.
		/// </summary>
		protected readonly IList m_sourceCollection;
		/// <summary>
		/// Proxies by index, parallel to the source; it may be shorter than the source, and a null
		/// slot means no proxy has been built there yet.
		/// </summary>
		protected readonly List<TProxy> m_proxyCollection;
		protected readonly Func<TSource, TProxy> m_createProxyFromSourceDelegate;
		protected readonly Func<TProxy, TSource> m_createSourceFromProxyDelegate;
		/// <summary>
		/// Maps a proxy to its source; a null result means the proxy has none yet, and the result
		/// is compared with the source list to find stale cache slots.
		/// </summary>
		protected readonly Func<TProxy, TSource> m_getSourceFromProxyDelegate;


		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		/// <param name="sourceCollection">Исходная коллекция.</param>
		/// <param name="createProxyFromSourceDelegate">Создание прокси из исходника.</param>
		/// <param name="createSourceFromProxyDelegate">Создание исходника из прокси.</param>
		/// <param name="getSourceFromProxyDelegate">Получение исходника из прокси.</param>
		public TransformProxyList(IList sourceCollection,
			Func<TSource, TProxy> createProxyFromSourceDelegate,
			Func<TProxy, TSource> createSourceFromProxyDelegate,
			Func<TProxy, TSource> getSourceFromProxyDelegate)
		{
			Guard.ArgumentNotNull(sourceCollection, "sourceCollection");
			Guard.ArgumentNotNull(createProxyFromSourceDelegate, "createProxyFromSourceDelegate");
			Guard.ArgumentNotNull(createSourceFromProxyDelegate, "createSourceFromProxyDelegate");
			Guard.ArgumentNotNull(getSourceFromProxyDelegate, "getSourceFromProxyDelegate");

			m_sourceCollection = sourceCollection;
			// Only capacity is reserved; proxies are created on first read.
			m_proxyCollection = new List<TProxy>(sourceCollection.Count);
			m_createProxyFromSourceDelegate = createProxyFromSourceDelegate;
			m_createSourceFromProxyDelegate = createSourceFromProxyDelegate;
			m_getSourceFromProxyDelegate = getSourceFromProxyDelegate;
		}


		#region IList<T> Members

		/// <summary>
		/// Scans through the indexer, so each proxy up to the match, or all of them on a miss, is
		/// built and cached.
		/// </summary>
		public int IndexOf(TProxy item)
		{
			Guard.ArgumentNotNull(item, "item");
			for (int i = 0; i < Count; i++)
			{
				TProxy proxy = this[i];
				if (proxy != null && proxy.Equals(item))
				{
					return i;
				}
			}
			return -1;
		}

		public bool Contains(TProxy item)
		{
			return IndexOf(item) >= 0;
		}

		public void Add(TProxy item)
		{
			Insert(Count, item);
		}

		public void Insert(int index, TProxy item)
		{
			Guard.ArgumentNotNull(item, "item");
			// A proxy that already wraps a source is stored with it; only otherwise is a new
			// source created.
			TSource source = GetSource(item);
			if (source == null)
			{
				source = CreateSource(item);
			}


			if (index == Count)
			{
				m_sourceCollection.Add(source);
			}
			else
			{
				m_sourceCollection.Insert(index, source);
			}


			// Null padding makes the insert position valid and keeps slots aligned: with 5 source
			// items and a cache of 2, Insert(4, p) pads the cache to 4 and puts p in slot 4.
			while (m_proxyCollection.Count < index)
			{
				m_proxyCollection.Add(null);
			}
			m_proxyCollection.Insert(index, item);
		}

		public bool Remove(TProxy item)
		{
			int i = IndexOf(item);
			if (i == -1)
			{
				return false;
			}
			RemoveAt(i);
			return true;
		}

		public void RemoveAt(int index)
		{
			m_sourceCollection.RemoveAt(index);
			// A cache that stops before index holds no proxy at or after it, so nothing has to
			// shift.
			if (m_proxyCollection.Count > index)
			{
				m_proxyCollection.RemoveAt(index);
			}
		}

		public void Clear()
		{
			m_sourceCollection.Clear();
			m_proxyCollection.Clear();
		}

		public void CopyTo(TProxy[] array, int arrayIndex)
		{
			// Reads through the indexer, so proxies are built for the whole list; only the array's
			// own bounds checks apply.
			for (int i = 0; i < Count; i++)
			{
				array[arrayIndex + i] = this[i];
			}
		}

		public void CopyTo(Array array, int arrayIndex)
		{
			for (int i = 0; i < Count; i++)
			{
				array.SetValue(this[i], arrayIndex + i);
			}
		}
		#endregion


		#region Methods
		private TProxy CreateProxy(TSource source)
		{
			TProxy proxy = m_createProxyFromSourceDelegate(source);
			// A null proxy fails at once instead of being cached, because a null slot already
			// means the proxy is not built.
			if (proxy == null)
			{
				throw new Exception("Faild to create proxy from source.");
			}
			return proxy;
		}

		private TSource CreateSource(TProxy proxy)
		{
			TSource source = m_createSourceFromProxyDelegate(proxy);
			if (source == null)
			{
				throw new Exception("Faild to create source from proxy.");
			}
			return source;
		}

		private TSource GetSource(TProxy proxy)
		{
			return m_getSourceFromProxyDelegate(proxy);
		}

		/// <summary>
		/// Lazy iterator over the source list that applies the indexer's cache check to each item
		/// in turn, so the cache grows only as far as enumeration gets.
		/// </summary>
		private IEnumerable<TProxy> GetEnumerable()
		{
			int index = 0;
			foreach (TSource source in m_sourceCollection)
			{
				// Добавляем элементы, пока не равно.
				while (m_proxyCollection.Count <= index)
				{
					m_proxyCollection.Add(null);
				}


				// Получаем помощника из индекса.
				TProxy proxy = m_proxyCollection[index];


				// Если помощник отсутствует или исходник в помощнике не равен исходнику из списка.
				if (proxy == null || !object.Equals(GetSource(proxy), source))
				{
					// A missing proxy, or one whose source is no longer object.Equals to the item
					// here, for example after an edit through Source, is replaced and cached.
					m_proxyCollection[index] = proxy = CreateProxy(source);
				}


				yield return proxy;
				index++;
			}
		}

		public IEnumerator<TProxy> GetEnumerator()
		{
			return GetEnumerable().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion


		#region IList Members

		public int Count => m_sourceCollection.Count;

		object ICollection.SyncRoot => m_sourceCollection.SyncRoot;

		bool ICollection.IsSynchronized => m_sourceCollection.IsSynchronized;

		bool IList.IsFixedSize => m_sourceCollection.IsFixedSize;

		public bool IsReadOnly => m_sourceCollection.IsReadOnly;

		public IList Source => m_sourceCollection;


		public TProxy this[int index]
		{
			// A non-null source item that is not a TSource makes the cast below throw
			// InvalidCastException.
			get
			{
				// Получаем источник из списка.
				TSource source = (TSource)m_sourceCollection[index];


				// Добавляем элементы, пока не равно.
				while (m_proxyCollection.Count <= index)
				{
					m_proxyCollection.Add(null);
				}


				// Получаем помощника из списка.
				TProxy proxy = m_proxyCollection[index];


				// Если помощник отсутствует или исходник из помощника не равен исходнику из списка.
				if (proxy == null || !object.Equals(GetSource(proxy), source))
				{
					m_proxyCollection[index] = proxy = this.CreateProxy(source);
				}
				return proxy;
			}
			set
			{
				Guard.ArgumentNotNull(value, "value");
				// The source list is written first; if that throws, the cache is left as it was.
				m_sourceCollection[index] = GetSource(value) ?? CreateSource(value);


				// Добавляем элементы, пока не равно.
				while (m_proxyCollection.Count <= index)
				{
					m_proxyCollection.Add(null);
				}

				// The given proxy replaces any cached one, so reads return it while its source
				// still matches the item in the source list.
				m_proxyCollection[index] = value;
			}
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set
			{
				Guard.ArgumentIsType<TProxy>(value, "value");
				this[index] = (TProxy)value;
			}
		}

		int IList.IndexOf(object value)
		{
			// Null and values of other types count as not found instead of throwing.
			if (!(value is TProxy)) return -1;
			return IndexOf((TProxy)value);
		}

		bool IList.Contains(object value)
		{
			return (value is TProxy && Contains((TProxy)value));
		}

		int IList.Add(object value)
		{
			Guard.ArgumentIsType<TProxy>(value, "value");
			Add((TProxy)value);
			// Add always appends, so the new item is at the last index.
			return Count - 1;
		}

		void IList.Insert(int index, object value)
		{
			Guard.ArgumentIsType<TProxy>(value, "value");
			Insert(index, (TProxy)value);
		}

		void IList.Remove(object value)
		{
			TProxy proxy = value as TProxy;
			if (proxy != null)
			{
				this.Remove(proxy);
			}
		}
		#endregion
	}


	/// <summary>
	/// Представляет коллекцию, которая преобаразуется в прокси-коллекцию для связки данных.
	/// </summary>
	/// <typeparam name="TSource">Исходный тип.</typeparam>
	/// <typeparam name="TProxy">Тип прокси.</typeparam>
	public partial class TransformProxyList<TSource, TProxy> : ITypedList
		where TSource : class
		where TProxy : class
	{
		protected virtual string GetListName(PropertyDescriptor[] listAccessors)
		{
			return null;
		}

		protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Both members are virtual and the explicit ITypedList members forward to them, so
			// overrides change what data binding sees; by default the list has no name and item
			// properties come from CollectionHelper for this list.
			return CollectionHelper.GetItemProperties(this, false);
		}

		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return this.GetItemProperties(listAccessors);
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetListName(listAccessors);
		}
	}


	/// <summary>
	/// Представляет представление для списка.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ListCollectionView<T> : IList<T>
	{
		/// <summary>
		/// Fixed copy made at construction; later changes to the source sequence do not show here.
		/// </summary>
		private readonly T[] m_items;


		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		public ListCollectionView()
		{
			m_items = new T[0];
		}

		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		/// <param name="collection">Коллекция.</param>
		public ListCollectionView(IEnumerable<T> collection)
		{
			Guard.ArgumentNotNull(collection, "collection");


			// Pre-sized only when the sequence is a non-generic ICollection; otherwise it grows
			// from zero.
			List<T> list = new List<T>(
				collection is ICollection ? ((ICollection)collection).Count : 0
				);

			// Items of non-class types are copied as they are; for class types each item is
			// checked, and the first null stops construction with ArgumentNullException.
			if (!typeof(T).IsClass)
			{
				list.AddRange(collection);
			}
			else
			{
				foreach (T item in collection)
				{
					if (item == null)
					{
						throw new ArgumentNullException("collection", "Contains null item.");
					}
					list.Add(item);
				}
			}


			m_items = list.ToArray();
		}


		public int Count => m_items.Length;

		public T this[int index] => m_items[index];

		T IList<T>.this[int index]
		{
			get { return this[index]; }
			set { throw new ReadOnlyException(); }
		}

		bool ICollection<T>.IsReadOnly => true;

		/// <summary>
		/// Contains uses LINQ's default equality comparer and IndexOf uses object.Equals; both scan
		/// linearly.
		/// </summary>
		public bool Contains(T item)
		{
			return m_items.Contains(item);
		}

		public int IndexOf(T item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (object.Equals(m_items[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			m_items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_items.AsEnumerable().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		/// <summary>
		/// Every mutating member is an explicit interface implementation that throws
		/// ReadOnlyException, so it can be called only through IList&lt;T&gt; or
		/// ICollection&lt;T&gt;.
		/// </summary>
		void ICollection<T>.Add(T item)
		{
			throw new ReadOnlyException();
		}

		void IList<T>.Insert(int index, T item)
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

		void ICollection<T>.Clear()
		{
			throw new ReadOnlyException();
		}
	}


	/// <summary>
	/// Представляет коллекцию отслеживающую изменения в свойствах своих элементов.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class PropertyWatchList<T> : SortableBindingList<T>
		where T : INotifyPropertyChanged
	{
		/// <summary>
		/// Raised with the changed item as sender and its original arguments, for any item in the
		/// list.
		/// </summary>
		public event PropertyChangedEventHandler ItemPropertyChanged;


		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		public PropertyWatchList()
			: this(Enumerable.Empty<T>())
		{ }

		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		/// <param name="enumeration">Перечислимое.</param>
		public PropertyWatchList(IEnumerable<T> enumeration)
			: base(new List<T>(enumeration))
		{
			// Handlers follow items added after construction; items passed to the constructor are
			// subscribed here.
			foreach (T item in this)
			{
				item.PropertyChanged += Item_PropertyChanged;
			}
			// SortableBindingList raises ItemInserted and ItemRemoved on every insert, replace,
			// remove and clear, so each occurrence of an item in the list holds one subscription,
			// dropped when that occurrence is removed.
			ItemInserted += OwnershipWatchList_ItemInserted;
			ItemRemoved += OwnershipWatchList_ItemRemoved;
		}


		private void OwnershipWatchList_ItemInserted(object sender, EventArgs<T> e)
		{
			e.Value.PropertyChanged += Item_PropertyChanged;
		}

		private void OwnershipWatchList_ItemRemoved(object sender, EventArgs<T> e)
		{
			e.Value.PropertyChanged -= Item_PropertyChanged;
		}

		private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ItemPropertyChanged != null)
			{
				ItemPropertyChanged(sender, e);
			}
		}
	}
}
