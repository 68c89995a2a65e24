/*
 * Chooses the editor control for a type or property. A Type or a type name selects the control
 * class, and an optional property name says which control property is bound. CreateControl builds
 * a new instance on each call through the parameterless constructor. Subclasses can add extra
 * property bindings and event-to-command bindings by overriding the two virtual enumerators, which
 * yield nothing here.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Interface)]
    public class UIEditorAttribute : Attribute {
        /// <summary>
        /// Both string constructors resolve the name with Type.GetType, which returns null for an
        /// unknown name. Such a name then fails the null check in the Type constructor instead of
        /// being stored.
        /// </summary>
        public UIEditorAttribute(string editorTypeName) : this(editorTypeName, null) {
        }
        public UIEditorAttribute(string editorTypeName, string editorBindPropertyName) : this(Type.GetType(editorTypeName), editorBindPropertyName) {
        }
        public UIEditorAttribute(Type editorType) : this(editorType, null) { }
        public UIEditorAttribute(Type editorType, string editorBindPropertyName) {
            Guard.ArgumentNotNull(editorType, nameof(editorType));
            EditorType = editorType;
            EditorBindPropertyName = editorBindPropertyName;
        }
        /// <summary>
        /// Private, so CreateControl is the only way to turn the stored editor type into a control.
        /// </summary>
        Type EditorType { get; set; }
        public string EditorBindPropertyName { get; private set; }
        public bool OneWayBinding { get; set; }
        public virtual object CreateControl() {
            return Activator.CreateInstance(EditorType);
        }
        protected internal virtual IEnumerable<CustomBinding> GetCustomBindings() {
            yield break;
        }
        protected internal virtual IEnumerable<CustomCommandBinding> GetCustomCommandsBindings() {
            yield break;
        }
        /// <summary>
        /// One extra binding between a control member, which must not be empty, and a model member,
        /// which may be null.
        /// </summary>
        protected internal class CustomBinding {
            public string ControlMember { get; }
            public string ModelMember { get; }
            public bool OneWayBinding { get; }
            public CustomBinding(string controlMember, string modelMember, bool oneWayBinding) {
                Guard.ArgumentIsNotNullOrEmpty(controlMember, nameof(controlMember));
                ControlMember = controlMember;
                ModelMember = modelMember;
                OneWayBinding = oneWayBinding;
            }
        }
        /// <summary>
        /// Links a control event to a command by name; both names must not be empty.
        /// </summary>
        protected internal class CustomCommandBinding {
            public string ControlEventName { get; }
            public string CommandName { get; }
            public CustomCommandBinding(string controlEventName, string commandName) {
                Guard.ArgumentIsNotNullOrEmpty(controlEventName, nameof(controlEventName));
                Guard.ArgumentIsNotNullOrEmpty(commandName, nameof(commandName));
                ControlEventName = controlEventName;
                CommandName = commandName;
            }
        }
    }
}
