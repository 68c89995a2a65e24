using System;

namespace ELMEVEX.UI
{
    /// <summary>
    /// Provide an UI Command manager provider.
    /// </summary>
    public interface ICustomUICommandManagerProvider
    {
        /// <summary>
        /// Gets a UI Comand Manager.
        /// </summary>
        /// <param name="modelType">The model type.</param>
        /// <returns>An UI Comand Manager with commands associated and handled by the current controller.</returns>
        IUICommandManager GetUICommandManager(Type modelType);
    }
}
