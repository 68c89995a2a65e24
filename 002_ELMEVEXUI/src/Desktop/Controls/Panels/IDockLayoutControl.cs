/*
 * Declares a control that exposes its dock document manager.
 */
namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IDockLayoutControl {

    IDockDocumentManager Manager { get; }

  }

}
