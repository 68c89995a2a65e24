/*
 * Declares a grid row definition with one setting, a GridLength height.
 */
using ELMEVEX.UI;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {
  public interface IGridLayoutRowDefinition {

    GridLength Height { set; get; }

  }

}
