using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ELMEVEX.Reflection {
	public static class CodeLoader {
		/// <summary>
		/// Загружает методы в оперативную память для более быстрого исполнения
		/// </summary>
		public static void LoadAssembly(Assembly assembly) {
			// Only declared methods are prepared per type, so each method is handled once, in the
			// type that declares it.
			foreach(Type type in assembly.GetTypes())
				foreach(MethodInfo methodInfo in type.GetMethods(
						BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic))
					LoadMethod(methodInfo);
		}
		/// <summary>
		/// Загружает метод в оперативную память для более быстрого исполнения
		/// </summary>
		public static void LoadMethod(MethodInfo methodInfo) {
			// Abstract methods and open generic methods have no code that can be compiled, so they
			// are skipped.
			if(methodInfo.IsAbstract || methodInfo.ContainsGenericParameters)
				return;
			try {
				RuntimeHelpers.PrepareMethod(methodInfo.MethodHandle);
			} catch(Exception) {
				//RuntimeHelpers.PrepareMethod весьма болезненно реагирует на типизированные generic методы
				//важно пробрасывать исключения дальше, иначе невозможно узнать проблему в коде
				throw;
			}
		}
	}
}
