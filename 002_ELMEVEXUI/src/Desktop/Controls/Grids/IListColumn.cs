/*
 * Describes a list column: identity and caption, bound field and type, visibility and ordering,
 * grouping, width, alignment, display format, and optional image and link providers. Attributes
 * holds a System.ComponentModel.AttributeCollection for the column, and UseInSearch marks columns
 * included in searching.
 */
using ELMEVEX.Drawing;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace ELMEVEX.UI.Desktop.Controls.Grids {
    public interface IListColumn {

        string Name { get; set; }

        string Caption { get; set; }

        string FieldName { get; set; }

        Type ColumnType { get; set; }

        bool Editable { get; set; }

        bool Visible { get; set; }

        /// <summary>
        /// VisibleIndex and GroupIndex are plain ints; this interface sets no range.
        /// </summary>
        int VisibleIndex { get; set; }

        int GroupIndex { get; set; }

        /// <summary>
        /// WidthMode chooses how Width and MinimumWidth are applied.
        /// </summary>
        GridColumnSizeMode WidthMode { get; set; }

        int Width { get; set; }

        int MinimumWidth { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        string DisplayFormat { get; set; }

        bool IsIconOnly { get; set; }

        IImageProvider CustomImageProvider { get; set; }

        ILinkProvider CustomLinkProvider { get; set; }

        AttributeCollection Attributes { get; set; }

        bool UseInSearch { get; set; }
    }
}
