/*
 * Declares a grid layout with lists of row definitions, column definitions and placed children.
 * New definitions come from the Create methods, each given a GridLength. InsertChild places
 * content by column first and then row, followed by the spans in the same order, which is the
 * reverse of the Row-then-Column order on IGridLayoutChild.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface IGridLayoutControl: ILayoutControl {

    IList<IGridLayoutRowDefinition> RowDefinitions { get; }

    IList<IGridLayoutColumnDefinition> ColumnDefinitions { get; }

    IList<IGridLayoutChild> Children { get; }

    IGridLayoutRowDefinition CreateRowDefinition(GridLength height);

    IGridLayoutColumnDefinition CreateColumnDefinition(GridLength width);

    void InsertChild(Object content, int column, int row, int columnSpan, int rowSpan);

  }

}
