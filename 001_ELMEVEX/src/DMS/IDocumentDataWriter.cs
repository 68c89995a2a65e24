namespace ELMEVEX.DMS
{
    using ELMEVEX.Runtime.Caching;

    /// <summary>
    /// Provides some access to writing data (between formats, document sources etc.)
    /// </summary>
    public interface IDocumentDataWriter : IDocumentDataProvider
    {
        /// <summary>
        /// Writes the data in the given format.
        /// </summary>
        void Save(DataCache data, DocumentFormat format);
    }

}
