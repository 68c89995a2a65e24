namespace ELMEVEX.Utils.Caching
{
    /// <summary>
    /// Exposes a name and a description, both readable and settable.
    /// </summary>
    public interface IDataCachedValue
    {
        #region Properties

        /// <summary>
        /// название значения.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// описание значения.
        /// </summary>
        string Description { get; set; }

        #endregion
    }
}
