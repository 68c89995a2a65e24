using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX
{
    /// <summary>
    /// Type tests and lookups in a type's base classes and interfaces. The methods are extension
    /// methods, so they can also be called as TypeHelper.Method(type, ...).
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// True for the integral and floating-point types and decimal. Enums, char, bool and
        /// Nullable&lt;T&gt; are not numeric.
        /// </summary>
        /// <param name="type">The type to test.</param>
        public static bool IsNumericType(this Type type)
        {
            if (type == null || type.IsEnum)
                return false;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for a closed Nullable&lt;T&gt; type, such as int?.
        /// </summary>
        /// <param name="type">The type to test.</param>
        public static bool IsNullableType(this Type type)
        {
            return type != null && Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// True when the type is, derives from or implements a type built from the given generic
        /// definition; for example List&lt;int&gt; contains IList&lt;&gt;.
        /// </summary>
        /// <param name="type">The type to test.</param>
        /// <param name="genericDefinition">An open generic type, such as typeof(IDictionary&lt;,&gt;).</param>
        public static bool ContainsGenericDefinition(this Type type, Type genericDefinition)
        {
            return type.GetGenericArguments(genericDefinition) != null;
        }

        /// <summary>
        /// Returns the type arguments of the type built from the given generic definition that
        /// the type is, derives from or implements; for Dictionary&lt;string, int&gt; and
        /// IDictionary&lt;,&gt; that is { string, int }. Returns null when there is no such type.
        /// Base classes are searched before interfaces.
        /// </summary>
        /// <param name="type">The type to search.</param>
        /// <param name="genericDefinition">An open generic type, such as typeof(IDictionary&lt;,&gt;).</param>
        public static Type[] GetGenericArguments(this Type type, Type genericDefinition)
        {
            if (type == null || genericDefinition == null)
                return null;

            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == genericDefinition)
                    return current.GetGenericArguments();
            }
            if (genericDefinition.IsInterface)
            {
                foreach (var @interface in type.GetInterfaces())
                {
                    if (@interface.IsGenericType && @interface.GetGenericTypeDefinition() == genericDefinition)
                        return @interface.GetGenericArguments();
                }
            }
            return null;
        }

        /// <summary>
        /// Yields the types a value of the type can be assigned to, apart from the type itself:
        /// its base classes, nearest first, then its interfaces.
        /// </summary>
        /// <param name="type">The type whose base classes and interfaces are listed.</param>
        public static IEnumerable<Type> GetAssignableTypes(this Type type)
        {
            if (type == null)
                return Enumerable.Empty<Type>();
            return GetBaseTypes(type).Concat(type.GetInterfaces());
        }

        private static IEnumerable<Type> GetBaseTypes(Type type)
        {
            for (var current = type.BaseType; current != null; current = current.BaseType)
                yield return current;
        }
    }
}
