/*
 * Declares a named document template with a description, an image and a document type, whose
 * GetData returns its content as a DataCache.
 */
namespace ELMEVEX.DMS
{
    using System.Drawing;
    using ELMEVEX.Runtime.Caching;

    public interface IDocumentTemplate
    {
        string Name { get; }
        string Description { get; }
        Image Image { get; }
        DocumentType DocumentType { get; }
        DataCache GetData();
    }
}
