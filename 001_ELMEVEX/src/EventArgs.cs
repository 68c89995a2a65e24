using System;

namespace ELMEVEX
{
    /// <summary>
    /// Event data that carries a single value of type <typeparamref name="T"/>.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets the value the event reports.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventArgs{T}"/> class with the given value.
        /// </summary>
        public EventArgs(T value)
        {
            Value = value;
        }
    }
}
