/*
 * Marks a property as a partial data type; it has no settings of its own.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIPartialAttribute : UIDataTypeAttribute {
        public UIPartialAttribute() { }
    }
}
