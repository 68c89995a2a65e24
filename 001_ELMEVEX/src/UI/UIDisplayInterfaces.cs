/*
 * Declares grid styles: a row style made of colors and a font style, and a cell style that adds an
 * icon, text alignment, a hyperlink and a custom caption.
 */
namespace ELMEVEX.UI
{
    public interface IGridCellStyle: IGridRowStyle
    {
        System.Drawing.Image Icon { get; }
        HorizontalAlignment TextAlign { get; }
        string Hyperlink { get; }
        /// <summary>
        /// When true, Caption supplies the text shown in place of the cell's own text.
        /// </summary>
        bool CustomCaption { get; }
        string Caption { get; }
    }

    public interface IGridRowStyle
    {
        System.Drawing.Color BackColor { get; }
        System.Drawing.Color ForeColor { get; }
        System.Drawing.FontStyle FontStyle { get; }
    }
}
