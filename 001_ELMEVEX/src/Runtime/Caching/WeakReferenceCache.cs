/*
 * Maps keys to values through weak references, so an entry does not keep its value alive. Reads
 * and IsAlive return null or false once the value has been collected, and reading such a key also
 * drops its entry. Remove and ClearNotAlive delete entries explicitly. Nothing here locks the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX.Runtime.Caching
{
    public sealed class WeakReferenceCache<TKey, TValue> where TValue : class
    {
        #region Members

        private readonly IDictionary<TKey, WeakReference> m_collection = new Dictionary<TKey, WeakReference>();

        #endregion

        #region Properties

        public TValue this[TKey key]
        {
            get
            {
                WeakReference wr = m_collection.TryGetValueDefault(key);
                if (wr != null)
                {
                    TValue value = wr.Target as TValue;
                    // A collected target leaves a dead entry, which is removed on read so later
                    // lookups need no second check.
                    if (value == null)
                        m_collection.Remove(key);
                    else
                        return value;
                }
                return null;
            }
            set
            {
                // Null is refused because a null target could not be told apart from a collected
                // one.
                if (value == null) throw new ArgumentNullException();

                m_collection[key] = new WeakReference(value);
            }
        }

        #endregion

        #region Methods

        public bool IsAlive(TKey key)
        {
            // This goes through the indexer, so checking a dead key also removes it.
            return this[key] != null;
        }

        public bool Remove(TKey key)
        {
            WeakReference wr = m_collection.TryGetValueDefault(key);
            if (wr != null)
            {
                m_collection.Remove(key);
                // The entry is always removed, but this returns true only if its value was still
                // alive, so removing a key whose value was collected gives false.
                return wr.Target as TValue != null;
            }
            return false;
        }

        public void Clear()
        {
            m_collection.Clear();
        }

        public void ClearNotAlive()
        {
            // The keys are copied first because the indexer itself may remove a dead entry while
            // the loop runs.
            foreach (TKey key in m_collection.Keys.ToArray())
            {
                if (this[key] == null)
                {
                    m_collection.Remove(key);
                }
            }
        }

        #endregion
    }
}
