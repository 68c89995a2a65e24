/*
 * Describes a model for UI building. At construction it reads the model's attributes, the model's
 * properties and the controller's command manager. The model may be an instance or a Type. A model
 * that implements ICustomTypeDescriptor supplies its own attributes and properties; for any other
 * model they are read through reflection and TypeDescriptor. Callers then resolve names taken from
 * attributes through GetAttribute, GetProperty, CheckProperty and GetCommand. IsUpToDate and
 * IsCompatibleWith check whether a custom descriptor's property list still matches.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

using ELMEVEX.ComponentModel;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Attributes.Features;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
	public class UIModelDescriptor
	{
		/// <summary>
		/// Read-only list built once at construction. Every IList mutator, and the setter of the
		/// explicit indexer, throws ReadOnlyException.
		/// </summary>
		public class PropertyCollection : System.Collections.Generic.IList<UIModelPropertyDescriptor>
		{
			/// <summary>
			/// Find's name-to-property cache. It holds entries for one case mode only, and
			/// m_cachedIgnoreCase records which mode that is.
			/// </summary>
			private HybridDictionary m_cachedFoundProperties;
			private Boolean m_cachedIgnoreCase;

			private readonly UIModelPropertyDescriptor[] m_items;

			#region Iterator

			public Int32 Count
			{
				get { return m_items.Length; }
			}

			Boolean System.Collections.Generic.ICollection<UIModelPropertyDescriptor>.IsReadOnly
			{
				get { return true; }
			}

			UIModelPropertyDescriptor System.Collections.Generic.IList<UIModelPropertyDescriptor>.this[Int32 index]
			{
				get { return this[index]; }
				set { throw new ReadOnlyException(); }
			}

			public UIModelPropertyDescriptor this[Int32 index]
			{
				get { return m_items[index]; }
			}

			public UIModelPropertyDescriptor Find(String name)
			{
				return Find(name, false);
			}

			public UIModelPropertyDescriptor Find(String name, Boolean ignoreCase)
			{
				lock (this)
				{
					// Switching between case-sensitive and case-insensitive lookups discards the
					// cache, so alternating Find("Name") and Find("name", true) rebuilds it on
					// every call.
					if (m_cachedFoundProperties == null || m_cachedIgnoreCase != ignoreCase)
					{
						m_cachedIgnoreCase = ignoreCase;
						m_cachedFoundProperties = new HybridDictionary(ignoreCase);
					}

					UIModelPropertyDescriptor property = (UIModelPropertyDescriptor)m_cachedFoundProperties[name];
					// Misses are not cached, so a name that matches nothing scans the whole array
					// on every call.
					if (property != null) return property;

					for (Int32 i = 0; i < m_items.Length; i++)
					{
						// The first ordinal case-insensitive match wins: with properties 'Id' and
						// 'ID', a search for 'id' returns whichever of the two comes first in the
						// array.
						if (ignoreCase)
						{
							if (!string.Equals(m_items[i].Name, name, StringComparison.OrdinalIgnoreCase)) continue;

							m_cachedFoundProperties[name] = m_items[i];
							return m_items[i];
						}

						if (m_items[i].Name.Equals(name))
						{
							m_cachedFoundProperties[name] = m_items[i];
							return m_items[i];
						}
					}

					return null;
				}
			}

			public Boolean Contains(UIModelPropertyDescriptor item)
			{
				return m_items.Contains(item);
			}

			public Int32 IndexOf(UIModelPropertyDescriptor item)
			{
				return m_items.IndexOf(item);
			}

			public System.Collections.Generic.IEnumerator<UIModelPropertyDescriptor> GetEnumerator()
			{
				return ((System.Collections.Generic.IEnumerable<UIModelPropertyDescriptor>)m_items).GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return m_items.GetEnumerator();
			}

			void System.Collections.Generic.ICollection<UIModelPropertyDescriptor>.CopyTo(UIModelPropertyDescriptor[] array, Int32 arrayIndex)
			{
				m_items.CopyTo(array, arrayIndex);
			}

			void System.Collections.Generic.IList<UIModelPropertyDescriptor>.Insert(Int32 index, UIModelPropertyDescriptor item)
			{
				throw new ReadOnlyException();
			}

			void System.Collections.Generic.IList<UIModelPropertyDescriptor>.RemoveAt(Int32 index)
			{
				throw new ReadOnlyException();
			}

			Boolean System.Collections.Generic.ICollection<UIModelPropertyDescriptor>.Remove(UIModelPropertyDescriptor item)
			{
				throw new ReadOnlyException();
			}

			void System.Collections.Generic.ICollection<UIModelPropertyDescriptor>.Add(UIModelPropertyDescriptor item)
			{
				throw new ReadOnlyException();
			}

			void System.Collections.Generic.ICollection<UIModelPropertyDescriptor>.Clear()
			{
				throw new ReadOnlyException();
			}

			#endregion
			#region Constructor

			public PropertyCollection(UIModelDescriptor owner, PropertyDescriptorCollection propertyDescriptorCollection)
			{
				// Wrappers keep the source collection's order, so indexes line up with the
				// original descriptors.
				m_items = new UIModelPropertyDescriptor[propertyDescriptorCollection.Count];
				for (int i = 0; i < propertyDescriptorCollection.Count; i++)
				{
					m_items[i] = new UIModelPropertyDescriptor(owner, propertyDescriptorCollection[i]);
				}
			}

			#endregion
		} //end of class PropertyCollection

		#region Properties

		private AttributeCollection Attributes { get; }
		private AttributeCollection ControllerAttributes { get; }

		private object Model { get; }

		/// <summary>
		/// For a model passed as a Type this is that Type itself; otherwise it is the runtime type
		/// of the instance.
		/// </summary>
		public Type ModelType { get { return Model as Type ?? Model.GetType(); } }
		public PropertyCollection Properties { get; }
		public Nullable<Boolean> UseRelatedProperties { get; }
		public Type DefaultResourceType { get; }

		public IUICommandManager Commands { get; }
		
		#endregion 
		#region Constructor

		public UIModelDescriptor(Type modelType, object controller) : this((Object)modelType, controller)
		{
			
		}

		public UIModelDescriptor(object model, object controller)
		{
			Guard.ArgumentNotNull(model, "model");

			Model = model;

			// A custom type descriptor reports its own attributes and properties, while its
			// command manager is looked up by the model's runtime type.
			if (model is ICustomTypeDescriptor)
			{
				var customTypeDescriptor = (ICustomTypeDescriptor)model;

				Attributes = customTypeDescriptor.GetAttributes();
				Properties = new PropertyCollection(this, customTypeDescriptor.GetProperties());
				Commands   = (controller != null)
							? UICommandManagerProvider.GetUICommandManager(controller, model.GetType())
							: new UICommandManager();
 			}
			else
			{
				// Attributes come from the Type itself when a Type is passed, otherwise from the
				// instance's runtime type, and inherited attributes are included.
				var reflectionType = (model as Type ?? model.GetType());
				var attributes     = reflectionType.GetCustomAttributes(true).Cast<Attribute>().ToArray();

				Attributes = new AttributeCollection(attributes);
				Properties = new PropertyCollection(this, TypeDescriptor.GetProperties(reflectionType));
				Commands   = (controller != null) 
							? UICommandManagerProvider.GetUICommandManager(controller, reflectionType) 
							: new UICommandManager();
			}

			// A model that is its own controller reuses its own attributes. With no controller,
			// ControllerAttributes stays null and GetControllerAttribute returns null.
			if (model == controller)
			{
				ControllerAttributes = Attributes;
			}
			else if (controller != null)
			{
				ControllerAttributes = controller is ICustomTypeDescriptor
									   ? ((ICustomTypeDescriptor)controller).GetAttributes()
									   : new AttributeCollection(controller.GetType().GetCustomAttributes(true).Cast<Attribute>().ToArray());
			}

			// Both values are read from model-level attributes once Attributes is set, and each
			// stays null when its attribute is absent.
			UseRelatedProperties = GetAttribute<UIRelatedPropertiesAttribute>()?.UseRelatedProperties;
			DefaultResourceType  = GetAttribute<UIDisplayAttribute>()?.ResourceType;
		}

		#endregion
		#region Static

		/// <summary>
		/// Returns null when the model's type lacks UIControllerAttribute. When the attribute names
		/// no controller type, the model itself is returned; otherwise a new instance of the named
		/// type is created.
		/// </summary>
		public static Object GetDefaultController(Object model)
		{
			Guard.ArgumentNotNull(model, "model");

			var controllerAttribute = model.GetType().TryGetFirstAttribute<UIControllerAttribute>(true);
			if (controllerAttribute != null)
			{
				if (controllerAttribute.ControllerType == null) return model;

				return Activator.CreateInstance(controllerAttribute.ControllerType);
			}

			return null;
		}

		/// <summary>
		/// If the attribute names no controller type, a new instance of the model type is created
		/// instead. This happens only when that type has a public parameterless constructor;
		/// otherwise the result is null.
		/// </summary>
		private static Object GetDefaultController(Type modelType)
		{
			Guard.ArgumentNotNull(modelType, "modelType");

			var controllerAttribute = modelType.TryGetFirstAttribute<UIControllerAttribute>(true);
			if (controllerAttribute != null)
			{
				if (controllerAttribute.ControllerType != null) return Activator.CreateInstance(controllerAttribute.ControllerType);
				
				if (modelType.GetConstructor(Type.EmptyTypes) != null)
				{
					return Activator.CreateInstance(modelType);
				}
			}

			return null;
		}

		#endregion
		#region Functions

		public T GetAttribute<T>() where T : Attribute
		{
			return Attributes.GetFirstOrDefault<T>();
		}

		public T GetControllerAttribute<T>() where T : Attribute
		{
			var attributes = ControllerAttributes;
			return attributes != null ? attributes.GetFirstOrDefault<T>() : default(T);
		}

		/// <summary>
		/// An empty name gives null. An unknown name throws, as does a property whose type is not
		/// exactly requiredType; a null requiredType accepts any type. For example, asking for
		/// typeof(object) on a string property throws. A match returns the descriptor's own name.
		/// </summary>
		public string CheckProperty(string name, Type requiredType)
		{
			if (string.IsNullOrEmpty(name) == true) return null;

			var property = GetProperty(name, requiredType);
			if (property == null) throw new Exception(string.Format("Can not find property '{0}'.", name));

			return property.Name;
		}

		public UIModelPropertyDescriptor GetProperty(string name)
		{
			return Properties.Find(name);
		}

		public UIModelPropertyDescriptor GetProperty(string name, Type type)
		{
			var property = Properties.Find(name, false);
			return (property == null || type != null && property.PropertyType != type)
					? null
					: property;
		}

		/// <summary>
		/// Follows the same contract as CheckProperty: null for an empty name, an exception when
		/// the command manager yields null, and otherwise the command's Name.
		/// </summary>
		public string CheckCommand(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			var command = GetCommand(name);
			if (command == null) throw new Exception(string.Format("Can not find command '{0}'.", name));
			
			return command.Name;
		}

		public IUICommand GetCommand(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;

			return Commands[name];
		}

		/// <summary>
		/// A model that is not a custom type descriptor always counts as current. A custom one is
		/// asked for its properties again and compared with the wrappers built at construction: a
		/// different count, or any pair that is not Equals, gives false.
		/// </summary>
		public Boolean IsUpToDate()
		{
			if (!(Model is ICustomTypeDescriptor)) return true;

			return EqualsDescriptors(Properties.Select(x => x.RealDescriptor).ToList(),
							  ((ICustomTypeDescriptor)Model).GetProperties().Cast<PropertyDescriptor>().ToList());
		}

		/// <summary>
		/// Different model types are never compatible. For a type that does not implement
		/// ICustomTypeDescriptor, a matching type is enough; otherwise the property descriptors
		/// must also match pairwise.
		/// </summary>
		public bool IsCompatibleWith(UIModelDescriptor descriptor)
		{
			Guard.ArgumentNotNull(descriptor, nameof(descriptor));

			if (this == descriptor) return true;
			if (ModelType != descriptor.ModelType) return false;

			if (!typeof(ICustomTypeDescriptor).IsAssignableFrom(this.ModelType)) return true;
			
			return EqualsDescriptors(Properties.Select(x => x.RealDescriptor).ToList(),
									 descriptor.Properties.Select(x => x.RealDescriptor).ToList());
		}

		/// <summary>
		/// Compares by position, so the same descriptors in a different order count as different.
		/// </summary>
		private Boolean EqualsDescriptors(System.Collections.Generic.IList<PropertyDescriptor> listA, System.Collections.Generic.IList<PropertyDescriptor> listB)
		{
			if (listA.Count != listB.Count) return false;

			for (Int32 i = 0; i < Properties.Count; i++)
			{
				if (!listA[i].Equals(listB[i])) return false;
			}

			return true;
		}

		#endregion
	}
}
