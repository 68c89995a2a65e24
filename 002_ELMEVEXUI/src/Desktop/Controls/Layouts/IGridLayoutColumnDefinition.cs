/*
 * Declares a grid column definition with one setting, a GridLength width.
 */
using ELMEVEX.UI;

namespace ELMEVEX.UI.Desktop.Controls.Layouts {

  public interface IGridLayoutColumnDefinition {

    GridLength Width { set; get; }

  }

}
