using System;
using System.Reflection;

namespace ELMEVEX.Diagnostics
{
    /// <summary>
    /// Класс, определяющий позацию лога.
    /// </summary>
    public class LogPoint
    {
        #region Properties

        /// <summary>
        /// сообщения, сопутствующие позиции лога.
        /// </summary>
        public object Log { get; private set; }

        /// <summary>
        /// информация о методе, которому соотвествует позиция лога.
        /// </summary>
        public MethodBase Method { get; private set; }

        public Type MethodDeclaringType { get { return Method.DeclaringType; } }
        #endregion

        #region Construction

        /// <summary>
        /// Created by Logger.Log to pair a message with the method that logged it.
        /// </summary>
        internal LogPoint(MethodBase method, object log)
        {
            Method = method;
            Log = log;
        }

        #endregion
    }
}
