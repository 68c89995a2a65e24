/*
 * Marks a method as a UI action. It stores a shortcut of any type, a behavior, and the names of
 * methods that supply its status, display name and image.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Method)]
    public class UIActionAttribute : Attribute {
        public object Shortcut { get; set; }
        public UIActionBehavior Behavior { get; set; }
        public string StatusMethod { get; set; }
        public string DisplayNameMethod { get; set; }
        public string ImageMethod { get; set; }
        [Obsolete]
        public string Group { get; set; }
    }
}
