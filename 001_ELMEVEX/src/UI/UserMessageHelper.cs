using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;
using ELMEVEX.Data;

namespace ELMEVEX.UI
{
    public class ExceptionHandlerContextResolveEventArgs : EventArgs
    {
        public object Context { get; private set; }

        public IExceptionHandler ExceptionHandler { get; set; }

        public ExceptionHandlerContextResolveEventArgs(object context)
        {
            Guard.ArgumentNotNull(context, nameof(context));

            this.Context = context;
        }
    }

    public delegate void ExceptionHandlerContextResolveEventHandler(ExceptionHandlerContextResolveEventArgs e);

    public class MessageHandlerContextResolveEventArgs : EventArgs
    {
        public object Context { get; private set; }

        public IMessageHandler MessageHandler { get; set; }

        public MessageHandlerContextResolveEventArgs(object context)
        {
            Guard.ArgumentNotNull(context, nameof(context));

            this.Context = context;
        }
    }

    public delegate void MessageHandlerContextResolveEventHandler(MessageHandlerContextResolveEventArgs e);

    public static class UserMessageHelper
    {
        private static IExceptionHandler _defaultExceptionHandler;
        private static IMessageHandler _defaultMessageHandler;

        static UserMessageHelper()
        {
            _defaultExceptionHandler = new DefaultExceptionHandler();
            _defaultMessageHandler = new DefaultMessageHandler();
            DefaultExceptionHandler = new DefaultExceptionHandler();
        }

        /// <summary>
        /// Raises when <see cref="ShowException(object, Exception)" /> or other context based functions cannot find a appropraite handler for the specified context.
        /// Event handlers may set <see cref="ExceptionHandlerContextResolveEventArgs.ExceptionHandler" /> to keep handling request.
        /// If <see cref="UserMessageHelper"/> cannot found a handler for the given context, it will uses <see cref="DefaultExceptionHandler"/> to handle the exception.
        /// </summary>
        public static event ExceptionHandlerContextResolveEventHandler ExceptionHandlerContextResolve;

        /// <summary>
        /// Raises when <see cref="UserMessageHelper.ShowMessage(object, DataStateType, string, string, bool)" /> or other context based functions cannot find a appropriate handler for the specified context.
        /// Event handlers may set <see cref="MessageHandlerContextResolveEventArgs.MessageHandler" /> to keep handling request.
        /// </summary>
        public static event MessageHandlerContextResolveEventHandler MessageHandlerContextResolve;

        #region Default handlers

        /// <summary>
        /// Gets or sets the <see cref="IExceptionHandler"/> instance that is the default for handling <see cref="Exception"/> while application crash.
        /// A null value could not be set on this property.
        /// </summary>
        public static IExceptionHandler DefaultExceptionHandler
        {
            get { return _defaultExceptionHandler; }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));

                _defaultExceptionHandler = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IMessageHandler"/> instance that is the default for showing proper message to user.
        /// A null value could not be set on this property.
        /// </summary>
        public static IMessageHandler DefaultMessageHandler
        {
            get { return _defaultMessageHandler; }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));

                _defaultMessageHandler = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the exception.
        /// </summary>
        /// <param name="context">The context (control) that is used to find the proper <see cref="IExceptionHandler "/>.</param>
        /// <param name="exception">The exception.</param>
        public static void ShowException(object context, Exception exception)
        {
            // Order: the context itself, then its parent controls, then the resolve event, then
            // DefaultExceptionHandler.
            IExceptionHandler jsDirectExceptionContext = context as IExceptionHandler;
            // A null context goes straight to the default handler without raising the event.
            if (context != null && jsDirectExceptionContext == null)
            {
                for (Control control = context as Control; control != null; control = control.Parent)
                {
                    if (control is IExceptionHandler)
                    {
                        jsDirectExceptionContext = (IExceptionHandler)control;
                        break;
                    }
                }
            }

            if (jsDirectExceptionContext == null && context != null)
            {
                ExceptionHandlerContextResolveEventHandler handler = ExceptionHandlerContextResolve;
                if (handler != null)
                {
                    ExceptionHandlerContextResolveEventArgs e = new ExceptionHandlerContextResolveEventArgs(context);
                    handler(e);

                    // A handler that leaves ExceptionHandler null lets the default be used.
                    jsDirectExceptionContext = e.ExceptionHandler;
                }
            }

            if (jsDirectExceptionContext == null)
            {
                jsDirectExceptionContext = DefaultExceptionHandler;
            }
            // The handler is never null here, since the DefaultExceptionHandler setter rejects
            // null.
            jsDirectExceptionContext.HandleException(context, exception);
        }

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        /// <param name="messge">The messge.</param>
        /// <param name="title">The title.</param>
        public static void ShowMessage(object context, DataStateType type, string messge, string title = null)
        {
            ShowMessage(context, type, messge, title, false);
        }

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        /// <param name="messge">The messge.</param>
        /// <param name="title">The title.</param>
        /// <param name="onlyOnSpecifiedContext">If true, then forbids calling <see cref="DefaultMessageHandler"/> if there is not any <see cref="IMessageHandler "/> for the specifed context.</param>
        public static void ShowMessage(object context, DataStateType type, string messge, string title, bool onlyOnSpecifiedContext)
        {
            IMessageHandler jsDirectMessageContext = context as IMessageHandler;
            if (jsDirectMessageContext == null)
            {
                // A context that is not a Control gives no parent chain to search.
                for (Control control = context as Control; control != null; control = control.Parent)
                {
                    if (control is IMessageHandler)
                    {
                        jsDirectMessageContext = (IMessageHandler)control;
                        break;
                    }
                }
            }

            if (jsDirectMessageContext == null && context != null)
            {
                MessageHandlerContextResolveEventHandler handler = MessageHandlerContextResolve;
                if (handler != null)
                {
                    MessageHandlerContextResolveEventArgs e = new MessageHandlerContextResolveEventArgs(context);
                    handler(e);

                    jsDirectMessageContext = e.MessageHandler;
                }
            }

            if (jsDirectMessageContext == null)
            {
                // With onlyOnSpecifiedContext set, the message is dropped without notice when no
                // handler is found for the context.
                if (onlyOnSpecifiedContext)
                    return;

                jsDirectMessageContext = DefaultMessageHandler;
            }

            jsDirectMessageContext.HandleMessage(context, type, messge, title);
        }

        /// <summary>
        /// Gets the full exception message includes InnerExceptions
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static string GetFullExceptionMessage(Exception exception)
        {
            if (exception == null)
            {
                return null;
            }

            StringBuilder message = new StringBuilder();
            int index = 0;
            // Each exception in the InnerException chain adds one block, outermost first.
            for (var ex = exception; ex != null; ex = ex.InnerException)
            {
                if (message.Length > 0)
                {
                    message.AppendLine();
                }

                // With a debugger attached each block also gets its number, its exception type and
                // its stack trace.
                if (Debugger.IsAttached)
                {
                    message.Append(index++);
                    message.Append(". ");
                    message.Append(ex.GetType().GetFullGenericName());
                    message.Append(": ");
                }

                message.Append(ex.Message);

                if (Debugger.IsAttached)
                {
                    message.AppendLine();
                    message.Append(ex.StackTrace);
                    message.AppendLine();
                }
            }

            return message.ToString();
        }

        #endregion
    }
}
