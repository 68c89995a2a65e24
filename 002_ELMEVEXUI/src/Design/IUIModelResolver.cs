using ELMEVEX.UI.Design.Models;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// This type supports the model instance creation.
    /// </summary>
    public interface IUIModelResolver
    {
        /// <summary>
        /// Creates the model.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        /// <returns>A model instance.</returns>
        UIModel CreateModel(UIModelDescriptor descriptor);
    }
}
