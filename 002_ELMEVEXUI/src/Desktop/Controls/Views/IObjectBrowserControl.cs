/*
 * Declares a control that holds a value and a list of ObjectBrowserItem entries.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Views {

  public interface IObjectBrowserControl: IControl {

    Object Value { get; set; }

    IList<ObjectBrowserItem> Items { get; }

  }

}
