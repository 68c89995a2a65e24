/*
 * Extends BindingList with in-place sorting by a property, search by property value, and events
 * around item changes. Inserts raise ItemInserting before and ItemInserted after the change,
 * replacing an item reports the old one as removed and the new one as inserted, and removal and
 * clearing report each removed item after it is gone. Sorting reorders the backing list with a
 * comparer cached per property type and then raises a Reset ListChanged, which RemoveSortCore also
 * raises when it drops the sort state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace ELMEVEX.Collections.ObjectModel
{
	#region SortableBindingList

	/// <summary>
	/// Представляет коллекцию, поддерживающую сортировку.
	/// </summary>
	/// <typeparam name="T">Известный тип.</typeparam>
	[Serializable()]
	public partial class SortableBindingList<T> : BindingList<T>, ITypedList
	{
		/// <summary>
		/// Not serialized, so it is null after deserialization; ApplySortCore recreates it on
		/// demand.
		/// </summary>
		[NonSerialized()]
		private System.Collections.Generic.Dictionary<Type, SortableBindingListPropertyComparer<T>> m_comparers;
		[NonSerialized()]
		private PropertyDescriptor m_propertyDescriptor;
		private ListSortDirection m_sortDirection;


		private bool m_isSorted;


		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		public SortableBindingList()
			: this(Enumerable.Empty<T>())
		{ }

		/// <summary>
		/// Создает новый экземпляр.
		/// </summary>
		/// <param name="enumeration">Перечислимое.</param>
		public SortableBindingList(IEnumerable<T> enumeration)
			: base(new List<T>(enumeration))
		{
			m_comparers = new Dictionary<Type, SortableBindingListPropertyComparer<T>>();
		}


		protected override bool SupportsSortingCore => true;

		protected override bool IsSortedCore => m_isSorted;

		protected override bool SupportsSearchingCore => true;

		protected override PropertyDescriptor SortPropertyCore => m_propertyDescriptor;

		protected override ListSortDirection SortDirectionCore => m_sortDirection;


		protected override void InsertItem(int index, T item)
		{
			// ItemInserting fires before the base insert and ItemInserted after it, so handlers of
			// the first see the list without the item.
			this.OnItemItemInserting(item);
			base.InsertItem(index, item);
			this.OnItemInserted(item);
		}

		protected override void SetItem(int index, T item)
		{
			T oldItem = base[index];
			// Setting an equal item does nothing: no base call, no ListChanged and none of this
			// class's events.
			if (!object.Equals(item, oldItem))
			{
				this.OnItemItemInserting(item);

				base.SetItem(index, item);

				this.OnItemRemoved(oldItem);
				this.OnItemInserted(item);
			}
		}

		protected override void ClearItems()
		{
			if (this.Count > 0)
			{
				if (this.ItemRemoved == null)
				{
					base.ClearItems();
				}
				else
				{
					// The items are copied before clearing so each can be reported as removed once
					// it is gone; without a handler the copy is skipped, and an empty list is left
					// alone with no events.
					T[] items = this.ToArray();

					base.ClearItems();

					foreach (T item in items)
					{
						this.OnItemRemoved(item);
					}
				}
			}
		}

		protected override void RemoveItem(int index)
		{
			if (this.ItemRemoved == null)
			{
				base.RemoveItem(index);
			}
			else
			{
				// Captured before removal because the slot no longer holds it afterwards.
				T item = base[index];

				base.RemoveItem(index);

				this.OnItemRemoved(item);
			}
		}


		protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
		{
			// The cast holds because both constructors hand the base a List<T>; the sort reorders
			// it in place.
			List<T> items = (List<T>)this.Items;


			Type type = property.PropertyType;


			if (m_comparers == null)
			{
				m_comparers = new Dictionary<Type, SortableBindingListPropertyComparer<T>>();
			}

			SortableBindingListPropertyComparer<T> comparer;
			// Comparers are cached by property type, not by property, so Initialize re-targets the
			// cached one at the current property and direction before every sort.
			if (!m_comparers.TryGetValue(type, out comparer))
			{
				comparer = new SortableBindingListPropertyComparer<T>(property, direction);
				m_comparers.Add(type, comparer);
			}
			comparer.Initialize(property, direction);


			items.Sort(comparer);


			m_propertyDescriptor = property;
			m_sortDirection = direction;
			m_isSorted = true;

			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
			// Items keep their sorted order; only the sort state is reset to the base values.
			m_isSorted = false;
			m_propertyDescriptor = base.SortPropertyCore;
			m_sortDirection = base.SortDirectionCore;

			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}


		protected override int FindCore(PropertyDescriptor property, object key)
		{
			// Linear scan returning the first index whose property value is object.Equals to key,
			// or -1.
			for (int i = 0, n = this.Count; i < n; i++)
			{
				T item = base[i];

				if (object.Equals(property.GetValue(item), key))
				{
					return i;
				}
			}
			return -1;
		}
	}


	/// <summary>
	/// Представляет коллекцию, поддерживающую сортировку.
	/// </summary>
	/// <typeparam name="T">Известный тип.</typeparam>
	public partial class SortableBindingList<T>
	{
		public event EventHandler<EventArgs<T>> ItemInserting;
		public event EventHandler<EventArgs<T>> ItemInserted;
		public event EventHandler<EventArgs<T>> ItemRemoved;

		private void OnItemItemInserting(T item)
		{
			if (ItemInserting != null)
			{
				ItemInserting(this, new EventArgs<T>(item));
			}
		}

		private void OnItemInserted(T item)
		{
			if (ItemInserted != null)
			{
				ItemInserted(this, new EventArgs<T>(item));
			}
		}

		private void OnItemRemoved(T item)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(this, new EventArgs<T>(item));
			}
		}
	}


	/// <summary>
	/// Представляет коллекцию, поддерживающую сортировку.
	/// </summary>
	/// <typeparam name="T">Известный тип.</typeparam>
	public partial class SortableBindingList<T>
	{
		protected virtual string GetListName(PropertyDescriptor[] listAccessors)
		{
			return null;
		}

		protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Virtual hooks behind the explicit ITypedList members: no list name by default, and
			// item properties from CollectionHelper for this list.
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
	#endregion
}
