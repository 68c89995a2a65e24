using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.UI.Design;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
    /// <summary>
    /// Represents a theme.
    /// </summary>
    public abstract class UITheme
    {
        #region Properties.

        /// <summary>
        /// Gets theme's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets theme's base.
        /// </summary>
        public UITheme Base { get; }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="UITheme"/> class.
        /// </summary>
        /// <param name="name">Theme's name.</param>
        protected UITheme(string name)
            : this(name, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UITheme"/>
        /// class with base styles.
        /// </summary>
        /// <param name="name">Theme's name.</param>
        /// <param name="baseTheme">Base theme styles.</param>
        protected UITheme(string name, UITheme baseTheme)
        {
            // The name must be non-blank; a null base is allowed and marks the root of the theme
            // chain.
            Guard.ArgumentNotNullOrWhiteSpace(name, nameof(name));

            Name = name;
            // Base is fixed for the theme's lifetime, so resolution always walks the same chain.
            Base = baseTheme;
        }

        #endregion Construction.

        #region Methods.

        /// <summary>
        /// Registers a known constant color at the receiver's theme.
        /// </summary>
        /// <param name="name">Color name.</param>
        /// <param name="color">Color.</param>
        public void RegisterKnownColor(string name, StyleColor color)
        {
            // Names are matched ignoring case, so "white" and "White" share one slot and a later
            // call replaces an earlier one.
            Guard.ArgumentNotNull(name, nameof(name));
            // Only constant colors may be stored, so a lookup never hands back another named color
            // that would itself need resolving.
            if (!color.IsConstant)
                throw new ArgumentException("Constant color expected.", nameof(color));

            m_knownColors[name] = color;
        }

        /// <summary>
        /// Registers a known constant font at the receiver's theme.
        /// </summary>
        /// <param name="name">Font name.</param>
        /// <param name="font">Font.</param>
        public void RegisterKnownFont(string name, StyleFont font)
        {
            Guard.ArgumentNotNull(name, nameof(name));
            // A default font is dropped without error rather than stored, keeping "not found" and
            // "registered" apart.
            if (!font.IsDefault)
                m_knownFonts[name] = font;
        }

        /// <summary>
        /// Resolves color with specified name.
        /// </summary>
        /// <param name="name">Color name.</param>
        /// <returns>
        /// Color or <see cref="StyleColor.Default"/> in case
        /// color was not found.
        /// </returns>
        public virtual StyleColor ResolveColor(string name)
        {
            StyleColor color;
            // The receiver's own entry wins over any base entry with the same name, which lets a
            // derived theme override single colors.
            if (m_knownColors.TryGetValue(name, out color))
                return color;

            if (Base == null)
                return StyleColor.Default;

            // Falls through to the base chain; the walk ends at the first theme whose Base is
            // null, giving Default when no level knows the name.
            return Base.ResolveColor(name);
        }

        /// <summary>
        /// Resolves font with specified name.
        /// </summary>
        /// <param name="name">Font name.</param>
        /// <returns>
        /// Font or <see cref="StyleFont.Default"/> in case
        /// font was not found.
        /// </returns>
        public virtual StyleFont ResolveFont(string name)
        {
            StyleFont font;
            // Same lookup order as colors: own fonts first, then the base chain, then Default.
            if (m_knownFonts.TryGetValue(name, out font))
                return font;

            if (Base == null)
                return StyleFont.Default;

            return Base.ResolveFont(name);
        }

        /// <summary>
        /// Applies the receiver.
        /// </summary>
        public void Apply()
        {
            // The receiver is passed down as resolver so that base themes applying their styles
            // still resolve names through the most derived theme.
            Apply(this);
        }

        /// <summary>
        /// Applies receivers styles using given resolver.
        /// </summary>
        /// <param name="resolver">Theme resolver.</param>
        protected virtual void Apply(UITheme resolver)
        {
            // Base styles are applied through the same resolver; an override that applies its own
            // styles after this call lets them win over the base.
            if (Base != null)
                Base.Apply(resolver);
        }

        #endregion Methods.

        #region M:Data.

        /// <summary>
        /// Both lookups ignore case; UIStyleManager's own tables do not.
        /// </summary>
        private readonly Dictionary<string, StyleColor> m_knownColors
            = new Dictionary<string, StyleColor>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, StyleFont> m_knownFonts
            = new Dictionary<string, StyleFont>(StringComparer.OrdinalIgnoreCase);

        #endregion M:Data.
    }

    /// <summary>
    /// Basic theme.
    /// </summary>
    public class BasicTheme : UITheme
    {
        /// <summary>
        /// Every color here is registered as a constant, as the registration method requires.
        /// </summary>
        public BasicTheme() : base("Bootstrap")
        {
            RegisterKnownColor("White",     StyleColor.FromRgb(0xffffff));
            RegisterKnownColor("Light",     StyleColor.FromRgb(0xf8f9fa));
            RegisterKnownColor("Gray",      StyleColor.FromRgb(0x6c757d));
            RegisterKnownColor("Dark",      StyleColor.FromRgb(0x343a40));
            RegisterKnownColor("Black",     StyleColor.FromRgb(0x000000));
            RegisterKnownColor("Blue",      StyleColor.FromRgb(0x007bff));
            RegisterKnownColor("Indigo",    StyleColor.FromRgb(0x6610f2));
            RegisterKnownColor("Purple",    StyleColor.FromRgb(0x6f42c1));
            RegisterKnownColor("Pink",      StyleColor.FromRgb(0xe83e8c));
            RegisterKnownColor("Red",       StyleColor.FromRgb(0xdc3545));
            RegisterKnownColor("Orange",    StyleColor.FromRgb(0xfd7e14));
            RegisterKnownColor("Yellow",    StyleColor.FromRgb(0xffc107));
            RegisterKnownColor("Green",     StyleColor.FromRgb(0x28a745));
            RegisterKnownColor("Teal",      StyleColor.FromRgb(0x20c997));
            RegisterKnownColor("Cyan",      StyleColor.FromRgb(0x17a2b8));
        }

        public override StyleColor ResolveColor(string name)
        {
            // Semantic names are mapped onto palette names before lookup, e.g. "Danger" resolves
            // as "Red". The switch is case-sensitive, so "danger" is not mapped and is then looked
            // up as is.
            switch (name)
            {
                case "Primary": name = "Blue"; break;
                case "Secondary": name = "Gray"; break;
                case "Success": name = "Green"; break;
                case "Danger": name = "Red"; break;
                case "Warning": name = "Yellow"; break;
                case "Info": name = "Cyan"; break;
            }

            // The mapped name goes through the normal chain, so a derived theme that registers
            // "Red" also changes "Danger".
            return base.ResolveColor(name);
        }
    }

    /// <summary>
    /// <b>UIThemeManager</b> manages themes.
    /// </summary>
    public class UIThemeManager
    {
        #region Properties.

        /// <summary>
        /// Gets known themes.
        /// </summary>
        public IList<UITheme> Themes { get; }

        /// <summary>
        /// The current theme.
        /// </summary>
        public UITheme CurrentTheme
        {
            // With no theme set explicitly, the first registered theme is used; with none
            // registered this returns null.
            get => _currentTheme ?? m_themes.FirstOrDefault();
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));

                // Setting the same theme again neither reapplies it nor raises the event.
                if (_currentTheme != value)
                {
                    // The field is assigned before Apply so that anything reading CurrentTheme
                    // during apply or in event handlers already sees the new theme.
                    _currentTheme = value;

                    // Apply new theme.
                    _currentTheme.Apply();

                    // Notify owners.
                    OnCurrentThemeChanged();
                }
            }
        }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="UIThemeManager"/> class.
        /// </summary>
        public UIThemeManager()
        {
            m_themes = new List<UITheme>();
            // Callers get a read-only view over the live list, so later registrations show through
            // it while adding is possible only via RegisterTheme.
            Themes = new System.Collections.ObjectModel.ReadOnlyCollection<UITheme> (m_themes);
        }

        #endregion Construction.

        #region Methods.

        /// <summary>
        /// Registers a known theme in the receiver.
        /// </summary>
        /// <param name="theme">Theme to be registered.</param>
        public void RegisterTheme(UITheme theme)
        {
            Guard.ArgumentNotNull(theme, nameof(theme));

            // Duplicates are ignored; registration order decides which theme is the fallback
            // current theme.
            if (m_themes.Contains(theme))
                return;

            m_themes.Add(theme);
        }

        /// <title>Themes</title>
        /// <summary>
        /// Occurs when the current theme is changed.
        /// </summary>
        public event EventHandler CurrentThemeChanged;

        /// <summary>
        /// Called when current theme is changed.
        /// </summary>
        protected virtual void OnCurrentThemeChanged()
        {
            // Raised only after the new theme has been applied.
            CurrentThemeChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion Methods.

        #region M:Data

        private readonly List<UITheme> m_themes;
        private UITheme _currentTheme;

        #endregion M:Data.
    }

    /// <summary>
    /// <b>UIStyleManager</b> represents a manager of
    /// a style properties and its sets.
    /// </summary>
    public class UIStyleManager
    {
        #region Construction.

        /// <summary>
        /// Initializes a new instance of a <see cref="UIStyleManager"/> class.
        /// </summary>
        public UIStyleManager()
        {
            RegisterKnownFont(Display4Font.Name, new StyleFont(112, FontWeight.Light));
            RegisterKnownFont(Display3Font.Name, new StyleFont(56, FontWeight.Normal));
            RegisterKnownFont(Display2Font.Name, new StyleFont(45, FontWeight.Normal));
            RegisterKnownFont(Display1Font.Name, new StyleFont(34, FontWeight.Normal));
            RegisterKnownFont(HeadlineFont.Name, new StyleFont(24, FontWeight.Normal));
            RegisterKnownFont(TitleFont.Name, new StyleFont(20, FontWeight.Medium));
            RegisterKnownFont(SubheadingFont.Name, new StyleFont(16, FontWeight.Normal));
            RegisterKnownFont(Body2Font.Name, new StyleFont(14, FontWeight.Medium));
            RegisterKnownFont(Body1Font.Name, new StyleFont(14, FontWeight.Normal));
            RegisterKnownFont(CaptionFont.Name, new StyleFont(12, FontWeight.Normal));
            RegisterKnownFont(ButtonFont.Name, new StyleFont(14, FontWeight.Medium));

            RegisterKnownColor(DarkPrimaryColor.Name, StyleColor.FromRgb(2, 136, 209));
            RegisterKnownColor(PrimaryColor.Name, StyleColor.FromRgb(3, 169, 244));
            RegisterKnownColor(LightPrimaryColor.Name, StyleColor.FromRgb(179, 229, 252));
            RegisterKnownColor(TextColor.Name, StyleColor.FromRgb(255, 255, 255));
            RegisterKnownColor(AccentColor.Name, StyleColor.FromRgb(255, 193, 7));
            RegisterKnownColor(PrimaryTextColor.Name, StyleColor.FromRgb(33, 33, 33));
            RegisterKnownColor(SecondaryTextColor.Name, StyleColor.FromRgb(117, 117, 117));
            RegisterKnownColor(DividerColor.Name, StyleColor.FromRgb(189, 189, 189));
            RegisterKnownColor(LinkColor.Name, StyleColor.FromRgb(2, 136, 209));
            RegisterKnownColor(BackgroundColor.Name, StyleColor.FromRgb(250, 250, 250));
            RegisterKnownColor(ModalBackgroundColor.Name, StyleColor.FromRgb(250, 250, 250));
        }

        #endregion Construction.

        #region Methods.

        /// <summary>
        /// Resolves color.
        /// </summary>
        /// <param name="color">Color to be resolved.</param>
        /// <returns>Resolved color or the same one if it was failed.</returns>
        public StyleColor ResolveColor(StyleColor color)
        {
            // Default and constant colors need no lookup and are returned unchanged; only named
            // colors are resolved.
            if (color.IsDefault || color.IsConstant)
                return color;

            // Always use current theme colors and fonts first.
            var c = UIPlatform.Current.ThemeManager.CurrentTheme.ResolveColor(color.Name);
            // A theme hit takes priority over this manager's known colors, so a theme can redefine
            // "@primary" and the like.
            if (!c.IsDefault)
                return c;

            // Try to resolve color from known colors.
            if (m_knownColors.TryGetValue(color.Name, out c))
                return c;

            // An unknown name yields Default, not the input color, despite the returns text.
            return StyleColor.Default;
        }

        /// <summary>
        /// Resolves font.
        /// </summary>
        /// <param name="font">Font to be resolved.</param>
        /// <returns>Resolved font or the same one if it was failed.</returns>
        public StyleFont ResolveFont(StyleFont font)
        {
            // Fonts without a name are already concrete and are passed through.
            if (font.Name == null)
                return font;

            // Always use current theme colors and fonts first.
            var f = UIPlatform.Current.ThemeManager.CurrentTheme.ResolveFont(font.Name);
            // The caller's own size, weight or italic settings are layered over the resolved font.
            if (!f.IsDefault)
                return ApplyFontCustomStyles(f, font);

            if (m_knownFonts.TryGetValue(font.Name, out f))
                return ApplyFontCustomStyles(f, font);

            // An unresolved name returns the input font unchanged.
            return font;
        }

        StyleFont ApplyFontCustomStyles(StyleFont font, StyleFont styles)
        {
            // Nothing to override, so the resolved font is reused as is.
            if (styles.Weight == FontWeight.None && styles.FontSize <= 0 && styles.IsItalic == null)
                return font;

            return new StyleFont(
                font.Name, 
                styles.FontSize > 0 ? styles.FontSize : font.FontSize,
                styles.Weight   != FontWeight.None ? styles.Weight : font.Weight,
                styles.IsItalic ?? font.IsItalic);
        }

        /// <summary>
        /// Registers a new known constant color.
        /// </summary>
        /// <param name="name">Color name.</param>
        /// <param name="color">Color.</param>
        public void RegisterKnownColor(string name, StyleColor color)
        {
            // Unlike the theme tables, these names are matched case-sensitively.
            Guard.ArgumentNotNull(name, nameof(name));
            if (!color.IsConstant)
                throw new ArgumentException("Is not constant color.", nameof(color));

            m_knownColors[name] = color;
        }

        /// <summary>
        /// Registers a new known font.
        /// </summary>
        /// <param name="name">Font name.</param>
        /// <param name="font">Font definition.</param>
        public void RegisterKnownFont(string name, StyleFont font)
        {
            Guard.ArgumentNotNull(name, nameof(name));
            // Default fonts are ignored rather than stored.
            if (!font.IsDefault)
                m_knownFonts[name] = font;
        }
        #endregion Methods.

        #region M:Data.

        /// <summary>
        /// Colors.
        /// </summary>
        public static readonly StyleColor
            PrimaryColor        = new StyleColor(PrimaryColorName),
            DarkPrimaryColor    = new StyleColor(DarkPrimaryColorName),
            LightPrimaryColor   = new StyleColor(LightPrimaryColorName),
            TextColor           = new StyleColor(TextColorName),
            AccentColor         = new StyleColor(AccentColorName),
            PrimaryTextColor    = new StyleColor(PrimaryTextColorName),
            SecondaryTextColor  = new StyleColor(SecondaryTextColorName),
            DividerColor        = new StyleColor(DividerColorName),
            LinkColor           = new StyleColor(LinkColorName),
            BackgroundColor     = new StyleColor(BackgroundColorName),
            ModalBackgroundColor= new StyleColor(ModalBackgroundColorName);

        /// <summary>
        /// Font names.
        /// </summary>
        public static readonly StyleFont
            Display4Font    = new StyleFont(Display4FontName),
            Display3Font    = new StyleFont(Display3FontName),
            Display2Font    = new StyleFont(Display2FontName),
            Display1Font    = new StyleFont(Display1FontName),
            HeadlineFont    = new StyleFont(HeadlineFontName),
            TitleFont       = new StyleFont(TitleFontName),
            SubheadingFont  = new StyleFont(SubheadingFontName),
            Body2Font       = new StyleFont(Body2FontName),
            Body1Font       = new StyleFont(Body1FontName),
            CaptionFont     = new StyleFont(CaptionFontName),
            ButtonFont      = new StyleFont(ButtonFontName);

        /// <title>Known Styles</title>
        /// <summary>
        /// Primary color.
        /// </summary>
        public const string PrimaryColorName = "@primary";
        /// <summary>
        /// These names begin with "@" and serve as keys both here and in the current theme's
        /// lookup.
        /// </summary>
        public const string DarkPrimaryColorName = "@primary-dark";
        public const string LightPrimaryColorName = "@primary-light";
        public const string TextColorName = "@text";
        public const string AccentColorName = "@accent";
        public const string PrimaryTextColorName = "@primary-text";
        public const string SecondaryTextColorName = "@secondary-text";
        public const string DividerColorName = "@divider";
        public const string LinkColorName = "@link";
        public const string BackgroundColorName = "@background";
        public const string ModalBackgroundColorName = "@modal-background";
        public const string Display4FontName = "@display4";
        public const string Display3FontName = "@display3";
        public const string Display2FontName = "@display2";
        public const string Display1FontName = "@display1";
        public const string HeadlineFontName = "@headline";
        public const string TitleFontName = "@title";
        public const string SubheadingFontName = "@subheading";
        public const string Body2FontName = "@body2";
        public const string Body1FontName = "@body1";
        public const string CaptionFontName = "@caption";
        public const string ButtonFontName = "@button";

        /// <summary>
        /// Colors.
        /// </summary>
        private readonly Dictionary<string, StyleColor> m_knownColors
            = new Dictionary<string, StyleColor>();
        /// <summary>
        /// Filled only in the constructor and by the register methods; entries with the same name
        /// are overwritten.
        /// </summary>
        private readonly Dictionary<string, StyleFont> m_knownFonts
            = new Dictionary<string, StyleFont>();

        #endregion M:Data.
    }
}
