using System;
using System.Collections;
using System.Collections.Generic;
using ELMEVEX.Utils;

namespace ELMEVEX
{
    /// <summary>
    /// Comparer that hands every comparison to a delegate; it serves both the generic and the
    /// non-generic comparer interfaces.
    /// </summary>
    public class DelegateComparer<T> : IComparer<T>, IComparer
    {
        private readonly Func<T, T, Int32> m_compare;

        /// <summary>
        /// Initializes a new instance with the comparison to use.
        /// </summary>
        public DelegateComparer(Func<T, T, Int32> compare)
        {
            Guard.ArgumentNotNull(compare, "compare");

            m_compare = compare;
        }

        /// <summary>
        /// Returns the delegate's result: less than zero, zero or greater than zero.
        /// </summary>
        public Int32 Compare(T x, T y)
        {
            return m_compare(x, y);
        }

        /// <summary>
        /// Arguments that are not of type T throw InvalidCastException from the casts.
        /// </summary>
        Int32 IComparer.Compare(Object x, Object y)
        {
            return m_compare((T)x, (T)y);
        }
    }
}
