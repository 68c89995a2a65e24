/*
 * Describes one grid child: its row, column, row and column spans, and the read-only content it
 * holds.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {
  public interface IGridLayoutChild {

    int Row { get; set; }

    int Column { get; set; }

    int RowSpan { get; set; }

    int ColumnSpan { get; set; }

    Object Content { get; }

  }
}
