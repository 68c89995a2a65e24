/*
 * Declares a backstage view holding a mixed item list that is filled from its tab, button and
 * separator factories, along with a tag and a Disposed event.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IBackstageViewControl {

    event EventHandler Disposed;

    IList<IBackstageViewItemBase> Items { get; }

    Object Tag { get; set; }

    IBackstageViewTabItem CreateTabItem();

    IBackstageViewButtonItem CreateButtonItem();

    IBackstageViewItemSeparator CreateSeparator();

  }

}
