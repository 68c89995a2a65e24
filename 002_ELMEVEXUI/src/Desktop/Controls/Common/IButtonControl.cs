/*
 * A clickable control showing text and an image, bound to a command by name or by IUICommand with
 * a parameter.
 */
using System.Windows;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.UI.Desktop.Controls.Common {
    public interface IButtonControl : IControl {

        event EventHandler Click;

        object Image { get; set; }

        string Text { get; set; }

        bool ImageOnly { get; set; }

        string CommandName { get; set; }

        IUICommand Command { get; set; }

        object CommandParameter { get; set; }

        /// <summary>
        /// RefreshCommand takes no arguments, returning nothing.
        /// </summary>
        void RefreshCommand();
    }
}
