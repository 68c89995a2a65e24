/*
 * Declares a tab control with a page list, a settable active page and a factory for new pages.
 */
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ITabbedControl: IControl {

    ITabbedPage ActivePage { get; set; }

    IList<ITabbedPage> Pages { get; }

    ITabbedPage CreatePage();

  }

}
