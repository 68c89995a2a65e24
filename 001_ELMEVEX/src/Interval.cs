namespace ELMEVEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Интервал, содержащий только начальную и конечную точку интервала.
    /// </summary>
    public class Interval : ICloneable, IEnumerable<long>
    {
        /// <summary>
        /// Пустой интервал: начало и конец равны минимальному значению. 
        /// </summary>
        public static Interval Empty
        {
            get
            {
                // A new instance each call, because Interval is mutable through Step. Empty equals
                // itself by Equals but not by reference.
                return new Interval(long.MinValue, long.MinValue);
            }
        }

        /// <summary>
        /// Создает интервал из двух границ.
        /// </summary>
        /// <param name="start">Начало интервала.</param>
        /// <param name="end">Конец интервала.</param>
        public Interval(long start, long end)
        {
            if (end < start)
            {
                throw new ArgumentException();
            }

            this.Start = start;
            this.End = end;

            // Step defaults to one hour in ticks. Enumeration assumes Start and End are ticks.
            this.Step = TimeSpan.TicksPerHour;
        }

        /// <summary>
        /// Интервал из переменных даты и времени.
        /// </summary>
        /// <param name="start">Дата и время начала интервала.</param>
        /// <param name="end">Дата и время конца интервала.</param>
        public Interval(DateTime start, DateTime end)
            : this(start.Ticks, end.Ticks)
        {
        }

        /// <summary>
        /// Начало интервала в единицах времени. 
        /// </summary>
        public long Start { get; private set; }

        /// <summary>
        /// Конец интервала в единицах времени. 
        /// </summary>
        public long End { get; private set; }

        /// <summary>
        /// Продолжительность интервала в еденицах времени.
        /// </summary>
        public long Duration
        {
            // Can overflow for Empty-style bounds near long.MinValue combined with large End
            // values.
            get { return this.End - this.Start; }
        }

        /// <summary>
        /// Метод перебора значений интервала. Определен как свойство для того, чтобы задавать разные шаги.
        /// По умолчанию шаг равен 1 часу.
        /// </summary>
        public long Step { get; set; }

        /// <summary>
        /// Дата начала интервала.
        /// </summary>
        public DateTime StartDate
        {
            // Ticks are added to DateTime.MinValue, whose tick count is 0, so this matches new
            // DateTime(Start). It throws for Empty, whose ticks are long.MinValue.
            get { return TimeHelper.GetDateTime(this.Start); }
        }

        /// <summary>
        /// Дата конца интервала.
        /// </summary>
        public DateTime EndDate
        {
            get { return TimeHelper.GetDateTime(this.End); }
        }

        /// <summary>
        /// Проверка, что заданная дата входит в интервал.
        /// </summary>
        /// <param name="position">Дата, которую проверят на вхождение в интервал.</param>
        /// <returns>Входит ли дата в интервал.</returns>
        public bool Contains(long position)
        {
            return this.Start <= position && position <= this.End;
        }

        /// <summary>
        /// Проверка, что заданный интервал входит в интервал.
        /// </summary>
        /// <param name="i">Интервал, который проверяется на вхождение в другой интервал.</param>
        /// <returns>Входит ли интервал в проверяемый интервал.</returns>
        public bool Contains(Interval i)
        {
            // A null interval is never contained. Bounds are inclusive.
            return i != null && this.Start <= i.Start && i.End <= this.End;
        }

        /// <summary>
        /// Проверка на пересечение интервалов.
        /// </summary>
        /// <param name="i">Интервал для проверки на пересечение.</param>
        /// <returns>Пересекаются ли два интервала.</returns>
        public bool IntersectsWith(Interval i)
        {
            // Inclusive: intervals that only touch at an endpoint intersect.
            return i != null && i.End >= this.Start && this.End >= i.Start;
        }

        /// <summary>
        /// Проверка на пересечение интервалов только с учетом внутреннего пересечения (без учета крайних точек)
        /// </summary>
        /// <param name="i">Интервал для проверки на пересечение.</param>
        /// <returns>Пересекаются ли два интервала.</returns>
        public bool IntersectsWithExcludingBounds(Interval i)
        {
            return i != null && i.End > this.Start && this.End > i.Start;
        }

        /// <summary>
        /// Проверка на равенство текущего объекта с другим объектом.
        /// </summary>
        /// <param name="obj">Объект для проверки на равность с данным объектом.</param>
        /// <returns>Равен ли другой объект данному.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Interval)) return false;

            var interval = obj as Interval;
            // Step is not compared, so intervals with different steps are equal, consistent with
            // GetHashCode.
            return this.Start == interval.Start && this.End == interval.End;
        }

        /// <summary>
        /// Получение hash-кода объекта.
        /// </summary>
        /// <returns>hash-код объекта.</returns>
        public override int GetHashCode()
        {
            return this.Start.GetHashCode() ^ this.End.GetHashCode();
        }

        /// <summary>
        /// Клонирование данного объекта.
        /// </summary>
        /// <returns>Новый объект с такими же характеристиками.</returns>
        public object Clone()
        {
            // Step is not copied; the clone returns to the default one-hour step.
            return new Interval(this.Start, this.End);
        }

        /// <summary>
        /// Объединить два интервала.
        /// </summary>
        /// <param name="t1">Первый интервал для объединения.</param>
        /// <param name="t2">Второй интервал для объединения.</param>
        /// <returns>Интервал начало которого начинается на начале первого, а конец на конце второго интервала.</returns>
        public static Interval Union(Interval t1, Interval t2)
        {
            if (t1 == null)
            {
                // Both null gives a fresh Empty. A single non-null argument is returned as the
                // same instance, not a copy.
                return t2 ?? Interval.Empty;
            }

            if (t2 == null)
            {
                return t1;
            }

            if (t1.Equals(Interval.Empty))
            {
                return t2;
            }

            if (t2.Equals(Interval.Empty))
            {
                return t1;
            }

            var start = Math.Min(t1.Start, t2.Start);
            var end = Math.Max(t1.End, t2.End);

            // This is the enclosing hull: a gap between disjoint inputs is included.
            return new Interval(start, end);
        }

        /// <summary>
        /// Взять пересечение двух интервалов.
        /// </summary>
        /// <param name="t1">Первый интервал для нахождения пересечения.</param>
        /// <param name="t2">Второй интервал для нахождения пересечения.</param>
        /// <returns>Пересекающийся интервал от максимального начала до минимального конца.</returns>
        public static Interval Intersect(Interval t1, Interval t2)
        {
            if (t1 == null)
            {
                return t2 ?? Interval.Empty;
            }

            if (t2 == null)
            {
                // A null argument acts as the whole range here, so the other interval is returned
                // unchanged.
                return t1;
            }

            var start = Math.Max(t1.Start, t2.Start);
            var end = Math.Min(t1.End, t2.End);

            // Touching intervals give a zero-length interval at the touch point, not Empty.
            if (end < start) return Empty;

            return new Interval(start, end);
        }

        /// <summary>
        /// Симметричная разница слева. Только для перекрывающихся интервалов.
        /// </summary>
        /// <param name="t1">Первый интервал для нахождения разницы.</param>
        /// <param name="t2">Второй интервал для нахождения разницы.</param>
        /// <returns>Разницу с левой стороны.</returns>
        public static Interval SymetricDifferenceLeft(Interval t1, Interval t2)
        {
            if (t1 == null)
            {
                return t2 ?? Interval.Empty;
            }

            if (t2 == null)
            {
                return t1;
            }

            if (!t1.IntersectsWith(t2))
            {
                // Unlike SymetricDifferenceRight, a non-overlapping pair returns t1 here.
                return t1;
            }

            if (t1.Start < t2.Start)
            {
                return new Interval(t1.Start, t2.Start);
            }

            // The result spans the two starts whichever is first, so it may lie in t2 rather than
            // t1. For [5,10] and [3,8] it is [3,5].
            return new Interval(t2.Start, t1.Start);
        }

        /// <summary>
        /// Симметричная разница справа. Только для перекрывающихся интервалов.
        /// </summary>
        /// <param name="t1">Первый интервал для нахождения разницы.</param>
        /// <param name="t2">Второй интервал для нахождения разницы.</param>
        /// <returns>Разницу с правой стороны.</returns>
        public static Interval SymetricDifferenceRight(Interval t1, Interval t2)
        {
            if (t1 == null)
            {
                return t2 ?? Interval.Empty;
            }
            
            if (t2 == null)
            {
                return t1;
            }

            if (!t2.IntersectsWith(t1))
            {
                // A non-overlapping pair returns t2 here, not t1.
                return t2;
            }

            if (t1.End < t2.End)
            {
                return new Interval(t1.End, t2.End);
            }

            // The result spans the two ends. For [1,10] and [3,8] it is [8,10].
            return new Interval(t2.End, t1.End);
        }

        /// <summary>
        /// Интерфейс IEnumerable метод GetEnumerator.
        /// </summary>
        /// <returns>Интерфейс IEnumerator.</returns>
        public IEnumerator<long> GetEnumerator()
        {
            return this.GetEnumerable().GetEnumerator();
        }

        /// <summary>
        /// Интерфейс IEnumerable метод GetEnumerator.
        /// </summary>
        /// <returns>Интерфейс IEnumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private IEnumerable<long> GetEnumerable()
        {
            long start = this.Start;
            // End is inclusive: [0, 2h] with an hourly step yields 0, 1h, 2h. A Step of zero or
            // less never ends. Since Step is settable and read on each pass, changing it
            // mid-enumeration alters the sequence.
            while (start <= this.End)
            {
                yield return start;
                // Can overflow and wrap negative when End is near long.MaxValue, so the loop would
                // then continue.
                start += this.Step;
            }
        }

        /// <summary>
        /// Транскрибация данного объекта в строку.
        /// </summary>
        /// <returns>Строковое представление данного объекта.</returns>
        public override string ToString()
        {
            if (this.Equals(Interval.Empty))
            {
                return "Empty";
            }

            return string.Format("{0} - {1}", this.StartDate, this.EndDate);
        }
    }
}
