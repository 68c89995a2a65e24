/*
 * Declares a captioned panel that holds one content object and has an optional border.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IGroupPanelControl: IControl {

    String Caption { get; set; }

    Object Content { get; set; }

    Boolean ShowBorder { get; set; }

  }
}
