/*
 * Declares a recent-items view with a title, a tag, a main panel and a default content panel whose
 * display can be toggled. It also has factories for tab, label, button and separator items, and a
 * Disposed event.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRecentViewControl {

    event EventHandler Disposed;

    String Title { get; set; }

    Object Tag { get; set; }

    Boolean ShowContentPanel { get; set; }

    IRecentViewPanel MainPanel { get; }

    IRecentViewPanel DefaultContentPanel { get; }

    IRecentViewTabItem CreateTabItem();

    IRecentViewLabelItem CreateLabelItem();

    IRecentViewButtonItem CreateButtonItem();

    IRecentViewItemSeparator CreateSeparator();

  }

}
