/*
 * Describes a property's description text, which can be fixed CustomText, the name of a property
 * that supplies it, or a provider type created on demand. The class and UseHtml are hidden from
 * IntelliSense.
 */
using System;
using System.ComponentModel;

namespace ELMEVEX.UI.Attributes {
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AttributeUsage(AttributeTargets.Property)]
    public class UIDescriptionAttribute : Attribute {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseHtml { get; set; }
        public string CustomText { get; set; }
        public virtual string DescriptionProperty { get; set; }
        public virtual Type DescriptionProviderType { get; set; }
        /// <summary>
        /// Starts true, so a description is shown unless it is turned off.
        /// </summary>
        public bool Show { get; set; } = true;
        /// <summary>
        /// Creates a new provider on each call through the parameterless constructor and returns
        /// null when no type is set. The explicit cast throws InvalidCastException for a type that
        /// does not implement IDisplayProvider.
        /// </summary>
        public virtual IDisplayProvider GetDescriptionProvider() {
            return DescriptionProviderType == null ? null : (IDisplayProvider)Activator.CreateInstance(DescriptionProviderType);
        }
    }
}
