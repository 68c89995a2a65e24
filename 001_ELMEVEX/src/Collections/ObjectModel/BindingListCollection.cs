namespace ELMEVEX.Collections.ObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Defines a collection class that suports all binding list interfaces
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BindingListCollection<T>: ListCollection<T>, IBindingList
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingListCollection{T}"/> class.
        /// </summary>
        public BindingListCollection()
        {
        }

        #endregion

        #region IBindingList Members

        #region ListChanged

        /// <summary>
        /// Gets a value indicating whether change notification is supported. This returns always true.
        /// </summary>
        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        /// <summary>
        /// Occurs when the list is changed. By default, any changes to items of the list will issue a reset message. 
        /// Requirement: For item change notifications on items, the items need to implement 
        /// <see cref="System.ComponentModel.INotifyPropertyChanged">INotifyPropertyChanged</see>. The 
        /// implementation supports also changes to the sort order.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                // Item handlers are attached only while there is at least one ListChanged
                // subscriber, so unbound items hold no reference back to this list.
                bool hadEventHandler = _listChanged != null;

                _listChanged += value;

                if (!hadEventHandler && _listChanged != null)
                {
                    HookAllPropertyChanged();
                }
            }

            remove
            {
                bool hadEventHandler = _listChanged != null;

                _listChanged -= value;

                if (hadEventHandler && _listChanged == null)
                {
                    // Forced because the last subscriber has just gone, so the item handlers must
                    // be detached.
                    UnhookAllPropertyChanged(true);
                }
            }
        }

        /// <summary>
        ///     Suppresses event firing
        /// </summary>
        public void SuspendListChanged()
        {
            m_suppressListChanged++;
        }

        /// <summary>
        ///     Causes re-fireing of the list changed event
        /// </summary>
        public void ResumeListChanged()
        {
            ResumeListChanged(false);
        }

        /// <summary>
        ///     Causes refiring of the list changed event
        /// </summary>
        /// <param name="suppressResetCall">Prevents the call of the reset event after re-enabling</param>
        public void ResumeListChanged(bool suppressResetCall)
        {
            // Calls must be paired with SuspendListChanged; nested suspensions fire at most one
            // Reset, when the outermost one is resumed.
            if (--m_suppressListChanged == 0)
            {
                if (m_listChangedPending)
                {
                    m_listChangedPending = false;

                    // Passing true still clears the pending flag, so the suppressed changes are
                    // dropped, not deferred.
                    if (!suppressResetCall)
                    {
                        CallListChanged(ListChangedType.Reset);
                    }
                }
            }
        }

        #endregion

        #region Change Notification

        /// <summary>
        /// Adds a new item to the list.
        /// </summary>
        /// <returns>The item added to the list.</returns>
        object IBindingList.AddNew()
        {
            return AddNew();
        }

        #region Property Changed

        /// <summary>
        /// Order is: pre-insert hook, list insert, completion hook, item subscription, then an
        /// ItemAdded notification at the insert index.
        /// </summary>
        internal sealed override void InsertInner(int index, T item)
        {
            OnInsert(index, item);

            m_list.Insert(index, item);

            OnInsertComplete(index, item);

            if (s_supportItemChangeNotification)
            {
                HookPropertyChanged((INotifyPropertyChanged) item);
            }

            CallListChanged(ListChangedType.ItemAdded, index);
        }

        internal sealed override void SetInner(int index, T old, T value)
        {
            OnSet(index, old, value);

            m_list[index] = value;

            if (s_supportItemChangeNotification)
            {
                if (old != null)
                {
                    UnhookPropertyChanged((INotifyPropertyChanged) old);
                }

                if (value != null)
                {
                    HookPropertyChanged((INotifyPropertyChanged) value);
                }
            }

            OnSetComplete(index, old, value);

            // A replacement is reported as Reset, not ItemChanged; the old item's handler is
            // moved to the new item here.
            CallListChanged(ListChangedType.Reset);
        }

        internal sealed override void RemoveInner(int index)
        {
            T value = m_list[index];

            OnRemove(index, value);

            // Unhooks before removing from the list so the handler is never left on an item that
            // is no longer in the collection.
            if (s_supportItemChangeNotification)
            {
                UnhookPropertyChanged((INotifyPropertyChanged) value);
            }

            m_list.RemoveAt(index);

            OnRemoveComplete(index, value);

            CallListChanged(ListChangedType.ItemDeleted, index);
        }

        internal sealed override void ClearInner()
        {
            OnClear();

            // Forced because the items are leaving the list, so their handlers must be detached.
            UnhookAllPropertyChanged(true);

            m_list.Clear();

            OnClearComplete();

            CallListChanged(ListChangedType.Reset);
        }

        internal sealed override void AddRangeInner(IEnumerable<T> range)
        {
            // Suspension turns the per-item ItemAdded events into one Reset after the range is
            // added; finally keeps the counter balanced if adding throws.
            SuspendListChanged();

            try
            {
                base.AddRangeInner(range);
            }
            finally
            {
                ResumeListChanged();
            }
        }

        internal sealed override void ClearAndAddRangeInner(IEnumerable<T> range)
        {
            SuspendListChanged();

            try
            {
                base.ClearAndAddRangeInner(range);
            }
            finally
            {
                ResumeListChanged();
            }
        }

        // Hooks PropertyChange event handlers to all items currently in this list.
        private void HookAllPropertyChanged()
        {
            // Skips both empty lists and item types without INotifyPropertyChanged, whose items
            // cannot be cast below.
            if (m_list.Count > 0 && s_supportItemChangeNotification)
            {
                if (m_propertyChangedEventHandler == null)
                {
                    m_propertyChangedEventHandler = Item_PropertyChanged;
                }

                foreach (INotifyPropertyChanged item in m_list)
                {
                    item.PropertyChanged += m_propertyChangedEventHandler;
                }
            }
        }

        // unsets the PropertyChanged handlers of all items if not connected to any occurance of ListChanged event
        private void UnhookAllPropertyChanged(bool force)
        {
            if (m_list.Count > 0 && s_supportItemChangeNotification)
            {
                if (force || _listChanged == null)
                {
                    foreach (INotifyPropertyChanged item in m_list)
                    {
                        item.PropertyChanged -= m_propertyChangedEventHandler;
                    }
                }
            }
        }

        // Hooks PropertyChange event handler to given item.
        private void HookPropertyChanged(INotifyPropertyChanged item)
        {
            if (_listChanged != null)
            {
                if (m_propertyChangedEventHandler == null)
                {
                    m_propertyChangedEventHandler = Item_PropertyChanged;
                }

                item.PropertyChanged += m_propertyChangedEventHandler;
            }
        }

        // Unhooks PropertyChange event handler from given item.
        private void UnhookPropertyChanged(INotifyPropertyChanged item)
        {
            if (_listChanged != null)
            {
                item.PropertyChanged -= m_propertyChangedEventHandler;
            }
        }

        // Event handler to item's PropertyChanged event to catch changes.
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_listChanged != null)
            {
                // A null sender or an empty property name means the whole item may have changed,
                // so a Reset is raised.
                if (sender == null || e == null || String.IsNullOrEmpty(e.PropertyName))
                {
                    // Fire reset event (per INotifyPropertyChanged spec)
                    _listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));

                    return;
                }

                T item;

                try
                {
                    item = (T) sender;
                }
                catch (InvalidCastException)
                {
                    // Fire reset event (per INotifyPropertyChanged spec)

					_listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));

                    return;
                }

                // Caches the last changed index so repeated changes of the same item avoid a
                // linear IndexOf; the range check guards against removals since then.
                if (m_lastIndexChanged >= 0 && m_lastIndexChanged < Count)
                {
                    // Equals is called on the stored item, so a null entry at that index would
                    // throw here.
                    if (!this[m_lastIndexChanged].Equals(item))
                    {
                        m_lastIndexChanged = IndexOf(item);
                    }
                }
                else
                {
                    m_lastIndexChanged = IndexOf(item);
                }

                // The sender is not in this list any more, so a Reset is raised instead of an item
                // index.
                if (m_lastIndexChanged == -1)
                {
                    // Fire reset event (per INotifyPropertyChanged spec)

					_listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));

                    return;
                }

                _listChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, m_lastIndexChanged));
            }
        }

        /// <summary>
        ///     Calls the lists changed event
        /// </summary>
        public void CallReset()
        {
            CallListChanged(ListChangedType.Reset);
        }

        private void CallListChanged(ListChangedType listChangedType)
        {
            // While suspended, only the pending flag is set; the specific change type and index
            // are lost and become a single Reset on resume.
            if (m_suppressListChanged > 0)
            {
                m_listChangedPending = true;
            }
            else
            {
                // OnListChanged runs even without subscribers, but not while suspended.
                OnListChanged();

                if (_listChanged != null)
                {
                    _listChanged(this, new ListChangedEventArgs(listChangedType, -1));
                }
            }
        }

        private void CallListChanged(ListChangedType listChangedType, int newIndex)
        {
            if (m_suppressListChanged > 0)
            {
                m_listChangedPending = true;
            }
            else
            {
                OnListChanged();

                if (_listChanged != null)
                {
                    _listChanged(this, new ListChangedEventArgs(listChangedType, newIndex));
                }
            }
        }

        private void CallListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            if (m_suppressListChanged > 0)
            {
                m_listChangedPending = true;
            }
            else
            {
                OnListChanged();

                if (_listChanged != null)
                {
                    _listChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
                }
            }
        }

        #endregion

        #endregion

        #region Sort capabilities

        /// <summary>
        /// The row index on which the last change was made.
        /// </summary>
        private int m_lastIndexChanged = -1;

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets whether the list supports sorting.
        /// </summary>
        bool IBindingList.SupportsSorting
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is sorted.
        /// </summary>
        bool IBindingList.IsSorted
        {
            get { return m_sortProperty != null; }
        }

        /// <summary>
        /// Gets the direction the list is sorted.
        /// </summary>
        System.ComponentModel.ListSortDirection IBindingList.SortDirection
        {
            get { return m_sortDirection; }
        }

        /// <summary>
        /// Gets the property descriptor that is used for sorting the list if sorting is implemented 
        /// in a derived class; otherwise, returns null
        /// </summary>
        System.ComponentModel.PropertyDescriptor IBindingList.SortProperty
        {
            get { return m_sortProperty; }
        }

        /// <summary>
        /// Sorts the items if overridden in a derived class, using the specified property descriptor, 
        /// sort direction and comparer.
        /// </summary>
        /// <param name="property">The PropertyDescriptor to sort by.</param>
        /// <param name="direction">One of the ListSortDirection values.</param>
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            Type propType = property.PropertyType;

            var comparer = new SortableBindingListPropertyComparer<T>(property, direction);
            // The comparer is built and then initialised with the same property and direction.
            comparer.Initialize(property, direction); // with default comparer

            ((List<T>)m_list).Sort(comparer);

            m_sortProperty = property;
            m_sortDirection = direction;

            // Sorting moves every row, so bound views need a Reset rather than item events.
            CallListChanged(ListChangedType.Reset);
        }

        /// <summary>
        /// Removes any sort applied using <see cref="IBindingList.ApplySort"/> if sorting is implemented 
        /// in a derived class; otherwise, raises NotSupportedException.
        /// </summary>
        void IBindingList.RemoveSort()
        {
            // Cannot unsort a list, so just reset default values

            m_sortDirection = ListSortDirection.Ascending;
            m_sortProperty = null;

            CallListChanged(ListChangedType.Reset);
        }

        #endregion

        #region Searching capabilities

        /// <summary>
        /// Returns false since <see cref="IBindingList.Find"/> is not supported. Returns always false.
        /// </summary>
        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        /// <summary>
        /// Searches the list.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }
        
        #endregion

        #region Members

        private PropertyChangedEventHandler m_propertyChangedEventHandler;
        private int m_suppressListChanged;
        private bool m_listChangedPending;
        private ListSortDirection m_sortDirection;
        private PropertyDescriptor m_sortProperty;
        private event ListChangedEventHandler _listChanged;

        // this flag determines whether item notifications are supported at all
        private static readonly bool s_supportItemChangeNotification = typeof (INotifyPropertyChanged).IsAssignableFrom(typeof (T));

        #endregion

        #endregion
    }
}
