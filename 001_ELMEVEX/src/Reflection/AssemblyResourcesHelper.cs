/*
 * Reads embedded manifest resources of a given assembly and returns a raw stream, the content as
 * text, or an assembly loaded from the resource bytes; both readers go through GetResourceStream
 * and its argument checks.
 */
using System.IO;
using System.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.Reflection {
	public static class AssemblyResourcesHelper {
		/// <summary>
		/// Загрузить библиотеку из потока
		/// </summary>
		public static Assembly LoadAssembly(Assembly assembly, string resourceFullName) {
			using(var stream = GetResourceStream(assembly, resourceFullName)) {
				// The buffer is sized from the stream length, so the whole resource is read into
				// memory before loading.
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, (int)stream.Length);
				return Assembly.Load(buffer);
			}
		}
		/// <summary>
		/// Получить поток для чтения ресурса.
		/// Ресурс должен иметь код действия сборки "Вложенный файл"
		/// </summary>
		public static Stream GetResourceStream(Assembly assembly, string resourceFullName) {
			Guard.ArgumentNotNull(assembly, nameof(assembly));
			Guard.ArgumentIsNotNullOrEmpty(resourceFullName, nameof(resourceFullName));
			return assembly.GetManifestResourceStream(resourceFullName);
		}

		public static string GetResourceAsString(Assembly assembly, string resourceFullName) {
			using(var stream = GetResourceStream(assembly, resourceFullName))
			using(var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}
	}
}
