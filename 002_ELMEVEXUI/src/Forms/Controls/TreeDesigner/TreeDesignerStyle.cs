using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.Drawing;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    /// <summary>
    /// Fonts, text format, brushes and the text measurer that a <see cref="TreeDesignerControl"/>
    /// paints and lays out its node items with.
    /// </summary>
    public class TreeDesignerStyle
    {
        #region Properties.

        /// <summary>
        /// Gets or sets the font of the node item texts.
        /// </summary>
        public Font NodeItemFont { get; set; }

        /// <summary>
        /// Gets or sets the format of the node item texts: one line, vertically centred in the
        /// item, cut with an ellipsis when too long.
        /// </summary>
        public StringFormat NodeItemStringFormat { get; set; }

        /// <summary>
        /// Gets the measurer used to work out the widths of the node items.
        /// </summary>
        public TextMeasurer StringMeasurer { get; }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeDesignerStyle"/> class with the
        /// default control font.
        /// </summary>
        public TreeDesignerStyle()
        {
            NodeItemFont = Control.DefaultFont;
            NodeItemStringFormat = new StringFormat(StringFormatFlags.NoWrap)
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            StringMeasurer = new TextMeasurer();
        }

        #endregion Construction.
        #region Methods.

        /// <summary>
        /// Gets a solid brush of the given color. Brushes are made once per color and kept for
        /// the style's lifetime, so callers must not dispose them.
        /// </summary>
        /// <param name="color">Brush color.</param>
        /// <returns>Shared brush.</returns>
        public Brush GetBrush(Color color)
        {
            Brush brush;
            if (!m_brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                m_brushes.Add(color, brush);
            }
            return brush;
        }

        #endregion Methods.
        #region M:Data.

        private readonly Dictionary<Color, Brush> m_brushes = new Dictionary<Color, Brush>();

        #endregion M:Data.
    }
}
