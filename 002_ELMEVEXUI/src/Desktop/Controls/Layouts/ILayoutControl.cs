/*
 * Declares a layout control that inserts and removes children along with opaque per-child layout
 * information, which GetChildLayoutInfo returns and InsertChild accepts.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface ILayoutControl: IControl {

    Object GetChildLayoutInfo(Object child);

    void InsertChild(Object child, Object childLayoutInfo);

    void RemoveChild(Object child);

  }

}
