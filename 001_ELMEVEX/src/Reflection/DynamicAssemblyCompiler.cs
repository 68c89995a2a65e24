using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime;
using ELMEVEX.Utils;

namespace ELMEVEX.Reflection {
	/// <summary>
	/// Представляет собой динамически компилированную библиотеку
	/// Если динамическая библиотека больше не требуется, необходимо выгрузить домен
	/// </summary>
	public class DynamicAssembly: MarshalByRefObject {
		/// <summary>
		/// The domain is recorded but never unloaded here; the owner of the instance decides when
		/// to unload it.
		/// </summary>
		private readonly AppDomain m_domain;
		private readonly Assembly m_assembly;

		/// <summary>
		/// Домен приложения, в котором была скомпилирована динамическая библиотека
		/// </summary>
		public AppDomain Domain {
			get { return this.m_domain; }
		}
		/// <summary>
		/// Сборка динамически компилированной библиотеки
		/// </summary>
		public Assembly Assembly {
			get { return this.m_assembly; }
		}

		internal DynamicAssembly(AppDomain domain, Assembly assembly) {
			this.m_domain = domain;
			this.m_assembly = assembly;
		}

		/// <summary>
		/// Попытаться создать экземпляр заданного типа
		/// Если в библиотеке нет такого типа, возвращается null
		/// Тип должен содержать конструктор без параметров
		/// </summary>
		public T TryCreateInstance<T>() {
			return (T)this.TryCreateInstance(typeof(T));
		}
		/// <summary>
		/// Попытаться создать экземпляр заданного типа
		/// Если в библиотеке нет такого типа, возвращается null
		/// Тип должен содержать конструктор без параметров
		/// </summary>
		public object TryCreateInstance(Type baseType) {
			// The first concrete type with a public parameterless constructor that is assignable
			// to baseType is created; the order among several matches follows GetTypes.
			var type = this.Assembly.GetTypes()
				.Where(i => !i.IsInterface && !i.IsAbstract && i.GetConstructor(Type.EmptyTypes) != null && baseType.IsAssignableFrom(i)).FirstOrDefault();
			return type == null ? null : Activator.CreateInstance(type);
		}
		/// <summary>
		/// Попытаться создать экземпляр заданного типа
		/// Если в библиотеке нет такого типа, возвращается null
		/// Тип должен содержать конструктор без параметров
		/// </summary>
		public object TryCreateInstance(string typeName) {
			var type = this.Assembly.GetTypes()
				.Where(i => !i.IsInterface && !i.IsAbstract && i.GetConstructor(Type.EmptyTypes) != null && (i.Name == typeName || i.FullName == typeName)).FirstOrDefault();
			return type == null ? null : Activator.CreateInstance(type);
		}
		/// <summary>
		/// Сохранить динамически скомпилированную библиотеку в файл для дизассемблирования
		/// </summary>
		public void Save(string fileName) {
			using(var file = System.IO.File.Open(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write))
			using(var memory = new System.IO.MemoryStream()) {
				var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				bf.Serialize(file, this.Assembly);
			}
		}
	}
	/// <summary>
	/// Скомпилировать библиотеку в памяти
	/// </summary>
	public static class DynamicAssemblyCompiler {
		private static readonly object s_locker = new object();
		/// <summary>
		/// Cache keyed by an MD5 hash of the references and sources joined with "|", so compiling
		/// the same input again returns the same assembly.
		/// </summary>
		private static Dictionary<string, DynamicAssembly> s_compiledAssemblies;
		/// <summary>
		/// Failures are cached too: the same input rethrows the first exception object without
		/// compiling again.
		/// </summary>
		private static Dictionary<string, Exception> s_compiledAssembliesExceptions;
		private static int s_dynamicAssemblyDomainCount;
		/// <summary>
		/// Скомпилировать исходный код.
		/// Если библиотека содержит ссылки на внешние библиотеки, необходимо воспользоваться методом Compile(string, string[], string[])
		/// </summary>
		public static DynamicAssembly Compile(string[] sources) {
			return Compile(DynamicAssemblyCompiler.GetDefaultAssemblyReferences(), sources);
		}
		/// <summary>
		/// Скомпилировать исходный код.
		/// Если библиотека содержит ссылки на внешние библиотеки, необходимо воспользоваться методом Compile(string, string[], string[])
		/// </summary>
		public static DynamicAssembly Compile(string[] references, string[] sources) {
			Guard.ArgumentNotNull(references, nameof(references));
			Guard.ArgumentNotNull(sources, nameof(sources));
			lock(s_locker) {
				// Null or empty entries are left out of the join, so they do not change the key.
				string key = DataHelper.JoinWithoutNullOrEmpty("|", CollectionHelper.Combine(references, sources));
				string shortKey = Cryptography.HashManager.Hash(Cryptography.HashAlgorithmType.MD5, key, null);
				if(s_compiledAssembliesExceptions == null)
					s_compiledAssembliesExceptions = new Dictionary<string, Exception>();
				Exception compileException = s_compiledAssembliesExceptions.TryGetValueDefault(shortKey);
				if(compileException != null)
					throw compileException;
				if(s_compiledAssemblies == null)
					s_compiledAssemblies = new Dictionary<string, DynamicAssembly>();
				DynamicAssembly dynamicAssembly = s_compiledAssemblies.TryGetValueDefault(shortKey);
				if(dynamicAssembly == null) {
					try {
						dynamicAssembly = CompileInner(references, sources);
						s_compiledAssemblies[shortKey] = dynamicAssembly;
					} catch(Exception e) {
						s_compiledAssembliesExceptions[shortKey] = e;
						throw;
					}
				}
				return dynamicAssembly;
			}
		}
		private static DynamicAssembly CompileInner(string[] references, string[] sources) {
			Guard.ArgumentNotNull(references, nameof(references));
			Guard.ArgumentNotNull(sources, nameof(sources));
			// With a debugger attached, the assembly is written to disk with debug information so
			// that it can be stepped through; otherwise it is built in memory.
			bool debug = System.Diagnostics.Debugger.IsAttached;
			var provider = CodeDomProvider.CreateProvider("CSharp");
			if(provider == null)
				throw new ArgumentException("CSharp provider not found!");
			CompilerParameters cp = new CompilerParameters();
			cp.GenerateExecutable = false;
			cp.GenerateInMemory = !debug;
			cp.ReferencedAssemblies.AddRange(references);
			if(debug) {
				//добавил, чтобы библиотка могла отлаживаться
				//http://msdn.microsoft.com/en-us/magazine/cc164016.aspx
				string outputDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CompilerTemp");
				System.IO.Directory.CreateDirectory(outputDirectory);
				cp.IncludeDebugInformation = true;
				// With KeepFiles true the generated sources and outputs stay in the temp folder
				// after compiling.
				cp.TempFiles = new TempFileCollection(outputDirectory, true);
				cp.TempFiles.KeepFiles = true;
			}
			var ccr = provider.CompileAssemblyFromSource(cp, sources);
			if(ccr.Errors.HasErrors) {
				// Only errors are reported; warnings are dropped, and each message carries its
				// error number, line and column.
				throw new AggregateException(ccr.Errors.Cast<CompilerError>()
					.Where(i => !i.IsWarning).Select(i => new Exception(i.ErrorNumber + " " + i.Line + ":" + i.Column + " - " + i.ErrorText)));
			}
			return new DynamicAssembly(AppDomain.CurrentDomain, ccr.CompiledAssembly);
		}

		private static string[] GetDefaultAssemblyReferences() {
			// Only non-dynamic assemblies are used, because dynamic assemblies have no file
			// location to reference.
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(i => (i.FullName.StartsWith("Zalledor") || i.FullName.StartsWith("ELMEVEX") || i.FullName.StartsWith("System") || i.FullName.StartsWith("Microsoft")) && !i.IsDynamic && !string.IsNullOrEmpty(i.Location))
				.Select(i => i.Location).ToArray();
		}
		/// <summary>
		/// Скомпилировать исходный код в отдельном домене приложения.
		/// Внешние по отношению к библиотеке сборки берутся из домена приложения по умолчанию.
		/// Если библиотека не содержит ссылок на внешние библиотеки, необходимо воспользоваться методом Compile(string[]).
		/// </summary>
		public static DynamicAssembly CompileInNewDomain(string[] sources) {
			return CompileInNewDomain(DynamicAssemblyCompiler.GetDefaultAssemblyReferences(), sources);
		}
		/// <summary>
		/// Скомпилировать исходный код в отдельном домене приложения
		/// </summary>
		public static DynamicAssembly CompileInNewDomain(string[] references, string[] sources) {
			const string domainName = "DynamicAssemblyDomain_";
			// The counter gives every domain a distinct name; it is incremented outside the lock.
			AppDomain compileDomain = AppDomain.CreateDomain(domainName + s_dynamicAssemblyDomainCount++);
			try {
				CrossDomainCompiler crossDomainCompiler =
					((CrossDomainCompiler)compileDomain.CreateInstanceAndUnwrap(typeof(CrossDomainCompiler).Assembly.FullName, typeof(CrossDomainCompiler).FullName));
				return crossDomainCompiler.Compile(references, sources);
			} catch {
				AppDomain.Unload(compileDomain);
				throw;
			}
		}
		/// <summary>
		/// Instantiated inside the new domain, so compilation and caching use that domain's static
		/// cache.
		/// </summary>
		private class CrossDomainCompiler: MarshalByRefObject {
			public DynamicAssembly Compile(string[] references, string[] sources) {
				return DynamicAssemblyCompiler.Compile(references, sources);
			}
		}
	}
}
