/*
 * Maps each key to a collection of values, creating the collection on the first Add for that key.
 * TCollection decides duplicate handling: a list keeps repeated values, a set ignores them.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.Collections
{
    public class MultiDictionary<TKey, TCollection, TValue> : Dictionary<TKey, TCollection>
        where TCollection : ICollection<TValue>, new()
    {
        public bool ContainsValue(TValue value)
        {
            foreach (TCollection collection in Values)
            {
                if (collection.Contains(value))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsValue(TKey key, TValue value)
        {
            // A null lookup result means no collection is stored under the key, so the answer is
            // false.
            TCollection collection = this.TryGetValueDefault(key);

            return collection != null && collection.Contains(value);
        }

        public void Add(TKey key, TValue value)
        {
            TCollection collection = this.TryGetValueDefault(key);
            if (collection == null)
            {
                collection = new TCollection();
                Add(key, collection);
            }
            collection.Add(value);
        }

        public bool Remove(TKey key, TValue value)
        {
            TCollection collection = this.TryGetValueDefault(key);

            // An emptied collection stays under its key, so ContainsKey still reports it and
            // GetValueCount returns 0 for it.
            return collection != null && collection.Remove(value);
        }

        /// <summary>
        /// Totals the sizes of all collections; for {a:[1,2], b:[3]} it returns 3.
        /// </summary>
        public int GetValueCount()
        {
            int count = 0;
            foreach (TCollection collection in Values)
            {
                count += collection.Count;
            }

            return count;
        }

        public int GetValueCount(TKey key)
        {
            TCollection collection = this.TryGetValueDefault(key);
            if (collection != null)
            {
                return collection.Count;
            }

            return 0;
        }
    }
}
