/*
 * Configures a property as a list column: order, type, sizing, format, search use, visibility,
 * alignment, foreign view name and link property.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UIListColumnAttribute : Attribute {
        /// <summary>
        /// Both constructors set UseInSearch to true and leave Hidden false; without an order
        /// argument, Order is -1.
        /// </summary>
        public UIListColumnAttribute() {
            Order = -1;
            UseInSearch = true;
        }
        public UIListColumnAttribute(int order) {
            Order = order;
            UseInSearch = true;
        }
        public int Order { get; set; }
        public UIListColumnType ColumnType { get; set; }
        public UIListColumnSizeMode SizeMode { get; set; }
        public int Size { get; set; }
        public string Format { get; set; }
        public bool UseInSearch { get; set; }
        public bool Hidden { get; set; }
        public string ForeignViewName { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public string LinkProperty { get; set; }
    }
}
