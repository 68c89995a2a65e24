using System;
using System.Collections.Generic;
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
	}
}
