/*
 * Names the settings for a property and where their context comes from. The constructors fill only
 * the name and the context property. SettingsContextName and SettingsContextProviderProperty can
 * be set only as named arguments.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UISettingsAttribute : Attribute {
        public UISettingsAttribute() {
        }
        public UISettingsAttribute(string settingsName) {
            SettingsName = settingsName;
        }
        public UISettingsAttribute(string settingsName, string settingsContextProperty) {
            SettingsName = settingsName;
            SettingsContextProperty = settingsContextProperty;
        }
        public string SettingsName { get; set; }
        public string SettingsContextName { get; set; }
        public string SettingsContextProperty { get; set; }
        public string SettingsContextProviderProperty { get; set; }
    }
}
