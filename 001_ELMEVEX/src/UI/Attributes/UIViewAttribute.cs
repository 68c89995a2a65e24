/*
 * Sets view options for a class or property: whether a header shows and, hidden from IntelliSense,
 * whether the group border is hidden.
 */
using System;
using System.ComponentModel;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class UIViewAttribute : Attribute {
        public bool ShowHeader { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HideGroupBorder { get; set; }
    }
}
