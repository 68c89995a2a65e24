/*
 * Holds per-key value collections like the single-key variant, but each collection is stored under
 * a pair of keys in the base two-key dictionary. Add creates the collection on first use and
 * stores it with Set; removal leaves an emptied collection in place.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.Collections
{
    public class MultiDoubleDictionary<TKeyFirst, TKeySecond, TCollection, TValue> : DoubleDictionary<TKeyFirst, TKeySecond, TCollection>
        where TCollection : ICollection<TValue>, new()
    {
        /// <summary>
        /// Scans every stored collection, so the cost grows with the total number of values.
        /// </summary>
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

        public bool ContainsValue(TKeyFirst firstKey, TKeySecond secondKey, TValue value)
        {
            // A null lookup result means nothing is stored for this key pair.
            TCollection collection = this.TryGetValueDefault(firstKey, secondKey);

            return collection != null && collection.Contains(value);
        }

        public void Add(TKeyFirst firstKey, TKeySecond secondKey, TValue value)
        {
            TCollection collection = this.TryGetValueDefault(firstKey, secondKey);
            if (collection == null)
            {
                collection = new TCollection();
                Set(firstKey, secondKey, collection);
            }
            // Duplicate handling depends on TCollection: a list keeps repeated values, a set
            // ignores them.
            collection.Add(value);
        }

        public bool Remove(TKeyFirst firstKey, TKeySecond secondKey, TValue value)
        {
            TCollection collection = this.TryGetValueDefault(firstKey, secondKey);

            return collection != null && collection.Remove(value);
        }

        /// <summary>
        /// Sums collection sizes over all key pairs.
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

        public int GetValueCount(TKeyFirst firstKey, TKeySecond secondKey)
        {
            TCollection collection = this.TryGetValueDefault(firstKey, secondKey);
            if (collection != null)
            {
                return collection.Count;
            }

            return 0;
        }
    }
}
