/*
 * Declares a dockable panel. It is a dock element that also carries custom header buttons, a float
 * window, per-side dock permissions that include tabbed and fill docking, and its current
 * DockPanelStyle.
 */
using System;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls.Panels;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IDockPanel: IDockElement, ICustomHeaderButtons {

    IWindow FloatWindow { get; }

    Boolean AllowDockAsTabbedDocument { get; set; }

    Boolean AllowDockFill { get; set; }

    Boolean AllowDockLeft { get; set; }

    Boolean AllowDockRight { get; set; }

    Boolean AllowDockTop { get; set; }

    Boolean AllowDockBottom { get; set; }

    ELMEVEX.UI.Desktop.Controls.Panels.DockPanelStyle Dock { get; set; }

  }

}
