/*
 * Declares a placement of a ribbon item, exposing the item it links to.
 */
namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonItemLink {

    IRibbonItem Item { get; }

  }

}
