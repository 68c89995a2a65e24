/*
 * A dynamic window adds AcceptedModel to IWindow, IDisposable and the container contract; its
 * controller gets accept and closing callbacks carrying the model.
 */
using ELMEVEX.UI.Design.Views;
using System;

namespace ELMEVEX.UI.Desktop {
    public interface IDynamicController {

        void OnAccept(object model);

        void OnClosing(object model);
    }

    public interface IDynamicWindow : IWindow, IDisposable, IDynamicViewContainer {

        object AcceptedModel { get; }

    }
}
