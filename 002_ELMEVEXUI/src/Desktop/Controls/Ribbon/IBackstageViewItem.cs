/*
 * Declares the members shared by captioned backstage items: caption, tag, glyph and optional glyph
 * skinning.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IBackstageViewItem: IBackstageViewItemBase {

    String Caption { get; set; }

    Object Tag { get; set; }

    Object Glyph { get; set; }

    Boolean? AllowGlyphSkinning { get; set; }

  }

}
