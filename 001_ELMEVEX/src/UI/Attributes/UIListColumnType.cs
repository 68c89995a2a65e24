namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// What a list column shows.
    /// </summary>
    public enum UIListColumnType
    {
        Default,
        Text,
        Icon,
        TextWithIcon,
        /// <summary>
        /// An icon-only link cell of fixed width.
        /// </summary>
        Link
    }
}
