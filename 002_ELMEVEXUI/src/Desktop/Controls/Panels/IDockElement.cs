/*
 * Declares the members that dock panels share: a Guid id, caption, tag and content, close and
 * float permissions, Loaded and Closed events with matching state flags, and the Activate and
 * Close methods.
 */
using System;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IDockElement {

    event EventHandler Loaded;

    event EventHandler Closed;

    Guid Id { get; }

    String Caption { get; set; }

    Object Tag { get; set; }

    Boolean IsLoaded { get; }

    Boolean IsClosed { get; }

    Object Content { get; }

    Boolean AllowClose { get; set; }

    Boolean AllowFloating { set; get; }

    void Activate();

    void Close();

  }

}
