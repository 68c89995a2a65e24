/*
 * Declares the contract for a tree list control: its columns, display toggles, the field names
 * that link key, parent, child-node and state-image data, a link resolver, a focused-row event,
 * and expanding nodes down to a given level.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Grids {

  public interface ITreeListControl: IListBaseControl {

    event EventHandler FocusedRowChanged;

    IList<IListColumn> Columns { get; }

    Object StateImageList { get; set; }

    Boolean ShowColumns { get; set; }

    Boolean ShowBorder { get; set; }

    Boolean ShowIndicator { get; set; }

    Boolean IsVirtualMode { get; }

    Boolean AutoExpand { get; set; }

    String KeyFieldName { get; set; }

    String ParentFieldName { get; set; }

    String ChildNodesFieldName { get; set; }

    String StateImageIndexFieldName { get; set; }

    ILinkResolver LinkResolver { get; set; }

    void ExpandToLevel(Int32 level);

  }

}
