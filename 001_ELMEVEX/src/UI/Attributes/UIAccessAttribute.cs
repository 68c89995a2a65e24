/*
 * Marks a property with read and write access rules, each pairing a property name with a value.
 * Every other constructor chains to the parameterless one first, so any part it does not set keeps
 * that constructor's defaults.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UIAccessAttribute : Attribute {
        /// <summary>
        /// ReadValue and WriteValue start as boxed true, and UseRelatedProperties starts true.
        /// </summary>
        public UIAccessAttribute() {
            this.UseRelatedProperties = true;
            this.ReadValue = true;
            this.WriteValue = true;
        }
        /// <summary>
        /// Passing only a read property name leaves ReadValue true, WriteProperty null and
        /// WriteValue true.
        /// </summary>
        public UIAccessAttribute(string readProperty) : this() {
            this.ReadProperty = readProperty;
        }
        public UIAccessAttribute(string readProperty, object readValue) : this() {
            this.ReadProperty = readProperty;
            this.ReadValue = readValue;
        }
        public UIAccessAttribute(string readProperty, object readValue, string writeProperty, object writeValue) : this() {
            this.ReadProperty = readProperty;
            this.ReadValue = readValue;
            this.WriteProperty = writeProperty;
            this.WriteValue = writeValue;
        }
        public bool UseRelatedProperties { get; set; }
        public string ReadProperty { get; set; }
        public object ReadValue { get; set; }
        public string WriteProperty { get; set; }
        public object WriteValue { get; set; }
    }
}
