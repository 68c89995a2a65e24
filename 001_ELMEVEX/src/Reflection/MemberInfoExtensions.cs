using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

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

        /// <summary>
        /// Returns the first attribute of type T, inherited ones included, or null when there is
        /// none.
        /// </summary>
        public static T TryGetFirstAttribute<T>(this ICustomAttributeProvider memberInfo) where T : Attribute
        {
            return memberInfo.TryGetFirstAttribute<T>(true);
        }

        /// <summary>
        /// Returns the member name with generic arguments written out in C# style, for example
        /// "List&lt;Int32&gt;" instead of "List`1"; other members keep their plain name.
        /// </summary>
        public static string GetGenericName(this MemberInfo member)
        {
            var type = member as Type;
            if (type != null)
                return GetGenericName(type, false);

            var method = member as MethodInfo;
            if (method != null && method.IsGenericMethod)
                return method.Name + "<" + string.Join(",", method.GetGenericArguments().Select(x => x.GetGenericName())) + ">";
            return member.Name;
        }

        /// <summary>
        /// Returns the namespace-qualified type name with generic arguments written out in C#
        /// style, for example "System.Collections.Generic.List&lt;System.Int32&gt;".
        /// </summary>
        public static string GetFullGenericName(this Type type)
        {
            return GetGenericName(type, true);
        }

        private static string GetGenericName(Type type, bool full)
        {
            if (type.IsArray)
                return GetGenericName(type.GetElementType(), full) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            if (type.IsGenericParameter)
                return type.Name;

            // Nested types keep the "+" of FullName; FullName is null for open constructed types.
            string name = full ? (type.IsGenericType ? type.GetGenericTypeDefinition() : type).FullName ?? type.Name : type.Name;
            if (!type.IsGenericType)
                return name;

            // Every "`n" arity suffix goes, also those of enclosing types of a nested type.
            name = Regex.Replace(name, "`[0-9]+", string.Empty);
            return name + "<" + string.Join(",", type.GetGenericArguments().Select(x => GetGenericName(x, full))) + ">";
        }
    }

}
