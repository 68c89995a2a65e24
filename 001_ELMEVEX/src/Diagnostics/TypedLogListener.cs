/*
 * Collects log messages of one type. Each instance registers itself with the static Logger when it
 * is created. Logger.Log then passes it every message, and it keeps those whose runtime type is
 * assignable to T. Dispose, or the finalizer, unregisters it once, after which it receives no more
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX.Diagnostics
{
    /// <summary>
    /// станенный обработчик логов.
    /// </summary>
    /// <typeparam name="T">тип сообщения лога.</typeparam>
    public class TypedLogListener<T> : ILogger, IDisposable
    {
        #region Members

        readonly List<T> m_items = new List<T>();
        readonly object m_locker = new object();

        #endregion

        #region Properties

        public bool Disposed { get; private set; }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while new logs keep
        /// arriving.
        /// </summary>
        public T[] Logs { get { lock (m_locker) { return m_items.ToArray(); } } }

        #endregion

        #region Construction

        public TypedLogListener()
        {
            Logger.Register(this);
        }

        ~TypedLogListener()
        {
            Dispose(false);
        }

        #endregion

        #region ILogListener

        /// <summary>
        /// был получен лог с сообщением.
        /// </summary>
        /// <param name="log"></param>
        public void Log(object log)
        {
            lock (m_locker)
            {
                // By default Logger passes LogPoint objects, so with T as LogPoint every message
                // is kept. With T as string, for example, only messages sent with asLogPoint false
                // and a string payload are kept.
                if (log != null && typeof(T).IsAssignableFrom(log.GetType())) m_items.Add((T)log);
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, and the finalizer after an explicit Dispose,
            // unregister only once.
            if (!Disposed)
            {
                Logger.Unregister(this);
                Disposed = true;
            }
        }

        #endregion
    }
}
