/*
 * Holds a window's size and its minimum and maximum sizes for a class; any value left unset stays
 * 0.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class UIWindowLayout : Attribute {
        public double Width { get; set; }
        public double Height { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; }
        public double MaxHeight { get; set; }
    }
}
