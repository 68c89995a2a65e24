/*
 * Declares a header button with an image, a caption and a Click event.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ICustomHeaderButton {

    event EventHandler Click;

    Object Image { get; set; }

    String Caption { set; get; }

  }

}
