/*
 * Marks objects as suspended, with a nesting count kept in the static s_data map, and defers
 * actions until the last suspension on an object is released. Each ObjectSuspender constructor
 * increments the count for its object. Dispose or the finalizer decrements it, and at zero removes
 * the entry and runs the queued actions in queue order. IsSuspended reports whether an entry
 * exists. ExecuteWhenRelease runs an action now or queues it. TryExecuteWithLock runs an action
 * under a fresh suspension only when none is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    public class ObjectSuspender : IDisposable
    {
        private class Data
        {
            public List<Action> ActionsToExecuteAfterRelease { get; set; }
            public int SuspendedCount { get; set; }
        }
        /// <summary>
        /// Every access to this map happens under lock(s_data); an object's Data is created on its
        /// first suspension and removed on its last release.
        /// </summary>
        private static readonly Dictionary<object, Data> s_data = new Dictionary<object, Data>();
        /// <summary>
        /// Set to null once this instance has given back its count, which turns later Dispose calls
        /// into no-ops.
        /// </summary>
        private object m_object;

        public ObjectSuspender(object obj)
        {
            Guard.ArgumentNotNull(obj, "obj");
            m_object = obj;

            lock (s_data)
            {
                Data data = s_data.TryGetValueDefault(obj, null);
                if (data == null)
                    s_data[obj] = data = new Data();
                data.SuspendedCount++;
            }
        }
        ~ObjectSuspender()
        {
            Dispose(false);
        }

        public static bool IsSuspended(object obj)
        {
            lock (s_data)
            {
                return s_data.ContainsKey(key: obj);
            }
        }

        public static void ExecuteWhenRelease(object obj, Action action)
        {
            Data data = null;
            lock (s_data)
            {
                data = s_data.TryGetValueDefault(obj, null);
            }
            if (data == null)
            {
                action();
            }
            else
            {
                if (data.ActionsToExecuteAfterRelease == null)
                    data.ActionsToExecuteAfterRelease = new List<Action>();
                // List.Contains compares delegates by equality, so queuing the same delegate twice
                // during one suspension runs it once.
                if (!data.ActionsToExecuteAfterRelease.Contains(action))
                    data.ActionsToExecuteAfterRelease.Add(action);
            }
        }

        public static void TryExecuteWithLock(object obj, Action action)
        {
            // When the object is already suspended nothing happens: the action is neither run nor
            // queued.
            if (!IsSuspended(obj))
            {
                using (new ObjectSuspender(obj))
                {
                    action();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (s_data)
            {
                if (m_object != null)
                {
                    Data data = s_data[key: m_object];
                    if ((--data.SuspendedCount) > 0)
                    {
                        m_object = null;
                    }
                    else
                    {
                        // The entry is removed before the actions run, so during them IsSuspended
                        // returns false and ExecuteWhenRelease runs at once. The lock is still
                        // held, but Monitor locks are reentrant on the same thread.
                        s_data.Remove(key: m_object);
                        try
                        {
                            List<Action> actions = data.ActionsToExecuteAfterRelease;
                            if (actions != null)
                            {
                                foreach (Action action in actions)
                                {
                                    action();
                                }
                            }
                        }
                        finally
                        {
                            // Releases this instance even when an action throws; actions queued
                            // after the one that threw do not run.
                            m_object = null;
                        }
                    }
                }
            }
        }
    }
}
