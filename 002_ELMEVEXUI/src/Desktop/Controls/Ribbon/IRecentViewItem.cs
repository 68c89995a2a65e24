/*
 * Declares a clickable recent-view item with a caption, glyph and tag.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRecentViewItem: IRecentViewItemBase {

    event EventHandler Click;

    String Caption { get; set; }

    Object Glyph { get; set; }

    Object Tag { get; set; }

  }

}
