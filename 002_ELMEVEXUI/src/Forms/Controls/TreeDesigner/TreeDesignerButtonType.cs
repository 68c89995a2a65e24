/*
 * Lists the two tree designer button kinds, add and remove.
 */
namespace ELMEVEX.UI.Forms.Controls.TreeDesigner {

  public enum TreeDesignerButtonType {

    Add,

    Remove

  }
}
