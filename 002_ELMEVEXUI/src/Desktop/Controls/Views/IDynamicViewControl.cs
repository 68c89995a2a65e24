/*
 * Declares a control that is also a dynamic view container, with a data context, a nullable header
 * flag and a partial-view mode.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Views {

  public interface IDynamicViewControl: IControl, IDynamicViewContainer {

    Object DataContext { get; set; }

    bool? CreateHeader { get; set; }

    Boolean PartialView { get; set; }

  }

}
