/*
 * Flags for the sizes a ribbon item may use: Default is no bits set, and All combines the three
 * bits into 0x07.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  [Flags]
  public enum RibbonItemLayoutStyle {

    Default = 0,

    Large = 0x01,

    SmallWithText = 0x02,

    SmallWithoutText = 0x04,

    All = Large | SmallWithText | SmallWithoutText

  }

}
