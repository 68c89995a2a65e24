using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
    /// <summary>
    /// Text cell of a <see cref="GridUniversalColumn"/>. When the column's image provider gives an
    /// image for the cell value, the image is drawn at the left with the text after it, or alone,
    /// centred, when the column is image-only.
    /// </summary>
    public class GridUniversalColumnCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Space between the image and the cell edge or the text.
        /// </summary>
        private const int ImageMargin = 2;

        /// <summary>
        /// Paints the cell with the image of its value.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var column = OwningColumn as GridUniversalColumn;
            Image image = column != null && column.ImageProvider != null ? column.ImageProvider.GetImage(value) : null;
            bool imageOnly = column != null && column.ImageOnly;

            if (image == null)
            {
                // An image-only column shows no text, even when there is no image.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, imageOnly ? null : formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // The image is scaled down, keeping its proportions, when it is taller than the cell.
            int maxHeight = Math.Max(1, cellBounds.Height - 2 * ImageMargin);
            Size size = image.Size;
            if (size.Height > maxHeight)
                size = new Size(Math.Max(1, size.Width * maxHeight / size.Height), maxHeight);

            if (imageOnly)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, null, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
            else
            {
                // The text is moved right by the room the image takes.
                var style = new DataGridViewCellStyle(cellStyle);
                var padding = style.Padding;
                style.Padding = new Padding(padding.Left + size.Width + 2 * ImageMargin, padding.Top, padding.Right, padding.Bottom);
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, style, advancedBorderStyle, paintParts);
            }

            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
            {
                int x = imageOnly
                    ? cellBounds.Left + (cellBounds.Width - size.Width) / 2
                    : cellBounds.Left + cellStyle.Padding.Left + ImageMargin;
                int y = cellBounds.Top + (cellBounds.Height - size.Height) / 2;

                var state = graphics.Save();
                graphics.SetClip(cellBounds, System.Drawing.Drawing2D.CombineMode.Intersect);
                graphics.DrawImage(image, new Rectangle(x, y, size.Width, size.Height));
                graphics.Restore(state);
            }
        }
    }
}
