using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
    /// <summary>
    /// A style font: a named font that a theme or the <see cref="UIStyleManager"/> resolves (for
    /// example "@title"), a concrete size and weight, or both, where the size, weight and italic
    /// settings override those of the resolved font. The zero value of the struct is the
    /// default (unset) font.
    /// </summary>
    public struct StyleFont
    {
        #region Properties.

        /// <summary>
        /// Gets the default (unset) font.
        /// </summary>
        public static StyleFont Default
        {
            get { return default(StyleFont); }
        }

        /// <summary>
        /// Gets the font name; null for a font that needs no resolving.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Gets the font size; zero or less when not set.
        /// </summary>
        public double FontSize
        {
            get { return m_fontSize; }
        }

        /// <summary>
        /// Gets the font weight; <see cref="FontWeight.None"/> when not set.
        /// </summary>
        public FontWeight Weight
        {
            get { return m_weight; }
        }

        /// <summary>
        /// Gets whether the font is italic; null when not set.
        /// </summary>
        public bool? IsItalic
        {
            get { return m_isItalic; }
        }

        /// <summary>
        /// Gets whether nothing at all is set on the font.
        /// </summary>
        public bool IsDefault
        {
            get { return m_name == null && m_fontSize <= 0 && m_weight == FontWeight.None && m_isItalic == null; }
        }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a named font, resolved later through the current theme.
        /// </summary>
        /// <param name="name">Font name.</param>
        public StyleFont(string name)
            : this(name, 0, FontWeight.None, null)
        {
            Guard.ArgumentNotNullOrWhiteSpace(name, nameof(name));
        }

        /// <summary>
        /// Initializes a font of the given size and weight.
        /// </summary>
        /// <param name="fontSize">Font size.</param>
        /// <param name="weight">Font weight.</param>
        public StyleFont(double fontSize, FontWeight weight)
            : this(null, fontSize, weight, null)
        {
        }

        /// <summary>
        /// Initializes a font with every setting given.
        /// </summary>
        /// <param name="name">Font name, or null.</param>
        /// <param name="fontSize">Font size; zero or less leaves it unset.</param>
        /// <param name="weight">Font weight.</param>
        /// <param name="isItalic">Whether the font is italic, or null to leave it unset.</param>
        public StyleFont(string name, double fontSize, FontWeight weight, bool? isItalic)
        {
            m_name = name;
            m_fontSize = fontSize;
            m_weight = weight;
            m_isItalic = isItalic;
        }

        #endregion Construction.
        #region M:Data.

        private readonly string m_name;
        private readonly double m_fontSize;
        private readonly FontWeight m_weight;
        private readonly bool? m_isItalic;

        #endregion M:Data.
    }
}
