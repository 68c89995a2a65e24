using System;
using System.Globalization;
using ELMEVEX.Drawing;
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

        /// <summary>
        /// Converts a style value, as given in attributes, to a color. Null or blank text gives
        /// <see cref="Default"/>; a <see cref="StyleColor"/> is returned as is; a
        /// <see cref="System.Drawing.Color"/> or an integer gives a constant color; text in the
        /// forms "#RRGGBB", "#AARRGGBB", "r;g;b" or a decimal 0xRRGGBB number gives a constant
        /// color; any other text is a color name resolved later through the theme.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Color.</returns>
        public static StyleColor FromString(object value)
        {
            if (value == null)
                return Default;

            if (value is StyleColor)
                return (StyleColor)value;

            if (value is System.Drawing.Color)
            {
                var color = (System.Drawing.Color)value;
                return color.IsEmpty ? Default : new StyleColor(color.ToArgb());
            }

            if (value is int)
                return FromRgb((int)value);

            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(text))
                return Default;

            text = text.Trim();

            if (text[0] == '#')
            {
                int argb;
                string hex = text.Substring(1);
                if ((hex.Length == 6 || hex.Length == 8)
                    && int.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
                {
                    // Six digits carry no alpha and give an opaque color.
                    return hex.Length == 6 ? FromRgb(argb) : new StyleColor(argb);
                }
            }
            else
            {
                int rgb;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out rgb))
                    return FromRgb(rgb);

                if (text.IndexOf(';') >= 0)
                {
                    var color = ColorHelper.FromRgbString(text);
                    if (color.A != 0)
                        return new StyleColor(color.ToArgb());
                }
            }

            return new StyleColor(text);
        }

        #endregion Methods.
        #region M:Data.

        private readonly string m_name;
        private readonly int m_argb;
        private readonly byte m_kind;

        #endregion M:Data.
    }
}
