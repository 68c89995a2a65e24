namespace ELMEVEX.UI.WPF.Skins
{
    using System;

    /// <summary>
    /// A manager to manage all <see cref="BaseStyle"/> derived classes.
    /// </summary>
    public static class SkinManager
    {
        /// <summary>
        /// Occurs when <see cref="Skin"/> has been changed.
        /// </summary>
        public static event EventHandler SkinChanged;

        /// <summary>
        /// Never null at start, so styles can read it before any skin is assigned.
        /// </summary>
        private static Skin s_currentSkin = new Skin();

        /// <summary>
        /// Gets or sets the current skin used to update styles.
        /// </summary>
        public static Skin CurrentSkin
        {
            get
            {
                return s_currentSkin;
            }
            set
            {
                // The setter raises the event even if the same skin is assigned again, and both
                // sender and args are null.
                s_currentSkin = value;

                if (SkinChanged != null)
                {
                    SkinChanged(null, null);
                }
            }
        }
    }
}
