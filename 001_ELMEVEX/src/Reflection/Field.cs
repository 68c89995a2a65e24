/*
 * Turns a lambda whose body reads a member, such as () => obj.count or x => x.count, into that
 * member's FieldInfo or its name. This avoids hard-coded strings that a rename would break.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace ELMEVEX.Reflection
{
    public class Field
    {
        /// <summary>
        /// Throws InvalidCastException when the body isn't a plain member access, such as a call or
        /// a boxing conversion to object. Also throws when it names a property.
        /// </summary>
        public static FieldInfo Get<T>(Expression<Func<T>> expression)
        {
            return (FieldInfo)((MemberExpression)expression.Body).Member;
        }
        public static FieldInfo Get<T, R1>(Expression<Func<T, R1>> expression)
        {
            return (FieldInfo)((MemberExpression)expression.Body).Member;
        }
        /// <summary>
        /// The member argument is never read; it only lets the compiler infer T from an instance.
        /// </summary>
        public static FieldInfo Get<T, R1>(T member, Expression<Func<T, R1>> expression)
        {
            return (FieldInfo)((MemberExpression)expression.Body).Member;
        }

        /// <summary>
        /// Skips the FieldInfo cast, so property accesses work here too.
        /// </summary>
        public static string Name<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
        public static string Name<T, R1>(Expression<Func<T, R1>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }

        public static string Name<T, R1>(T member, Expression<Func<T, R1>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }

    public class Field<T>
    {
        public static FieldInfo Get<R1>(Expression<Func<T, R1>> expression)
        {
            return (FieldInfo)((MemberExpression)expression.Body).Member;
        }

        public static string Name(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }

        public static string Name<R1>(Expression<Func<T, R1>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
