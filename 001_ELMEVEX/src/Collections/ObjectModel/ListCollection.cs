using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX.Collections.ObjectModel
{
    /// <summary>
    /// A list that runs validation and before and after hooks around every change, then raises
    /// OnListChanged. Every change goes through the Inner methods, so a subclass can change how a
    /// whole operation is carried out while the hooks stay in the same order.
    /// </summary>
    public class ListCollection<T> : IList<T>, IList
    {
        /// <summary>
        /// The items; a <see cref="List{T}"/>, so subclasses may cast it to sort in place.
        /// </summary>
        internal readonly IList<T> m_list = new List<T>();

        /// <summary>
        /// Computed once per closed generic type: only value types or types with a public
        /// parameterless constructor can be created by <see cref="AddNew"/>.
        /// </summary>
        private static readonly bool s_canCreateNew = typeof(T).IsValueType ||
            (!typeof(T).IsAbstract && typeof(T).GetConstructor(Type.EmptyTypes) != null);

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="ListCollection{T}"/> class.
        /// </summary>
        public ListCollection()
        {
        }

        #region ICollection

        /// <summary>
        /// Gets whether the list refuses changes; every change then throws ReadOnlyException.
        /// </summary>
        public virtual bool IsReadOnly
        { get { return false; } }

        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        public int Count
        { get { return m_list.Count; } }

        bool ICollection.IsSynchronized
        { get { return ((ICollection)m_list).IsSynchronized; } }

        object ICollection.SyncRoot
        { get { return ((ICollection)m_list).SyncRoot; } }

        void ICollection.CopyTo(Array array, int index)
        { ((ICollection)m_list).CopyTo(array, index); }

        #endregion

        #region Binding capabilities

        /// <summary>
        /// Gets whether items may be replaced; true while the list is not read-only.
        /// </summary>
        public virtual bool AllowEdit
        { get { return !IsReadOnly; } }

        /// <summary>
        /// Gets whether <see cref="AddNew"/> can add an item: the list is not read-only and the
        /// item type has a public parameterless constructor.
        /// </summary>
        public virtual bool AllowNew
        { get { return !IsReadOnly && s_canCreateNew; } }

        /// <summary>
        /// Gets whether items may be removed; true while the list is not read-only.
        /// </summary>
        public virtual bool AllowRemove
        { get { return !IsReadOnly; } }

        #endregion

        #region IList

        /// <summary>
        /// Gets or sets the item at the given index; setting runs the set hooks.
        /// </summary>
        public T this[int index]
        {
            get { return m_list[index]; }
            set
            {
                ThrowIfReadOnly();
                OnValidate(value);

                SetInner(index, m_list[index], value);
            }
        }

        bool IList.IsFixedSize
        { get { return false; } }

        object IList.this[int index]
        {
            get { return this[index]; }
            // A value of the wrong type throws InvalidCastException from this cast.
            set { this[index] = (T)value; }
        }

        /// <summary>
        /// Returns the index of the first item equal to the given one, or -1.
        /// </summary>
        public int IndexOf(T item)
        { return m_list.IndexOf(item); }

        /// <summary>
        /// Returns whether the list holds an item equal to the given one.
        /// </summary>
        public bool Contains(T item)
        { return m_list.Contains(item); }

        /// <summary>
        /// Copies the items to the array, starting at the given array index.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        { m_list.CopyTo(array, arrayIndex); }

        int IList.IndexOf(object value)
        { return IsCompatibleObject(value) ? IndexOf((T)value) : -1; }

        bool IList.Contains(object value)
        { return IsCompatibleObject(value) && Contains((T)value); }

        int IList.Add(object value)
        {
            Add((T)value);
            return Count - 1;
        }

        void IList.Insert(int index, object value)
        { Insert(index, (T)value); }

        void IList.Remove(object value)
        {
            if (IsCompatibleObject(value))
                Remove((T)value);
        }

        #endregion

        /// <summary>
        /// Returns an enumerator over the items.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        { return m_list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator()
        { return ((IEnumerable)m_list).GetEnumerator(); }

        /// <summary>
        /// Adds the item at the end of the list.
        /// </summary>
        public void Add(T item)
        {
            ThrowIfReadOnly();
            OnValidate(item);

            InsertInner(m_list.Count, item);
        }

        /// <summary>
        /// Inserts the item at the given index.
        /// </summary>
        public void Insert(int index, T item)
        {
            ThrowIfReadOnly();
            // Checked before the hooks run, so a bad index leaves the item untouched.
            if (index < 0 || index > m_list.Count)
                throw new ArgumentOutOfRangeException("index");
            OnValidate(item);

            InsertInner(index, item);
        }

        /// <summary>
        /// Removes the first item equal to the given one; returns false if there is none.
        /// </summary>
        public bool Remove(T item)
        {
            ThrowIfReadOnly();

            int index = m_list.IndexOf(item);
            if (index < 0)
                return false;

            RemoveInner(index);
            return true;
        }

        /// <summary>
        /// Removes the item at the given index.
        /// </summary>
        public void RemoveAt(int index)
        {
            ThrowIfReadOnly();

            RemoveInner(index);
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear()
        {
            ThrowIfReadOnly();

            ClearInner();
        }

        /// <summary>
        /// Adds the items at the end of the list, each one validated and inserted in turn.
        /// </summary>
        public void AddRange(IEnumerable<T> range)
        {
            Guard.ArgumentNotNull(range, "range");
            ThrowIfReadOnly();

            AddRangeInner(range);
        }

        /// <summary>
        /// Creates an item with the parameterless constructor of the item type, adds it at the end
        /// of the list and returns it.
        /// </summary>
        public virtual T AddNew()
        {
            if (!s_canCreateNew)
                throw new NotSupportedException();

            var item = (T)Activator.CreateInstance(typeof(T));
            Add(item);
            return item;
        }

        #region Inner operations

        /// <summary>
        /// Runs the insert hooks around the insert itself; validation has already run.
        /// </summary>
        internal virtual void InsertInner(int index, T item)
        {
            OnInsert(index, item);
            m_list.Insert(index, item);
            OnInsertComplete(index, item);
            OnListChanged();
        }

        /// <summary>
        /// Runs the set hooks around the replacement; validation has already run.
        /// </summary>
        internal virtual void SetInner(int index, T oldValue, T newValue)
        {
            OnSet(index, oldValue, newValue);
            m_list[index] = newValue;
            OnSetComplete(index, oldValue, newValue);
            OnListChanged();
        }

        internal virtual void RemoveInner(int index)
        {
            T value = m_list[index];

            OnRemove(index, value);
            m_list.RemoveAt(index);
            OnRemoveComplete(index, value);
            OnListChanged();
        }

        /// <summary>
        /// Clear fires no per-item remove hooks; subclasses tracking items must handle OnClear
        /// themselves, which runs while the items are still in the list.
        /// </summary>
        internal virtual void ClearInner()
        {
            OnClear();
            m_list.Clear();
            OnClearComplete();
            OnListChanged();
        }

        /// <summary>
        /// Each item is validated and goes through InsertInner, so subclasses that override
        /// InsertInner see every item of the range.
        /// </summary>
        internal virtual void AddRangeInner(IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                OnValidate(item);
                InsertInner(m_list.Count, item);
            }
        }

        internal virtual void ClearAndAddRangeInner(IEnumerable<T> range)
        {
            // The range is read before clearing, so it may be a query over this list.
            var items = range.ToList();

            ClearInner();
            AddRangeInner(items);
        }

        #endregion

        #region Hooks

        protected virtual void OnValidate(T value)
        { }

        protected virtual void OnSet(int index, T oldValue, T newValue)
        { }

        protected virtual void OnSetComplete(int index, T oldValue, T newValue)
        { }

        protected virtual void OnInsert(int index, T value)
        { }

        protected virtual void OnInsertComplete(int index, T value)
        { }

        protected virtual void OnRemove(int index, T value)
        { }

        protected virtual void OnRemoveComplete(int index, T value)
        { }

        protected virtual void OnClear()
        { }

        protected virtual void OnClearComplete()
        { }

        protected virtual void OnListChanged()
        { }

        #endregion

        private static bool IsCompatibleObject(object value)
        {
            // Null fits only reference and nullable item types.
            return (value is T) || (value == null && default(T) == null);
        }

        private void ThrowIfReadOnly()
        {
            if (IsReadOnly)
                throw new ReadOnlyException();
        }
    }
}
