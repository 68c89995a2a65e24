/*
 * Declares a navigation bar that owns a list of groups, creates new groups through AddGroup, and
 * has paired BeginUpdate and EndUpdate calls.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Navigation {

  public interface INavBarControl: IControl {

    IList<INavBarGroup> Groups { get; }

    Object Tag { get; set; }

    INavBarGroup AddGroup();

    void BeginUpdate();

    void EndUpdate();

  }

}
