/*
 * Flags for link alignment, where Left and Right are separate bits and Default sets neither.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  [Flags]
  public enum RibbonItemLinkAlignment {

    Default = 0,

    Left = 0x01,

    Right = 0x02

  }

}
