using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.Controls;

namespace ELMEVEX.UI.Forms.Controls.Information
{
    /// <summary>
    /// Status bar of a generated view: a bordered panel showing an optional small icon followed by
    /// word-wrapped text. With AutoSize on, its height follows the text at the width it is given.
    /// </summary>
    public class StatusControl : ColorPanel
    {
        #region Constants.

        /// <summary>
        /// Icons are drawn scaled to this square size, with a gap before the text.
        /// </summary>
        private const int IconSize = 16;
        private const int IconGap = 4;

        private const TextFormatFlags TextFlags = TextFormatFlags.WordBreak | TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.NoPrefix;

        #endregion Constants.
        #region Properties.

        /// <summary>
        /// Gets or sets the icon shown before the text; null shows none.
        /// </summary>
        [DefaultValue(null)]
        public Icon Icon
        {
            get { return m_icon; }
            set
            {
                if (m_icon != value)
                {
                    m_icon = value;
                    AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the status text.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusControl"/> class.
        /// </summary>
        public StatusControl()
        {
            // Panels only grow by default; a status bar must also shrink back for shorter text.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        #endregion Construction.
        #region Overrides.

        /// <summary>
        /// Measures the icon and the text wrapped to the proposed width, plus padding and border.
        /// A proposed width of zero or less leaves the text unwrapped.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var content = DisplayRectangle;
            int extraWidth = Width - content.Width + Padding.Horizontal;
            int extraHeight = Height - content.Height + Padding.Vertical;
            int iconWidth = m_icon != null ? IconSize + IconGap : 0;

            int maxTextWidth = proposedSize.Width > 0 && proposedSize.Width < int.MaxValue / 2
                ? Math.Max(1, proposedSize.Width - extraWidth - iconWidth)
                : int.MaxValue;

            Size textSize = string.IsNullOrEmpty(Text)
                ? Size.Empty
                : TextRenderer.MeasureText(Text, Font, new Size(maxTextWidth, int.MaxValue), TextFlags);

            int height = Math.Max(m_icon != null ? IconSize : 0, textSize.Height);

            return new Size(iconWidth + textSize.Width + extraWidth, height + extraHeight);
        }

        /// <summary>
        /// Paints the panel, then the icon and the text inside the padding.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var content = DisplayRectangle;
            content = new Rectangle(
                content.Left + Padding.Left,
                content.Top + Padding.Top,
                Math.Max(0, content.Width - Padding.Horizontal),
                Math.Max(0, content.Height - Padding.Vertical));

            int x = content.Left;
            if (m_icon != null)
            {
                // The icon is centred on the first text line.
                int y = content.Top + Math.Max(0, (Font.Height - IconSize) / 2);
                e.Graphics.DrawIcon(m_icon, new Rectangle(x, y, IconSize, IconSize));
                x += IconSize + IconGap;
            }

            if (!string.IsNullOrEmpty(Text))
            {
                var textBounds = new Rectangle(x, content.Top, Math.Max(0, content.Right - x), content.Height);
                TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, ForeColor, TextFlags);
            }
        }

        /// <summary>
        /// New text changes the size and the picture.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            AdjustLayout();
        }

        /// <summary>
        /// A new font changes the size and the picture.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustLayout();
        }

        #endregion Overrides.
        #region Methods.

        /// <summary>
        /// Asks the parent to lay out again when the size follows the content, then repaints.
        /// </summary>
        private void AdjustLayout()
        {
            if (AutoSize && Parent != null)
                Parent.PerformLayout(this, "Text");

            Invalidate();
        }

        #endregion Methods.
        #region M:Data.

        private Icon m_icon;

        #endregion M:Data.
    }
}
