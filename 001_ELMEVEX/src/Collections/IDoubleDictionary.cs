/*
 * Declares a dictionary addressed by a pair of keys. Entries enumerate as key-value pairs whose
 * key is a Tuple of both keys, and Keys yields the same Tuples. The overloads that take only the
 * first key remove or test entries by that key alone.
 */
namespace ELMEVEX.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections;

    public interface IDoubleDictionary<TKeyFirst, TKeySecond, TValue> : IEnumerable<KeyValuePair<Tuple<TKeyFirst, TKeySecond>, TValue>>
    {
        IEnumerable<Tuple<TKeyFirst, TKeySecond>> Keys { get; }
        IEnumerable<TValue> Values { get; }

        int Count { get; }
        bool IsReadOnly { get; }

        TValue this[TKeyFirst keyFirst, TKeySecond keySecond] { get; set; }
        /// <summary>
        /// Set returns a bool, which the indexer setter cannot do, so callers can learn the outcome
        /// of the write.
        /// </summary>
        bool Set(TKeyFirst keyFirst, TKeySecond keySecond, TValue value);
        bool Remove(TKeyFirst keyFirst);
        bool Remove(TKeyFirst keyFirst, TKeySecond keySecond);
        void Clear(); 

        bool ContainsKey(TKeyFirst keyFirst);
        bool ContainsKey(TKeyFirst keyFirst, TKeySecond keySecond);
        bool TryGetValue(TKeyFirst keyFirst, TKeySecond keySecond, out TValue value);
    }
}
