/*
 * Names a design template type for a class, struct or interface, kept in a get-only property.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public class UIDesignTemplateAttribute : Attribute {
        /// <summary>
        /// Type.GetType returns null for a name it cannot resolve, so an unknown name reaches the
        /// Guard check instead of being stored.
        /// </summary>
        public UIDesignTemplateAttribute(string templateTypeName) : this(Type.GetType(templateTypeName)) { }
        public UIDesignTemplateAttribute(Type templateType) {
            Guard.ArgumentNotNull(templateType, nameof(templateType));
            TemplateType = templateType;
        }
        public Type TemplateType { get; }
    }
}
