/*
 * A control whose layout is readable, settable, streamable, and signalled on change.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls {
    public interface IControlWithLayoutState {

        event EventHandler LayoutChanged;

        /// <summary>
        /// Layout is an object; stream methods are a separate route.
        /// </summary>
        object Layout { get; set; }

        void SaveLayout(System.IO.Stream stream);

        void RestoreLayout(System.IO.Stream stream);
    }
}
