/*
 * Stores values under a pair of keys as a dictionary of inner dictionaries, one inner dictionary
 * per first key, created when that key is first written. Every write goes through
 * TryGetValueDefault on the outer dictionary, and the code treats a null result as "no inner
 * dictionary for this first key yet". Reads, counts and enumeration walk outer then inner entries,
 * so results come grouped by first key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX.Collections
{
    public class DoubleDictionary<TKeyFirst, TKeySecond, TValue> : IDoubleDictionary<TKeyFirst, TKeySecond, TValue>
    {
        #region Fields

        /// <summary>
        /// Outer map from first key to the inner map of second keys; it is the only state and holds
        /// no entries beyond those written.
        /// </summary>
        private readonly Dictionary<TKeyFirst, Dictionary<TKeySecond, TValue>> m_collection = new Dictionary<TKeyFirst, Dictionary<TKeySecond, TValue>>();

        #endregion

        #region Keys & Values

        /// <summary>
        /// Lazily yields each stored key pair as a tuple; changing the dictionary while iterating
        /// fails as it does for the underlying dictionaries.
        /// </summary>
        public IEnumerable<Tuple<TKeyFirst, TKeySecond>> Keys
        {
            get
            {
                foreach (var kvp in m_collection)
                    foreach (var c in kvp.Value.Keys)
                        yield return Tuple.Create(kvp.Key, c);
            }
        }

        public IEnumerable<TValue> Values
        {
            get
            {
                foreach (var c in m_collection.Values)
                    foreach (TValue d in c.Values)
                        yield return d;
            }
        }

        #endregion

        public DoubleDictionary()
        {
        }

        /// <summary>
        /// Copies through the indexer, so a pair met twice in the source keeps its last value
        /// instead of throwing.
        /// </summary>
        public DoubleDictionary(IDoubleDictionary<TKeyFirst, TKeySecond, TValue> dictionary)
        {
            Guard.ArgumentNotNull(dictionary, "dictionary");

            foreach (var c in dictionary)
                this[c.Key.Item1, c.Key.Item2] = c.Value;
        }

        #region Properties

        /// <summary>
        /// Sums the inner counts on every call, so it costs one step per first key; an emptied
        /// inner dictionary adds 0.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (var c in m_collection)
                    count += c.Value.Count;
                return count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public TValue this[TKeyFirst keyFirst, TKeySecond keySecond]
        {
            get
            {
                // Throws KeyNotFoundException from the outer or inner lookup when either key is
                // missing.
                return m_collection[keyFirst][keySecond];
            }
            set
            {
                // Unlike Add, overwrites an existing pair without throwing.
                var kvp = m_collection.TryGetValueDefault(keyFirst);
                if (kvp == null)
                    m_collection[keyFirst] = new Dictionary<TKeySecond, TValue> { { keySecond, value } };
                else
                    kvp[keySecond] = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// A duplicate pair makes the inner Dictionary.Add throw ArgumentException; a new first key
        /// always succeeds.
        /// </summary>
        public void Add(TKeyFirst keyFirst, TKeySecond keySecond, TValue value)
        {
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            if (kvp == null)
                m_collection[keyFirst] = new Dictionary<TKeySecond, TValue> { { keySecond, value } };
            else
                kvp.Add(keySecond, value);
        }

        /// <summary>
        /// Returns true only when the pair did not exist before: e.g. Set(a, b, 1) on an empty
        /// dictionary returns true, then Set(a, b, 2) replaces the value and returns false.
        /// </summary>
        public bool Set(TKeyFirst keyFirst, TKeySecond keySecond, TValue value)
        {
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            if (kvp == null)
            {
                m_collection[keyFirst] = new Dictionary<TKeySecond, TValue> { { keySecond, value } };
                return true;
            }
            bool newItem = !kvp.ContainsKey(keySecond);
            kvp[keySecond] = value;
            return newItem;
        }

        /// <summary>
        /// Drops the first key together with every value stored under it.
        /// </summary>
        public bool Remove(TKeyFirst keyFirst)
        {
            return m_collection.Remove(keyFirst);
        }

        /// <summary>
        /// Leaves the inner dictionary in place even when it becomes empty, so
        /// ContainsKey(keyFirst) still returns true afterwards.
        /// </summary>
        public bool Remove(TKeyFirst keyFirst, TKeySecond keySecond)
        {
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            if (kvp == null)
                return false;
            return kvp.Remove(keySecond);
        }

        public void Clear()
        {
            m_collection.Clear();
        }

        public bool ContainsKey(TKeyFirst keyFirst)
        {
            return m_collection.ContainsKey(keyFirst);
        }

        public bool ContainsKey(TKeyFirst keyFirst, TKeySecond keySecond)
        {
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            return kvp != null && kvp.ContainsKey(keySecond);
        }

        public bool TryGetValue(TKeyFirst keyFirst, TKeySecond keySecond, out TValue value)
        {
            // Set first so value is defined on the path where the first key is missing.
            value = default(TValue);
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            if (kvp == null)
                return false;
            return kvp.TryGetValue(keySecond, out value);
        }

        public IEnumerator<KeyValuePair<Tuple<TKeyFirst, TKeySecond>, TValue>> GetEnumerator()
        {
            return GetEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Builds a new tuple key for every entry yielded; the order is grouped by first key.
        /// </summary>
        private IEnumerable<KeyValuePair<Tuple<TKeyFirst, TKeySecond>, TValue>> GetEnumerable()
        {
            foreach (var c in m_collection)
                foreach (var r in c.Value)
                    yield return new KeyValuePair<Tuple<TKeyFirst, TKeySecond>, TValue>(Tuple.Create(c.Key, r.Key), r.Value);
        }

        /// <summary>
        /// Returns the inner dictionary's live value collection, so later writes under this first
        /// key show up in it; a missing first key gives an empty sequence.
        /// </summary>
        public IEnumerable<TValue> GetValuesFor(TKeyFirst keyFirst)
        {
            var kvp = m_collection.TryGetValueDefault(keyFirst);
            if (kvp == null)
                return Enumerable.Empty<TValue>();
            return kvp.Values;
        }

        #endregion
    }
}
