namespace ELMEVEX.Collections.ObjectModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using Utils;

    /// <summary>
    ///     Provides a read-only proxy for the given value
    /// </summary>
    /// <typeparam name="T">The hash set item's type</typeparam>
    public sealed class ReadOnlyProxySet<T> : ISet<T>
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadOnlyProxySet{T}" /> class.
        /// </summary>
        /// <param name="collection">The hash set object.</param>
        public ReadOnlyProxySet(ISet<T> collection)
        {
            // The proxy keeps a reference to the set, so later changes made through that set are
            // visible through the proxy.
            Guard.ArgumentNotNull(collection, "collection");

            m_collection = collection;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Determines whether the hash set contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the hash set. </param>
        /// <returns>
        ///     true if an item is found in the <see cref="ReadOnlyProxySet{T}" />; otherwise, false. 
        /// </returns>
        public bool Contains(T item)
        {
            return m_collection.Contains(item);
        }

        /// <summary>
        ///     Copies the hash set's items to the specified array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Throws the same exceptions as the wrapped set for a null array or too small a range.
            m_collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        ///     Determines whether this set is a proper subset of the specified collection.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///     True if this set is a proper subset of the specified collection; otherwise, false.
        /// </returns>
        public bool IsProperSubsetOf(IEnumerable<T> other)
        {
            return m_collection.IsProperSubsetOf(other);
        }

        /// <summary>
        ///     Determines whether this set is a proper superset of the specified collection.
        /// </summary>
        /// <param name="other">The other set.</param>
        /// <returns>
        ///     True if this set is a proper superset of the specified collection; otherwise, false.
        /// </returns>
        public bool IsProperSupersetOf(IEnumerable<T> other)
        {
            return m_collection.IsProperSupersetOf(other);
        }

        /// <summary>
        ///     Determines whether a set is a subset of a specified collection.
        /// </summary>
        /// <param name="other">The collection to compare to the current set.</param>
        /// <returns>
        ///     true if the hash set is a subset of <paramref name="other" />; otherwise, false.
        /// </returns>
        public bool IsSubsetOf(IEnumerable<T> other)
        {
            return m_collection.IsSubsetOf(other);
        }

        /// <summary>
        ///     Determines whether the current set is a superset of a specified collection.
        /// </summary>
        /// <param name="other">The collection to compare to the current set.</param>
        /// <returns>
        ///     true if the hash set is a superset of <paramref name="other" />;otherwise, false.
        /// </returns>
        public bool IsSupersetOf(IEnumerable<T> other)
        {
            return m_collection.IsSupersetOf(other);
        }

        /// <summary>
        ///     Determines whether the current set overlaps with the specified collection.
        /// </summary>
        /// <param name="other">The collection to compare to the current set. </param>
        /// <returns>
        ///     true if the hash set and other share at least one common element;otherwise, false.
        /// </returns>
        public bool Overlaps(IEnumerable<T> other)
        {
            return m_collection.Overlaps(other);
        }

        /// <summary>
        ///     Determines whether the current set and the specified collection contain the same elements.
        /// </summary>
        /// <param name="other">The collection to compare to the current set.</param>
        /// <returns>
        ///     true if the hash set is equal to <paramref name="other" />;otherwise, false.
        /// </returns>
        public bool SetEquals(IEnumerable<T> other)
        {
            return m_collection.SetEquals(other);
        }

        /// <summary>
        ///     Returns an enumerator that iterates through the set.
        /// </summary>
        /// <returns>An enumerator for the underlying set.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // The enumerator comes from the wrapped set; changing that set while enumerating fails
            // as it would there.
            return m_collection.GetEnumerator();
        }

        #endregion

        #region Implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Pass Through Properties

        /// <summary>
        ///     Gets the number of elements in the read-only proxy object.
        /// </summary>
        public int Count { get { return m_collection.Count; } }

        #endregion

        #region Read-Only Members

        /// <summary>
        /// All mutating members are explicit interface implementations, so they are only reachable
        /// through ISet&lt;T&gt; or ICollection&lt;T&gt;, and each throws ReadOnlyException.
        /// </summary>
        bool ICollection<T>.IsReadOnly { get { return true; } }

        void ICollection<T>.Add(T item)
        {
            throw new ReadOnlyException();
        }

        /// <summary>
        /// Throws rather than returning false, even for an item that is not in the set.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            throw new ReadOnlyException();
        }

        void ICollection<T>.Clear()
        {
            throw new ReadOnlyException();
        }

        bool ISet<T>.Add(T item)
        {
            throw new ReadOnlyException();
        }

        /// <summary>
        /// Throws even when the other collection is empty and the call would change nothing.
        /// </summary>
        void ISet<T>.ExceptWith(IEnumerable<T> other)
        {
            throw new ReadOnlyException();
        }

        void ISet<T>.IntersectWith(IEnumerable<T> other)
        {
            throw new ReadOnlyException();
        }

        void ISet<T>.SymmetricExceptWith(IEnumerable<T> other)
        {
            throw new ReadOnlyException();
        }

        void ISet<T>.UnionWith(IEnumerable<T> other)
        {
            throw new ReadOnlyException();
        }

        #endregion

        #region Members

		private readonly ISet<T> m_collection;

        #endregion
    }
}
