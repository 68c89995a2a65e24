/*
 * Wraps a Dictionary and runs overridable hooks around each change, in the order null check,
 * read-only check, OnValidate, before-hook, the change itself, after-hook, then OnListChanged. The
 * generic indexer, Add, Remove and Clear carry all the changes; the non-generic IDictionary and
 * ICollection members cast their arguments and delegate to them, so subclasses only override the
 * hooks to see every change. Reads, enumeration and copying go straight to the inner dictionary
 * without hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ELMEVEX.Collections.ObjectModel
{
    public class DictionaryCollection<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary
    {
        /// <summary>
        /// The only storage; every member reads or writes it, and hooks run before and after each
        /// write to it.
        /// </summary>
        private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();

        #region ICollection

        /// <summary>
        /// Virtual so a subclass can return true, which makes every mutator throw ReadOnlyException
        /// before any hook runs.
        /// </summary>
        public virtual bool IsReadOnly
        { get { return false; } }

        #endregion

        #region IDictionary

        public int Count
        { get { return m_dictionary.Count; } }

        public ICollection<TKey> Keys
        { get { return m_dictionary.Keys; } }

        ICollection IDictionary.Keys
        { get { return m_dictionary.Keys; } }

        public ICollection<TValue> Values
        { get { return m_dictionary.Values; } }

        ICollection IDictionary.Values
        { get { return m_dictionary.Values; } }

        /// <summary>
        /// Setting picks one of two hook paths: a missing key runs the insert hooks, an existing
        /// key runs the set hooks with the old value; both end with OnListChanged.
        /// </summary>
        public TValue this[TKey key]
        {
            get { return m_dictionary[key]; }
            set
            {
                ThrowIfNull(value);
                ThrowIfReadOnly();
                OnValidate(value);

                TValue oldValue;
                if (!m_dictionary.TryGetValue(key, out oldValue))
                {
                    OnInsert(key, value);
                    m_dictionary.Add(key, value);
                    OnInsertComplete(key, value);
                    OnListChanged();
                    return;
                }

                OnSet(key, oldValue, value);
                m_dictionary[key] = value;
                OnSetComplete(key, oldValue, value);
                OnListChanged();
            }
        }

        bool IDictionary.IsFixedSize
        { get { return ((IDictionary)m_dictionary).IsFixedSize; } }

        public bool ContainsKey(TKey key)
        { return m_dictionary.ContainsKey(key); }

        /// <summary>
        /// Matches both the key and the value, not the key alone.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        { return m_dictionary.Contains(item); }

        public bool TryGetValue(TKey key, out TValue value)
        { return m_dictionary.TryGetValue(key, out value); }

        bool ICollection.IsSynchronized
        { get { return ((ICollection)m_dictionary).IsSynchronized; } }

        object ICollection.SyncRoot
        { get { return ((ICollection)m_dictionary).SyncRoot; } }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        { ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).CopyTo(array, arrayIndex); }

        /// <summary>
        /// The casts throw InvalidCastException for a key or value of the wrong type, before any
        /// hook runs.
        /// </summary>
        object IDictionary.this[object key]
        {
            get { return this[(TKey)key]; }
            set { this[(TKey)key] = (TValue)value; }
        }

        void IDictionary.Add(object key, object value)
        { Add((TKey)key, (TValue)value); }

        bool IDictionary.Contains(object key)
        { return ContainsKey((TKey)key); }

        void IDictionary.Remove(object key)
        { Remove((TKey)key); }

        #endregion

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        { return m_dictionary.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator()
        { return ((IEnumerable)m_dictionary).GetEnumerator(); }

        void ICollection.CopyTo(Array array, int index)
        { ((ICollection)m_dictionary).CopyTo(array, index); }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        { return ((IDictionary)m_dictionary).GetEnumerator(); }

        /// <summary>
        /// A duplicate key passes OnInsert and then throws from Dictionary.Add, so OnInsertComplete
        /// and OnListChanged do not run for it.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            ThrowIfNull(value);
            ThrowIfReadOnly();
            OnValidate(value);

            OnInsert(key, value);
            m_dictionary.Add(key, value);
            OnInsertComplete(key, value);
            OnListChanged();
        }

        /// <summary>
        /// The read-only check comes first, so a read-only collection throws even for a key that is
        /// absent; an absent key otherwise returns false without running any hooks.
        /// </summary>
        public bool Remove(TKey key)
        {
            ThrowIfReadOnly();
            TValue value;

            if (!m_dictionary.TryGetValue(key, out value))
                return false;

            OnRemove(key, value);
            m_dictionary.Remove(key);
            OnRemoveComplete(key, value);
            OnListChanged();

            return true;
        }

        /// <summary>
        /// The clear hooks and OnListChanged run even when the dictionary is already empty.
        /// </summary>
        public void Clear()
        {
            ThrowIfReadOnly();
            OnClear();
            m_dictionary.Clear();
            OnClearComplete();
            OnListChanged();
        }

        /// <summary>
        /// Removes by key only: the pair's value is not compared, so a matching key with a
        /// different value is still removed.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Runs after the null and read-only checks; overrides reject a value by throwing, which
        /// stops the change before any hook or write.
        /// </summary>
        protected virtual void OnValidate(TValue value)
        { }

        protected virtual void OnSet(TKey key, TValue oldValue, TValue newValue)
        { }

        protected virtual void OnSetComplete(TKey key, TValue oldValue, TValue newValue)
        { }

        protected virtual void OnInsert(TKey key, TValue value)
        { }

        protected virtual void OnInsertComplete(TKey key, TValue value)
        { }

        protected virtual  void OnRemove(TKey key, TValue value)
        { }

        protected virtual void OnRemoveComplete(TKey key, TValue value)
        { }

        protected virtual void OnClear()
        { }

        protected virtual void OnClearComplete()
        { }

        protected virtual void OnListChanged()
        { }

        /// <summary>
        /// Computed once per closed generic type; value types skip the null check because their
        /// default, such as 0 for int, is a valid value. For string, Add(k, null) throws
        /// ArgumentNullException named "item".
        /// </summary>
        private static readonly bool s_checkForNull = !typeof (TValue).IsValueType;

        private void ThrowIfNull(TValue item)
        {
            if (s_checkForNull)
                if (EqualityComparer<TValue>.Default.Equals(item, default(TValue)))
                    throw new ArgumentNullException("item");
        }

        private void ThrowIfNull(TValue item, string paramName)
        {
            if (s_checkForNull)
                if (EqualityComparer<TValue>.Default.Equals(item, default(TValue)))
                    throw new ArgumentNullException(paramName);
        }

        private void ThrowIfReadOnly()
        {
            if (IsReadOnly)
                throw new ReadOnlyException();
        }
    }
}
