namespace ELMEVEX.Drawing
{
    /// <summary>
    /// Stadard sizes of icons
    /// </summary>
    public enum IconSize : int
    {
        /// <summary>
        /// Values are pixel sizes, so a member can be cast to int to get its width.
        /// </summary>
        Small = 16,
        Medium = 24,
        Large = 32,
    }
}
