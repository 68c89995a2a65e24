/*
 * Names a view extension type. With no AttributeUsage it takes the defaults: any target, single
 * use, inherited.
 */
using System;

namespace ELMEVEX.UI.Attributes {
    public class UIExtensionAttribute : Attribute {
        public Type ViewExtensionType { get; }
        public UIExtensionAttribute(Type viewExtensionType) {
            ViewExtensionType = viewExtensionType;
        }
        /// <summary>
        /// Creates a new instance on each call; the as cast yields null when the object does not
        /// implement IUIViewExtension.
        /// </summary>
        public virtual UI.Design.IUIViewExtension GetViewExtension() {
            return Activator.CreateInstance(ViewExtensionType) as UI.Design.IUIViewExtension;
        }
    }
}
