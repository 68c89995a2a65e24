/*
 * Declares a progress bar with an integer position and settable minimum and maximum values.
 */
namespace ELMEVEX.UI.Desktop.Controls.Widgets {

  public interface IProgressBarControl: IControl {

    int Position { set; get; }

    int Minimum { get; set; }

    int Maximum { get; set; }

  }

}
