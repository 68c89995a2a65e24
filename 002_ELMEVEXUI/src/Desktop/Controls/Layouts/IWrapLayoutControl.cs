/*
 * Declares a control whose untyped child list is arranged along a settable WrapDirection.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface IWrapLayoutControl: IControl {

    WrapDirection Direction { get; set; }

    IList<Object> Children { get; }

  }

}
