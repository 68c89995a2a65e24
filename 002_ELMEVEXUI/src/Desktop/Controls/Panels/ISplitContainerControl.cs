/*
 * Declares a two-panel split container: its orientation, both panels, which panel stays fixed and
 * which one collapses, the splitter lock, collapsed state and position, and events for splitter
 * moves and panel collapse.
 */
namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ISplitContainerControl {

    event System.EventHandler SplitterPositionChanged;

    event System.EventHandler PanelCollapsed;

    bool Horizontal { get; set; }

    ISplitPanel Panel1 { get; }

    ISplitPanel Panel2 { get; }

    SplitPanelIdentity FixedPanel { get; set; }

    SplitPanelIdentity CollapsePanel { get; set; }

    bool IsSplitterFixed { get; set; }

    bool IsPanelCollapsed { get; set; }

    int SplitterPosition { get; set; }

  }

}
