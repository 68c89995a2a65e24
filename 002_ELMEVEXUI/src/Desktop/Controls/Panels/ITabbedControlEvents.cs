using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels
{
    /// <summary>
    /// Raised once the active page index has changed.
    /// </summary>
    public interface ITabbedControlEvents
    {
        /// <summary>
        /// Occurs after <see cref="ITabbedControl.ActivePageIndex" /> property changed.
        /// </summary>
        event EventHandler ActivePageChanged;
    }
}
