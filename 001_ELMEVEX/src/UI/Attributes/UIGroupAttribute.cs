/*
 * Places a class, method or property in a named group, with path levels separated by slashes. The
 * static helpers normalize names and convert them to a property-name form.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
    public class UIGroupAttribute : Attribute {
        /// <summary>
        /// With no name, IsDefinition is true. The name-only constructor leaves it null, so an
        /// unset flag stays distinct from an explicit false.
        /// </summary>
        public UIGroupAttribute() {
            IsDefinition = true;
        }
        public UIGroupAttribute(string groupName) {
            Guard.ArgumentIsNotNullOrWhiteSpace(groupName, nameof(groupName));
            GroupName = CorrectGroupName(groupName);
        }
        public UIGroupAttribute(string groupName, bool isDefinition) {
            Guard.ArgumentIsNotNullOrWhiteSpace(groupName, nameof(groupName));
            GroupName = CorrectGroupName(groupName);
            IsDefinition = isDefinition;
        }
        public string GroupName { get; private set; }
        public bool? IsDefinition { get; set; }
        /// <summary>
        /// Turns backslashes into slashes and trims outer slashes, so \Main\Details/ becomes
        /// "Main/Details". Null or empty gives null, while "/" gives an empty string.
        /// </summary>
        public static string CorrectGroupName(string name) {
            return string.IsNullOrEmpty(name) ? null : name.Replace('\\', '/').Trim('/');
        }
        /// <summary>
        /// Normalizes first, then replaces slashes with underscores, so "Main/Details" becomes
        /// "Main_Details".
        /// </summary>
        public static string GroupNameToPropertyName(string name) {
            return string.IsNullOrEmpty(name) ? null : CorrectGroupName(name).Replace('/', '_');
        }
    }
}
