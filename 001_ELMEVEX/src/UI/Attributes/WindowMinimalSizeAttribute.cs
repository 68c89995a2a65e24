/*
 * Makes any use of this older name a compile error; it passes width and height straight to
 * UIWindowMinimalSizeAttribute.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [Obsolete("Please use UIWindowMinimalSizeAttribute instead.", true)]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class WindowMinimalSizeAttribute : UIWindowMinimalSizeAttribute {
        public WindowMinimalSizeAttribute(int width, int height) : base(width, height) { }
    }
}
