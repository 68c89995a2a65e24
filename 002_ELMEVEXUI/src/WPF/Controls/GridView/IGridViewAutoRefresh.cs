/*
 * Declares grid auto-refresh settings: a TimeSpan interval, a panel flag, the last refresh time,
 * and Refresh.
 */
using System;

namespace ELMEVEX.UI.WPF.Controls.GridView {

  public interface IGridViewAutoRefresh {

    TimeSpan AutoRefresh { get; set; }

    Boolean AutoRefreshPanel { get; set; }

    DateTime LastRefresh { get; }

    void Refresh();

  }

}
