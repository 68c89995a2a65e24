namespace ELMEVEX
{
    using System;

    /// <summary> 
    /// Временные утилиты. 
    /// </summary>
    public static class TimeHelper
    {
        /// <summary> 
        /// Сформировать дату из количества тиков. 
        /// </summary>
        /// <param name="ticks">Дата в тиках.</param>
        /// <returns>Дата и время.</returns>
        public static DateTime GetDateTime(long ticks)
        {
            var min = DateTime.MinValue;
            // Ticks here are counted from DateTime.MinValue, whose tick count is 0. Negative
            // values or values past MaxValue throw.
            return min.AddTicks(ticks);
        }

        /// <summary> 
        /// Получить дату из количества тиков. 
        /// </summary>
        /// <param name="ticks">Дата в тиках.</param>
        /// <returns>Дата и время.</returns>
        public static DateTime GetDate(long ticks)
        {
            return GetDateTime(ticks).Date;
        }

        /// <summary>
        /// Растянуть интервал на заданное число дней с учетом границ (для отладки).
        /// </summary>
        /// <param name="interval">Интервал, на который будет растянут интервал дней.</param>
        /// <param name="days">Количество дней для растяжения интервала.</param>
        /// <returns>Новый растянутый интервал.</returns>
        public static Interval StrechInterval(Interval interval, int days = 1)
        {
            // Only interval.Start is used; the original End is discarded.
            var start = GetDateTime(interval.Start).Date.Ticks;
            // The result runs from midnight of the start day to midnight days later. With days = 1
            // and Start at 5 Mar 14:00 this is 5 Mar 00:00 to 6 Mar 00:00. A negative days value
            // makes end precede start and the constructor throws.
            var end = GetDateTime(interval.Start).Date.AddTicks(days * TimeSpan.TicksPerDay).Ticks;
            return new Interval(start, end);
        }

        /// <summary> 
        /// Получить количество минут. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество минут в интервале.</returns>
        public static double TotalMinutes(long ticks)
        {
            return TimeSpan.FromTicks(ticks).TotalMinutes;
        }

        /// <summary> 
        /// Получить количество часов. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество часов в интервале.</returns>
        public static double TotalHours(long ticks)
        {
            return TimeSpan.FromTicks(ticks).TotalHours;
        }

        /// <summary> 
        /// Получить количество дней. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество дней в интервале.</returns>
        public static double TotalDays(long ticks)
        {
            return TimeSpan.FromTicks(ticks).TotalDays;
        }

        /// <summary> 
        /// Получить количество минут. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество минут в интервале.</returns>
        public static int Minutes(long ticks)
        {
            // Components give only the remainder within the larger unit: 90 minutes gives Minutes
            // 30 and Hours 1.
            return TimeSpan.FromTicks(ticks).Minutes;
        }

        /// <summary> 
        /// Получить количество часов. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество часов в интервале.</returns>
        public static int Hours(long ticks)
        {
            return TimeSpan.FromTicks(ticks).Hours;
        }

        /// <summary> 
        /// Получить количество дней. 
        /// </summary>
        /// <param name="ticks">Интервал.</param>
        /// <returns>Количество дней в интервале.</returns>
        public static int Days(long ticks)
        {
            return TimeSpan.FromTicks(ticks).Days;
        }

        /// <summary>
        /// Получить дни из даты.
        /// </summary>
        /// <param name="date">Дата, из которой необходимо получить дни.</param>
        /// <returns>Дни.</returns>
        public static int GetDays(this DateTime date)
        {
            // Truncates toward zero to whole days since DateTime.MinValue. Kind is ignored.
            return (int)TotalDays(date.Ticks);
        }
    }
}
