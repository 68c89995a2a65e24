/*
 * Declares a backstage item that adds a Click event to the shared item members.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IBackstageViewButtonItem: IBackstageViewItem {

    event EventHandler Click;

  }

}
