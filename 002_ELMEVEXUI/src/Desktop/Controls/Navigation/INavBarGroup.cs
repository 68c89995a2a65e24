/*
 * Declares one navigation bar group: its caption, image, optional glyph skinning, tag, expanded
 * and visible flags, and an item list, plus an AddItem factory for new items.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Navigation {

  public interface INavBarGroup {

    String Caption { get; set; }

    Object Image { get; set; }

    Boolean? AllowGlyphSkinning { get; set; }

    IList<ELMEVEX.UI.Desktop.Controls.Navigation.INavBarItem> Items { get; }

    Object Tag { get; set; }

    Boolean Expanded { get; set; }

    Boolean Visible { get; set; }

    INavBarItem AddItem();

  }

}
