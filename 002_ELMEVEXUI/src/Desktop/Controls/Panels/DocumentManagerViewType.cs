/*
 * Lists the four view modes a dock document manager can be switched between.
 */
namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public enum DocumentManagerViewType {

    Tabbed,

    Mdi,

    Widget,

    WindowsUI

  }
}
