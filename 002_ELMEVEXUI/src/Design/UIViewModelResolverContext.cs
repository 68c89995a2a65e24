using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// <b>UIViewModelResolverContext</b> represents a default
    /// implementation of the <see cref="IUIViewModelResolverContext"/> interface.
    /// </summary>
    public class UIViewModelResolverContext : IUIViewModelResolverContext
    {
        /// <summary>
        /// View builder settings.
        /// </summary>
        public UIViewBuilderSettings Settings { get; }

        /// <summary>
        /// Initializes a new instance of a <see cref="UIViewModelResolverContext"/> class. 
        /// </summary>
        /// <param name="settings">View builder setting.</param>
        public UIViewModelResolverContext(UIViewBuilderSettings settings)
        {
            Guard.ArgumentNotNull(settings, nameof(settings));
            // Settings is fixed for the lifetime of the context.
            this.Settings = settings;
        }
    }
}
