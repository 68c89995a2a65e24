/*
 * Sets a minimum scroll width and height for a class; the parameterless form leaves both at 0.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class UIScrollAttribute : Attribute {
        public UIScrollAttribute() {
        }
        public UIScrollAttribute(double minWidth, double minHeight) {
            MinWidth = minWidth;
            MinHeight = minHeight;
        }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
    }
}
