using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// This type supports the view instance creation.
    /// </summary>
    public interface IUIViewResolver
    {
        /// <summary>
        /// Creates the section.
        /// </summary>
        /// <returns>The view instance.</returns>
        object CreateSection(IUIViewBuilder context, UISectionModel model);
    }
}
