/*
 * Declares an editor session that extends a viewer session with its editor, its writer, a changed
 * flag, and calls to get, load and save document data.
 */
namespace ELMEVEX.DMS
{
    using ELMEVEX.Runtime.Caching;

    public interface IDocumentEditorSession: IDocumentViewerSession
    {
        IDocumentEditor Editor { get; }
        IDocumentDataWriter DataWriter { get; }
        bool IsDataChanged { get; set; }
        DataCache GetDocumentData();
        void LoadDocument(DataCache data);
        void SaveDocument();
    }

}
