/*
 * Links an editor control event to a command by name, several per property. Neither name is
 * checked, and the default TypeId is kept.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class UIEditorCommandBindingAttribute : Attribute {
        public string ControlEventName { get; }
        public string CommandName { get; }
        public UIEditorCommandBindingAttribute(string controlEventName, string commandName) {
            ControlEventName = controlEventName;
            CommandName = commandName;
        }
    }
}
