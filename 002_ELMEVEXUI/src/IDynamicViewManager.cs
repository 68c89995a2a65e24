using System;
using ELMEVEX.UI.Design;

namespace ELMEVEX.UI
{
    /// <summary>
    /// This type supports the dynamic user interface manager.
    /// </summary>
    public interface IDynamicViewManager
    {
        /// <summary>
        /// Occurs when the current dynamic view is going to be attached.
        /// </summary>
        event EventHandler Applying;

        /// <summary>
        /// Occurs when the current dynamic view is closing.
        /// </summary>
        event EventHandler<DynamicViewClosingEventArgs> Closing;
        
        /// <summary>
        /// Gets the root dynamic sections.
        /// </summary>
        IDynamicViewSection Root { get; }

        /// <summary>
        /// Gets or sets the current user interface generator.
        /// </summary>
        IUIViewGenerator Generator { get; set; }

        /// <summary>
        /// Gets or sets the default dynamic view link resolver.
        /// </summary>
        ILinkResolver LinkResolver { get; set; }
    }
}
