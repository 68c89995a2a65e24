/*
 * Sets a color on any target, given directly as an object or through the name of a property.
 */
using System;
using System.Linq;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.All)]
    public class UIStyleAttribute : Attribute {
        public object Color { get; set; }
        public string ColorProperty { get; set; }
    }
}
