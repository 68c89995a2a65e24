/*
 * Declares one side of a split container, with its container and minimum size.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ISplitPanel {

    Object Container { get; }

    Double MinimumSize { get; set; }

  }

}
