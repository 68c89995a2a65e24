/*
 * Wraps one PropertyDescriptor of a described model. The name, type, attributes, read-only flag
 * and browsable flag are read straight from the wrapped descriptor. The UI and data-binding member
 * descriptors are built from it on first access and kept afterwards, and the related-properties
 * setting is read once in the constructor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Attributes.Features;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIModelPropertyDescriptor
	{
		private UIMemberDescriptor m_descriptor;
		private DataBindingMember _bindingDescriptor;

		#region Poroperties

		public UIModelDescriptor ModelDescriptor { get; }

		public UIMemberDescriptor UIDescriptor
		{
			get
			{
				// Built on the first read and reused for every later read.
				if (m_descriptor == null) m_descriptor = UIMemberDescriptor.Create(RealDescriptor); 
				return m_descriptor;
			}
		}

		public PropertyDescriptor RealDescriptor { get; }

		public DataBindingMember BindingDescriptor
		{
			get
			{
				// Built lazily from the same wrapped descriptor, separately from UIDescriptor.
				if (_bindingDescriptor == null) _bindingDescriptor = DataBindingMember.Create(RealDescriptor);
				return _bindingDescriptor;
			}
		}

		public string Name => RealDescriptor.Name;

		public Type PropertyType => RealDescriptor.PropertyType;

		public AttributeCollection Attributes => RealDescriptor.Attributes;
		
		public Boolean IsReadOnly => RealDescriptor.IsReadOnly;

		public Boolean IsBrowsable => RealDescriptor.IsBrowsable;

		/// <summary>
		/// Null when the property has no UIRelatedPropertiesAttribute; otherwise it holds that
		/// attribute's value, captured at construction.
		/// </summary>
		public Nullable<Boolean> UseRelatedProperties { get; }
		
		#endregion
		#region Constructor

		public UIModelPropertyDescriptor(UIModelDescriptor modelDescriptor, PropertyDescriptor propertyDescriptor)
		{
			Guard.ArgumentNotNull(modelDescriptor, "modelDescriptor");
			Guard.ArgumentNotNull(propertyDescriptor, "propertyDescriptor");

			ModelDescriptor = modelDescriptor;
			RealDescriptor  = propertyDescriptor;

			UseRelatedProperties = GetAttribute<UIRelatedPropertiesAttribute>()?.UseRelatedProperties;
		}

		#endregion
		#region Functions

		/// <summary>
		/// All attribute queries go to the wrapped descriptor's collection on every call.
		/// </summary>
		public Boolean HasAttribute<T>() where T : Attribute
		{
			return Attributes.GetFirstOrDefault<T>() != null;
		}

		public T GetAttribute<T>() where T : Attribute
		{
			return Attributes.GetFirstOrDefault<T>();
		}

		public IEnumerable<T> GetAttributes<T>() where T : Attribute
		{
			return Attributes.GetAll<T>();
		}

		#endregion
	}
}
