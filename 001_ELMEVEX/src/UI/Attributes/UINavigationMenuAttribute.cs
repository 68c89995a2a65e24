/*
 * Lists navigation menu action names for a class. The params array is stored as given, so passing
 * no names yields an empty array.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class UINavigationMenuAttribute : Attribute {
        public UINavigationMenuAttribute(params string[] actions) {
            Actions = actions;
        }
        public string[] Actions { get; private set; }
    }
}
