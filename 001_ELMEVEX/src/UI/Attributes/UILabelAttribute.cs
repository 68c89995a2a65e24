/*
 * Configures a property's label: whether it shows, its text, and a color given directly or through
 * a property. The text can be fixed or come from a property or provider. A link can be given
 * directly, by command, by property or by provider.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UILabelAttribute : Attribute {
        /// <summary>
        /// Show starts true, so the label appears unless it is turned off.
        /// </summary>
        public UILabelAttribute() {
            Show = true;
        }
        public bool Show { get; set; }
        public string CustomText { get; set; }
        [Obsolete("Use UIRelatedProperties attribute.")]
        public bool UseRelatedProperties { get; set; }
        public virtual string NameProperty { get; set; }
        public virtual Type NameProviderType { get; set; }
        public string Link { get; set; }
        public string LinkCommandName { get; set; }
        public virtual string LinkProperty { get; set; }
        public virtual Type LinkProviderType { get; set; }
        public object Color { get; set; }
        public string ColorProperty { get; set; }
        /// <summary>
        /// Both factories create a new provider on each call through the parameterless constructor
        /// and return null when no type is set. A type lacking the interface throws
        /// InvalidCastException at the cast.
        /// </summary>
        public virtual IDisplayProvider GetNameDisplayProvider() {
            if(NameProviderType != null)
                return (IDisplayProvider)Activator.CreateInstance(NameProviderType);
            else
                return null;
        }
        public virtual ILinkProvider GetLinkProvider() {
            if(LinkProviderType != null)
                return (ILinkProvider)Activator.CreateInstance(LinkProviderType);
            else
                return null;
        }
    }
}
