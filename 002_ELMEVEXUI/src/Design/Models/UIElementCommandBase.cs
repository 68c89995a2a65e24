using System.Windows.Forms;

namespace ELMEVEX.UI.Design.Models
{
    /// <summary>
    /// Base for commands and command groups; it holds the flags and shortcut they share.
    /// </summary>
    public class UIElementCommandBase
    {
        /// <summary>
        /// Gets or sets value indicating whether this <see cref="UIElementCommandBase"/> is primary.
        /// </summary>
        /// <value><c>true</c> if primary; otherwise, <c>false</c>.</value>
        public bool IsPrimary { get; set; }


        /// <summary>
        /// Gets or sets value indicating whether this <see cref="UIElementCommandBase"/> is menu element.
        /// </summary>
        /// <value><c>true</c> if this instance is menu element; otherwise, <c>false</c>.</value>
        public bool IsMenuElement { get; set; }

        /// <summary>
        /// Command keyboard shortcut.
        /// </summary>
        public Keys Shortcut { get; set; }
    }
}
