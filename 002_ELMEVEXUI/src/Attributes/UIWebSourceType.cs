namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// What the Source of a web view holds.
    /// </summary>
    public enum UIWebSourceType
    {
        /// <summary>
        /// An address to navigate to.
        /// </summary>
        Url,

        /// <summary>
        /// HTML markup to show.
        /// </summary>
        Html
    }
}
