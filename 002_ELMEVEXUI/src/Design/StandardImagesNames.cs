using System;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Defines names of well-known icons.
    /// </summary>
    public class StandardImagesNames
    {
        /// <summary>
        /// Defines image name of the tools icon.
        /// </summary>
        public const String Tools = nameof(Tools);
        /// <summary>
        /// Defines image name of the Success icon.
        /// </summary>
        public const String Success = nameof(Success);
        /// <summary>
        /// Defines image name of the Error icon.
        /// </summary>
        public const String Error = nameof(Error);
    }
}
