namespace ELMEVEX
{
    using System;

    /// <summary>
    /// Интервал времени, который начинается в определенное время (часы, минуты, секунды) и продолжается определенную продолжительность времени.
    /// </summary>
    public struct TimeInterval
    {
        /// <summary>
        /// Invariant: Start within [0, 1 day] and Duration within [0, 1 day], so End can reach up
        /// to 2 days and can pass midnight.
        /// </summary>
        private readonly TimeSpan _start;
        private readonly TimeSpan _duration;

        /// <summary>
        /// Начало интервала.
        /// </summary>
        public TimeSpan Start
        {
            get
            {
                return this._start;
            }
        }

        /// <summary>
        /// Продолжительность.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this._duration;
            }
        }

        /// <summary>
        /// Конец интервала.
        /// </summary>
        public TimeSpan End
        {
            get
            {
                return this.Start + this.Duration;
            }
        }

        /// <summary>
        /// Пустой ли интервал.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.Duration.Ticks == 0;
            }
        }

        /// <summary>
        /// Создать новый интервал времени.
        /// </summary>
        /// <param name="start">Начало интервала.</param>
        /// <param name="duration">Продолжительность интервала.</param>
        public TimeInterval(TimeSpan start, TimeSpan duration)
        {
            // Upper bound inclusive: a start of exactly 24:00 is accepted.
            if (start.Ticks < 0 || start.Ticks > TimeSpan.TicksPerDay)
            {
                throw new ArgumentOutOfRangeException("start");
            }

            if (duration.Ticks < 0 || duration.Ticks > TimeSpan.TicksPerDay)
            {
                throw new ArgumentOutOfRangeException("duration");
            }

            this._start = start;
            this._duration = duration;
        }
    }
}
