/*
 * Provides the editing side of a document session on top of the viewer session. It takes an editor
 * and a data writer and passes them to the base as viewer and data provider, so the typed
 * properties can cast them back. Subclasses supply data extraction, saving and the changed flag.
 */
using ELMEVEX.Runtime.Caching;

namespace ELMEVEX.DMS
{
    public abstract class DocumentEditorSessionBase : DocumentViewerSessionBase, IDocumentEditorSession
    {
        #region IDataEditorSession

        /// <summary>
        /// The cast holds because the constructor hands this editor to the base as its viewer.
        /// </summary>
        public IDocumentEditor Editor { get { return (IDocumentEditor)Viewer; } }

        /// <summary>
        /// Once the base Dispose has cleared DataProvider, this returns null.
        /// </summary>
        public IDocumentDataWriter DataWriter { get { return (IDocumentDataWriter)DataProvider; } }

        #endregion

        #region Construction

        public DocumentEditorSessionBase(IDocumentEditor editor, IDocumentDataWriter dataWriter)
            : base(editor, dataWriter)
        { }

        #endregion

        #region Methods

        public void LoadTemplate(DataCache dc)
        {
            LoadDocument(dc);
            // The loaded template has no file of its own yet, so it is flagged as changed and
            // counts as unsaved.
            IsDataChanged = true;
        }

        #endregion

        #region IDataEditorSession

        public abstract DataCache GetDocumentData();

        public abstract void SaveDocument();

        public abstract bool IsDataChanged { get; set; }

        #endregion
    }
}
