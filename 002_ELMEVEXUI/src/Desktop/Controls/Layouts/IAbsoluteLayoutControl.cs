/*
 * Declares a control whose children are held in an untyped, mutable list.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface IAbsoluteLayoutControl: IControl {

    IList<Object> Children { get; }

  }

}
