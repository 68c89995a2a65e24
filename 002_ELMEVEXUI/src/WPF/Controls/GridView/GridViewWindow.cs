/*
 * Pair of header views, one for columns and one for rows. It maps an orientation or a header
 * section to the matching view and builds cell rectangles from one column and one row.
 */
using System.Windows;
using ELMEVEX.Collections.ObjectModel;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewWindow
    {
        private readonly ListCollectionView<GridViewHeader> _columns;
        private readonly ListCollectionView<GridViewHeader> _rows;
        
        public ListCollectionView<GridViewHeader> Columns
        {
            get { return _columns; }
        }
        public ListCollectionView<GridViewHeader> Rows
        {
            get { return _rows; }
        }

        internal GridViewWindow(ListCollectionView<GridViewHeader> columns, ListCollectionView<GridViewHeader> rows)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(columns, "columns");
            ELMEVEX.Utils.Guard.ArgumentNotNull(rows, "rows");

            _columns = columns;
            _rows = rows;
        }

        public ListCollectionView<GridViewHeader> GetHeaders(Orientation orientation)
        {
            return (orientation == Orientation.Horizontal ? Columns : Rows);
        }

        public ListCollectionView<GridViewHeader> GetHeaders(GridViewHeaderSection section)
        {
            return (section.Orientation == Orientation.Horizontal ? Columns : Rows);
        }

        /// <summary>
        /// A cell's X and width come from the column's Shift and Size, and its Y and height from
        /// the row's; for example, a column with Shift 50 and Size 80 and a row with Shift 20 and
        /// Size 18 give (50, 20, 80, 18).
        /// </summary>
        public Rect GetCellRect(GridViewHeader column, GridViewHeader row)
        {
            return new Rect(column.Shift, row.Shift, column.Size, row.Size);
        }

        /// <summary>
        /// The indexes are positions within the two views, not the headers' Index values.
        /// </summary>
        public Rect GetCellRect(int columnIndex, int rowIndex)
        {
            var column = _columns[columnIndex];
            var row = _rows[rowIndex];

            return new Rect(column.Shift, row.Shift, column.Size, row.Size);
        }
    }
}
