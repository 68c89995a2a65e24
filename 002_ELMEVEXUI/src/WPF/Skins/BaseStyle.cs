namespace ELMEVEX.UI.WPF.Skins
{
    using System;

    /// <summary>
    /// Base class for any style customized by <see cref="Skin"/>.
    /// It is mainly used to wrap <see cref="SkinManager"/> for auto updating style.
    /// </summary>
    public abstract class BaseStyle : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStyle"/> class.
        /// </summary>
        protected BaseStyle()
        {
            // Runs in the base constructor, before derived constructors run, so an override must
            // not depend on fields a derived constructor sets.
            RefreshStyle();
            // The static event keeps this instance alive until Dispose removes the handler.
            SkinManager.SkinChanged += SkinManager_SkinChanged;
        }

        /// <summary>
        /// Informs the application that an unmanaged resource is no longer used and is free to be reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            SkinManager.SkinChanged -= SkinManager_SkinChanged;
        }

        /// <summary>
        /// Refreshes the style.
        /// </summary>
        protected internal virtual void RefreshStyle()
        {
        }

        private void SkinManager_SkinChanged(object sender, EventArgs e)
        {
            RefreshStyle();
        }
    }
}
