/*
 * Keeps a set of time intervals as a list sorted by Start with no two entries overlapping, so the
 * set reads as the union of everything added. Add merges a new interval into the list through the
 * binary search FindIndex, and Remove, Contains and the intersection methods use the same search
 * to find where to look. Union, Opposite and Intersect build new sets and leave this one
 * unchanged, some of them filling the result list directly because their output is already sorted
 * and disjoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Utils;
using Math = System.Math;

namespace ELMEVEX.Collections.Specialized
{
    public sealed class DateTimeIntervalSet : IEnumerable<DateTimeInterval>
    {
        #region Fields

        /// <summary>
        /// Invariant kept by Add: sorted by Start, non-empty and non-overlapping; Range, FindIndex
        /// and the opposite and intersect logic depend on it.
        /// </summary>
        private readonly IList<DateTimeInterval> m_intervals;

        #endregion

        #region Properties

        public int Count
        {
            get { return m_intervals.Count; }
        }

        public DateTimeInterval Range
        {
            get
            {
                if (m_intervals.Count == 0) return DateTimeInterval.Empty;
                // Relies on the sort order: the first entry has the earliest Start and the last
                // has the latest End.
                return new DateTimeInterval(m_intervals[0].Start, m_intervals[m_intervals.Count - 1].End);
            }
        }

        #endregion

        #region Constructors

        public DateTimeIntervalSet()
        {
            m_intervals = new List<DateTimeInterval>();
        }

        public DateTimeIntervalSet(DateTimeIntervalSet set)
        {
            m_intervals = new List<DateTimeInterval>(set.Count);
            // Copies the list directly because the source is already sorted and disjoint.
            m_intervals.AddRange(set.m_intervals);
        }

        public DateTimeIntervalSet(ICollection<DateTimeInterval> intervals)
        {
            m_intervals = new List<DateTimeInterval>(intervals.Count);
            AddRange(intervals);
        }

        public DateTimeIntervalSet(IEnumerable<DateTimeInterval> intervals)
        {
            m_intervals = new List<DateTimeInterval>();
            AddRange(intervals);
        }

        private DateTimeIntervalSet(int capacity)
        {
            m_intervals = new List<DateTimeInterval>(capacity);
        }

        #endregion

        #region Public

        #region Add, AddRange, Remove

        /// <summary>
        /// Empty intervals are ignored. An interval wholly after the last entry or wholly before
        /// the first is appended or prepended without searching; one that only touches an end (for
        /// example last.End equal to interval.Start) goes through the merge path.
        /// </summary>
        public void Add(DateTimeInterval interval)
        {
            if (interval.IsEmpty)
                return;

            if (m_intervals.Count == 0)
            {
                m_intervals.Add(interval);
                return;
            }

            var last = m_intervals[m_intervals.Count - 1];
            if (last.End < interval.Start)
            {
                m_intervals.Add(interval);
                return;
            }

            var first = m_intervals[0];
            if (first.Start > interval.End)
            {
                m_intervals.Insert(0, interval);
                return;
            }

            // The end search starts at startIndex because End is never before Start; either index
            // may still name a neighbor that does not overlap, which the two adjustments below
            // correct.
            int startIndex = FindIndex(interval.Start);
            int endIndex = FindIndex(interval.End, startIndex);

            if (startIndex < endIndex)
            {
                var endInterval = m_intervals[endIndex];
                if (endInterval.Start > interval.End) endIndex -= 1;
            }

            if (startIndex < endIndex)
            {
                var startInterval = m_intervals[startIndex];
                if (startInterval.End < interval.Start) startIndex += 1;
            }

            // One candidate entry left: the new interval goes before it, after it or is unioned
            // into it.
            if (startIndex == endIndex)
            {
                var innerInterval = m_intervals[startIndex];
                if (innerInterval.Start > interval.End) m_intervals.Insert(startIndex, interval);
                else if (innerInterval.End < interval.Start) m_intervals.Insert(startIndex + 1, interval);
                else m_intervals[startIndex] = innerInterval.Union(interval);
                return;
            }

            // Several overlapping entries: they collapse into startIndex and the rest are removed
            // from the back. Example with hours: [1-3],[5-7],[9-11] plus [6-10] gives startIndex 1
            // and endIndex 2, so slot 1 becomes the union of [5-7], [9-11] and [6-10], slot 2 is
            // removed and two entries remain.
            m_intervals[startIndex] = m_intervals[startIndex].Union(m_intervals[endIndex]).Union(interval);
            for (int i = endIndex; i > startIndex; i--)
                m_intervals.RemoveAt(i);
        }

        /// <summary>
        /// Finds stored entries the way Add does, but deletes every stored entry that overlaps the
        /// given interval in full rather than trimming it; returns false when none overlaps.
        /// </summary>
        public bool Remove(DateTimeInterval interval)
        {
            if (m_intervals.Count == 0 || interval.IsEmpty)
                return false;

            if (m_intervals[m_intervals.Count - 1].End < interval.Start) return false;
            if (m_intervals[0].Start > interval.End) return false;

            var startIndex = FindIndex(interval.Start);
            var endIndex = FindIndex(interval.End, startIndex);

            if (startIndex < endIndex)
            {
                var endInterval = m_intervals[endIndex];
                if (endInterval.Start > interval.End) endIndex -= 1;
            }

            if (startIndex < endIndex)
            {
                var startInterval = m_intervals[startIndex];
                if (startInterval.End < interval.Start) startIndex += 1;
            }

            if (startIndex == endIndex)
            {
                var innerInterval = m_intervals[startIndex];
                if (innerInterval.Start > interval.End) return false;
                if (innerInterval.End < interval.Start) return false;
                m_intervals.RemoveAt(startIndex);
                return true;
            }

            for (int i = endIndex; i >= startIndex; i--)
                m_intervals.RemoveAt(i);
            return true;
        }

        public void Add(DateTimeIntervalSet set)
        {
            foreach (var interval in set)
                Add(interval);
        }

        /// <summary>
        /// Sorting by Start first means most calls take the append fast path in Add.
        /// </summary>
        public void AddRange(IEnumerable<DateTimeInterval> intervals)
        {
            foreach (var interval in intervals.OrderBy(x => x.Start))
                Add(interval);
        }

        #endregion

        #region Contains, Intersects

        /// <summary>
        /// Checks only the entry FindIndex returns; an empty set is false without searching.
        /// </summary>
        public bool Contains(System.DateTime dateTime)
        {
            return Count > 0 && m_intervals[FindIndex(dateTime)].Contains(dateTime);
        }

        /// <summary>
        /// True when the single stored entry found for interval.Start contains the whole interval.
        /// </summary>
        public bool Contains(DateTimeInterval interval)
        {
            return Count > 0 && m_intervals[FindIndex(interval.Start)].Contains(interval);
        }

        public bool IntersectsWith(DateTimeInterval interval)
        {
            return GetIntersectIntervals(interval).Any();
        }

        #endregion

        #region Union, Opposite & Exclusion

        public DateTimeIntervalSet Union(DateTimeIntervalSet intervals)
        {
            if (Count == 0 && intervals.Count == 0)
                return new DateTimeIntervalSet();

            if (Count == 0)
                return new DateTimeIntervalSet(intervals);

            if (intervals.Count == 0)
                return new DateTimeIntervalSet(this);

            // Merging the sorted concatenation with Add joins overlapping entries from both sets;
            // the capacity is only a starting size.
            var result = new DateTimeIntervalSet(Math.Max(Count, intervals.Count));
            foreach (var interval in m_intervals.Concat(intervals).OrderBy(x => x.Start))
                result.Add(interval);
            return result;
        }

        public DateTimeIntervalSet Opposite()
        {
            // The gaps around n disjoint entries number at most n + 1, which sets the capacity;
            // the gaps come out sorted and disjoint, so they go straight into the list.
            var result = new DateTimeIntervalSet(Count + 1);
            foreach (var interval in GetOppositeIntervals())
                result.m_intervals.Add(interval);
            return result;
        }

        public DateTimeIntervalSet Intersect(DateTimeInterval interval)
        {
            if (Count == 0 || interval.IsEmpty)
                return new DateTimeIntervalSet();
            // The capacity is only a starting size; the results from GetIntersectIntervals are
            // already sorted and disjoint and are added directly.
            var result = new DateTimeIntervalSet(4);
            result.m_intervals.AddRange(GetIntersectIntervals(interval));
            return result;
        }

        public DateTimeIntervalSet Intersect(DateTimeIntervalSet intervals)
        {
            if (Count == 0 || intervals.Count == 0)
                return new DateTimeIntervalSet();

            var result = new DateTimeIntervalSet(Math.Max(m_intervals.Count, intervals.Count));
            // Each entry of this set is clipped against the overlapping entries of the other set,
            // walking this set in order, so results stay sorted.
            foreach (var thatInterval in m_intervals)
                foreach (var newInterval in intervals.GetIntersectIntervals(thatInterval))
                {
                    var interval = thatInterval.Intersect(newInterval);
                    if (!interval.IsEmpty)
                        result.m_intervals.Add(interval);
                }
            return result;
        }

        /// <summary>
        /// Yields the entry found for interval.Start clipped to interval, then each later entry
        /// whole until one ending after interval.End, which is clipped; an empty clip there ends
        /// the sequence.
        /// </summary>
        public IEnumerable<DateTimeInterval> GetIntersectIntervals(DateTimeInterval interval)
        {
            if (Count == 0) yield break;

            int startIndex = FindIndex(interval.Start);
            var newInterval = m_intervals[startIndex].Intersect(interval);
            if (!newInterval.IsEmpty)
                yield return newInterval;

            while (++startIndex < Count)
            {
                newInterval = m_intervals[startIndex];
                if (newInterval.End > interval.End)
                {
                    newInterval = newInterval.Intersect(interval);
                    if (newInterval.IsEmpty) yield break;
                }
                yield return newInterval;
            }
        }

        /// <summary>
        /// An empty set yields Full; otherwise yields the gap before the first entry, the gaps
        /// between neighbors and the gap after the last, skipping empty ones.
        /// </summary>
        public IEnumerable<DateTimeInterval> GetOppositeIntervals()
        {
            if (m_intervals.Count == 0) yield return DateTimeInterval.Full;
            else
            {
                var intervalsCopy = m_intervals.OrderBy(x => x.Start).ThenBy(x => x.End).ToList();

                var first = new DateTimeInterval(System.DateTime.MinValue, intervalsCopy[0].Start);
                if (!first.IsEmpty)
                    yield return first;

                for (int i = 1; i < intervalsCopy.Count; i++)
                {
                    var middle = new DateTimeInterval(intervalsCopy[i - 1].End, intervalsCopy[i].Start);
                    if (!middle.IsEmpty)
                        yield return middle;
                }

                var last = new DateTimeInterval(intervalsCopy[intervalsCopy.Count - 1].End, System.DateTime.MaxValue);
                if (!last.IsEmpty)
                    yield return last;
            }
        }

        #endregion

        #region IEnumerable<DateTimeInterval>

        public IEnumerator<DateTimeInterval> GetEnumerator()
        {
            return m_intervals.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Searches from the first entry.
        /// </summary>
        private int FindIndex(System.DateTime intervalStart)
        {
            return FindIndex(intervalStart, 0);
        }

        /// <summary>
        /// Binary search in indexStart..Count-1 that stops early at an entry whose Start..End holds
        /// the time; otherwise it returns where the bounds met, which may be a neighbor and not a
        /// containing entry. An empty list returns indexStart, so callers check Count first.
        /// </summary>
        private int FindIndex(System.DateTime intervalStart, int indexStart)
        {
            int indexEnd = m_intervals.Count - 1;
            int mid = (indexStart + indexEnd) / 2;
            while (indexStart < indexEnd)
            {
                if (intervalStart < m_intervals[mid].Start)
                    indexEnd = mid - 1;
                else if (intervalStart > m_intervals[mid].End)
                    indexStart = mid + 1;
                else
                {
                    indexStart = mid;
                    break;
                }
                mid = (indexStart + indexEnd) / 2;
            }
            return indexStart;
        }

        #endregion

        #region Equals

        /// <summary>
        /// Compares the stored entries in order with CollectionHelper.SequenceEqual.
        /// </summary>
        public bool Equals(DateTimeIntervalSet other)
        {
            return CollectionHelper.SequenceEqual(m_intervals, other.m_intervals);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            var set = obj as DateTimeIntervalSet;
            if (set == null)
                return false;
            return m_intervals.Count == set.m_intervals.Count && CollectionHelper.SequenceEqual(m_intervals, set.m_intervals);
        }

        public override int GetHashCode()
        {
            // Every set gets the same hash, which stays consistent with the content-based Equals.
            return GetType().GetHashCode();
        }

        #endregion

        #region == & !=

        public static bool operator ==(DateTimeIntervalSet left, DateTimeIntervalSet right)
        {
            // object.Equals handles null on either side and then calls the Equals(object)
            // override.
            return Equals(left, right);
        }

        public static bool operator !=(DateTimeIntervalSet left, DateTimeIntervalSet right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
