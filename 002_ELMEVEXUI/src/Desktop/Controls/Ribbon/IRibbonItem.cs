/*
 * Declares a ribbon item: caption, image, small and large glyphs, optional glyph skinning, tag,
 * and enabled and visible flags. It also has a read-only RibbonItemType, a flag-based layout style
 * and link alignment, an underlying Control object, and a Click event.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonItem {

    event EventHandler Click;

    String Caption { set; get; }

    Object Control { get; }

    Object Image { set; get; }

    Object Glyph { set; get; }

    Object LargeGlyph { set; get; }

    Boolean? AllowGlyphSkinning { get; set; }

    Object Tag { set; get; }

    Boolean Enabled { set; get; }

    Boolean Visible { set; get; }

    RibbonItemType ItemType { get; }

    RibbonItemLayoutStyle LayoutStyle { set; get; }

    RibbonItemLinkAlignment Alignment { get; set; }

  }

}
