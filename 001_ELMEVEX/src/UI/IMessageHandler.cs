/*
 * Declares a handler that shows a message with a title, a severity type and a context object.
 */
using ELMEVEX.Data;

namespace ELMEVEX.UI
{
    public interface IMessageHandler
    {
        void HandleMessage(object context, DataStateType type, string messge, string title);
    }
}
