namespace ELMEVEX.DMS
{
    using ELMEVEX.Runtime.Caching;

    /// <summary>
    /// Represents document editor. Which can open document in create new document or edit mode.
    /// IDocumentViewer and IDocumentProcessor also supported.
    /// </summary>
    public interface IDocumentEditor : IDocumentViewer
    {
        /// <summary>
        /// Open new editor session to create new document
        /// </summary>
        /// <param name="dataWriter">Destingation of new document</param>
        /// <param name="template">New document template</param>
        /// <returns>Editor session of new document</returns>
        IDocumentEditorSession CreateNewDocument(IDocumentDataWriter dataWriter, DataCache template);

        /// <summary>
        /// Open editor session of existing document in specific data-provider
        /// </summary>
        /// <param name="dataWriter">Data-provider and writer of existing document</param>
        /// <returns>Editor session of existing document</returns>
        IDocumentEditorSession OpenDocumentToEdit(IDocumentDataWriter dataWriter);
    }
}
