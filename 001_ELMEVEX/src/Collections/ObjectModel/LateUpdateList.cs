namespace ELMEVEX.Collections.ObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    ///     Provides a dynamic list that can set a dirty flag
    /// </summary>
    public class LateUpdateList : IBindingList
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LateUpdateList" /> class.
        /// </summary>
        /// <param name="dataSource"></param>
		public LateUpdateList(object dataSource)
        {
            // The source may be an IListSource, a Func<IEnumerable> or any IEnumerable; anything
            // else yields an empty list on refresh.
            m_dataSource = dataSource;
        }

        /// <summary>
        ///     Occurs when [list changed].
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        ///     Gets if an update is pending.
        /// </summary>
        public bool UpdatePending
        {
            // A null inner list means Update was called and the next read will rebuild the
            // content.
            get { return m_list == null; }
        }

        /// <summary>
        ///     Determines whether the specified <see cref="System.Object" /> is contained in the collection.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object" /> is contained; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(object value)
        {
            CheckForRefresh();

            return m_list.Contains(value);
        }

        /// <summary>
        ///     Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                CheckForRefresh();

                return m_list.Count;
            }
        }

        /// <summary>
        ///     Gets or sets the &lt;see cref="System.Object" /&gt; at the specified index.
        /// </summary>
        /// <value></value>
        public object this[int index]
        {
            get
            {
                CheckForRefresh();

                return m_list[index];
            }
        }

        /// <summary>
        ///     Returns the index of value in the collection. If value is not found in the collection, it returns -1.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public int IndexOf(object value)
        {
            CheckForRefresh();

            return m_list.IndexOf(value);
        }

        /// <summary>
        ///     Gets an enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            CheckForRefresh();

            return m_list.GetEnumerator();
        }

        /// <summary>
        /// Every read goes through here, so the data source is evaluated lazily and at most once
        /// per Update.
        /// </summary>
        private void CheckForRefresh()
        {
            if (m_list == null)
            {
                // An IListSource supplies its list directly without copying, so later changes to
                // that list show through.
                if (m_dataSource is IListSource)
                {
                    var listSource = (IListSource) m_dataSource;
                    m_list = listSource.GetList();
                }
                else
                {
                    // default behavior: any other thing wrappable into a list

                    m_list = new List<object>();

                    // The delegate check must come before the IEnumerable check, and its result is
                    // copied so the provider runs once per refresh.
                    if (m_dataSource is Func<IEnumerable>) // implicit cast to generic delegate type not allowed for some reason
                    {
                        var action = (Func<IEnumerable>) m_dataSource;

                        foreach (object item in action())
                        {
                            m_list.Add(item);
                        }
                    }
                    else if (m_dataSource is IEnumerable)
                    {
                        var action = (IEnumerable)m_dataSource;

                        foreach (object item in action)
                        {
                            m_list.Add(item);
                        }
                    }
                }
            }
        }

        internal void Update()
        {
            Update(m_dataSource);
        }

        /// <summary>
        /// Dropping the list before raising Reset makes handlers that re-read the list see the new
        /// content.
        /// </summary>
        internal void Update(object dataSource)
        {
            m_list = null;
            m_dataSource = dataSource;

            var listChangedEventHandler = ListChanged;

            if (listChangedEventHandler != null)
            {
                listChangedEventHandler(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        #region IList Members

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ICollection Members

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // Returns null, so callers that lock on SyncRoot cannot use this list.
            get { return null; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            CheckForRefresh();

            m_list.CopyTo(array, index);
        }

        #endregion

        #region IBindingList Members

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.AllowNew
        {
            get { return false; }
        }

        object IBindingList.AddNew()
        {
            throw new NotSupportedException();
        }

        bool IBindingList.AllowEdit
        {
            get { return false; }
        }

        bool IBindingList.AllowRemove
        {
            get { return false; }
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Members

        private IList m_list;
        private object m_dataSource;

        #endregion
    }
}
