/*
 * Names commands related to a property, keeping the params array as given and in the given order.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UIRelatedCommandsAttribute : Attribute {
        public UIRelatedCommandsAttribute(params string[] commandsNames) {
            this.CommandsNames = commandsNames;
        }
        public string[] CommandsNames { get; private set; }
    }
}
