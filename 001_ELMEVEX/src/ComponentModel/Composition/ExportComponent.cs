/*
 * Typed wrapper over ExportComponent: each public constructor forwards to the base with typeof(T)
 * inserted after the contract name, and Instance and CreateInstance hide the base members to
 * return T by casting the base result.
 */
using System;

namespace ELMEVEX.ComponentModel.Composition
{
	public sealed class ExportComponent<T> : ExportComponent
	{
		/// <summary>
		/// Hides rather than overrides, so code holding a base-typed reference gets the untyped
		/// value; the cast throws if that value is not a T.
		/// </summary>
		public new T Instance
		{
			get { return (T)base.Instance; }
		}

		internal ExportComponent(ExportComponentDefinition definition)
			:base(definition)
		{
		}

		public ExportComponent(string contractName, Type valueType)
			: base(contractName, typeof(T), valueType)
		{
		}
		public ExportComponent(string contractName, Type valueType, string name)
			: base(contractName, typeof(T), valueType, name)
		{
		}
		public ExportComponent(string contractName, Type valueType, System.Reflection.Assembly originAssembly, string name)
			: base(contractName, typeof(T), valueType, originAssembly, name)
		{
		}

		public ExportComponent(string contractName, T instance)
			: base(contractName, typeof(T), instance)
		{
		}
		public ExportComponent(string contractName, T instance, string name)
			: base(contractName, typeof(T), instance, name)
		{
		}
		public ExportComponent(string contractName, T instance, System.Reflection.Assembly originAssembly, string name)
			: base(contractName, typeof(T), instance, originAssembly, name)
		{
		}
		
		public new T CreateInstance()
		{
			return (T)base.CreateInstance();
		}
	}
}
