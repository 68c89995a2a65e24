using System;
using System.ComponentModel;
using System.Reflection;

namespace ELMEVEX.Reflection
{
    /// <summary>
    /// Extension methods for various MemberInfo descendants.
    /// </summary>
    public static class MemberInfoExtensions
    {
        /// <summary>
        /// Returns the first attribute assignable to T, which includes subclasses. It returns null
        /// when there is none.
        /// </summary>
        public static T TryGetFirstAttribute<T>(this AttributeCollection attributes) where T : Attribute
        {
            foreach (Attribute att in attributes)
            {
                if (typeof(T).IsAssignableFrom(att.GetType()))
                    return (T)(Object)att;
            }
            return null;
        }

        public static T TryGetFirstAttribute<T>(this ICustomAttributeProvider memberInfo, bool inherit) where T : Attribute
        {
            // Only attributes of type T or derived from it are returned, so the "as" cast below
            // succeeds for any item found.
            object[] attributes = memberInfo.GetCustomAttributes(typeof(T), inherit);
            // Null, not an exception, means no attribute was found.
            if (attributes.Length == 0)
                return null;
            return attributes[0] as T;
        }
    }

}
