using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.ViewModels;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Represents user-interface platform.
    /// </summary>
    public abstract class UIPlatform
    {
        #region Properties

        /// <summary>
        /// Gets current platform.
        /// </summary>
        public static UIPlatform Current { get; private set; }

        /// <summary>
        /// Gets style manager associated with this platform.
        /// </summary>
        public UIStyleManager StyleManager
        {
            // Created lazily on first use and then cached for the platform's lifetime; this lazy
            // creation has no locking.
            get
            {
                if (_styleManager == null)
                    _styleManager = CreateStyleManager();

                return _styleManager;
            }
        }

        /// <summary>
        /// Gets theme manager associated with this platform.
        /// </summary>
        public UIThemeManager ThemeManager
        {
            get
            {
                if (_themeManager == null)
                    _themeManager = CreateThemeManager();

                return _themeManager;
            }
        }

        /// <summary>
        /// Gets control manager associated with this platform.
        /// </summary>
        public IControlManager ControlManager
        {
            get
            {
                if (_controlManager == null)
                    _controlManager = CreateControlManager();

                return _controlManager;
            }
        }

        /// <summary>
        /// Gets default control factory.
        /// </summary>
        public IControlFactory DefaultControlFactory
        {
            // Lazily created unless assigned first; an assigned factory replaces any cached one
            // and null is rejected.
            get
            {
                if (_defaultControlFactory == null)
                    _defaultControlFactory = CreateDefaultControlFactory();

                return _defaultControlFactory;
            }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));
                _defaultControlFactory = value;
            }
        }

        /// <summary>
        /// Gets default image provider.
        /// </summary>
        public ELMEVEX.Drawing.IImageProvider DefaultImageProvider
        {
            get
            {
                if (_defaultImageProvider == null)
                    _defaultImageProvider = CreateDefaultImageProvider();

                return _defaultImageProvider;
            }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));
                _defaultImageProvider = value;
            }
        }

        /// <summary>
        /// Gets default view generator.
        /// </summary>
        public IUIViewGenerator DefaultViewGenerator
        {
            get
            {
                if (_defaultViewGenerator == null)
                    _defaultViewGenerator = CreateDefaultViewGenerator();

                return _defaultViewGenerator;
            }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));
                _defaultViewGenerator = value;
            }
        }

        #endregion Properties.
        #region Methods.

        /// <summary>
        /// Creates style manager.
        /// </summary>
        /// <returns>Style manager.</returns>
        protected virtual UIStyleManager CreateStyleManager()
        {
            // Subclasses override this to supply their own styles; it is called at most once per
            // cached instance.
            return new UIStyleManager();
        }

        /// <summary>
        /// Creates theme manager.
        /// </summary>
        /// <returns>Theme manager.</returns>
        protected virtual UIThemeManager CreateThemeManager()
        {
            // Themes have to be registered on the returned manager before CurrentTheme yields
            // anything other than null.
            return new UIThemeManager();
        }

        /// <summary>
        /// Creates control manager instance.
        /// </summary>
        /// <returns>Control manager instance.</returns>
        protected abstract IControlManager CreateControlManager();

        /// <summary>
        /// Creates default control factory.
        /// </summary>
        /// <returns>Default control factory.</returns>
        protected abstract IControlFactory CreateDefaultControlFactory();

        /// <summary>
        /// Creates default image provider.
        /// </summary>
        /// <returns>Default image provider.</returns>
        protected abstract ELMEVEX.Drawing.IImageProvider CreateDefaultImageProvider();

        /// <summary>
        /// Creates default view generator.
        /// </summary>
        /// <returns>Default view generator.</returns>
        protected abstract IUIViewGenerator CreateDefaultViewGenerator();

        /// <summary>
        /// Switches UI-platform.
        /// </summary>
        /// <param name="platform">New UI-platform.</param>
        public static void Switch(UIPlatform platform)
        {
            Guard.ArgumentNotNull(platform, nameof(platform));
            // Replaces the process-wide platform; the style manager reads Current when resolving,
            // so this must run before styles are resolved.
            Current = platform;
        }
        #endregion Methods.

        #region M:Data.

        private IControlManager _controlManager;
        private UIStyleManager _styleManager;
        private IControlFactory _defaultControlFactory;
        private ELMEVEX.Drawing.IImageProvider _defaultImageProvider;
        private IUIViewGenerator _defaultViewGenerator;
        private UIThemeManager _themeManager;

        #endregion M:Data.
    }
}
