/*
 * Lists the visual styles a ribbon can be set to, starting with Default.
 */
namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public enum RibbonStyle {

    Default,

    Office2007,

    Office2010,

    Office2013,

    MacOffice

  }

}
