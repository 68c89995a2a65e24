/*
 * Finds an image for a member among the static properties of a resource type, keyed by
 * ResourceName or else by the member name. The one-argument overload asks for 16 by 16.
 */
using System;
using System.Drawing;
using System.Reflection;
using ELMEVEX.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.All)]
    public class UIImageAttribute : Attribute {
        public UIImageAttribute(Type resourceType) {
            Guard.ArgumentNotNull(resourceType, nameof(resourceType));
            ResourceType = resourceType;
        }
        public Type ResourceType { get; }
        public string ResourceName { get; set; }
        public Image GetImage(string memberName) {
            return GetImage(memberName, new Size(16, 16));
        }
        /// <summary>
        /// Tries the bare name first, then the name with a size suffix. Member "Save" at the
        /// default size looks up "Save", then "Save_16x16". With no name at all the result is null.
        /// </summary>
        public Image GetImage(string memberName, Size size) {
            string resourceName = ResourceName ?? memberName;
            if(resourceName == null)
                return null;
            PropertyInfo info = ResourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if(info == null) {
                resourceName += string.Format("_{0}x{1}", size.Width, size.Height);
                info = ResourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // A missing or unreadable property gives null. Only the width is cast to IconSize; the
            // height is used only in the suffix. The lookup passes ExactSizeOrClosest.
            return (info == null || !info.CanRead) ? null : ImageHelper.GetIconImage(info.GetValue(null, null), (IconSize)size.Width, IconSizeSerachMode.ExactSizeOrClosest);
        }
    }
}
