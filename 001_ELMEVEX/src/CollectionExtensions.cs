using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Collections;
using ELMEVEX.Utils;

namespace ELMEVEX
{
	public static class CollectionExtensions
	{
		#region AddRange

		/// <summary>
		/// Adds to a List&lt;T&gt; in one call; any other collection gets one Add per item.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range)
		{
			Guard.ArgumentNotNull(range, "range");

			var list = collection as List<T>;
			if (list != null)
			{
				list.AddRange(range);
			}
			else
			{
				foreach (var item in range)
					collection.Add(item);
			}
		}

		/// <summary>
		/// Returns how many items were actually added; duplicates already in the set are not
		/// counted.
		/// </summary>
		public static int AddRange<T>(this ISet<T> collection, IEnumerable<T> range)
		{
			Guard.ArgumentNotNull(range, "range");

			var count = 0;
			foreach (var item in range)
			{
				if (collection.Add(item))
					++count;
			}
			return count;
		}

		#endregion

		#region IndexOf

		/// <summary>
		/// Lets an IList&lt;T&gt; be searched through this class with the list's own equality
		/// rules.
		/// </summary>
		public static Int32 IndexOf<T>(this IList<T> collection, T value)
		{
			return collection.IndexOf(value);
		}

		/// <summary>
		/// Returns the first index whose item matches the selector, or -1 when none does.
		/// </summary>
		public static Int32 IndexOf<T>(this IList<T> values, Func<T, Boolean> selector)
		{
			for (var i = 0; i < values.Count; i++)
			{
				if (selector(values[i]))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Scans from the end with the default equality comparer, so the last match wins; returns
		/// -1 when nothing matches.
		/// </summary>
		public static Int32 LastIndexOf<T>(this IList<T> collection, T value)
		{
			for (var i = collection.Count - 1; i >= 0; i--)
			{
				if (EqualityComparer<T>.Default.Equals(collection[i], value))
					return i;
			}
			return -1;
		}

		public static Int32 LastIndexOf<T>(this IList<T> values, Func<T, Boolean> selector)
		{
			for (var i = values.Count - 1; i >= 0; i--)
			{
				if (selector(values[i]))
					return i;
			}
			return -1;
		}

		#endregion

		#region Swap

		/// <summary>
		/// Both indexes must be valid for the list; swapping an index with itself leaves the list
		/// unchanged.
		/// </summary>
		public static void Swap<T>(this IList<T> collection, Int32 index1, Int32 index2)
		{
			var temp = collection[index1];
			collection[index1] = collection[index2];
			collection[index2] = temp;
		}

		#endregion

		#region Convert

		/// <summary>
		/// Applies the converters in array order to each item, lazily; with no converters the items
		/// pass through unchanged.
		/// </summary>
		internal static IEnumerable<T> Convert<T>(this IEnumerable<T> collection, params Func<T, T>[] converters)
		{
			foreach (var item in collection)
			{
				var newItem = item;
				for (var i = 0; i < converters.Length; i++)
					newItem = converters[i](newItem);
				yield return newItem;
			}
		}

		#endregion

		#region TryGetValue Default

		public static TValue TryGetValueDefault<TKey, TValue>(this IDictionary<TKey, TValue> collection, TKey key, TValue defaultValue = default(TValue))
		{
			TValue value;
			return collection.TryGetValue(key, out value)
				? value
				: defaultValue;
		}

		/// <summary>
		/// A null key gives defaultValue without touching the dictionary.
		/// </summary>
		public static TValue TryGetValueDefault<TKey, TValue>(this IDictionary<TKey, TValue> collection, TKey? key, TValue defaultValue = default(TValue))
			where TKey : struct
		{
			if (key == null)
				return defaultValue;
			TValue value;
			return collection.TryGetValue(key.Value, out value)
				? value
				: defaultValue;
		}

		public static TValue TryGetValueDefault<TKeyFirst, TKeySecond, TValue>(this IDoubleDictionary<TKeyFirst, TKeySecond, TValue> collection, TKeyFirst keyFirst, TKeySecond keySecond, TValue defaultValue = default(TValue))
		{
			TValue value;
			return collection.TryGetValue(keyFirst, keySecond, out value)
				? value
				: defaultValue;
		}

		#endregion

		#region WhereKeys

		/// <summary>
		/// Filters a collection of values and returns these from the input sequence that are listed within the keys collection.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements of source.</typeparam>
		/// <param name="collection">A sequence of values to filter.</param>
		/// <param name="keys">A collection of keys used to filter the collection.</param>
		/// <param name="keySelector">A function to test each key for a condition.</param>
		/// <returns>The input sequence elements that are listed within the keys collection</returns>
		public static IEnumerable<TSource> WhereKeys<TSource, TKey>(this IList<TSource> collection, IEnumerable<TKey> keys, Func<TSource, TKey> keySelector)
		{
			// Keeps the order of collection; keys is searched once per item, so a large list of
			// keys is best passed as a set.
			foreach (var item in collection)
			{
				if (keys.Contains(keySelector(item)))
					yield return item;
			}
		}

		/// <summary>
		/// Filters a dictionary of values and returns values listed within the keys collection.
		/// </summary>
		/// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
		/// <typeparam name="TValue">The type of the values in the dictionary.</typeparam>
		/// <param name="collection">A dictionary of values to filter.</param>
		/// <param name="keys">A collection of keys used to filter the collection.</param>
		/// <returns>The dictionary of elements that are listed within the keys collection</returns>
		public static IEnumerable<TValue> WhereKeys<TKey, TValue>(this IDictionary<TKey, TValue> collection, IEnumerable<TKey> keys)
		{
			// Follows the order of keys, and a key listed twice yields its value twice.
			foreach (var key in keys)
			{
				TValue value;
				if (collection.TryGetValue(key, out value))
					yield return value;
			}
		}

		/// <summary>
		/// Filters a collection of dictionaries of values and returns values listed within the keys collection.
		/// </summary>
		/// <typeparam name="TKey">The type of the keys in the dictionary.</typeparam>
		/// <typeparam name="TValue">The type of the values in the dictionary.</typeparam>
		/// <param name="collections">A collection of dictionaries of values to filter.</param>
		/// <param name="keys">A collection of keys used to filter the collection.</param>
		/// <returns>The dictionary of elements that are listed within the keys collection</returns>
		public static IEnumerable<TValue> WhereKeys<TKey, TValue>(this IEnumerable<IDictionary<TKey, TValue>> collections, IEnumerable<TKey> keys)
		{
			// For each key only the first dictionary that holds it contributes, so earlier
			// dictionaries take precedence.
			foreach (var key in keys)
			{
				foreach (var collection in collections)
				{
					TValue value;
					if (collection.TryGetValue(key, out value))
					{
						yield return value;
						break;
					}
				}
			}
		}

		#endregion
	}
}
