using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ELMEVEX.Reflection;

namespace ELMEVEX.Diagnostics
{
    /// <summary>
    /// класс для сбора и обработки логов.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Обработка информации
    /// </para>
    /// <para>
    /// Для обратки входящих сообщений лога в классе реализован механизм событий. Для обработки необходимо
    /// установить обработчики <see cref="LoggerEventHandler"/> или зарегистрировать экземпляр класса, наследуемого
    /// от <see cref="ILogger"/> через <see cref="Register(ILogger)"/>.
    /// </para>
    /// <para>
    /// Добавление логов
    /// </para>
    /// <para>
    /// Для добавления лога используется <see cref="Log(object)"/>.
    /// </para>
    /// </remarks>
    public static class Logger
    {
        #region Fields

        static readonly List<ILogger> s_loggers = new List<ILogger>();

        #region events

        /// <summary>
        /// был получен лог.
        /// </summary>
        public static event LoggerEventHandler OnMessage;

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// регистрация обработчика логов.
        /// </summary>
        /// <param name="logger">обработчик.</param>
        public static void Register(ILogger logger)
        {
            lock (s_loggers)
            {
                // Registering the same listener twice has no effect.
                if (!s_loggers.Contains(logger)) s_loggers.Add(logger);
            }
        }

        /// <summary>
        /// отмена регистрации обработчика логов.
        /// </summary>
        /// <param name="logger">обработчик.</param>
        /// <returns>удачно - true, неудачно - false.</returns>
        public static bool Unregister(ILogger logger)
        {
            lock (s_loggers)
            {
                // Returns false when the listener was not registered.
                return s_loggers.Remove(logger);
            }
        }

        /// <summary>
        /// сообщение о событие.
        /// </summary>
        /// <remarks>
        /// Сообщения, посланные этим методом, передаются неограниченному количеству обработчиков сообщений (при
        /// условии что они зарегистрированы правильным образом).
        /// </remarks>
        /// <param name="log">информация о событии.</param>
        /// <param name="asLogPoint">не использовать в явном виде.</param>
        public static void Log(object log, bool asLogPoint = true)
        {
            // Returns early when there is nothing to log or no one is listening, which skips the
            // caller lookup.
            lock (s_loggers)
            {
                if (log == null || (s_loggers.Count == 0 && OnMessage == null)) return;
            }

            // With asLogPoint false, the message is passed on without a wrapper.
            if (asLogPoint) log = new LogPoint(Method.GetCallingMethod(), log);

            lock (s_loggers)
            {
                // Listeners run while the lock is held. If a listener registers or unregisters on
                // this same thread, the list changes during the loop and the loop throws.
                foreach (var logger in s_loggers) logger.Log(log);
            }
            // The event is copied so a handler removed in the meantime cannot null it between the
            // check and the call. It runs outside the lock.
            LoggerEventHandler handler = OnMessage;
            if (handler != null) handler(log);
        }

        [Conditional("DEBUG")]
        /// <summary>
        /// пишет сообщение о трассировке в консоль (используется только в Debug-версии программы).
        /// </summary>
        /// <param name="message">сообщение.</param>
        public static void Trace(string message)
        {
            // Frame 1 is the caller of Trace. Builds without DEBUG drop the calls entirely,
            // including evaluation of their arguments.
            StackFrame frame = new StackFrame(1);
            Console.WriteLine(string.Format("{0}.{1}: {2}", frame.GetMethod().DeclaringType.Name, frame.GetMethod().Name, message));
        }

        #endregion
    }
}
