namespace ELMEVEX.Drawing
{
    /// <summary>
    /// Search mode by required size in collection
    /// </summary>
    public enum IconSizeSerachMode: int
    {
        /// <summary>
        /// Decides what to return when no icon of the exact size exists.
        /// </summary>
        ExactSize = 0, 
        ExactSizeOrSmaller = 1, 
        ExactSizeOrLarger = 2, 
        ExactSizeOrClosest = 3
    }
}
