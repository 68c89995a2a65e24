/*
 * Declares a ribbon page with a caption, image, tag and a list of page groups.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonPage {

    IList<IRibbonPageGroup> Groups { get; }

    String Caption { get; set; }

    Object Image { get; set; }

    Object Tag { get; set; }

  }

}
