using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI
{
    /// <summary>
    /// This type supports the dynamic view section.
    /// </summary>
    public interface IDynamicViewSection : ICommandExecutionContext, IExceptionHandler, IMessageHandler
    {
        /// <summary>
        /// Gets the container of the current section.
        /// </summary>
        /// <value>
        /// The container.
        /// </value>
        object Container { get; }

        /// <summary>
        /// Gets value indicating whether this instance is root.
        /// </summary>
        /// <value><c>true</c> if this instance is root; otherwise, <c>false</c>.</value>
        bool IsRoot { get; }

        /// <summary>
        /// Gets value indicating whether this instance is the root of the specified logical manager.
        /// </summary>
        /// <value><c>true</c> if this instance is logical root; otherwise, <c>false</c>.</value>
        bool IsLogicalRoot { get; }

        /// <summary>
        /// Gets the logical parent of the current section.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        IDynamicViewSection LogicalParent { get; }

        /// <summary>
        /// Gets the logical manager of the current dynamic section.
        /// </summary>
        IDynamicViewManager LogicalManager { get; }

        /// <summary>
        /// Gets the manager of the current dynamic section.
        /// </summary>
        IDynamicViewManager Manager { get; }

        /// <summary>
        /// Gets or sets the view context.
        /// </summary>
        /// <value>
        /// The view context.
        /// </value>
        UIViewDataContext ViewContext { get; set; }

        /// <summary>
        /// Gets the parent of the current dynamic section.
        /// </summary>
        IDynamicViewSection Parent { get; }

        /// <summary>
        /// Gets the view bound to the current dynamic section.
        /// </summary>
        UIView View { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the current view is read-only.
        /// </summary>
        bool ReadOnly { get; set; }
    }
}
