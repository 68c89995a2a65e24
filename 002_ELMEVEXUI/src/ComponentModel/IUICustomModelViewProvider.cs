using ELMEVEX.UI.Design.ViewModels;

namespace ELMEVEX.UI.ComponentModel
{
    /// <summary>
    /// A UI Custom Model View Provider.
    /// </summary>
    public interface IUICustomModelViewProvider
    {
        /// <summary>
        /// Creates the View Model.
        /// </summary>
        /// <returns>The View Model.</returns>
        UISectionModel CreateViewModel();
    }
}
