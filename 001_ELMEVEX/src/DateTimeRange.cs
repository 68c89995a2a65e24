/*
 * Packs a date range into one Int16 flag word plus two Int64 arguments, holding either a fixed
 * start/end pair or a relative range measured in DateTimePart units from a reference time.
 * GetInterval decodes the flags and resolves the range against now, using GetIntervalInner to
 * round now to the unit with RoundTo and then shift it. ToCodeString and TryParseCodeString store
 * and restore the three raw fields as text. Equality and hashing compare those raw fields, not the
 * resolved interval.
 */
using System;
using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX
{
	/// <summary>
	/// Represents the range of <see cref="DateTime"/> values. 
	/// </summary>
	[UIDesignTemplate("ELMEVEX.UI.Forms.Controls.Editors.DateTimeRangeEditControl,ELMEVEX.UI")]
	public struct DateTimeRange
	{
		/// <summary>
		/// Flag bits: 0 custom start/end, 1 start bounded, 2 end bounded, 3 anchored on now, 4-6
		/// RangeType, 7-9 FixedType, 10-11 start Kind, 12-13 end Kind. A clear bit 1 or 2 means
		/// that end is infinite, so the zero flag of default(DateTimeRange) reads as an unbounded
		/// range.
		/// </summary>
		private readonly Int16 m_flag;
		/// <summary>
		/// For a custom range these hold the start and end ticks; otherwise they hold the unit
		/// offset and the unit count, and for fixed-now ranges the offset is only a direction sign.
		/// </summary>
		private readonly Int64 m_arg1, m_arg2;

		/// <summary>
		/// Gets value indicating whether the range is customized.
		/// </summary>
		public Boolean IsCustomRange
		{
			get { return (m_flag & 0x0001) == 0x0001; }
		}

		/// <summary>
		/// Gets value indicating whether the range is unlimited.
		/// </summary>
		public Boolean IsInfinity
		{
			get { return (m_flag & 0x0006) == 0x0000; }
		}

		/// <summary>
		/// Gets value indicating whether the range has lower infinite limit.
		/// </summary>
		public Boolean IsInfinityStart
		{
			get { return (m_flag & 0x0002) == 0x0000; }
		}

		/// <summary>
		/// Gets value indicating whether the range has upper infinite limit.
		/// </summary>
		public Boolean IsInfinityEnd
		{
			get { return (m_flag & 0x0004) == 0x0000; }
		}

		/// <summary>
		/// Gets value indicating whether the range is offset from datetime of <see cref="System.DateTime.Now"/>.
		/// </summary>
		public Boolean IsFixedNow
		{
			get { return (m_flag & 0x0008) == 0x0008; }
		}

		/// <summary>
		/// Gets the <see cref="DateTimePart"/> type of the range.
		/// </summary>
		public DateTimePart RangeType
		{
			get { return (DateTimePart)((byte)(m_flag >> 0x0004) & 0x0007); }
		}

		public DateTimePart FixedType
		{
			get { return (DateTimePart)((byte)(m_flag >> 0x0007) & 0x0007); }
		}

		/// <summary>
		/// Gets offset of the start of the range from datetime base value.
		/// </summary>
		public Int32 Offset
		{
			get { return IsCustomRange ? 0 : (Int32)m_arg1; }
		}

		/// <summary>
		/// Gets the number of elements of the range.
		/// </summary>
		public Int32 Size
		{
			get { return IsCustomRange ? 0 : (Int32)m_arg2; }
		}

		private DateTimeKind StartKind
		{
			get { return (DateTimeKind)((m_flag >> 0x000A) & 0x0003); }
		}

		private DateTimeKind EndKind
		{
			get { return (DateTimeKind)((m_flag >> 0x000C) & 0x0003); }
		}

		#region Constructors

		private DateTimeRange(Int16 flag, Int64 arg1, Int64 arg2)
		{
			m_flag = flag;
			m_arg1 = arg1;
			m_arg2 = arg2;
		}

		public DateTimeRange(DateTimeInterval interval)
			: this(interval.Start, interval.End) { }

		public DateTimeRange(DateTime start, DateTime end)
		{
			if (start > end)
				throw new ArgumentException("begin > end", "end");

			// 0x0007 marks a custom range with both ends bounded, and each Kind is stored so that
			// GetInterval can rebuild the DateTime values exactly.
			m_flag = (Int16)(0x0007 | ((Int16)start.Kind << 0x000A) | ((Int16)end.Kind << 0x000C));
			m_arg1 = start.Ticks;
			m_arg2 = end.Ticks;
		}

		public DateTimeRange(DateTimePart rangeType, Int32 offset)
		{
			m_flag = (Int16)(0x0006 | ((Byte)rangeType << 0x0004));
			m_arg1 = offset;
			// Covers a single unit at the given offset; for example, Day with offset -1 is all of
			// yesterday.
			m_arg2 = 0x0001;
		}

		public DateTimeRange(DateTimePart rangeType, Int32 offset, Int32 size)
		{
			Guard.ArgumentPositive(size, "size");

			m_flag = (Int16)(0x0006 | ((Byte)rangeType << 0x0004));
			m_arg1 = offset;
			m_arg2 = size;
		}

		public DateTimeRange(DateTimePart rangeType, Int32 offset, Int32 size, Boolean infinityStart, Boolean infinityEnd)
		{
			Guard.ArgumentPositive(size, "size");

			// Each infinite side clears its bound bit, so GetInterval later widens that side to
			// DateTime.MinValue or MaxValue.
			m_flag = (Int16)((infinityStart ? 0x0000 : 0x0002) | (infinityEnd ? 0x0000 : 0x0004) | ((Byte)rangeType << 0x0004));
			m_arg1 = offset;
			m_arg2 = size;
		}

		public DateTimeRange(DateTimePart rangeType, Boolean fromNow, Int32 size, DateTimePart nowRoundType)
		{
			Guard.ArgumentPositive(size, "size");

			m_flag = (Int16)(0x0008 | 0x0004 | 0x0002 | ((Byte)rangeType << 0x0004) | ((Byte)nowRoundType << 0x0007));
			// Only the sign is kept: a positive value runs forward from now, and otherwise the
			// range ends with the current unit.
			m_arg1 = fromNow ? 1 : -1;
			m_arg2 = size;
		}

		#endregion
		public DateTimeInterval GetInterval()
		{
			return GetInterval(DateTime.Now);
		}

		public DateTimeInterval GetInterval(DateTime now)
		{
			if (IsCustomRange)
				return new DateTimeInterval(new DateTime(m_arg1, this.StartKind), new DateTime(m_arg2, this.EndKind));

			if (IsInfinity)
				return new DateTimeInterval(DateTime.MinValue, DateTime.MaxValue);

			if (IsFixedNow)
			{
				DateTimeRange fix, range;
				// Forward runs from the start of the current FixedType unit to the end of size
				// RangeType units beginning with the current one. Backward runs from the start of
				// the RangeType unit size-1 back to the end of the current FixedType unit. For
				// example, Day, size 3, backward with FixedType Day covers the day before
				// yesterday through today.
				if (m_arg1 > 0)
				{
					fix = new DateTimeRange(this.FixedType, 0, 1);
					range = new DateTimeRange(this.RangeType, 0, (Int32)m_arg2);
					return new DateTimeInterval(fix.GetIntervalInner(now).Start, range.GetIntervalInner(now).End);
				}
				else
				{
					range = new DateTimeRange(this.RangeType, (Int32)(-m_arg2) + 1, (Int32)m_arg2);
					fix = new DateTimeRange(this.FixedType, 0, 1);
					return new DateTimeInterval(range.GetIntervalInner(now).Start, fix.GetIntervalInner(now).End);
				}
			}
			else
			{
				var range = GetIntervalInner(now);
				if (IsInfinityStart)
					range = new DateTimeInterval(DateTime.MinValue, range.End);
				if (IsInfinityEnd)
					range = new DateTimeInterval(range.Start, DateTime.MaxValue);
				return range;
			}
		}

		private DateTimeInterval GetIntervalInner(DateTime now)
		{
			var rangeType = this.RangeType;

			// Rounding first anchors the range to unit boundaries. The end is one tick before the
			// start of the unit that follows the last of the size units, so the interval's End is
			// inclusive. For example, Month, offset -1, size 1 in mid-month spans the whole
			// previous month.
			now = now.RoundTo(rangeType);

			switch (rangeType)
			{
				case DateTimePart.Year:
					now = now.AddYears((Int32)m_arg1);
					return new DateTimeInterval(now, now.AddYears((Int32)m_arg2).AddTicks(-1));
				case DateTimePart.Month:
					now = now.AddMonths((Int32)m_arg1);
					return new DateTimeInterval(now, now.AddMonths((Int32)m_arg2).AddTicks(-1));
				case DateTimePart.Week:
					now = now.AddDays(m_arg1 * 7);
					return new DateTimeInterval(now, now.AddDays(7 * m_arg2).AddTicks(-1));
				case DateTimePart.Day:
					now = now.AddDays(m_arg1);
					return new DateTimeInterval(now, now.AddDays(m_arg2).AddTicks(-1));
				case DateTimePart.Hour:
					now = now.AddHours(m_arg1);
					return new DateTimeInterval(now, now.AddHours(m_arg2).AddTicks(-1));
				case DateTimePart.Minute:
					now = now.AddMinutes(m_arg1);
					return new DateTimeInterval(now, now.AddMinutes(m_arg2).AddTicks(-1));
				case DateTimePart.Second:
					now = now.AddSeconds(m_arg1);
					return new DateTimeInterval(now, now.AddSeconds(m_arg2).AddTicks(-1));
				case DateTimePart.Millisecond:
					now = now.AddMilliseconds(m_arg1);
					return new DateTimeInterval(now, now.AddMilliseconds(m_arg2).AddTicks(-1));
				default:
					throw new NotSupportedException();
			}
		}

		#region String

		public String ToCodeString()
		{
			return String.Format("{0};{1};{2}", m_flag, m_arg1, m_arg2);
		}

		public static Boolean TryParseCodeString(String codeString, out DateTimeRange range)
		{
			if (!String.IsNullOrEmpty(codeString))
			{
				var split = codeString.Split(';');
				Int16 flag;
				Int64 arg1, arg2;
				// Any three numeric fields are accepted and restored unchanged. On failure the out
				// value is default, which resolves to an unbounded range.
				if (split.Length == 3 && Int16.TryParse(split[0], out flag) && Int64.TryParse(split[1], out arg1) && Int64.TryParse(split[2], out arg2))
				{
					range = new DateTimeRange(flag, arg1, arg2);
					return true;
				}
			}

			range = default(DateTimeRange);
			return false;
		}

		#endregion

		#region Equals & GetHashCode

		public override Int32 GetHashCode()
		{
			return (Int32)(m_flag ^ m_arg1 ^ m_arg2);
		}

		public override Boolean Equals(Object obj)
		{
			return obj is DateTimeRange && Equals((DateTimeRange)obj);
		}

		public Boolean Equals(DateTimeRange other)
		{
			return this.m_flag == other.m_flag
				&& this.m_arg1 == other.m_arg1
				&& this.m_arg2 == other.m_arg2;
		}

		#endregion

		public override String ToString()
		{
			// Resolves against the current clock and shows dates only, so an infinite end prints
			// the short date of DateTime.MinValue or MaxValue.
			var interval = GetInterval();
			return String.Format("{0} - {1}", interval.Start.ToShortDateString(), interval.End.ToShortDateString());
		}
	}
}
