/*
 * Declares one navigation item with a caption, image, optional glyph skinning, tag, visibility
 * flag and a Click event.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Navigation {

  public interface INavBarItem {

    event EventHandler Click;

    String Caption { get; set; }

    Object Image { get; set; }

    Boolean? AllowGlyphSkinning { get; set; }

    Object Tag { get; set; }

    Boolean Visible { get; set; }

  }

}
