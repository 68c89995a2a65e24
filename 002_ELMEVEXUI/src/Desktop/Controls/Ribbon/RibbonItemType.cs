/*
 * Lists the kinds of ribbon item that CreateItem can be asked to build.
 */
namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public enum RibbonItemType {

    Static,

    Button,

    CheckButton

  }

}
