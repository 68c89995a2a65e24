/*
 * Provides calendar arithmetic on DateTime values: stepping by a DateTimePart unit, adding with
 * clamping at DateTime.MinValue or MaxValue instead of throwing, truncating to a unit, and
 * flooring or ceiling to a tick grid. RoundTo is also what DateTimeRange uses to anchor its
 * intervals. The public Floor and Ceil overloads convert to ticks and delegate to the internal
 * Int64 versions, which hold all the grid logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX
{
	public static class DateTimeExtensions
	{
		public static DateTime Add(this DateTime date, DateTimePart dateTimePart, Int32 times)
		{
			switch (dateTimePart)
			{
				case DateTimePart.Year:
					return date.AddYears(times);
				case DateTimePart.Month:
					return date.AddMonths(times);
				// Weeks are added as seven whole days.
				case DateTimePart.Week:
					return date.AddDays(7 * times);
				case DateTimePart.Day:
					return date.AddDays(times);
				case DateTimePart.Hour:
					return date.AddHours(times);
				case DateTimePart.Minute:
					return date.AddMinutes(times);
				case DateTimePart.Second:
					return date.AddSeconds(times);
				case DateTimePart.Millisecond:
					return date.AddMilliseconds(times);
				default:
					throw new NotSupportedException();
			}
		}

		public static DateTime SafeAdd(this DateTime date, DateTimePart dateTimePart, Int32 times)
		{
			// The DateTime Add methods report an out-of-range result with
			// ArgumentOutOfRangeException, which is an ArgumentException; it is caught here and
			// replaced by the bound on the side the step was heading.
			try
			{
				return date.Add(dateTimePart, times);
			}
			catch (ArgumentException)
			{
				return times < 0 ? DateTime.MinValue : DateTime.MaxValue;
			}
		}

		public static DateTime SafeAdd(this DateTime date, Int32 days, Int32 hours, Int32 minutes)
		{
			// Each component is scaled to ticks as Int64 before summing, and the sum is then
			// clamped by the tick overload.
			return date.SafeAdd(TimeSpan.TicksPerDay * days
				+ TimeSpan.TicksPerHour * hours
				+ TimeSpan.TicksPerMinute * minutes
			);
		}

		/// <summary>
		/// Returns a new DateTime that adds the value of the specified TimeSpan to the value of this instance.
		/// </summary>
		/// <param name="date">The first date.</param>
		/// <param name="span">A positive or negative time interval.</param>
		/// <returns>A DateTime whose value is the sum of the date and time represented by this instance and the time interval represented by span.</returns>
		public static DateTime SafeAdd(this DateTime date, TimeSpan span)
		{
			return date.SafeAdd(span.Ticks);
		}

		public static DateTime SafeAdd(this DateTime date, Int64 ticks)
		{
			// The range check runs on the raw tick sum, so an out-of-range result is clamped
			// instead of being thrown by the DateTime constructor.
			ticks += date.Ticks;

			if (ticks < DateTime.MinValue.Ticks)
				return DateTime.MinValue;

			if (ticks > DateTime.MaxValue.Ticks)
				return DateTime.MaxValue;

			return new DateTime(ticks);
		}

		#region RoundTo

		/// <summary>
		/// Rounds the value of the specific <see cref="DateTime"/> to the specific <see cref="DateTimePart"/>.
		/// </summary>
		/// <returns>A new <see cref="DateTime"/> that is rounded to the specific <see cref="DateTimePart"/>.</returns>
		public static DateTime RoundTo(this DateTime dt, DateTimePart dataTimePart)
		{
			switch (dataTimePart)
			{
				case DateTimePart.Year:
					return new DateTime(dt.Year, 1, 1, 0, 0, 0, dt.Kind);
				case DateTimePart.Month:
					return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
				case DateTimePart.Week:
					// Weeks start on Monday. DayOfWeek numbers Sunday as 0, so Sunday steps back
					// six days and any other day steps back DayOfWeek minus 1; for example,
					// Wednesday (3) moves back 2 days.
					if (dt.DayOfWeek == DayOfWeek.Sunday)
						return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind).AddDays(-6);
					else
						return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind).AddDays(1 - (Int32)dt.DayOfWeek);
				case DateTimePart.Day:
					// Removing the remainder of the ticks modulo the unit truncates the smaller
					// parts while keeping the Kind.
					return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerDay), dt.Kind);
				case DateTimePart.Hour:
					return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerHour), dt.Kind);
				case DateTimePart.Minute:
					return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerMinute), dt.Kind);
				case DateTimePart.Second:
					return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerSecond), dt.Kind);
				case DateTimePart.Millisecond:
					return new DateTime(dt.Ticks - (dt.Ticks % TimeSpan.TicksPerMillisecond), dt.Kind);
				default:
					throw new NotSupportedException();
			}
		}

		#endregion

		public static DateTime Min(params DateTime[] dts)
		{
			// Throws for a null or empty array; on ties the first of the equal values is kept.
			Guard.ArgumentIsNotNullOrEmpty(dts, "dts");

			DateTime min = dts[0];
			for (Int32 i = 1; i < dts.Length; i++)
				if (dts[i] < min)
					min = dts[i];
			return min;
		}

		public static DateTime Max(params DateTime[] dts)
		{
			Guard.ArgumentIsNotNullOrEmpty(dts, "dts");

			DateTime max = dts[0];
			for (Int32 i = 1; i < dts.Length; i++)
				if (dts[i] > max)
					max = dts[i];
			return max;
		}

		#region Floor

		public static DateTime Floor(this DateTime date, TimeSpan span, DateTime baseDate)
		{
			return new DateTime(DateTimeExtensions.Floor(date.Ticks, span.Ticks, baseDate.Ticks));
		}

		public static DateTime Floor(this DateTime date, TimeSpan span)
		{
			return new DateTime(DateTimeExtensions.Floor(date.Ticks, span.Ticks));
		}

		#endregion

		#region Ceil

		public static DateTime Ceil(this DateTime date, TimeSpan span, DateTime baseDate)
		{
			return new DateTime(DateTimeExtensions.Ceil(date.Ticks, span.Ticks, baseDate.Ticks));
		}

		public static DateTime Ceil(this DateTime date, TimeSpan span)
		{
			return new DateTime(DateTimeExtensions.Ceil(date.Ticks, span.Ticks));
		}

		#endregion

		#region Internal

		internal static Int64 Floor(Int64 date, Int64 span)
		{
			return Floor(date, span, 0L);
		}

		internal static Int64 Floor(Int64 date, Int64 span, Int64 baseDate)
		{
			Guard.ArgumentPositive(span, "span");

			// A base later than the date is ignored and the grid falls back to tick 0. For
			// example, date 17, span 5, base 3 gives 17-3=14, remainder 4, floored to 10, result
			// 13.
			if (baseDate > date)
				baseDate = 0;
			date -= baseDate;
			var diff = date % span;
			if (diff != 0)
				date -= diff;
			return baseDate + date;
		}

		internal static Int64 Ceil(Int64 date, Int64 span)
		{
			return Ceil(date, span, 0L);
		}

		internal static Int64 Ceil(Int64 date, Int64 span, Int64 baseDate)
		{
			Guard.ArgumentPositive(span, "span");

			if (baseDate > date)
				baseDate = 0;
			date -= baseDate;
			var diff = date % span;
			if (diff != 0)
			{
				// Ceil moves up by span minus the remainder: date 17, span 5, base 3 gives 14,
				// remainder 4, move 1, result 18. If that move would reach DateTime.MaxValue.Ticks
				// it floors instead, so the result can still be constructed.
				var move = span - diff;
				if (DateTime.MaxValue.Ticks - (date + baseDate) > move)
					date += move;
				else
					date -= diff;
			}
			return date + baseDate;
		}

		#endregion

		#region Union & Intersection

		public static DateTimeInterval Union(this IEnumerable<DateTimeInterval> intervals)
		{
			var enumerator = intervals.GetEnumerator();
			// An empty sequence has no union and throws; otherwise the intervals are folded left,
			// each merged into the running result by DateTimeInterval.Union.
			if (!enumerator.MoveNext())
				throw new ArgumentException();

			var union = enumerator.Current;
			while (enumerator.MoveNext())
				union = union.Union(enumerator.Current);
			return union;
		}

		#endregion
	}
}
