namespace ELMEVEX.Runtime.Caching
{
    /// <summary>
    /// Режим хранения закэшированных данных
    /// </summary>
    public enum DataCacheStoreMode
    {
        /// <summary>
        /// Default lets the cache choose; the others force memory or file storage.
        /// </summary>
        Default,
        ForceToStoreInMemory,
        ForceToStoreInFile
    }
}
