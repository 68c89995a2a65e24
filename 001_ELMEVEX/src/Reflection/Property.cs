using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ELMEVEX.Reflection
{
    /// <summary>
    /// Property lookups and accessors: names from lambdas such as "() =&gt; obj.Count", lookup by
    /// name, compiled getters, and reading or writing through member chains without null
    /// reference errors. Field is the same for fields.
    /// </summary>
    public static class Property
    {
        #region Names

        /// <summary>
        /// Returns the name of the member the lambda reads, for example "Count" for
        /// "() =&gt; list.Count".
        /// </summary>
        public static string Name<T>(Expression<Func<T>> expression)
        {
            return GetMemberExpression(expression.Body).Member.Name;
        }

        /// <summary>
        /// Returns the name of the member the lambda reads, for example "Name" for
        /// "x =&gt; x.Name". A conversion around the member, as for a value type read as object,
        /// is looked through.
        /// </summary>
        public static string Name<T, R1>(Expression<Func<T, R1>> expression)
        {
            return GetMemberExpression(expression.Body).Member.Name;
        }

        #endregion

        #region Lookup

        /// <summary>
        /// Finds a property by name on the type or its base types; returns null when there is
        /// none.
        /// </summary>
        /// <param name="type">The type to search.</param>
        /// <param name="name">The property name, case-sensitive.</param>
        /// <param name="isStatic">Search static properties instead of instance ones.</param>
        /// <param name="nonPublic">Also search non-public properties, including private ones of
        /// base types.</param>
        public static PropertyInfo Get(Type type, string name, bool isStatic, bool nonPublic)
        {
            if (type == null || string.IsNullOrEmpty(name))
                return null;

            var flags = BindingFlags.Public | BindingFlags.DeclaredOnly | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            if (nonPublic)
                flags |= BindingFlags.NonPublic;

            // The walk finds private members of base types too, and the most derived declaration
            // wins, so a property hidden with "new" is not ambiguous. Interfaces have no base
            // type; their inherited interfaces are searched instead.
            var types = type.IsInterface ? new[] { type }.Concat(type.GetInterfaces()) : GetSelfAndBaseTypes(type);
            foreach (var current in types)
            {
                var property = current.GetProperties(flags)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (property != null)
                    return property;
            }
            return null;
        }

        private static IEnumerable<Type> GetSelfAndBaseTypes(Type type)
        {
            for (var current = type; current != null; current = current.BaseType)
                yield return current;
        }

        /// <summary>
        /// Returns the property whose getter or setter the method is, or null when the method is
        /// no property accessor.
        /// </summary>
        /// <param name="method">The method to test.</param>
        public static PropertyInfo GetMethodProperty(MethodInfo method)
        {
            if (method == null || !method.IsSpecialName || method.DeclaringType == null)
                return null;

            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly |
                        (method.IsStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var property in method.DeclaringType.GetProperties(flags))
            {
                if (IsSameMethod(property.GetGetMethod(true), method) || IsSameMethod(property.GetSetMethod(true), method))
                    return property;
            }
            return null;
        }

        private static bool IsSameMethod(MethodInfo accessor, MethodInfo method)
        {
            return accessor != null && accessor.MetadataToken == method.MetadataToken && accessor.Module == method.Module;
        }

        #endregion

        #region Values

        /// <summary>
        /// Builds a fast getter for the property. The delegate takes the owner (ignored for a
        /// static property) and returns the value converted to T.
        /// </summary>
        /// <param name="property">The property to read.</param>
        public static Func<object, T> BuildGetAccessor<T>(PropertyInfo property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));

            var getter = property.GetGetMethod(true);
            if (getter == null)
                throw new ArgumentException("Property \"" + property.Name + "\" has no getter.", nameof(property));

            var owner = Expression.Parameter(typeof(object), "owner");
            var instance = getter.IsStatic ? null : Expression.Convert(owner, property.DeclaringType);
            Expression body = Expression.Property(instance, property);
            if (body.Type != typeof(T))
                body = Expression.Convert(body, typeof(T));
            return Expression.Lambda<Func<object, T>>(body, owner).Compile();
        }

        /// <summary>
        /// Reads a property by name; returns null when the object is null or has no such
        /// property.
        /// </summary>
        /// <param name="obj">The owner.</param>
        /// <param name="name">The property name.</param>
        /// <param name="nonPublic">Also read non-public properties.</param>
        public static object GetValue(object obj, string name, bool nonPublic)
        {
            if (obj == null)
                return null;
            var property = Get(obj.GetType(), name, false, nonPublic);
            return property?.GetValue(obj, null);
        }

        /// <summary>
        /// Writes a property by name; returns false when the object is null or has no such
        /// property.
        /// </summary>
        /// <param name="obj">The owner.</param>
        /// <param name="name">The property name.</param>
        /// <param name="nonPublic">Also write non-public properties and through non-public
        /// setters.</param>
        /// <param name="value">The new value.</param>
        public static bool SetValue(object obj, string name, bool nonPublic, object value)
        {
            if (obj == null)
                return false;
            var property = Get(obj.GetType(), name, false, nonPublic);
            var setter = property?.GetSetMethod(nonPublic);
            if (setter == null)
                return false;
            setter.Invoke(obj, new[] { value });
            return true;
        }

        /// <summary>
        /// Reads the member chain of the lambda, such as "x =&gt; x.Owner.Name", from the object.
        /// Returns defaultValue when the object or any member on the way is null.
        /// </summary>
        /// <param name="obj">The object the lambda starts from.</param>
        /// <param name="member">A chain of property or field reads.</param>
        /// <param name="defaultValue">The result when the chain breaks on a null.</param>
        public static TR SafeGetValue<T, TR>(T obj, Expression<Func<T, TR>> member, TR defaultValue)
        {
            var chain = GetMemberChain(member);
            object current = obj;
            foreach (var item in chain)
            {
                if (current == null)
                    return defaultValue;
                current = GetMemberValue(item, current);
            }
            return current == null && typeof(TR).IsValueType && Nullable.GetUnderlyingType(typeof(TR)) == null ? defaultValue : (TR)current;
        }

        /// <summary>
        /// Writes the last member of the lambda's chain, such as Name in
        /// "x =&gt; x.Owner.Name". Nothing is written when the object or any member before the
        /// last is null.
        /// </summary>
        /// <param name="obj">The object the lambda starts from.</param>
        /// <param name="member">A chain of property or field reads.</param>
        /// <param name="value">The value to write.</param>
        public static void SafeSetValue<T, TR>(T obj, Expression<Func<T, TR>> member, TR value)
        {
            var chain = GetMemberChain(member);
            object current = obj;
            for (int i = 0; i < chain.Count - 1; i++)
            {
                if (current == null)
                    return;
                current = GetMemberValue(chain[i], current);
            }
            if (current == null)
                return;

            var last = chain[chain.Count - 1];
            if (last is PropertyInfo)
                ((PropertyInfo)last).SetValue(current, value, null);
            else
                ((FieldInfo)last).SetValue(current, value);
        }

        #endregion

        #region Expression helpers

        private static MemberExpression GetMemberExpression(Expression expression)
        {
            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                expression = ((UnaryExpression)expression).Operand;
            return (MemberExpression)expression;
        }

        /// <summary>
        /// Members from the lambda parameter outwards; anything but a chain of member reads on
        /// the parameter throws ArgumentException.
        /// </summary>
        private static List<MemberInfo> GetMemberChain(LambdaExpression lambda)
        {
            var chain = new List<MemberInfo>();
            var expression = lambda.Body;
            while (true)
            {
                while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                    expression = ((UnaryExpression)expression).Operand;
                if (expression is ParameterExpression)
                    break;
                var memberExpression = expression as MemberExpression;
                if (memberExpression == null || !(memberExpression.Member is PropertyInfo || memberExpression.Member is FieldInfo))
                    throw new ArgumentException("The expression must read properties or fields of its parameter.", nameof(lambda));
                chain.Insert(0, memberExpression.Member);
                expression = memberExpression.Expression;
                if (expression == null)
                    throw new ArgumentException("The expression must read properties or fields of its parameter.", nameof(lambda));
            }
            if (chain.Count == 0)
                throw new ArgumentException("The expression must read properties or fields of its parameter.", nameof(lambda));
            return chain;
        }

        private static object GetMemberValue(MemberInfo member, object owner)
        {
            return member is PropertyInfo ? ((PropertyInfo)member).GetValue(owner, null) : ((FieldInfo)member).GetValue(owner);
        }

        #endregion
    }
}
