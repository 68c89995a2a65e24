/*
 * Runs Execute once per Start on a Task that can be asked to stop and can be disposed, raising
 * Started and Stopped. Start builds a fresh CancellationTokenSource and Task under m_locker. Stop
 * cancels the token and pulses m_monitor so that a body in Sleep wakes, and when wait is set it
 * joins the task. Clean-up after the body ends is done by the continuation OnTaskEnded or by
 * Stop's wait path, whichever takes m_locker first. The body notices a stop only by polling
 * IsWaitingToStop or by using Sleep.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ELMEVEX.Threading
{
    public abstract class SmartTaskBase: IDisposable
    {
        #region Public Events

        public event EventHandler Started;
        public event EventHandler Stopped;

        #endregion

        #region Fields

        /// <summary>
        /// Used only as the Sleep and WakeUp wait object; all other state is guarded by m_locker.
        /// </summary>
        private readonly object m_monitor = new object();
        private readonly object m_locker = new object();

        private CancellationTokenSource m_ct;
        private Task m_task;
        private bool m_enabled;
        private bool m_disposed;

        #endregion

        #region Public Properties

        /// <summary>
        /// True from Start until clean-up, including while a stop is pending.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (m_locker)
                {
                    return m_enabled && !m_disposed;
                }
            }
        }
        public bool IsWaitingToStop
        {
            get
            {
                // Read without m_locker, so a body polling this or sleeping is never blocked by a
                // Stop that holds the lock. m_ct can be null while the task is not enabled.
                var ct = Volatile.Read(ref m_ct);
                return Volatile.Read(ref m_enabled) && ct != null && ct.IsCancellationRequested;
            }
        }

        /// <summary>
        /// Dispose(false) only marks the object disposed; it neither stops nor waits for the task.
        /// </summary>
        ~SmartTaskBase()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// A false return makes Start return silently. This check runs outside the lock, even when
        /// the task is already running.
        /// </summary>
        protected virtual bool OnStarting()
        {
            return true;
        }
        protected virtual bool OnStopping()
        {
            return true;
        }

        public void Start()
        {
            ThrowIfDisposed();

            if (!OnStarting()) return;

            lock (m_locker)
            {
                if (m_enabled) return;

                try
                {
                    m_ct = new CancellationTokenSource();
                    m_task = new Task(Execute, m_ct.Token);
                    // The continuation is attached before Start so no end is missed. If the body
                    // ends at once, OnTaskEnded waits on m_locker until m_enabled is set here, so
                    // clean-up still happens.
                    m_task.ContinueWith(OnTaskEnded);
                    m_task.Start();
                    m_enabled = true;
                }
                catch
                {
                    // Clears both fields so a later Start begins fresh, and m_enabled stays false.
                    // Disposing an unfinished Task throws, which TryDispose swallows.
                    TryDispose(ref m_ct);
                    TryDispose(ref m_task);
                    throw;
                }

                // Raised under m_locker, so it always precedes Stopped.
                OnTaskStarted(m_task);
            }
        }

        public void Stop()
        {
            Stop(false);
        }
        public void Stop(bool wait)
        {
            Stop(wait, false);
        }
        private void Stop(bool wait, bool onDispose)
        {
            ThrowIfDisposed();

            if (!OnStopping()) return;

            Task task;
            lock (m_locker)
            {
                if (!m_enabled) return;

                m_ct.Cancel();
                task = m_task;
            }

            // Without WakeUp, a body blocked in Sleep() would not notice the cancellation. WakeUp
            // and the wait run outside m_locker, which the body takes in IsWaitingToStop and Sleep.
            WakeUp();

            if (!wait) return;

            try
            {
                // If the body faulted, Wait throws and the empty catch leaves clean-up to
                // OnTaskEnded.
                task.Wait();

                lock (m_locker)
                {
                    // OnTaskEnded may have cleaned up first; only the one that still finds the
                    // task cleans up, so Stopped is raised only once.
                    if (m_task != task) return;

                    TryDispose(ref m_ct);
                    TryDispose(ref m_task);
                    m_enabled = false;

                    Stopped?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnTaskStarted(Task task)
        {
            Started?.Invoke(this, EventArgs.Empty);
        }
        private void OnTaskEnded(Task task)
        {
            lock (m_locker)
            {
                // False means Stop's wait path has already cleaned up.
                if (!m_enabled) return;

                TryDispose(ref m_ct);
                TryDispose(ref m_task);
                m_enabled = false;

                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns true when the full time passed, and false when woken early or when a stop is
        /// pending.
        /// </summary>
        protected bool Sleep(TimeSpan timeSpan)
        {
            lock (m_monitor)
            {
                // Stop cancels before WakeUp takes m_monitor, so either this check sees the stop
                // or the pulse arrives after Wait has begun.
                if (IsWaitingToStop)
                    return false;
                else
                    return !Monitor.Wait(m_monitor, timeSpan);
            }
        }
        protected void Sleep()
        {
            lock (m_monitor)
            {
                if (IsWaitingToStop)
                    return;

                Monitor.Wait(m_monitor);
            }
        }
        protected void WakeUp()
        {
            lock (m_monitor)
            {
                // Wakes one waiter; a pulse with no waiter is lost, which is why Sleep checks for
                // a pending stop first.
                Monitor.Pulse(m_monitor);
            }
        }

        protected abstract void Execute();

        #region IDisposable Members

        public bool Disposed
        {
            get
            {
                lock (m_locker)
                {
                    return m_disposed;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected internal virtual void Dispose(bool disposing)
        {
            // Stops outside m_locker, which a running body needs in order to end.
            if (disposing && !Disposed)
                Stop(true, true);

            lock (m_locker)
            {
                // A second call does nothing.
                if (m_disposed) return;

                if (disposing)
                {
                    // free other managed objects that implement
                    // IDisposable only
                    TryDispose(ref m_ct);
                    TryDispose(ref m_task);
                    m_enabled = false;
                }

                m_disposed = true;
            }
        }

        internal void ThrowIfDisposed()
        {
            if (Disposed)
                throw new ObjectDisposedException(null);
        }
        private static void TryDispose<T>(ref T obj)
            where T : class, IDisposable
        {
            if (obj != null)
            {
                // Errors from Dispose are swallowed, and the field is cleared either way.
                if (obj != null) try { obj.Dispose(); } catch { }
                obj = null;
            }
        }

        #endregion
    }
}
