namespace ELMEVEX.DMS
{
    using System;
    using ELMEVEX.DataStructures;
    using ELMEVEX.Runtime.Caching;
    using ELMEVEX.Diagnostics;

    /// <summary>
    /// Provide some access to reading data (between formats, document sources etc.)
    /// </summary>
    public interface IDocumentDataProvider: IDisposable
    {
        /// <summary>
        /// Indicate that data was changes by some unaccepted infliunce
        /// </summary>
        event EventHandler DataChanged;

        /// <summary>
        /// Load current data
        /// </summary>
        /// <returns>Current data source</returns>
        DataCache Load();
    }
}
