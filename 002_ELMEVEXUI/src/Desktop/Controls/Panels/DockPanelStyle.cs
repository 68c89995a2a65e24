/*
 * Lists where a dock panel can sit: floating, along one of four edges, or filling the space.
 */
namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public enum DockPanelStyle {

    Float,

    Top,

    Bottom,

    Left,

    Right,

    Fill

  }

}
