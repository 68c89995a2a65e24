/*
 * Declares the manager behind a docking layout. It holds lists of documents and panels and reports
 * the active one of each, with an event raised for each kind of change. Each element is created
 * from a Guid, a caption and a factory that supplies its content. The layout can be saved to and
 * restored from a Stream, and BeginUpdate and EndUpdate are declared as a pair.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ELMEVEX.UI.Desktop.Controls.Panels {

  public interface IDockDocumentManager {

    event EventHandler ActiveDocumentChanged;

    event EventHandler ActivePanelChanged;

    DocumentManagerViewType ViewType { get; set; }

    IList<IDockDocument> Documents { get; }

    IList<IDockPanel> Panels { get; }

    IDockDocument ActiveDocument { get; }

    IDockPanel ActivePanel { get; }

    Boolean ViewLocked { set; get; }

    IDockDocument CreateDocument(Guid id, String caption, Func<Object> contentProvider);

    IDockPanel CreatePanel(Guid id, String caption, Func<Object> contentProvider);

    void SaveLayout(Stream stream);

    void RestoreLayout(Stream stream);

    void BeginUpdate();

    void EndUpdate();

  }

}
