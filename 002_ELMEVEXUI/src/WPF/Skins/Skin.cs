namespace ELMEVEX.UI.WPF.Skins
{
    using System.Windows.Media;

    /// <summary>
    /// A container for a collection of defind styles for applicaiton.
    /// </summary>
    public class Skin
    {
        /// <summary>
        /// Gets or sets the name of a default font for controls.
        /// </summary>
        public string FontName { get; set; }

        /// <summary>
        /// Gets or sets the background color of widnow.
        /// </summary>
        public Color WindowBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the color of text (or foreground in general) that is rendered on the background (window, control, etc...).
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the disabled text (or foreground in general) that is rendered on the background (window, control, etc...).
        /// </summary>
        public Color TextDisabledColor { get; set; }

        /// <summary>
        /// Gets or sets the color of a hyperlink.
        /// </summary>
        public Color HyperlinkColor { get; set; }

        /// <summary>
        /// Gets or sets the highlight color used when user mouse over a clickable item.
        /// </summary>
        public Color HighlightColor { get; set; }

        /// <summary>
        /// Gets or sets the color of a control border.
        /// </summary>
        public Color ControlBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of a control.
        /// </summary>
        public Color ControlBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the foreground color of a control.
        /// </summary> 
        public Color ControlForegroundColor { get; set; }

        /// <summary>
        /// Gets or sets the border color of a focused control.
        /// </summary>
        public Color ControlFocusedBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of a focused control.
        /// </summary>
        public Color ControlFocusedBackColor { get; set; }

        /// <summary>
        /// Gets or sets the foreground color of a focused control.
        /// </summary>
        public Color ControlFocusedForegroundColor { get; set; }

        /// <summary>
        /// Gets or sets the border color of a disabled control.
        /// </summary> 
        public Color ControlDisabledBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of a disabled control.
        /// </summary> 
        public Color ControlDisabledBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of a scroll bar.
        /// </summary>
        public Color ScrollBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the color of a scroll bar.
        /// </summary>
        public Color ScrollBarColor { get; set; }

        /// <summary>
        /// Gets or sets the grid line color.
        /// </summary>
        public Color GridLineColor { get; set; }

        /// <summary>
        /// Gets or sets the grid border color.
        /// </summary>
        public Color GridBorderColor { get; set; }

        /// <summary>
        /// Gets or sets the grid header background color.
        /// </summary>
        public Color GridHeaderBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the grid row background color.
        /// </summary>
        public Color GridRowBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the grid row focused background color.
        /// </summary>
        public Color GridRowFocusedBackgroundColor { get; set; }
        
        /// <summary>
        /// Gets or sets the grid group panel background color.
        /// </summary>
        public Color GridGroupPanelBackgroundColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Skin"/> class.
        /// </summary>
        public Skin()
        {
            // Defaults form a light theme; all colours are opaque except TextColor, whose alpha is
            // 0xFA.
            FontName = "Tahoma";
            WindowBackgroundColor = Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0);
            TextColor = Color.FromArgb(0xFA, 0x40, 0x40, 0x40);
            TextDisabledColor = Color.FromArgb(0xFF, 0x98, 0x98, 0x98);
            HyperlinkColor = Color.FromArgb(0xFF, 0x01, 0x73, 0xC7);
            HighlightColor = Color.FromArgb(0xFF, 0xE6, 0xF2, 0xFA);
            ControlBorderColor = Color.FromArgb(0xFF, 0xB4, 0xB4, 0xB4);
            ControlBackgroundColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            ControlForegroundColor = Color.FromArgb(0xFF, 0x40, 0x40, 0x40);
            ControlFocusedBorderColor = Color.FromArgb(0xFF, 0x7C, 0xB4, 0xEA);
            ControlFocusedBackColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            ControlFocusedForegroundColor = Color.FromArgb(0xFF, 0x40, 0x40, 0x40);
            ControlDisabledBorderColor = Color.FromArgb(0xFF, 0xB4, 0xB4, 0xB4);
            ControlDisabledBackgroundColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            ScrollBackgroundColor = Color.FromArgb(0xFF, 0xEB, 0xEB, 0xEB);
            ScrollBarColor = Color.FromArgb(0xFF, 0xCD, 0xCD, 0xCD);
            GridLineColor = Color.FromArgb(0xFF, 0xD3, 0xD3, 0xD3);
            GridBorderColor = Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
            GridHeaderBackgroundColor = Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0);
            GridRowBackgroundColor = Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
            GridRowFocusedBackgroundColor = Color.FromArgb(0xFF, 0xCD, 0xE6, 0xF7);
            GridGroupPanelBackgroundColor = Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0);
        }
    }
}
