using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ELMEVEX.Reflection
{
    /// <summary>
    /// Method lookups by name, calls by name (also of non-public and generic methods), and the
    /// caller of the current method. Property is the same for properties.
    /// </summary>
    public static class Method
    {
        /// <summary>
        /// Finds a method by name on the type or its base types; returns null when there is none.
        /// Of several overloads the first one found on the most derived type is returned.
        /// </summary>
        /// <param name="type">The type to search.</param>
        /// <param name="name">The method name, case-sensitive.</param>
        /// <param name="isStatic">Search static methods instead of instance ones.</param>
        /// <param name="nonPublic">Also search non-public methods, including private ones of base
        /// types.</param>
        public static MethodInfo Get(Type type, string name, bool isStatic, bool nonPublic)
        {
            return Find(type, name, isStatic, nonPublic, x => true);
        }

        /// <summary>
        /// Finds the method with the given name, return type and parameter types on the type or
        /// its base types; returns null when there is none.
        /// </summary>
        /// <param name="type">The type to search.</param>
        /// <param name="name">The method name, case-sensitive.</param>
        /// <param name="isStatic">Search static methods instead of instance ones.</param>
        /// <param name="nonPublic">Also search non-public methods.</param>
        /// <param name="returnType">The exact return type; typeof(void) for none.</param>
        /// <param name="parameterTypes">The exact parameter types; an empty array for none.</param>
        public static MethodInfo Get(Type type, string name, bool isStatic, bool nonPublic, Type returnType, Type[] parameterTypes)
        {
            parameterTypes = parameterTypes ?? Type.EmptyTypes;
            return Find(type, name, isStatic, nonPublic, x =>
                x.ReturnType == returnType &&
                x.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes));
        }

        /// <summary>
        /// Calls a static method of the type by name, first closing it over the generic
        /// arguments when they are given, and returns its result.
        /// </summary>
        /// <param name="type">The type declaring the method.</param>
        /// <param name="name">The method name.</param>
        /// <param name="nonPublic">Also call non-public methods.</param>
        /// <param name="genericArguments">Type arguments of a generic method, or null.</param>
        /// <param name="args">The arguments.</param>
        public static object Invoke(Type type, string name, bool nonPublic, Type[] genericArguments, object[] args)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            var method = FindForCall(type, name, true, nonPublic, genericArguments, args);
            return method.Invoke(null, args);
        }

        /// <summary>
        /// Calls an instance method of the object by name and returns its result.
        /// </summary>
        /// <param name="obj">The object whose method is called.</param>
        /// <param name="name">The method name.</param>
        /// <param name="nonPublic">Also call non-public methods.</param>
        /// <param name="args">The arguments.</param>
        public static object Invoke(object obj, string name, bool nonPublic, object[] args)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var method = FindForCall(obj.GetType(), name, false, nonPublic, null, args);
            return method.Invoke(obj, args);
        }

        /// <summary>
        /// Returns the method that called the method calling GetCallingMethod, or null at the
        /// bottom of the stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MethodBase GetCallingMethod()
        {
            // Frame 0 is this method and frame 1 the method asking for its caller.
            return new StackFrame(2, false).GetMethod();
        }

        private static MethodInfo Find(Type type, string name, bool isStatic, bool nonPublic, Func<MethodInfo, bool> predicate)
        {
            if (type == null || string.IsNullOrEmpty(name))
                return null;

            var flags = BindingFlags.Public | BindingFlags.DeclaredOnly | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            if (nonPublic)
                flags |= BindingFlags.NonPublic;

            for (var current = type; current != null; current = current.BaseType)
            {
                var method = current.GetMethods(flags).FirstOrDefault(x => x.Name == name && predicate(x));
                if (method != null)
                    return method;
            }
            return null;
        }

        /// <summary>
        /// The method whose generic arity matches and whose parameters accept the arguments; a
        /// null argument fits any reference or nullable parameter.
        /// </summary>
        private static MethodInfo FindForCall(Type type, string name, bool isStatic, bool nonPublic, Type[] genericArguments, object[] args)
        {
            args = args ?? new object[0];
            int arity = genericArguments == null ? 0 : genericArguments.Length;

            var method = Find(type, name, isStatic, nonPublic, x =>
            {
                if (x.GetGenericArguments().Length != arity || (arity > 0 && !x.IsGenericMethodDefinition))
                    return false;
                var candidate = arity > 0 ? TryMakeGeneric(x, genericArguments) : x;
                return candidate != null && Accepts(candidate.GetParameters(), args);
            });
            if (method == null)
                throw new MissingMethodException(type.FullName, name);
            return arity > 0 ? method.MakeGenericMethod(genericArguments) : method;
        }

        private static MethodInfo TryMakeGeneric(MethodInfo method, Type[] genericArguments)
        {
            try
            {
                return method.MakeGenericMethod(genericArguments);
            }
            catch (ArgumentException)
            {
                // The type arguments break a constraint of this overload.
                return null;
            }
        }

        private static bool Accepts(IList<ParameterInfo> parameters, object[] args)
        {
            if (parameters.Count != args.Length)
                return false;
            for (int i = 0; i < args.Length; i++)
            {
                var parameterType = parameters[i].ParameterType;
                if (args[i] == null)
                {
                    if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
                        return false;
                }
                else if (!parameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
