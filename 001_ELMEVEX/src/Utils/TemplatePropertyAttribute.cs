/*
 * Marks a property, at most once per property and inherited by overrides, with UseInDependencies
 * defaulting to true.
 */
namespace ELMEVEX.Utils {
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class TemplatePropertyAttribute : Attribute {
        public Boolean UseInDependencies { get; set; }


        public TemplatePropertyAttribute() {
            UseInDependencies = true;
        }
    }
}
