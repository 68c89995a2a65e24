/*
 * Settable style holders: GridRowStyle carries colors and font style for a row, and GridCellStyle
 * adds icon, alignment, hyperlink and caption settings for a cell.
 */
using System.Drawing;

namespace ELMEVEX.UI {
	public class GridCellStyle : GridRowStyle, IGridCellStyle {

		public Image Icon { get; set; }

		public HorizontalAlignment TextAlign { get; set; }

		public string Hyperlink { get; set; }

		public bool CustomCaption { get; set; }

		public string Caption { get; set; }
	}

	public class GridRowStyle : IGridRowStyle {
		public Color BackColor { get; set; }

		public Color ForeColor { get; set; }

		public FontStyle FontStyle { get; set; }
	}
}
