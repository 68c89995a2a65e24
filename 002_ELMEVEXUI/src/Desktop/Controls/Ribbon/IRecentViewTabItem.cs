/*
 * Declares a recent-view tab item that owns its own content panel.
 */
namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRecentViewTabItem: IRecentViewItem {

    IRecentViewPanel ContentPanel { get; }

  }

}
