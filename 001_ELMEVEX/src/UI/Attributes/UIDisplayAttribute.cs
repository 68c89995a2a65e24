/*
 * Points a member at a resource type, with an optional custom resource name. resourceType must not
 * be null. The custom name may be null, but when given it must not be empty or whitespace, because
 * the second guard runs only for non-null names.
 */
using System;
using System.Linq;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class UIDisplayAttribute : Attribute {
        public UIDisplayAttribute(Type resourceType) : this(resourceType, null) {
        }
        public UIDisplayAttribute(Type resourceType, string customResourceName) {
            Guard.ArgumentNotNull(resourceType, nameof(resourceType));
            if(customResourceName != null)
                Guard.ArgumentIsNotNullOrWhiteSpace(customResourceName, nameof(customResourceName));
            ResourceType = resourceType;
            CustomResourceName = customResourceName;
        }
        public string CustomResourceName { get; private set; }
        public Type ResourceType { get; private set; }
    }
}
