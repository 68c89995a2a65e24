/*
 * Operates on controls passed as plain objects, so callers need no toolkit types: invoke handlers,
 * read hierarchy level and parent, read and set visibility and enabled state, track and restore
 * focus, and insert or remove children in a container.
 */
using System;
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls {
    /// <summary>
    /// A focus snapshot holding the focused control, typed as object.
    /// </summary>
    public interface IViewFocusState {

        object Control {
            get;
        }
    }
    public interface IControlManager {

        /// <summary>
        /// Handler and args travel separately; args is an object array.
        /// </summary>
        void BeginInvoke(object control, Delegate handler, object[] args);

        int GetControlLevel(object control);

        object GetParentControl(object control);

        /// <summary>
        /// Each ...ForUser method has only a getter; the plain flags have both getters and setters.
        /// </summary>
        bool GetIsVisibleForUser(object control);

        bool GetIsVisible(object control);

        void SetIsVisible(object control, bool value);

        bool GetIsEnabledForUser(object control);

        bool GetIsEnabled(object control);

        void SetIsEnabled(object control, bool value);

        object GetFocusControl(object container);

        /// <summary>
        /// The IViewFocusState from GetFocusState is the type RestoreFocusState accepts for the
        /// same container.
        /// </summary>
        IViewFocusState GetFocusState(object container);

        void RestoreFocusState(object container, IViewFocusState focusState);

        void InsertChild(object container, object child, object childLayoutInfo);

        object GetChildLayoutInfo(object container, object child);

        void RemoveChild(object container, object child);
    }
}
