using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Controls.Panels
{
    /// <summary>
    /// Represents the tabbed panel used to navigate between the pages of a whole view: the tabs
    /// are listed down the left side like a navigation bar, with horizontal captions, and the
    /// tab column is as wide as the longest caption.
    /// </summary>
    public class ViewTabPanel : TabPanel
    {
        #region Fields

        /// <summary>
        /// Height of one tab and the narrowest tab column, in pixels.
        /// </summary>
        private const int TabHeight = 28;
        private const int MinimumTabWidth = 100;

        /// <summary>
        /// Space left and right of a caption, in pixels.
        /// </summary>
        private const int CaptionPadding = 8;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewTabPanel"/> class.
        /// </summary>
        public ViewTabPanel()
        {
            Alignment = TabAlignment.Left;
            Multiline = true;
            SizeMode = TabSizeMode.Fixed;
            DrawMode = TabDrawMode.OwnerDrawFixed;
            // Left-aligned tabs take their size turned on its side: Width is the tab height and
            // Height the width of the tab column.
            ItemSize = new Size(TabHeight, MinimumTabWidth);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Widens or narrows the tab column to fit the longest caption.
        /// </summary>
        protected override void OnPagesChanged()
        {
            base.OnPagesChanged();

            // Measured in bold, the font of the selected tab, so no caption is cut off.
            int width = MinimumTabWidth;
            using (var font = new Font(Font, FontStyle.Bold))
            {
                foreach (TabPage page in TabPages)
                {
                    int textWidth = TextRenderer.MeasureText(page.Text ?? string.Empty, font).Width + 2 * CaptionPadding;
                    width = Math.Max(width, textWidth);
                }
            }

            if (ItemSize.Height != width)
            {
                ItemSize = new Size(TabHeight, width);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            OnPagesChanged();
        }

        /// <summary>
        /// Draws the caption left-aligned and horizontal; the selected tab is drawn on the
        /// window colour so it joins its page.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            if (e.Index < 0 || e.Index >= TabPages.Count)
            {
                return;
            }

            TabPage page = TabPages[e.Index];
            Rectangle bounds = GetTabRect(e.Index);
            bool selected = e.Index == SelectedIndex;

            Color backColor = selected ? SystemColors.Window : SystemColors.Control;
            Color foreColor = Enabled ? SystemColors.ControlText : SystemColors.GrayText;

            using (var brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }

            Rectangle textBounds = Rectangle.FromLTRB(bounds.Left + CaptionPadding, bounds.Top, bounds.Right - CaptionPadding, bounds.Bottom);
            Font font = selected ? new Font(Font, FontStyle.Bold) : Font;
            try
            {
                TextRenderer.DrawText(e.Graphics, page.Text, font, textBounds, foreColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
            finally
            {
                if (selected)
                {
                    font.Dispose();
                }
            }

            if (Focused && selected)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
            }
        }

        #endregion
    }
}
