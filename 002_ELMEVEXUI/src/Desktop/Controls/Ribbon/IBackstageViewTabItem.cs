/*
 * Declares a backstage tab with a list of controls and a ContentLoaded event.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IBackstageViewTabItem: IBackstageViewItem {

    event EventHandler ContentLoaded;

    IList<Object> Controls { get; }

  }

}
