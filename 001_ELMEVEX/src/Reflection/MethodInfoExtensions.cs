using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ELMEVEX.Reflection {
	/// <summary>
	/// Методы расширения для объектов MethodInfo
	/// </summary>
	public static class MethodInfoExtensions {
		/// <summary>
		/// Yields the method with the same name and parameter types from every type returned by
		/// GetAssignableTypes of the declaring type.
		/// </summary>
		public static IEnumerable<MethodInfo> GetMethodsForAssignableTypes(this MethodInfo method) {
			var parameterTypes = method.GetParameters();
			var types = new Type[parameterTypes.Length];
			for(int i = 0; i < types.Length; i++)
				types[i] = parameterTypes[i].ParameterType;
			foreach(var type in method.DeclaringType.GetAssignableTypes()) {
				var interfaceMethod = type.GetMethod(method.Name, types);
				if(interfaceMethod != null)
					yield return interfaceMethod;
			}
		}
		/// <summary>Получить первый пользовательский атрибут, применяемый к методу или его объявлению в одном из наследуемых (можно/невозможно модифицировать)
		/// </summary>
		public static T TryGetFirstAttributeIncludingAssignableTypes<T>(this MethodInfo method) where T : System.Attribute {
			// An attribute on the method itself takes precedence over one declared on an
			// assignable type.
			var attr = method.TryGetFirstAttribute<T>();
			if(attr != null)
				return attr;
			foreach(var m in method.GetMethodsForAssignableTypes()) {
				attr = m.TryGetFirstAttribute<T>();
				if(attr != null)
					return attr;
			}
			return default(T);
		}
		/// <summary>
		/// Builds a compiled delegate that calls the method with every argument typed as object.
		/// An instance method takes its target as the first argument, so "bool Can(int)" becomes
		/// Func&lt;object, object, bool&gt;; the return type is kept, and a void method gives an
		/// Action. Arguments are cast or unboxed to the parameter types at call time.
		/// </summary>
		public static Delegate BuildDelegate(this MethodInfo method) {
			if(method == null)
				throw new ArgumentNullException(nameof(method));
			var parameters = method.GetParameters();
			var lambdaParameters = new List<ParameterExpression>();
			Expression instance = null;
			if(!method.IsStatic) {
				var target = Expression.Parameter(typeof(object), "target");
				lambdaParameters.Add(target);
				instance = Expression.Convert(target, method.DeclaringType);
			}
			var arguments = new Expression[parameters.Length];
			for(int i = 0; i < parameters.Length; i++) {
				var argument = Expression.Parameter(typeof(object), parameters[i].Name);
				lambdaParameters.Add(argument);
				arguments[i] = Expression.Convert(argument, parameters[i].ParameterType);
			}
			var delegateTypes = lambdaParameters.Select(x => x.Type).ToList();
			Type delegateType;
			if(method.ReturnType == typeof(void)) {
				delegateType = Expression.GetActionType(delegateTypes.ToArray());
			} else {
				delegateTypes.Add(method.ReturnType);
				delegateType = Expression.GetFuncType(delegateTypes.ToArray());
			}
			return Expression.Lambda(delegateType, Expression.Call(instance, method, arguments), lambdaParameters).Compile();
		}
	}
}
