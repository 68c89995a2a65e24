/*
 * Host services for UI code: a synchronization context, showing a model's view with a nullable
 * boolean callback, and a boolean confirmation prompt.
 */
using System;
using System.Threading;

namespace ELMEVEX.UI
{
    public interface IUIManagerContext
    {
        SynchronizationContext SynchronizationContext { get; }

        void ShowView(object model, object controller, Action<bool?> callbackAction);
        bool ShowConfirmation(string message);
    }
}
