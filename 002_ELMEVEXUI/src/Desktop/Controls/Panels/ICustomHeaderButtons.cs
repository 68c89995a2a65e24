/*
 * Declares an owner of custom header buttons, exposing the button list and a factory for new
 * buttons.
 */
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface ICustomHeaderButtons {

    IList<ICustomHeaderButton> CustomHeaderButtons { get; }

    ICustomHeaderButton CreateCustomHeaderButton();

  }

}
