/*
 * Places a property in a layout grid, either by order or by row and column, with spans, sizes and
 * size modes. The three constructors differ only in how they seed Order, Row and Column.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UILayoutAttribute : Attribute {
        /// <summary>
        /// Order, Row and Column start at -1, and spans and sizes at 1. The size modes and
        /// LayoutType keep their enum default in every constructor.
        /// </summary>
        public UILayoutAttribute() {
            Order = -1;
            Row = -1;
            RowSpan = 1;
            RowSize = 1;
            Column = -1;
            ColumnSpan = 1;
            ColumnSize = 1;
        }
        /// <summary>
        /// Order doubles as the row, so new UILayoutAttribute(3) gives Order 3, Row 3 and Column 0.
        /// </summary>
        public UILayoutAttribute(int order) {
            Order = order;
            Row = order;
            RowSpan = 1;
            RowSize = 1;
            Column = 0;
            ColumnSpan = 1;
            ColumnSize = 1;
        }
        /// <summary>
        /// An explicit cell leaves Order at -1.
        /// </summary>
        public UILayoutAttribute(int row, int column) {
            Order = -1;
            Row = row;
            RowSpan = 1;
            RowSize = 1;
            Column = column;
            ColumnSpan = 1;
            ColumnSize = 1;
        }
        public int Order { get; set; }
        public int Row { get; set; }
        public int RowSpan { get; set; }
        public float RowSize { get; set; }
        public SizeMode RowSizeMode { get; set; }
        public int Column { get; set; }
        public int ColumnSpan { get; set; }
        public float ColumnSize { get; set; }
        public SizeMode ColumnSizeMode { get; set; }
        public UILayoutEngineType LayoutType { get; set; }
    }
}
