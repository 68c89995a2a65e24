using ELMEVEX.Data;

namespace ELMEVEX.UI
{
    public delegate void MessageHandlerContextResolveEventHandler(MessageHandlerContextResolveEventArgs e);

    /// <summary>
    /// Shows a message with its severity and title.
    /// </summary>
    public interface IMessageHandler
    {
        void HandleMessage(object context, DataStateType type, string messge, string title);
    }
}
