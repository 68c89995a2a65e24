using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
    /// <summary>
    /// A style color: either a constant ARGB value, a named color that a theme or the
    /// <see cref="UIStyleManager"/> resolves (for example "@primary" or "Danger"), or the default
    /// (unset) color, which is the zero value of the struct.
    /// </summary>
    public struct StyleColor
    {
        #region Constants.

        private const byte KindDefault = 0;
        private const byte KindConstant = 1;
        private const byte KindNamed = 2;

        #endregion Constants.
        #region Properties.

        /// <summary>
        /// Gets the default (unset) color.
        /// </summary>
        public static StyleColor Default
        {
            get { return default(StyleColor); }
        }

        /// <summary>
        /// Gets the color name; null for constant and default colors.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Gets whether the color is a constant ARGB value that needs no resolving.
        /// </summary>
        public bool IsConstant
        {
            get { return m_kind == KindConstant; }
        }

        /// <summary>
        /// Gets whether the color is the default (unset) color.
        /// </summary>
        public bool IsDefault
        {
            get { return m_kind == KindDefault; }
        }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a named color, resolved later through the current theme.
        /// </summary>
        /// <param name="name">Color name.</param>
        public StyleColor(string name)
        {
            Guard.ArgumentNotNullOrWhiteSpace(name, nameof(name));

            m_name = name;
            m_argb = 0;
            m_kind = KindNamed;
        }

        private StyleColor(int argb)
        {
            m_name = null;
            m_argb = argb;
            m_kind = KindConstant;
        }

        #endregion Construction.
        #region Methods.

        /// <summary>
        /// Creates an opaque constant color from a packed 0xRRGGBB value; any alpha bits are
        /// ignored.
        /// </summary>
        /// <param name="rgb">Packed RGB value, for example 0x007bff.</param>
        /// <returns>Constant color.</returns>
        public static StyleColor FromRgb(int rgb)
        {
            return new StyleColor(unchecked((int)0xFF000000) | (rgb & 0xFFFFFF));
        }

        /// <summary>
        /// Creates an opaque constant color from its components; each is taken modulo 256.
        /// </summary>
        /// <param name="r">Red component.</param>
        /// <param name="g">Green component.</param>
        /// <param name="b">Blue component.</param>
        /// <returns>Constant color.</returns>
        public static StyleColor FromRgb(int r, int g, int b)
        {
            return FromRgb(((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF));
        }

        #endregion Methods.
        #region M:Data.

        private readonly string m_name;
        private readonly int m_argb;
        private readonly byte m_kind;

        #endregion M:Data.
    }
}
