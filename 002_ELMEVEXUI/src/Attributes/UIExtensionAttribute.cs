using System;
using ELMEVEX.UI.Design;

namespace ELMEVEX.UI.Attributes
{
    /// <summary>
    /// Specifies an View Extension for the current type.
    /// </summary>
    public class UIExtensionAttribute : Attribute
    {
        public Type ViewExtensionType { get; }

        public UIExtensionAttribute(Type viewExtensionType)
        {
            ViewExtensionType = viewExtensionType;
        }
        
        /// <summary>
        /// When overridden in the derived class, gets an instance of the view extension.
        /// </summary>
        /// <returns>An instance of the view extension.</returns>
        public virtual IUIViewExtension GetViewExtension()
        {
            // The type must have a public parameterless constructor; a type that does not
            // implement IUIViewExtension yields null.
            return Activator.CreateInstance(ViewExtensionType) as IUIViewExtension;
        }
    }
}
