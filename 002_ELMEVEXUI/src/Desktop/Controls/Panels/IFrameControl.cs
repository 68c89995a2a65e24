/*
 * Declares a framed control whose border can be shown or hidden and given a BorderEdgeStyle.
 */
using System;
using ELMEVEX.Controls;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls.Panels;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IFrameControl: IControl {

    Boolean ShowBorder { get; set; }

    BorderEdgeStyle BorderEdgeStyle { get; set; }

  }

}
