namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// Layout engines, which include the three wrap directions.
    /// </summary>
    public enum UILayoutEngineType
    {
        Default,
        Table,
        Stack,
        WrapLeftToRight,
        WrapTopDown,
        WrapRightToLeft,
        Carousel,
        /// <summary>
        /// Child groups shown as tab pages.
        /// </summary>
        TabbedPanel
    }
}
