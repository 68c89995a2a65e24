using System;

namespace ELMEVEX
{
    /// <summary>
    /// Null-safe raising of events: the handler is invoked only when someone subscribed.
    /// </summary>
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event with empty event data; does nothing when the handler is null.
        /// </summary>
        /// <param name="handler">The event's delegate (may be null).</param>
        /// <param name="sender">The object that raises the event.</param>
        public static void Call(this EventHandler handler, object sender)
        {
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Raises an event that carries one value; does nothing when the handler is null.
        /// </summary>
        /// <typeparam name="T">Type of the value the event reports.</typeparam>
        /// <param name="handler">The event's delegate (may be null).</param>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="value">The value passed in <see cref="EventArgs{T}.Value"/>.</param>
        public static void Call<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            if (handler != null)
                handler(sender, new EventArgs<T>(value));
        }
    }
}
