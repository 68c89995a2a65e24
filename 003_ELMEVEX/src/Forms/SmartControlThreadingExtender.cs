using System;
using System.ComponentModel;
using ELMEVEX.Threading;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Typed wrapper over DoWorkEventArgs. The argument is passed in as T, so the cast back always
    /// matches.
    /// </summary>
    public class SmartDoWorkEventArgs<T, R> : DoWorkEventArgs
    {
        /// <summary>
        /// Hides the untyped base property with a typed view of the same stored object.
        /// </summary>
        public new T Argument
        {
            get { return (T)base.Argument; }
        }

        internal IContextParameterHashtable ContextParameterHashtable
        {
            get;
            private set;
        }

        /// <summary>
        /// .ctor
        /// </summary>
        internal SmartDoWorkEventArgs(T argument, IContextParameterHashtable contextParameterHashtable)
            : base(argument)
        {
            ContextParameterHashtable = contextParameterHashtable;
        }
    }

    public delegate void SmartDoWorkEventHandler<T, R>(object sender, SmartDoWorkEventArgs<T, R> e);

    /// <summary>
    /// The result is stored untyped in the base class and only typed here, at construction.
    /// </summary>
    public class SmartRunWorkerCompletedEventArgs<T> : RunWorkerCompletedEventArgs
    {
        internal SmartRunWorkerCompletedEventArgs(T result, Exception error, bool cancelled)
            : base(result, error, cancelled)
        {
        }
    }

    public delegate void SmartRunWorkerCompletedEventHandler<T>(object sender, SmartRunWorkerCompletedEventArgs<T> e);
}
