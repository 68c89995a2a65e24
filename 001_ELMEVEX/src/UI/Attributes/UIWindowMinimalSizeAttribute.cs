/*
 * Warning-level obsolete window-size attribute that uses one pair of numbers for both size and
 * minimum size. After Guard.ArgumentNonNegative checks both, (800, 600) sets Width and MinWidth to
 * 800 and Height and MinHeight to 600.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [Obsolete("Please use UIWindowLayout instead.")]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class UIWindowMinimalSizeAttribute : UIWindowLayout {
        public UIWindowMinimalSizeAttribute(int width, int height) {
            Guard.ArgumentNonNegative(width, "width");
            Guard.ArgumentNonNegative(height, "height");
            Width = width;
            Height = height;
            MinWidth = width;
            MinHeight = height;
        }
    }
}
