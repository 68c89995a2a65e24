using System;
using System.Collections.Generic;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Design.Models;

namespace ELMEVEX.UI.Design.ViewModels
{
    /// <summary>
    /// Represents a view section.
    /// </summary>
    public class UISectionModel
    {
        /// <summary>
        /// Gets or sets a view.
        /// </summary>
        public UIVisualModel View { get; set; }

        /// <summary>
        /// Gets or sets commands.
        /// </summary>
        public IList<UIElementCommandBase> Commands { get; set; }

        /// <title>Data</title>
        /// <summary>
        /// Gets or sets startup active member.
        /// </summary>
        public String StartupActiveMember { get; set; }
        /// <summary>
        /// Gets or sets focused member.
        /// </summary>
        public DataBindingMember FocusedMember { get; set; }
    }
}
