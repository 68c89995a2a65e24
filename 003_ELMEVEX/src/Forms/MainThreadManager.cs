/*
 * Puts work onto the UI thread and runs work on background threads, then brings the results back.
 * RunNext posts to a stored dispatcher, else to the WPF application dispatcher, else to a one-shot
 * WinForms timer, and RunAfter uses such timers directly. Every RunAtBackground overload leads
 * into RunAtBackgroundT<T, R>. That method runs doWork on a BackgroundWorker and collects the
 * UserException entries logged meanwhile. On completion it sends errors and those exceptions to a
 * Navigator.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.ComponentModel;

namespace ELMEVEX.Forms
{
    public static class MainThreadManager
    {
        /// <summary>
        /// Shared by every caller. When it is null, RunNext falls back to the dispatcher of the WPF
        /// Application.
        /// </summary>
        public static Dispatcher MainThreadDispatcher { get; set; }

        /// <summary>
        /// Must be called on the thread that should run RunNext work, because
        /// Dispatcher.CurrentDispatcher belongs to the thread that calls it.
        /// </summary>
        public static void SetMainThreadDispatcher()
        {
            MainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public static void RunNext(Action action)
        {
            var dispatcher = MainThreadDispatcher ?? System.Windows.Application.Current?.Dispatcher;
            if (dispatcher != null)
            {
                // BeginInvoke only queues the action and returns at once, so the action runs later
                // on the dispatcher thread.
                dispatcher.BeginInvoke(action);
            }
            else
            {
                // This fallback relies on a WinForms message loop on the calling thread, because
                // the timer's Tick is raised there.
                RunAfter(1, action);
            }
        }

        /// <summary>
        /// period is in milliseconds and must be at least 1, or setting Timer.Interval throws. The
        /// timer stops on its first tick, so the action runs once.
        /// </summary>
        public static void RunAfter(int period, Action action)
        {
            var timer = new Timer();
            timer.Interval = period;
            timer.Tag = action;
            timer.Tick += (s, e) =>
            {
                // The timer is disabled before the action runs, so a slow or throwing action
                // cannot cause a second tick to run it again.
                timer.Enabled = false;
                ((Action)timer.Tag)();
            };
            timer.Enabled = true;
        }

        /// <summary>
        /// The argument is stored next to the action in an ActionTag and passed to it on the single
        /// tick.
        /// </summary>
        public static void RunAfter<T>(int period, Action<T> action, T argument)
        {
            var timer = new Timer();
            timer.Interval = period;
            timer.Tag = new ActionTag<T>()
            {
                Action = action,
                Argument = argument
            };
            timer.Tick += (s, e) =>
            {
                timer.Enabled = false;
                var tag = (ActionTag<T>)timer.Tag;
                tag.Action(tag.Argument);
            };
            timer.Enabled = true;
        }

        /// <summary>
        /// The convenience overloads fill in defaults: a null argument, callWorkCompletedWhenError
        /// set to false, and no completion handler when none is given.
        /// </summary>
        public static void RunAtBackground(SmartDoWorkEventHandler<Object, Object> doWork)
        {
            RunAtBackgroundT<Object, Object>(null, doWork, false, null);
        }

        public static void RunAtBackground(SmartDoWorkEventHandler<Object, Object> doWork,
            SmartRunWorkerCompletedEventHandler<Object> workCompleted)
        {
            RunAtBackgroundT<Object, Object>(null, doWork, false, workCompleted);
        }

        public static void RunAtBackground(SmartDoWorkEventHandler<Object, Object> doWork, 
            bool callWorkCompletedWhenError, SmartRunWorkerCompletedEventHandler<Object> workCompleted)
        {
            RunAtBackgroundT<Object, Object>(null, doWork, callWorkCompletedWhenError, workCompleted);
        }

        public static void RunAtBackground<T>(T argument, SmartDoWorkEventHandler<T, Object> doWork)
        {
            RunAtBackgroundT<T, Object>(argument, doWork, false, null);
        }

        public static void RunAtBackground<T>(T argument, SmartDoWorkEventHandler<T, Object> doWork,
            SmartRunWorkerCompletedEventHandler<Object> workCompleted)
        {
            RunAtBackgroundT<T, Object>(argument, doWork, false, workCompleted);
        }

        public static void RunAtBackground<T>(T argument, SmartDoWorkEventHandler<T, Object> doWork, 
            bool callWorkCompletedWhenError, SmartRunWorkerCompletedEventHandler<Object> workCompleted)
        {
            RunAtBackgroundT<T, Object>(argument, doWork, callWorkCompletedWhenError, workCompleted);
        }

        public static void RunAtBackgroundT<R>(SmartDoWorkEventHandler<Object, R> doWork,
            SmartRunWorkerCompletedEventHandler<R> workCompleted)
        {
            RunAtBackgroundT<Object, R>(null, doWork, false, workCompleted);
        }

        public static void RunAtBackgroundT<R>(SmartDoWorkEventHandler<Object, R> doWork,
            bool callWorkCompletedWhenError, SmartRunWorkerCompletedEventHandler<R> workCompleted)
        {
            RunAtBackgroundT<Object, R>(null, doWork, callWorkCompletedWhenError, workCompleted);
        }

        public static void RunAtBackgroundT<T, R>(T argument, SmartDoWorkEventHandler<T, R> doWork, 
            SmartRunWorkerCompletedEventHandler<R> workCompleted)
        {
            RunAtBackgroundT<T, R>(argument, doWork, false, workCompleted);
        }

        /// <summary>
        /// doWork runs on a thread-pool thread. BackgroundWorker raises RunWorkerCompleted through
        /// the synchronization context of the thread that called RunWorkerAsync, so on a UI thread
        /// the completion code runs there.
        /// </summary>
        public static void RunAtBackgroundT<T, R>(T argument, SmartDoWorkEventHandler<T, R> doWork,
            bool callWorkCompletedWhenError, SmartRunWorkerCompletedEventHandler<R> workCompleted)
        {
            var worker = new BackgroundWorker();
            var args = new SmartDoWorkEventArgs<T, R>(argument);
            User.UserException[] exceptions = null;

            // The navigator is captured before the worker starts, so errors go to the navigator
            // that was active at that time.
            var navigator = Navigator.ActiveNavigator;

            worker.DoWork += (s, bwe) =>
            {
                // Only UserException entries logged while doWork runs are collected, unwrapped from
                // the LogPoint that Logger adds by default. The finally block makes sure they are
                // kept even when doWork throws.
                using (var collector = new Diagnostics.TypedLogListener<object>())
                {
                    try
                    {
                        doWork(bwe, args);
                        // The Cancel flag that doWork set on args is copied to the worker's event,
                        // so Cancelled is true at completion.
                        bwe.Cancel = args.Cancel;
                    }
                    finally
                    {
                        exceptions = collector.Logs.Select(l => l is Diagnostics.LogPoint ? ((Diagnostics.LogPoint)l).Log : l)
                            .OfType<User.UserException>().ToArray();
                    }
                }
            };
            worker.RunWorkerCompleted += (s, bwe) =>
            {
                // The result is read from args and not from bwe.Result, because reading bwe.Result
                // throws when the work failed or was cancelled.
                var swe = new SmartRunWorkerCompletedEventArgs<R>(args.Result, bwe.Error,
                    bwe.Cancelled, exceptions, navigator);

                // On error, the start-time navigator shows the exception. workCompleted runs only
                // if callWorkCompletedWhenError is true, and the collected UserExceptions are not
                // reported on this path.
                if (bwe.Error != null)
                {
                    if (swe.Navigator != null)
                    {
                        swe.Navigator.HandleError(new[] { bwe.Error });
                    }

                    if (callWorkCompletedWhenError && workCompleted != null)
                    {
                        workCompleted(s, swe);
                    }
                }
                else if (workCompleted != null)
                {
                    // After a successful handler, the active navigator is read again and the
                    // collected UserExceptions go to it. When workCompleted is null, nothing is
                    // reported, not even those exceptions.
                    workCompleted(s, swe);

                    navigator = Navigator.ActiveNavigator;
                    if (navigator != null)
                    {
                        navigator.HandleError(swe.UserExceptions);
                    }
                }
            };
            // argument also goes to RunWorkerAsync, but doWork reads its input from args.Argument.
            worker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Pairs an action with its argument so both fit in a single Timer.Tag.
        /// </summary>
        private class ActionTag<T>
        {
            public Action<T> Action { get; set; }
            public T Argument { get; set; }
        }
    }
}
