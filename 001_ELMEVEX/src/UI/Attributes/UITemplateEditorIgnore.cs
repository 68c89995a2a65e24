/*
 * Marker with no members, placeable only on properties.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UITemplateEditorIgnore : Attribute {
    }
}
