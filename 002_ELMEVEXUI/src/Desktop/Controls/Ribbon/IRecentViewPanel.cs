/*
 * Declares a captioned panel with a glyph and a list of recent-view items.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRecentViewPanel {

    String Caption { get; set; }

    Object Glyph { get; set; }

    IList<IRecentViewItemBase> Items { get; }

  }

}
