using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ELMEVEX
{
    /// <summary>
    /// Helpers for sequences and for lists used as data sources: combining, comparing, walking
    /// chains and trees, and finding the item type and item properties of a list.
    /// </summary>
    public static class CollectionHelper
    {
        #region Combining and comparing

        /// <summary>
        /// Yields the items of every collection in turn; null collections are skipped.
        /// </summary>
        /// <param name="collections">The collections to chain.</param>
        public static IEnumerable<T> Combine<T>(params IEnumerable<T>[] collections)
        {
            if (collections == null)
                yield break;
            foreach (var collection in collections)
            {
                if (collection == null)
                    continue;
                foreach (var item in collection)
                    yield return item;
            }
        }

        /// <summary>
        /// Returns a new array holding the items of every array in turn; null arrays are skipped.
        /// </summary>
        /// <param name="arrays">The arrays to concatenate.</param>
        public static T[] ArrayCombine<T>(params T[][] arrays)
        {
            if (arrays == null)
                return new T[0];

            int length = 0;
            foreach (var array in arrays)
            {
                if (array != null)
                    length += array.Length;
            }

            var result = new T[length];
            int offset = 0;
            foreach (var array in arrays)
            {
                if (array == null)
                    continue;
                Array.Copy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }
            return result;
        }

        /// <summary>
        /// Yields the given items that are not null.
        /// </summary>
        /// <param name="items">The items, some of which may be null.</param>
        public static IEnumerable<T> AsEnumerableWithoutNulls<T>(params T[] items) where T : class
        {
            if (items == null)
                return Enumerable.Empty<T>();
            return items.Where(x => x != null);
        }

        /// <summary>
        /// Compares two sequences item by item with the default equality comparer. Two nulls are
        /// equal; a null and a non-null sequence are not.
        /// </summary>
        /// <param name="first">The first sequence.</param>
        /// <param name="second">The second sequence.</param>
        public static bool SequenceEqual<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null)
                return false;
            return first.SequenceEqual(second);
        }

        /// <summary>
        /// Returns the first item of a data source (an IListSource is asked for its list), or null
        /// when the source is null, not enumerable or empty.
        /// </summary>
        /// <param name="dataSource">A sequence or list source.</param>
        public static object FirstOrDefault(object dataSource)
        {
            var enumerable = GetList(dataSource) as IEnumerable;
            if (enumerable == null)
                return null;
            foreach (var item in enumerable)
                return item;
            return null;
        }

        #endregion

        #region Chains and trees

        /// <summary>
        /// Yields the item and then each item reached by repeatedly applying next, until next
        /// returns null. A null item gives an empty sequence.
        /// </summary>
        /// <param name="item">The starting item.</param>
        /// <param name="next">Gives the next item of the chain, for example the parent.</param>
        public static IEnumerable<T> GetRecursive<T>(this T item, Func<T, T> next) where T : class
        {
            for (var current = item; current != null; current = next(current))
                yield return current;
        }

        /// <summary>
        /// Walks the chain as GetRecursive(item, next) does and yields selector's result for each
        /// item.
        /// </summary>
        /// <param name="item">The starting item.</param>
        /// <param name="next">Gives the next item of the chain, for example the parent.</param>
        /// <param name="selector">Maps each item of the chain to the yielded value.</param>
        public static IEnumerable<TResult> GetRecursive<T, TResult>(this T item, Func<T, T> next, Func<T, TResult> selector) where T : class
        {
            return item.GetRecursive(next).Select(selector);
        }

        /// <summary>
        /// Yields the item and all its descendants, depth first, each node before its children. A
        /// null item, and null children collections, give nothing.
        /// </summary>
        /// <param name="item">The root node.</param>
        /// <param name="children">Gives the child nodes of a node.</param>
        public static IEnumerable<T> GetRecursive<T>(this T item, Func<T, IEnumerable<T>> children) where T : class
        {
            if (item == null)
                return Enumerable.Empty<T>();
            return new[] { item }.GetRecursive(children);
        }

        /// <summary>
        /// Yields each of the items followed by all its descendants, depth first, each node before
        /// its children. Null items and null children collections are skipped.
        /// </summary>
        /// <param name="items">The root nodes.</param>
        /// <param name="children">Gives the child nodes of a node.</param>
        public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> children) where T : class
        {
            if (items == null)
                yield break;

            var stack = new Stack<IEnumerator<T>>();
            stack.Push(items.GetEnumerator());
            try
            {
                while (stack.Count > 0)
                {
                    var enumerator = stack.Peek();
                    if (!enumerator.MoveNext())
                    {
                        stack.Pop().Dispose();
                        continue;
                    }
                    var current = enumerator.Current;
                    if (current == null)
                        continue;
                    yield return current;
                    var childItems = children(current);
                    if (childItems != null)
                        stack.Push(childItems.GetEnumerator());
                }
            }
            finally
            {
                while (stack.Count > 0)
                    stack.Pop().Dispose();
            }
        }

        /// <summary>
        /// Walks the tree below item as GetRecursive(item, children) does and yields the values
        /// that selector gives for each node; null value collections are skipped.
        /// </summary>
        /// <param name="item">The root node.</param>
        /// <param name="children">Gives the child nodes of a node.</param>
        /// <param name="selector">Gives the values of a node.</param>
        public static IEnumerable<TResult> GetRecursiveMany<T, TResult>(this T item, Func<T, IEnumerable<T>> children, Func<T, IEnumerable<TResult>> selector) where T : class
        {
            return item.GetRecursive(children).SelectMany(x => selector(x) ?? Enumerable.Empty<TResult>());
        }

        #endregion

        #region Lists as data sources

        /// <summary>
        /// Returns the type of the items of a list or sequence: the element type of an array, the
        /// T of IList&lt;T&gt;, ICollection&lt;T&gt; or IEnumerable&lt;T&gt;, the type of a typed
        /// indexer, else the type of the first item. Returns typeof(object) when nothing more is
        /// known, and null for null.
        /// </summary>
        /// <param name="list">A list, sequence or IListSource.</param>
        public static Type GetItemType(this object list)
        {
            list = GetList(list);
            if (list == null)
                return null;

            Type itemType = GetItemTypeOfListType(list.GetType());
            if (itemType != null && itemType != typeof(object))
                return itemType;

            var enumerable = list as IEnumerable;
            if (enumerable != null && !(list is string))
            {
                foreach (var item in enumerable)
                {
                    if (item != null)
                        return item.GetType();
                }
            }
            return typeof(object);
        }

        /// <summary>
        /// Returns the properties that the items of a list show to data binding. With
        /// useTypedList set, a list implementing ITypedList is asked itself; set it to false from
        /// an ITypedList implementation, which would otherwise be called back. Otherwise the
        /// properties of the item type, or of the first item when the item type is object.
        /// </summary>
        /// <param name="list">A list, sequence or IListSource.</param>
        /// <param name="useTypedList">Whether to ask a list implementing ITypedList itself.</param>
        public static PropertyDescriptorCollection GetItemProperties(this object list, bool useTypedList = true)
        {
            list = GetList(list);
            if (list == null)
                return PropertyDescriptorCollection.Empty;

            var typedList = list as ITypedList;
            if (useTypedList && typedList != null)
                return typedList.GetItemProperties(null);

            Type itemType = list.GetItemType();
            if (itemType == typeof(object))
            {
                object first = FirstOrDefault(list);
                if (first != null)
                    return TypeDescriptor.GetProperties(first);
            }
            return itemType != null ? TypeDescriptor.GetProperties(itemType) : PropertyDescriptorCollection.Empty;
        }

        /// <summary>
        /// True when items can be added to the list: it is an IList that is neither read-only nor
        /// of fixed size.
        /// </summary>
        /// <param name="list">A list or IListSource.</param>
        public static bool AllowAdd(this object list)
        {
            var items = GetList(list) as IList;
            return items != null && !items.IsReadOnly && !items.IsFixedSize;
        }

        /// <summary>
        /// True when items can be removed from the list: it is an IList that is neither read-only
        /// nor of fixed size, and an IBindingList must also allow removal.
        /// </summary>
        /// <param name="list">A list or IListSource.</param>
        public static bool AllowRemove(this object list)
        {
            var items = GetList(list) as IList;
            if (items == null || items.IsReadOnly || items.IsFixedSize)
                return false;
            var bindingList = items as IBindingList;
            return bindingList == null || bindingList.AllowRemove;
        }

        /// <summary>
        /// Adds the item to the list (or to the list of an IListSource).
        /// </summary>
        public static void Add(this object list, object item)
        {
            ((IList)GetList(list)).Add(item);
        }

        /// <summary>
        /// An IListSource stands for the list it returns.
        /// </summary>
        private static object GetList(object dataSource)
        {
            var listSource = dataSource as IListSource;
            return listSource != null ? listSource.GetList() : dataSource;
        }

        /// <summary>
        /// Item type from the list type alone; null when the type tells nothing.
        /// </summary>
        private static Type GetItemTypeOfListType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();

            foreach (var definition in new[] { typeof(IList<>), typeof(ICollection<>), typeof(IEnumerable<>) })
            {
                var arguments = type.GetGenericArguments(definition);
                if (arguments != null)
                    return arguments[0];
            }

            if (typeof(IList).IsAssignableFrom(type))
            {
                // A typed indexer, such as the one of a strongly typed collection, names the item
                // type.
                var indexer = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(x => x.Name == "Item" && x.PropertyType != typeof(object) && x.GetIndexParameters().Length == 1 && x.GetIndexParameters()[0].ParameterType == typeof(int));
                if (indexer != null)
                    return indexer.PropertyType;
            }
            return null;
        }

        #endregion
    }
}
