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
        TextWithIcon
    }
}
