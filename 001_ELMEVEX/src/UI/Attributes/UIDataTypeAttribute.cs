/*
 * Abstract base with a protected constructor for the property attributes that describe a value's
 * data kind.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class UIDataTypeAttribute : Attribute {
        protected UIDataTypeAttribute() {
        }
    }
}
