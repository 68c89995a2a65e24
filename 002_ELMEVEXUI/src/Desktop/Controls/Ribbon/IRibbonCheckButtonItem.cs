/*
 * Declares the checked state of a ribbon check button item.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonCheckButtonItem {

    Boolean Checked { get; set; }

  }
}
