/*
 * Declares a tab page that is itself a control, with a caption and content.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ITabbedPage: IControl {

    String Caption { set; get; }

    Object Content { set; get; }

  }

}
