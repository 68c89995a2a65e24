namespace ELMEVEX.UI
{
    /// <summary>
    /// Weight of a <see cref="StyleFont"/>. The numbers follow the usual 100-900 weight scale;
    /// <see cref="None"/> means the weight is not set and is taken from the resolved font.
    /// </summary>
    public enum FontWeight
    {
        /// <summary>
        /// No weight given.
        /// </summary>
        None = 0,

        /// <summary>
        /// Light weight (300).
        /// </summary>
        Light = 300,

        /// <summary>
        /// Normal weight (400).
        /// </summary>
        Normal = 400,

        /// <summary>
        /// Medium weight (500).
        /// </summary>
        Medium = 500
    }
}
