/*
 * Color palette for the grid view, filled from the current skin by RefreshStyle and adjustable
 * property by property. Each color setter stores its value and raises Changed with null arguments.
 * RefreshStyle writes the fields directly and raises Changed once at the end with EventArgs.Empty,
 * so a skin refresh gives listeners a single notification. GetFontColor picks a text color for a
 * given background.
 */
using System;
using System.Windows.Media;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewStyle : ELMEVEX.UI.WPF.Skins.BaseStyle
    {
        private Color _gridBorderColor;
        private Color _gridBackgroundColor;

        private Color _headerBackgroundColor;
        private Color _headerBorderColor;

        private Color _cellBackgroundColor;
        private Color _cellBackgroundLightColor;
        private Color _cellBorderColor;
        private Color _cellInnerBorderColor;

        private Color _scrollBackgroundColor;
        private Color _scrollBarColor;

        private Color _specialLineColor;
        private Color _fontColor;
        private Color _contentFontColor;
        private Color _cellFocusedBackgroundColor;

        /// <summary>
        /// Raised on every color property set, even when the value is unchanged, and once per
        /// RefreshStyle.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Only RefreshStyle assigns this, and assigning it raises no event.
        /// </summary>
        public string FontName { get; private set; }
        public Color GridBorderColor
        {
            get { return _gridBorderColor; }
            set
            {
                _gridBorderColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color GridBackgroundColor
        {
            get { return _gridBackgroundColor; }
            set
            {
                _gridBackgroundColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color HeaderBackgroundColor
        {
            get { return _headerBackgroundColor; }
            set
            {
                _headerBackgroundColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color HeaderBorderColor
        {
            get { return _headerBorderColor; }
            set
            {
                _headerBorderColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color CellBackgroundColor
        {
            get { return _cellBackgroundColor; }
            set
            {
                _cellBackgroundColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color CellBackgroundLightColor
        {
            get { return _cellBackgroundLightColor; }
            set
            {
                _cellBackgroundLightColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color CellFocusedBackgroundColor
        {
            get { return _cellFocusedBackgroundColor; }
            set
            {
                _cellFocusedBackgroundColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color CellBorderColor
        {
            get { return _cellBorderColor; }
            set
            {
                _cellBorderColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color CellInnerBorderColor
        {
            get { return _cellInnerBorderColor; }
            set
            {
                _cellInnerBorderColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color ScrollBackgroundColor
        {
            get { return _scrollBackgroundColor; }
            set
            {
                _scrollBackgroundColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color ScrollBarColor
        {
            get { return _scrollBarColor; }
            set
            {
                _scrollBarColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color SpecialLineColor
        {
            get { return _specialLineColor; }
            set
            {
                _specialLineColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color FontColor
        {
            get { return _fontColor; }
            set
            {
                _fontColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color ContentFontColor
        {
            get { return _contentFontColor; }
            set
            {
                _contentFontColor = value;
                Changed?.Invoke(this, null);
            }
        }
        public Color GetFontColor(Color backgroundColor)
        {
            return GetFontColor(backgroundColor, FontColor);
        }
        /// <summary>
        /// Brightness test on the sum of the color channels, which ranges from 0 to 765; alpha is
        /// ignored.
        /// </summary>
        public Color GetFontColor(Color backgroundColor, Color fontColor)
        {
            // Above 240 the given font color is kept; otherwise white is used. For example, (0, 0,
            // 128) sums to 128 and gets white, while (100, 100, 100) sums to 300 and keeps
            // fontColor.
            if (backgroundColor.R + backgroundColor.G + backgroundColor.B > 240) return fontColor;
            return Colors.White;
        }

        internal protected override void RefreshStyle()
        {
            // Every value is read from SkinManager.CurrentSkin. Fields are assigned instead of
            // properties, so Changed is not raised once per color.
            FontName = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.FontName;

            _gridBorderColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridBorderColor;
            _gridBackgroundColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.ControlBackgroundColor;

            _headerBackgroundColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridHeaderBackgroundColor;
            // Header borders share the skin's grid border color.
            _headerBorderColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridBorderColor;

            // The plain cell background is ColorHelper.Darker of the skin's row background, and
            // the light variant is the row background itself.
            _cellBackgroundColor = ELMEVEX.Drawing.ColorHelper.Darker(ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridRowBackgroundColor);
            _cellBackgroundLightColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridRowBackgroundColor;
            _cellFocusedBackgroundColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridRowFocusedBackgroundColor;

            _cellBorderColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridLineColor;
            // ColorHelper.Lighter is applied twice to the skin's grid line color, which the outer
            // cell border uses unchanged.
            _cellInnerBorderColor = ELMEVEX.Drawing.ColorHelper.Lighter(ELMEVEX.Drawing.ColorHelper.Lighter(ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.GridLineColor));

            _scrollBackgroundColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.ScrollBackgroundColor;
            _scrollBarColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.ScrollBarColor;

            // Special lines use the skin's hyperlink color, and both font colors start from the
            // skin's text color.
            _specialLineColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.HyperlinkColor;
            _fontColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.TextColor;
            _contentFontColor = ELMEVEX.UI.WPF.Skins.SkinManager.CurrentSkin.TextColor;

            Changed?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
