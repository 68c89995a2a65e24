/*
 * Holds where an element sits in a layout: an order, a grid row and column, spans, and relative
 * sizes with their modes. Order, Row and Column use -1 to mean "not set", and their setters accept
 * -1 or higher, throwing ArgumentException for anything lower. Spans and sizes start at 1 and go
 * through Guard checks before being stored.
 */
using System;
using ELMEVEX.UI.Commands;

namespace ELMEVEX.UI.Design.Models {
    public class UIElementLayout {

        /// <summary>
        /// -1 is the only negative value allowed in these three fields and marks them unset.
        /// </summary>
        private int _order = -1;

        private int _row = -1;

        private int _rowSpan = 1;

        private float _rowSize = 1f;

        private int _column = -1;

        private int _columnSpan = 1;

        private float _columnSize = 1f;

        /// <summary>
        /// Order 0 counts as set; only -1 is unset.
        /// </summary>
        public bool HasOrder {
            get { return Order >= 0; }
        }

        /// <summary>
        /// Either axis alone is enough. Example: Row -1 and Column 2 gives true; both -1 gives
        /// false.
        /// </summary>
        public bool HasRowOrColumn {
            get { return Row >= 0 || Column >= 0; }
        }

        public int Order {
            get { return _order; }
            set {

                if (value < -1) {
                    throw new ArgumentException("Value can not be lower then -1..", nameof(value));
                }

                _order = value;
            }
        }

        public int Row {
            get { return _row; }
            set {

                if (value < -1) {
                    throw new ArgumentException("Value can not be lower then -1.", nameof(value));
                }

                _row = value;
            }
        }

        /// <summary>
        /// Span starts at 1, covering a single row; the Guard check runs before the field is
        /// written.
        /// </summary>
        public int RowSpan {
            get { return _rowSpan; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _rowSpan = value;
            }
        }

        /// <summary>
        /// Size is a float starting at 1f; how it is read depends on RowSizeMode, which starts at
        /// its enum's zero value.
        /// </summary>
        public float RowSize {
            get { return _rowSize; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _rowSize = value;
            }
        }

        public UI.SizeMode RowSizeMode { get; set; }

        public int Column {
            get { return _column; }
            set {

                if (value < -1) {
                    throw new ArgumentException("Value can not be lower then -1.", nameof(value));
                }

                _column = value;
            }
        }

        public int ColumnSpan {
            get { return _columnSpan; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _columnSpan = value;
            }
        }

        public float ColumnSize {
            get { return _columnSize; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _columnSize = value;
            }
        }

        public UI.SizeMode ColumnSizeMode { get; set; }
    }

}
