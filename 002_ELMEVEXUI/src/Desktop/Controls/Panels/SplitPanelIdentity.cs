/*
 * Names a split panel, with None for neither; the split container uses it for its FixedPanel and
 * CollapsePanel settings.
 */
namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public enum SplitPanelIdentity {

    None,

    Panel1,

    Panel2

  }

}
