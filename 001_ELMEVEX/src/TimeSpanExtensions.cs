namespace ELMEVEX
{
    using System;
    using System.Text;

    using ELMEVEX.Utils;

    /// <summary>
    /// Расширения для объекта времени.
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Обычный вид таймспана с 2-мя переменными времени.
        /// </summary>
        /// <param name="span">Время от и до.</param>
        /// <returns>Читаемый вид времени от и до.</returns>
        public static string ToLongString(this TimeSpan span)
        {
            return ToLongString(span, 2);
        }

        /// <summary>
        /// Обычный вид таймспана с N-буквенным временем.
        /// </summary>
        /// <param name="span">Время от и до.</param>
        /// <param name="maxParts">Максимальное число частей.</param>
        /// <returns>Читаемый вид времени от и до.</returns>
        public static string ToLongString(this TimeSpan span, int maxParts)
        {
            Guard.ArgumentPositive(maxParts, "maxParts");

            var sb = new StringBuilder();

            var partsNumber = 0;

            // Parts go largest unit first, and zero-valued units are skipped without using up a
            // slot. 1d 0h 5m 3s with two parts gives "1d 5m".
            if (span.Days != 0)
            {
                sb.Append(span.Days);
                sb.Append("d ");
                partsNumber++;
            }

            // Negative spans show a sign on every component: -90 minutes gives "-1h -30m".
            if (span.Hours != 0 && partsNumber < maxParts)
            {
                sb.Append(span.Hours);
                sb.Append("h ");
                partsNumber++;
            }

            if (span.Minutes != 0 && partsNumber < maxParts)
            {
                sb.Append(span.Minutes);
                sb.Append("m ");
                partsNumber++;
            }

            // && binds before ||, so a span with no nonzero day, hour or minute part always prints
            // seconds: zero gives "0s". Milliseconds are never shown.
            if (span.Seconds != 0 && partsNumber < maxParts || partsNumber == 0)
            {
                sb.Append(span.Seconds);
                sb.Append("s ");
                partsNumber++;
            }

            // Drops the trailing space. At least one part is always appended, so the builder is
            // never empty here.
            sb.Remove(sb.Length - 1, 1);
            
            return sb.ToString();
        }

        /// <summary>
        /// Отсечение времени до делителя данного времени. Например, для того, чтобы получить дату в 10 минут необходимо
        /// вызвать date.Floor(new TimeSpan(0, 10, 0))
        /// </summary>
        /// <param name="date">Дата, для которой необходимо применить функцию.</param>
        /// <param name="span">Время, для которого необходимо найти делитель.</param>
        /// <returns>Время, которое делится нацело на заданное время.</returns>
        public static TimeSpan Floor(this TimeSpan date, TimeSpan span)
        {
            return TimeSpan.FromTicks(DateTimeExtensions.Floor(date.Ticks, span.Ticks));
        }

        /// <summary>
        /// Округление времени до делителя данного времени. Например, для того, чтобы получить дату в 10 минут необходимо
        /// вызвать date.Ceil(new TimeSpan(0, 10, 0))
        /// </summary>
        /// <param name="date">Дата, для которой необходимо применить функцию.</param>
        /// <param name="span">Время, для которого необходимо найти делитель.</param>
        /// <returns>Время, которое делится нацело на заданное время.</returns>
        public static TimeSpan Ceil(this TimeSpan date, TimeSpan span)
        {
            return TimeSpan.FromTicks(DateTimeExtensions.Ceil(date.Ticks, span.Ticks));
        }
    }
}
