namespace ELMEVEX.Data.Searching
{
    /// <summary>
    /// Represents a simple implementation of the <see cref="ISearchResult"/>
    /// interface.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is a helper class that may be utilized to return search results on demand.
    /// </para>
    /// </remarks>
    public class SearchResult : ISearchResult
    {
        #region Public Fields

        /// <summary>
        /// Gets or sets a optional image of the search result.
        /// </summary>
        /// <value>An image of the search result or <b>Null</b> if the search result doesn't provide any image.</value>
        public object Image
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a search result's title.
        /// </summary>
        /// <value>A title of the search result.</value>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a optional description of the search result.
        /// </summary>
        /// <value>A description of the search result or <b>Null</b> if the search result doesn't provide any description.</value>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a search result's value.
        /// </summary>
        /// <value>A value of the search result.</value>
        public object Value
        {
            get;
            set;
        }

        #endregion
    }

}
