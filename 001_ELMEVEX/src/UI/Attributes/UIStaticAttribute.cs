/*
 * Describes a property shown as static content of a UIStaticType. Its text and its link can each
 * be given directly, by property or by provider type, and it also sets a horizontal alignment.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIStaticAttribute : UIDataTypeAttribute {
        /// <summary>
        /// Both constructors turn UseRelatedProperties on; this one leaves Type at its enum
        /// default.
        /// </summary>
        public UIStaticAttribute() {
            UseRelatedProperties = true;
        }
        public UIStaticAttribute(UIStaticType type) {
            this._type = type;
            UseRelatedProperties = true;
        }
        public bool UseRelatedProperties { get; set; }
        /// <summary>
        /// The constructor writes this field directly, so an override of the virtual Type property
        /// is not called during construction.
        /// </summary>
        private UIStaticType _type;
        public virtual UIStaticType Type {
            get {
                return _type;
            }
            set {
                _type = value;
            }
        }
        public virtual string Text { get; set; }
        public virtual string TextProperty { get; set; }
        public virtual Type TextProviderType { get; set; }
        public virtual string Link { get; set; }
        public virtual string LinkCommandName { get; set; }
        public virtual string LinkProperty { get; set; }
        public virtual Type LinkProviderType { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        /// <summary>
        /// Each factory creates a new provider on each call and returns null when no type is set; a
        /// type lacking the interface throws InvalidCastException.
        /// </summary>
        public virtual IDisplayProvider GetTextDisplayProvider() {
            return TextProviderType == null ? null : (IDisplayProvider)Activator.CreateInstance(TextProviderType);
        }
        public virtual ILinkProvider GetLinkProvider() {
            return LinkProviderType == null ? null : (ILinkProvider)Activator.CreateInstance(LinkProviderType);
        }
    }
}
