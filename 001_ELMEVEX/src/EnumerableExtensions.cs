/*
 * Adds LINQ-style helpers for building hash sets, filtering out nulls, keeping one item per key,
 * ordering with a comparison delegate, finding indexes and lazily splitting into fixed-size
 * groups. All but ToHashSet are deferred and run only as the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX
{
	public static class EnumerableExtensions
	{
		#region To(...)

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> collection)
		{
			return new HashSet<T>(collection);
		}

		public static HashSet<TKey> ToHashSet<TSource, TKey>(this IEnumerable<TSource> collection, Func<TSource, TKey> selector)
		{
			var hs = new HashSet<TKey>();
			foreach (var item in collection)
				hs.Add(selector(item));
			return hs;
		}

		#endregion

		#region SelectNotNull

		public static IEnumerable<TKey> SelectNotNull<TSource, TKey>(this IEnumerable<TSource> collection, Func<TSource, TKey> selector)
			where TSource : class
		{
			foreach (var item in collection)
			{
				var key = selector(item);
				if (key != null)
					yield return key;
			}
		}

		#endregion

		#region DistinctBy

		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> collection, Func<TSource, TKey> selector)
		{
			var hs = new HashSet<TKey>();
			foreach (var item in collection)
			{
				// The first item seen for each key is yielded; later items whose key is already in
				// the set are skipped.
				if (hs.Add(selector(item)))
					yield return item;
			}
		}

		#endregion

		#region Ordering

		public static IEnumerable<TSource> OrderBy<TSource>(this IEnumerable<TSource> values, Func<TSource, TSource, Int32> comparer)
		{
			return values.OrderBy(x => x, new DelegateComparer<TSource>(comparer));
		}

		public static IEnumerable<TSource> OrderByDescending<TSource>(this IEnumerable<TSource> values, Func<TSource, TSource, Int32> comparer)
		{
			return values.OrderByDescending(x => x, new DelegateComparer<TSource>(comparer));
		}

		#endregion

		public static IEnumerable<Int32> IndexesOf<T>(this IEnumerable<T> values, T value)
		{
			// Uses the static object.Equals, so null matches null and every position holding an
			// equal value is returned.
			return values
				.Select((t, i) => Equals(t, value) ? i : -1)
				.Where(i => i != -1);
		}

		#region Batches

		public static IEnumerable<IEnumerable<T>> SplitToGroups<T>(this IEnumerable<T> enumerable, Int32 groupSize)
		{
			// Arguments are checked here, when GroupEnumerable is built, instead of being deferred
			// to enumeration as they would be in an iterator method.
			return new GroupEnumerable<T>(enumerable, groupSize);
		}

		private class GroupEnumerable<T> : IEnumerable<IEnumerable<T>>
		{
			private readonly IEnumerable<T> m_enumerable;
			private readonly Int32 m_groupSize;

			public GroupEnumerable(IEnumerable<T> enumerable, Int32 groupSize)
			{
				Guard.ArgumentNotNull(enumerable, "enumerable");
				Guard.ArgumentPositive(groupSize, "groupSize");

				m_enumerable = enumerable;
				m_groupSize = groupSize;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<IEnumerable<T>> GetEnumerator()
			{
				return SplitToGroups().GetEnumerator();
			}

			/// <summary>
			/// A new list is started for each group, so groups already handed out never change. For
			/// example, five items with size 2 give [1,2], [3,4], [5], and an empty source gives no
			/// groups. Each enumeration walks the source again.
			/// </summary>
			private IEnumerable<IEnumerable<T>> SplitToGroups()
			{
				List<T> list = null;
				foreach (var item in m_enumerable)
				{
					if (list == null)
						list = new List<T>(m_groupSize);
					else if (list.Count == m_groupSize)
					{
						yield return list;
						list = new List<T>(m_groupSize);
					}
					list.Add(item);
				}
				if (list != null && list.Count > 0)
					yield return list;
			}
		}

		#endregion
	}
}
