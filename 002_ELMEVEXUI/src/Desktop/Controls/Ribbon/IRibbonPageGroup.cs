/*
 * Declares a ribbon page group that holds item links, a caption, an image and a tag; AddItemLink
 * returns the link it creates for an item.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonPageGroup {

    IList<IRibbonItemLink> ItemLinks { get; }

    String Caption { get; set; }

    Object Image { get; set; }

    Object Tag { set; get; }

    IRibbonItemLink AddItemLink(IRibbonItem item);

  }

}
