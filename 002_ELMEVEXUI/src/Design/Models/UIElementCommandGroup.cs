using System.Collections.Generic;

namespace ELMEVEX.UI.Design.Models
{
    /// <summary>
    /// A command that contains child commands, for example a submenu, and carries its own icon and
    /// caption.
    /// </summary>
    public class UIElementCommandGroup : UIElementCommandBase
    {
        /// <summary>
        /// Gets or sets command icon.
        /// </summary>
        /// <value>The icon.</value>
        public UIElementIcon Icon { get; set; }

        /// <summary>
        /// Gets or sets command caption.
        /// </summary>
        /// <value>The caption.</value>
        public UIElementDisplay Caption { get; set; }


        /// <summary>
        /// The list is created here and cannot be replaced, only filled.
        /// </summary>
        public IList<UIElementCommandBase> Commands { get; } = new List<UIElementCommandBase>();
    }
}
