using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms
{
    /// <summary>
    /// Wraps event handlers so that a proxy can forward the events of the object it wraps while
    /// handing its own instance as the sender. <see cref="AddEventHandler"/> returns the wrapper to
    /// subscribe to the wrapped object, <see cref="RemoveEventHandler"/> the same wrapper to
    /// unsubscribe. Handlers must have the (sender, e) form.
    /// </summary>
    public class ProxyEventProvider
    {
        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyEventProvider"/> class.
        /// </summary>
        /// <param name="sender">Object passed as the sender to every wrapped handler.</param>
        public ProxyEventProvider(object sender)
        {
            Guard.ArgumentNotNull(sender, nameof(sender));

            m_sender = sender;
        }

        #endregion Construction.
        #region Methods.

        /// <summary>
        /// Creates the wrapper of a handler; it has the handler's delegate type and calls the
        /// handler with the proxy as sender. Adding the same handler again gives a new wrapper,
        /// and each one is given back once by <see cref="RemoveEventHandler"/>.
        /// </summary>
        /// <param name="handler">Handler to wrap; null gives null.</param>
        /// <returns>Wrapper to subscribe to the wrapped object's event.</returns>
        public Delegate AddEventHandler(Delegate handler)
        {
            if (handler == null)
                return null;

            var wrapper = CreateWrapper(handler);

            lock (m_wrappers)
            {
                List<Delegate> list;
                if (!m_wrappers.TryGetValue(handler, out list))
                {
                    list = new List<Delegate>();
                    m_wrappers.Add(handler, list);
                }
                list.Add(wrapper);
            }

            return wrapper;
        }

        /// <summary>
        /// Gives back the wrapper made for a handler by <see cref="AddEventHandler"/> and forgets
        /// it; the most recent wrapper goes first.
        /// </summary>
        /// <param name="handler">Handler passed to <see cref="AddEventHandler"/>.</param>
        /// <returns>Wrapper to unsubscribe, or null when the handler was not added.</returns>
        public Delegate RemoveEventHandler(Delegate handler)
        {
            if (handler == null)
                return null;

            lock (m_wrappers)
            {
                List<Delegate> list;
                if (!m_wrappers.TryGetValue(handler, out list))
                    return null;

                var wrapper = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (list.Count == 0)
                    m_wrappers.Remove(handler);

                return wrapper;
            }
        }

        /// <summary>
        /// Compiles a delegate of the handler's type whose body calls the handler with the proxy
        /// in place of the sender it receives.
        /// </summary>
        private Delegate CreateWrapper(Delegate handler)
        {
            var handlerType = handler.GetType();
            var parameters = handlerType.GetMethod("Invoke").GetParameters();
            if (parameters.Length != 2)
                throw new ArgumentException("Event handler with sender and event arguments expected.", nameof(handler));

            var senderParameter = Expression.Parameter(parameters[0].ParameterType, "sender");
            var argsParameter = Expression.Parameter(parameters[1].ParameterType, "e");
            var body = Expression.Invoke(
                Expression.Constant(handler, handlerType),
                Expression.Convert(Expression.Constant(m_sender), parameters[0].ParameterType),
                argsParameter);

            return Expression.Lambda(handlerType, body, senderParameter, argsParameter).Compile();
        }

        #endregion Methods.
        #region M:Data.

        private readonly object m_sender;

        /// <summary>
        /// Wrappers by original handler; delegates compare by target and method, so an equal
        /// handler finds the wrapper made for it.
        /// </summary>
        private readonly Dictionary<Delegate, List<Delegate>> m_wrappers = new Dictionary<Delegate, List<Delegate>>();

        #endregion M:Data.
    }
}
