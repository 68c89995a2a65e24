using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// This type supports the UI view model creation.
    /// </summary>
    public interface IUIViewModelResolver
    {
        /// <summary>
        /// Creates the section model.
        /// </summary>
        /// <returns>The view model.</returns>
        UISectionModel CreateSectionModel(IUIViewModelResolverContext context, UIModel model);
    }

    /// <summary>
    /// Supplies the builder settings in force while a section model is created.
    /// </summary>
    public interface IUIViewModelResolverContext
    {
        UIViewBuilderSettings Settings { get; }
    }
}
