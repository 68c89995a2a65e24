using ELMEVEX.Drawing;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Forms.Design;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// This type supports the generation of user interface.
    /// </summary>
    public interface IUIViewGenerator
    {
        /// <summary>
        /// Gets the model descriptor resolver.
        /// </summary>
        IUIModelDescriptorResolver ModelDescriptorResolver { get; }

        /// <summary>
        /// Gets the model resolver.
        /// </summary>
        IUIModelResolver ModelResolver { get; }

        /// <summary>
        /// Gets the view model resolver.
        /// </summary>
        IUIViewModelResolver ViewModelResolver { get; }

        /// <summary>
        /// Gets the view resolver.
        /// </summary>
        IUIViewResolver ViewResolver { get; }

        /// <summary>
        /// Gets the image resolver.
        /// </summary>
        IImageProvider ImageProvider { get; }

        /// <summary>
        /// Gets the control factory.
        /// </summary>
        IControlFactory ControlFactory { get; }

        /// <summary>
        /// Gets the control manager.
        /// </summary>
        IControlManager ControlManager { get; }

        /// <summary>
        /// Creates the views.
        /// </summary>
        /// <param name="modelDescriptor">The model descriptor.</param>
        /// <param name="settings">The view settings.</param>
        /// <returns>An UI instance.</returns>
        UIView CreateView(UIModelDescriptor modelDescriptor, UIViewBuilderSettings settings);

        /// <summary>
        /// Creates the views.
        /// </summary>
        /// <param name="modelDescriptor">The model descriptor.</param>
        /// <param name="settings">The view settings.</param>
        /// <param name="customModelViewProvider">The custom view provider.</param>
        /// <param name="parentView">The parent view.</param>
        /// <param name="sectionPath">The section path.</param>
        /// <returns>A UI instance.</returns>
        UIView CreateView(UIModelDescriptor modelDescriptor, UIViewBuilderSettings settings, IUICustomModelViewProvider customModelViewProvider, UIView parentView, string sectionPath);
        
        /// <summary>
        /// Creates the views.
        /// </summary>
        /// <param name="modelDescriptor">The model descriptor.</param>
        /// <param name="settings">The view settings.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="sectionPath">The section path.</param>
        /// <returns>A UI instance.</returns>
        UIView CreateView(UIModelDescriptor modelDescriptor, UIViewBuilderSettings settings, UISectionModel viewModel, string sectionPath);
    }
}
