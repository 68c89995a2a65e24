/*
 * Attaches named editor settings to a property, several per property and inherited by overrides;
 * the name must not be blank.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class UIEditorSettingAttribute : Attribute {
        /// <summary>
        /// Combines the full type name with the setting name, so TypeId-keyed collections keep one
        /// value per setting name rather than one attribute per property.
        /// </summary>
        public override object TypeId { get; }
        public string Name { get; }
        public object Value { get; }
        public UIEditorSettingAttribute(string name, object value) {
            Guard.ArgumentIsNotNullOrWhiteSpace(name, nameof(name));
            TypeId = string.Format("{0}|{1}", this.GetType().FullName, name);
            Name = name;
            Value = value;
        }
    }
}
