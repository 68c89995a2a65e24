/*
 * Declares one editor-to-model member binding per instance, and several may sit on one property.
 */
using System;
using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class UIEditorBindingAttribute : Attribute {
        /// <summary>
        /// Built from the runtime type's full name and the editor member, for example
        /// "ELMEVEX.UI.Attributes.UIEditorBindingAttribute|Text". Collections that keep one
        /// attribute per TypeId, such as TypeDescriptor's, therefore keep one binding per editor
        /// member rather than one per property.
        /// </summary>
        public override object TypeId { get; }
        public string EditorMember { get; }
        public string ModelMember { get; }
        public bool OneWayBinding { get; set; }
        public UIEditorBindingAttribute(string editorMember, string modelMember) {
            Guard.ArgumentIsNotNullOrWhiteSpace(editorMember, nameof(editorMember));
            TypeId = string.Format("{0}|{1}", this.GetType().FullName, editorMember);
            EditorMember = editorMember;
            ModelMember = modelMember;
        }
    }
}
