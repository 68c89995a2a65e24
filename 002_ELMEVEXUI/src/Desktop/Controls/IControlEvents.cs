using System;

namespace ELMEVEX.UI.Desktop.Controls
{
    /// <summary>
    /// Events shared by all controls.
    /// </summary>
    public interface IControlEvents
    {
        /// <summary>
        /// Occurs when the value of the <see cref="IControl.Visible"/> property changed.
        /// </summary>
        event EventHandler VisibleChanged;
    }
}
