namespace ELMEVEX.UI.Design.Models
{
    /// <summary>
    /// Common style and write access settings for a primitive element.
    /// </summary>
    public class UIPrimitive
    {
        public UIElementStyle Style { get; set; }
        /// <summary>
        /// Gets or sets write access.
        /// </summary>
        /// <value>The write access.</value>
        public UIElementWriteAccess WriteAccess { get; set; }
    }
}
