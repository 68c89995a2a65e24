/*
 * Declares a layout control that also exposes its children as an untyped list.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface IStackLayoutControl: ILayoutControl {

    IList<Object> Children { get; }

  }

}
