/*
 * Completion data for a background job: the typed result, the error and cancel flag held by
 * AsyncCompletedEventArgs, the UserExceptions logged during the job, and the navigator that was
 * active when it started.
 */
using System;
using System.ComponentModel;
using ELMEVEX.User;

namespace ELMEVEX.Forms
{
    public class SmartRunWorkerCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        public T Result { get; private set; }

        public UserException[] UserExceptions { get; private set; }

        public Navigator Navigator { get; private set; }

        /// <summary>
        /// Reads and writes go straight to the navigator's State. With no navigator, get returns
        /// null and set does nothing.
        /// </summary>
        public NavigatorState NavigatorState
        {
            get
            {
                return Navigator != null ? Navigator.State : null;
            }
            set
            {
                if (Navigator != null)
                {
                    Navigator.State = value;
                }
            }
        }

        /// <summary>
        /// Passes null to the base as the user state, because this job has none.
        /// </summary>
        public SmartRunWorkerCompletedEventArgs(T result, Exception error, 
            bool cancelled, UserException[] exceptions, Navigator navigator)
            : base(error, cancelled, null)
        {
            Result = result;
            UserExceptions = exceptions;
            Navigator = navigator;
        }
    }
}
