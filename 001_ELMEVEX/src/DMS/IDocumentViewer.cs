/*
 * Declares a viewer that opens a session over a data provider; the session keeps its viewer and
 * provider and loads the document when LoadDocument is called.
 */
namespace ELMEVEX.DMS
{
    using ELMEVEX.DataStructures;
    using ELMEVEX.UI;

    public interface IDocumentViewer: IDocumentProcessor
    {
        IDocumentViewerSession OpenDocument(IDocumentDataProvider dataProvider);
    }

    public interface IDocumentViewerSession : IDocumentProcessorSession
    {
        IDocumentViewer Viewer { get; }
        IDocumentDataProvider DataProvider { get; }
        void LoadDocument();
    }

}
