namespace ELMEVEX
{
    using System;

    /// <summary>
    /// Представление интервала дат/времен. Интервал может иметь как заданные границы, так и не иметь их (на сторону левой и/или
    /// правой границы)
    /// </summary>
    public struct DateTimeInterval : IInterval<DateTime>
    {
        /// <summary>
        /// Пустой интервал - точка во времени 0.
        /// </summary>
        public static readonly DateTimeInterval Empty = new DateTimeInterval(DateTime.MinValue, DateTime.MinValue);

        /// <summary>
        /// Интервал, который представляет собой все время. Т.е. может содержать в себе любой интервал.
        /// </summary>
        public static readonly DateTimeInterval Full = new DateTimeInterval(DateTime.MinValue, DateTime.MaxValue);

        /// <summary>
        /// Invariant kept by both constructors: _start &lt;= _end. Default(DateTimeInterval) equals
        /// Empty, both bounds at DateTime.MinValue.
        /// </summary>
        private readonly DateTime _start;
        private readonly DateTime _end;

        /// <summary>
        /// Начало интервала.
        /// </summary>
        public DateTime Start
        {
            get
            {
                return this._start;
            }
        }

        /// <summary>
        /// Конец интервала.
        /// </summary>
        public DateTime End
        {
            get
            {
                return this._end;
            }
        }

        /// <summary>
        /// Середина интервала.
        /// </summary>
        public DateTime Middle
        {
            get
            {
                DateTime middle = this.Start;

                // Half the duration is added to Start rather than averaging the two tick counts,
                // so Start + End is never summed and cannot overflow. Odd tick counts round toward
                // Start: a 3-tick interval gives Start + 1 tick.
                return middle.Add(new TimeSpan((this.End - this.Start).Ticks / 2));
            }
        }

        /// <summary>
        /// Продолжительность интервала (как разница между концом и началом).
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this.End - this.Start;
            }
        }

        /// <summary>
        /// Количество дней, которые пересекает данный интервал. Например, если интервал начинается
        /// 20 числа в 10 часов и заканчивается 21 числа в 00 часов (что одно и то же, что 20 числа в 24 часа),
        /// то результат будет равен 2.
        /// </summary>
        public int IntersectDaysCount
        {
            get
            {
                // Хак, так как дата начинается с 00:00:00
                long originalStartDay = this.Start.Ticks / TimeSpan.TicksPerDay;
                // Whole-day numbers are found by integer division of ticks. For 20th 10:00 to 21st
                // 00:00 the day numbers differ by 1, so the result is 2, which counts midnight as
                // a day of its own. An empty interval gives 1.
                long originalEndDay = this.End.Ticks / TimeSpan.TicksPerDay;

                // Only DateTime ticks are compared, so Kind is ignored. An interval from MinValue
                // to MaxValue spans about 3.65 million days, which still fits in int.
                return (int)(originalEndDay - originalStartDay + 1);
            }
        }

        /// <summary>
        /// Пустой ли интервал.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Any zero-length interval counts as empty, not only the static Empty, so a point
                // interval at any time is empty.
                return this.Start == this.End;
            }
        }

        /// <summary>
        /// Создать новый интервал дат/времен.
        /// </summary>
        /// <param name="start">Начало интервала.</param>
        /// <param name="end">Конец интервала.</param>
        public DateTimeInterval(DateTime start, DateTime end)
        {
            // start equal to end is allowed and yields an empty (point) interval.
            if (start > end)
            {
                throw new ArgumentException();
            }

            this._start = start;
            this._end = end;
        }

        /// <summary>
        /// Создать новый интервал дат/времен.
        /// </summary>
        /// <param name="start">Начало интервала.</param>
        /// <param name="duration">Длительность интервала.</param>
        public DateTimeInterval(DateTime start, TimeSpan duration)
        {
            if (duration.Ticks < 0)
            {
                throw new ArgumentException();
            }

            this._start = start;
            // DateTime.Add throws ArgumentOutOfRangeException if start + duration passes
            // DateTime.MaxValue.
            this._end = start.Add(duration);
        }

        /// <summary>
        /// Содержит ли данный интервал время.
        /// </summary>
        /// <param name="dt">Проверяемое время.</param>
        /// <returns>Содержится ли время в интервале.</returns>
        public bool Contains(DateTime dt)
        {
            // Both ends are inclusive, so End itself is contained.
            return dt >= this.Start && dt <= this.End;
        }

        /// <summary>
        /// Содержит ли данный интервал другой интервал.
        /// </summary>
        /// <param name="interval">Проверяемый интервал.</param>
        /// <returns>Содержится ли интервал в интервале.</returns>
        public bool Contains(DateTimeInterval interval)
        {
            // An empty interval lying on a boundary of this one is contained.
            return interval.Start >= this.Start && interval.End <= this.End;
        }

        /// <summary>
        /// Проверка на пересечение интервалов (по времени), без учета границ.
        /// </summary>
        /// <param name="interval">Интервал для проверки.</param>
        /// <returns>Пересекаются ли интервалы.</returns>
        public bool IntersectsWith(DateTimeInterval interval)
        {
            // Strict comparisons: intervals that only touch (one's End == other's Start) do not
            // intersect, and an empty interval never intersects anything.
            return interval.End > this.Start && interval.Start < this.End;
        }

        /// <summary>
        /// Проверка на пересечение интервалов (по времени), без учета границ.
        /// </summary>
        /// <param name="start">Начало интервала.</param>
        /// <param name="end">Конец интервала.</param>
        /// <returns>Пересекаются ли интервалы.</returns>
        public bool IntersectsWith(DateTime start, DateTime end)
        {
            return end > this.Start && start < this.End;
        }

        /// <summary>
        /// Проверка на пересечение интервалов (по времени), с учетом границ.
        /// </summary>
        /// <param name="interval">Интервал для проверки.</param>
        /// <returns>Пересекаются ли интервалы.</returns>
        public bool CompleteIntersectsWith(DateTimeInterval interval)
        {
            // Inclusive comparisons: touching intervals count as intersecting, unlike
            // IntersectsWith.
            return interval.End >= this.Start && interval.Start <= this.End;
        }

        /// <summary>
        /// Узнать пересечение с другим интервалом.
        /// </summary>
        /// <param name="dt">Интервал для проверки пересечения.</param>
        /// <returns>Интервал по времени от начала пересечения до конца. Если не пересекаются, то empty.</returns>
        public DateTimeInterval Intersect(DateTimeInterval dt)
        {
            long startIntersect = Math.Max(this.Start.Ticks, dt.Start.Ticks);
            long endIntersect = Math.Min(this.End.Ticks, dt.End.Ticks);

            // Equal bounds still build an interval, so touching intervals give a zero-length
            // result at the touch point, not Empty. Callers should test IsEmpty rather than
            // compare with Empty.
            if (startIntersect <= endIntersect)
            {
                return new DateTimeInterval(new DateTime(startIntersect), new DateTime(endIntersect));
            }

            return Empty;
        }

        /// <summary>
        /// Пересечение с днем, установленным указанной датой.
        /// </summary>
        /// <param name="dt">Дата, для которой необходимо пересечение.</param>
        /// <returns>Пересечение с днем или Empty.</returns>
        public DateTimeInterval DayIntersect(DateTime dt)
        {
            // Floors to midnight by ticks, ignoring Kind. For 5 Mar 14:30 the day is 5 Mar 00:00
            // up to 1 tick before 6 Mar 00:00.
            long startDayTicks = dt.Ticks - (dt.Ticks % TimeSpan.TicksPerDay);
            // The day ends one tick before next midnight, so an interval ending exactly at
            // midnight does not reach into the following day.
            long endDayTicks = startDayTicks + TimeSpan.TicksPerDay - 1; // concrete time in this day

            long startIntersectTicks = Math.Max(this.Start.Ticks, startDayTicks);
            long endIntersectTicks = Math.Min(this.End.Ticks, endDayTicks);

            // When Start equals the last tick of the day, the bounds meet and a one-point interval
            // results rather than Empty.
            if (startIntersectTicks > endIntersectTicks)
            {
                return Empty;
            }

            return new DateTimeInterval(new DateTime(startIntersectTicks), new DateTime(endIntersectTicks));
        }

        /// <summary>
        /// Объединение с другим интервалом.
        /// </summary>
        /// <param name="interval">Интервал, с которым объединяется данный.</param>
        /// <returns>Интервал с учетом крайних дат и времен.</returns>
        public DateTimeInterval Union(DateTimeInterval interval)
        {
            // The result covers any gap between two disjoint intervals. It is a hull, not a set
            // union.
            return new DateTimeInterval(
                DataHelper.Min(this.Start, interval.Start),
                DataHelper.Max(this.End, interval.End));
        }

        /// <summary>
        /// Исключить интервал из интервала. Если интервалы пересекаются, интервал обрезается, если нет, то вернется текущий интервал.
        /// Результат может содержать два интервала, если данный интервал полностью содержит в себе текущий.
        /// </summary>
        /// <param name="interval">Интервал, по которому необходимо сделать исключение.</param>
        /// <returns>Массив (0, 1 or 2) новых интервалов без области, занятой исключаемым интервалом.</returns>
        public DateTimeInterval[] Exclude(DateTimeInterval interval)
        {
            // Tested first because the Intersect/IsEmpty steps below cannot tell full coverage
            // from a point touch.
            if (interval.Contains(this))
            {
                return new DateTimeInterval[0]; // this interval is inside exinsting - empty result
            }

            var intersect = this.Intersect(interval);
            // Point intersections from touching intervals are empty too, so touching intervals
            // return this unchanged.
            if (intersect.IsEmpty)
            {
                return new[] { this }; // doesn't intersects - return this interval as is
            }

            // intersect lies within this, so both parts have valid bounds and the constructor
            // cannot throw.
            var leftPart = new DateTimeInterval(this.Start, intersect.Start);
            var rightPart = new DateTimeInterval(intersect.End, this.End);

            if (leftPart.IsEmpty)
            {
                return new[] { rightPart };
            }

            if (rightPart.IsEmpty)
            {
                return new[] { leftPart };
            }

            // Two parts only when interval lies strictly inside this, leaving a piece on each
            // side.
            return new[] { leftPart, rightPart };
        }

        /// <summary>
        /// Получение hash-кода объекта.
        /// </summary>
        /// <returns>hash-код.</returns>
        public override int GetHashCode()
        {
            // XOR makes the hash symmetric: [a,b] and [b,a] would collide, and every empty
            // interval hashes to 0.
            return this.Start.GetHashCode() ^ this.End.GetHashCode();
        }

        /// <summary>
        /// Проверка на равенство с другим объектом.
        /// </summary>
        /// <param name="obj">Объект для проверки на рановество с данным.</param>
        /// <returns>Равен ли объект данному объекту.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is DateTimeInterval))
            {
                return false;
            }

            if (((DateTimeInterval)obj).Start == this.Start)
            {
                return ((DateTimeInterval)obj).End == this.End;
            }

            return false;
        }

        /// <summary>
        /// Транскрибация этого объекта в строку.
        /// </summary>
        /// <returns>Строка - представление текущего объекта.</returns>
        public override string ToString()
        {
            // A one-day interval prints the date once. An End at the next midnight counts as two
            // days and prints both dates.
            if (this.IntersectDaysCount == 1)
            {
                return string.Format(
                    "{0} {1}-{2}",
                    this.Start.ToShortDateString(),
                    this.Start.ToShortTimeString(),
                    this.End.ToShortTimeString());
            }

            return string.Format(
                "{0} {1} - {2} {3}",
                this.Start.ToShortDateString(),
                this.Start.ToShortTimeString(),
                this.End.ToShortDateString(),
                this.End.ToShortTimeString());
        }

        /// <summary>
        /// Объеденить все интервалы в один.
        /// </summary>
        /// <param name="items">Интервалы для объединения.</param>
        /// <returns>Результирующий интервал.</returns>
        public static DateTimeInterval? Union(System.Collections.Generic.IEnumerable<DateTimeInterval?> items)
        {
            // The enumerator is not disposed here.
            System.Collections.Generic.IEnumerator<DateTimeInterval?> enumerator = items.GetEnumerator();

            if (!enumerator.MoveNext())
            {
                return null;
            }

            DateTimeInterval? first = enumerator.Current;
            if (!first.HasValue)
            {
                // Any null item, first or later, makes the whole result null rather than being
                // skipped.
                return null;
            }

            DateTime start = first.Value.Start;
            DateTime end = first.Value.End;

            while (enumerator.MoveNext())
            {
                DateTimeInterval? current = enumerator.Current;
                if (!current.HasValue)
                {
                    return null;
                }

                start = DataHelper.Min(start, current.Value.Start);
                end = DataHelper.Max(end, current.Value.End);
            }

            // Like the instance Union, this is the enclosing hull, gaps included. An empty
            // sequence returns null, not Empty.
            return new DateTimeInterval(start, end);
        }

        /// <summary>
        /// Объеденить все интервалы в один.
        /// </summary>
        /// <param name="items">Интервалы для объединения.</param>
        /// <returns>Результирующий интервал.</returns>
        public static DateTimeInterval? Union(System.Collections.Generic.IEnumerable<DateTimeInterval> items)
        {
            System.Collections.Generic.IEnumerator<DateTimeInterval> enumerator = items.GetEnumerator();

            if (!enumerator.MoveNext())
            {
                return null;
            }

            DateTimeInterval first = enumerator.Current;

            DateTime start = first.Start;
            DateTime end = first.End;

            while (enumerator.MoveNext())
            {
                DateTimeInterval current = enumerator.Current;

                start = DataHelper.Min(start, current.Start);
                end = DataHelper.Max(end, current.End);
            }

            return new DateTimeInterval(start, end);
        }

        /// <summary>
        /// Проверка, что левый оперенд равен правому операнду по значению.
        /// </summary>
        /// <param name="left">Левый операнд.</param>
        /// <param name="right">Правый операнд.</param>
        /// <returns>Равенство операндов.</returns>
        public static bool operator ==(DateTimeInterval left, DateTimeInterval right)
        {
            return left.Start == right.Start && left.End == right.End;
        }

        /// <summary>
        /// Проверка, что левый оперенд неравен правому операнду по значению.
        /// </summary>
        /// <param name="left">Левый операнд.</param>
        /// <param name="right">Правый операнд.</param>
        /// <returns>Неравенство операндов.</returns>
        public static bool operator !=(DateTimeInterval left, DateTimeInterval right)
        {
            return left.Start != right.Start || left.End != right.End;
        }
    }
}
