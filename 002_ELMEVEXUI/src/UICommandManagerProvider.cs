/*
 * Builds a command manager for a controller object. A controller that implements
 * ICustomUICommandManagerProvider supplies its own manager; otherwise qualifying instance methods
 * are turned into commands by reflection. Each such method is wrapped in a MethodCommand that
 * invokes it on the controller. It resolves status, display name and image through optional
 * companion methods found by name on the controller's type. Companion methods are compiled into
 * delegates once in the constructor, and each call passes the controller and the command parameter
 * to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.ComponentModel;
using ELMEVEX.Utils;
using ELMEVEX.UI.Attributes;
using System.Reflection;
using ELMEVEX.UI.Inputs;

namespace ELMEVEX.UI
{
	public class UICommandManagerProvider
	{
		public static IUICommandManager GetUICommandManager(object controller, Type modelType)
		{
			Guard.ArgumentNotNull(controller, nameof(controller));
			Guard.ArgumentNotNull(modelType, nameof(modelType));

			if (!(controller is ICustomUICommandManagerProvider))
				return GetDefaultUICommandManager(controller, modelType);
			else
				return (controller as ICustomUICommandManagerProvider).GetUICommandManager(modelType);
		}

		public static UICommandManager GetDefaultUICommandManager(object controller, Type modelType)
		{
			Guard.ArgumentNotNull(controller, nameof(controller));
			Guard.ArgumentNotNull(modelType, nameof(modelType));

			UICommandManager commandManager = new UICommandManager();
			var registeredNames = new HashSet<string>();

			// GetRuntimeMethods includes non-public and inherited methods, and each filter below
			// drops a candidate. For example, public void Save() and void Delete(Order o) qualify.
			// Methods such as int Count(), void Move(int x), and a private void Helper() without
			// UIActionAttribute are skipped.
			foreach (var method in controller.GetType().GetRuntimeMethods().Where(x => !x.IsStatic))
			{
				if (method.ReturnType != typeof(void))
					continue;
				if (PropertyUtils.IsPropertyMethod(method))
					continue;
				// Dispose is excluded only when the controller actually implements IDisposable.
				if (method.Name == nameof(IDisposable.Dispose) && controller is IDisposable)
					continue;
				var actionAttribute = method.GetCustomAttribute<UIActionAttribute>(true);
				if (!method.IsPublic && actionAttribute == null)
					continue;
				var parameters = method.GetParameters();
				// The allowed shapes are no parameters or exactly one reference-type parameter,
				// which MethodCommand.Execute can cast an object argument to.
				if (parameters.Length != 0 && (parameters.Length != 1 || parameters[0].ParameterType.GetTypeInfo().IsValueType))
					continue;
				// Only the first qualifying method of a given name becomes a command.
				if (!registeredNames.Add(method.Name))
					continue;
				MethodCommand command = new MethodCommand(controller, method, actionAttribute);
				// A command without a shortcut is registered with an empty array, so it is stored
				// by name only.
				if (command.Shortcut != KeyShortcut.None)
					commandManager.RegisterCommand(command, new KeyShortcut[] { command.Shortcut } );
				else
					commandManager.RegisterCommand(command, new KeyShortcut[0]);
			}

			return commandManager;
		}

		private class MethodCommand : IUICommand, IUICommandWithStyle, IUICommandWithSupportedTypes
		{
			private readonly UIActionAttribute m_actionAttribute;
			private readonly MethodInfo m_method;
			private readonly Func<object, object, IUICommandStatus> m_getExecuteStatus;
			private readonly Func<object, object, string> m_getDisplayName;
			private readonly Func<object, object, object> m_getImage;
			private readonly object m_component;
			private readonly IUIMemberDisplayDescriptor m_descriptor;
			private IList<Attribute> m_attributes;
			private object m_image;

			public string Name => m_method.Name;

			public string Section => null;

			/// <summary>
			/// The attribute's Shortcut may hold either the enum value or its name as a string. A
			/// successfully parsed string is written back into the attribute, so later reads take
			/// the enum branch. If parsing fails, the default value TryParse leaves in the out
			/// variable is returned and the string stays in place.
			/// </summary>
			public KeyShortcut Shortcut
			{
				get
				{
					if (m_actionAttribute != null)
					{
						if (m_actionAttribute.Shortcut is KeyShortcut)
							return (KeyShortcut)m_actionAttribute.Shortcut;
						if (m_actionAttribute.Shortcut is string)
						{
							KeyShortcut shortcut;
							if (Enum.TryParse<KeyShortcut>((string)m_actionAttribute.Shortcut, out shortcut))
								m_actionAttribute.Shortcut = shortcut;
							return shortcut;
						}
					}
					return KeyShortcut.None;
				}
			}

			public IList<Attribute> Attributes
			{
				get
				{
					// The method's attributes, inherited ones included, are read once and kept for
					// later reads.
					if (m_attributes == null)
						m_attributes = m_method.GetCustomAttributes(true).Cast<Attribute>().ToList();
					return m_attributes;
				}
			}

			public UIActionBehavior Behavior { get; private set; }

			public bool Browsable
			{
				get
				{
					UIBrowsable browsable = m_descriptor.Member.GetAttribute<UIBrowsable>();
					if (browsable != null)
						return browsable.Browsable;
					return this.m_descriptor.Member.GetBrowsable();
				}
			}

			public int? Order => m_actionAttribute?.Order;
			public bool? IsPrimary => m_actionAttribute?.IsPrimary;
			/// <summary>
			/// Both colors come from the first UIStyleAttribute on the method; with none,
			/// FromString receives null.
			/// </summary>
			public StyleColor Color => StyleColor.FromString(Attributes.OfType<UIStyleAttribute>().FirstOrDefault()?.Color);
			public StyleColor BackgroundColor => StyleColor.FromString(Attributes.OfType<UIStyleAttribute>().FirstOrDefault()?.BackgroundColor);

			public MethodCommand(object component, MethodInfo method, UIActionAttribute actionAttribute)
			{
				m_component = component;
				this.m_method = method;
				this.m_actionAttribute = actionAttribute;
				m_descriptor = UIMemberDisplayDescriptorProvider.GetDescriptor(m_method);
				// Status, display-name and image companions are resolved next. Any companion whose
				// signature fits none of the accepted shapes is ignored, leaving its field null so
				// the default behaviour applies.
				this.Behavior = actionAttribute?.Behavior ?? UIActionBehavior.NoBehavior;

				MethodInfo getExecuteStatus = null;
				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.StatusMethod))
				{
					getExecuteStatus = MethodUtils.Get(m_component.GetType(), m_actionAttribute.StatusMethod, false, true);
				}
				else
				{
					// Without an explicit StatusMethod the conventional name is tried, e.g. a
					// method Save looks for CanSave.
					getExecuteStatus = MethodUtils.Get(m_component.GetType(), $"Can{m_method.Name}", false, true);
				}

				if (getExecuteStatus != null)
				{
					ParameterInfo[] parameters = method.GetParameters();
					// The companion's single parameter must accept the command's parameter type,
					// or the declaring type when the command takes no parameter. For Delete(Order
					// o), a CanDelete(object x) fits, while CanDelete(string x) is ignored.
					var parameterType = parameters != null && parameters.Length == 1 ? parameters[0].ParameterType : method.DeclaringType;
					ParameterInfo[] getExecuteStatusParameters = getExecuteStatus.GetParameters();
					// A bool result is wrapped by CreateStatus and an IUICommandStatus result is
					// used directly; any other return type leaves the command always available.
					if (getExecuteStatus.ReturnType == typeof(bool))
					{
						if (getExecuteStatusParameters.Length == 0)
						{
							// The built delegates take the component as first argument, which is
							// why every stored delegate is called with the controller and then the
							// parameter.
							var execMethod = (Func<object, bool>)MethodUtils.BuildDelegate(getExecuteStatus);
							m_getExecuteStatus = (c, p) => UICommandStatus.CreateStatus(execMethod(c));
						}
						else if (getExecuteStatusParameters.Length == 1 && getExecuteStatusParameters[0].ParameterType.GetTypeInfo().IsAssignableFrom(parameterType.GetTypeInfo()))
						{
							var execMethod = (Func<object, object, bool>)MethodUtils.BuildDelegate(getExecuteStatus);
							m_getExecuteStatus = (c, p) => UICommandStatus.CreateStatus(execMethod(c, p));
						}
					}
					else if (getExecuteStatus.ReturnType == typeof(IUICommandStatus))
					{
						if (getExecuteStatusParameters.Length == 0)
						{
							var execMethod = (Func<object, IUICommandStatus>)MethodUtils.BuildDelegate(getExecuteStatus);
							m_getExecuteStatus = (c, p) => execMethod(c);
						}
						else if (getExecuteStatusParameters.Length == 1 && getExecuteStatusParameters[0].ParameterType.GetTypeInfo().IsAssignableFrom(parameterType.GetTypeInfo()))
						{
							m_getExecuteStatus = (Func<object, object, IUICommandStatus>)MethodUtils.BuildDelegate(getExecuteStatus);
						}
					}
				}

				MethodInfo displayNameMethod = null;
				// Unlike the status method, a display-name method is used only when the attribute
				// names one, and it must return string.
				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.DisplayNameMethod))
				{
					displayNameMethod = MethodUtils.Get(m_component.GetType(), m_actionAttribute.DisplayNameMethod, false, true);
				}
				if (displayNameMethod != null && displayNameMethod.ReturnType == typeof(string))
				{
					ParameterInfo[] parameters = method.GetParameters();
					var parameterType = parameters != null && parameters.Length == 1 ? parameters[0].ParameterType : method.DeclaringType;
					ParameterInfo[] displayNameMethodParameters = displayNameMethod.GetParameters();
					if (displayNameMethodParameters.Length == 0)
					{
						var displayMethod = (Func<object, string>)MethodUtils.BuildDelegate(displayNameMethod);
						m_getDisplayName = (c, p) => displayMethod(c);
					}
					else if (displayNameMethodParameters.Length == 1 && displayNameMethodParameters[0].ParameterType.GetTypeInfo().IsAssignableFrom(parameterType.GetTypeInfo()))
					{
						m_getDisplayName = (Func<object, object, string>)MethodUtils.BuildDelegate(displayNameMethod);
					}
				}

				MethodInfo imageMethod = null;
				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.ImageMethod))
				{
					imageMethod = MethodUtils.Get(m_component.GetType(), m_actionAttribute.ImageMethod, false, true);
				}
				// Any non-void return type is accepted for the image method, since images are
				// passed around as object.
				if (imageMethod != null && imageMethod.ReturnType != typeof(void))
				{
					ParameterInfo[] parameters = method.GetParameters();
					var parameterType = parameters != null && parameters.Length == 1 ? parameters[0].ParameterType : method.DeclaringType;
					ParameterInfo[] imageMethodParameters = imageMethod.GetParameters();
					if (imageMethodParameters.Length == 0)
					{
						var imgMethod = (Func<object, object>)MethodUtils.BuildDelegate(imageMethod);
						m_getImage = (c, p) => imgMethod(c);
						return;
					}
					else if (imageMethodParameters.Length == 1 && imageMethodParameters[0].ParameterType.GetTypeInfo().IsAssignableFrom(parameterType.GetTypeInfo()))
					{
						m_getImage = (Func<object, object, object>)MethodUtils.BuildDelegate(imageMethod);
						return;
					}
				}	
				
			}
			
			public IEnumerable<Type> GetSupportedParameterTypes()
			{
				ParameterInfo[] parameters = m_method.GetParameters();
				if (parameters.Length != 0)
					yield return parameters[0].ParameterType;
			}

			public string GetDisplayName(object parameter)
			{
				if (m_getDisplayName == null)
					return m_descriptor.DisplayName;
				return m_getDisplayName(m_component, parameter);
			}

			public IList<string> GetGroupDisplayName(object parameter)
			{
				return m_descriptor.GroupDisplayName;
			}

			/// <summary>
			/// A per-parameter image method wins. Otherwise the descriptor image is cached on the
			/// first call, so a later request with a different preferedSize still gets the first
			/// size's image. A null result is fetched again on the next call.
			/// </summary>
			public object GetImage(int preferedSize, object parameter)
			{
				if (m_getImage != null)
					return m_getImage(m_component, parameter);
				if (m_image == null)
					m_image = m_descriptor.GetImage(preferedSize);
				return m_image;
			}

			public bool CanExecute(object parameter)
			{
				IUICommandStatus status = this.GetStatus(parameter);
				return status == null || status.Available;
			}

			public IUICommandStatus GetStatus(object parameter)
			{
				// With no status companion, the command is always available.
				if (m_getExecuteStatus == null)
					return UICommandStatus.AvailableStatus;
				return m_getExecuteStatus(m_component, parameter);
			}

			public void Execute(object parameter)
			{
				// Parameterless methods are bound directly to an Action. One-parameter methods go
				// through CreateDelegate, which builds a new delegate on every call.
				if (m_method.GetParameters().Length == 0)
				{
					((Action)Delegate.CreateDelegate(typeof(Action), m_component, m_method))();
				}
				else
				{
					CreateDelegate(m_component, m_method)(parameter);
				}
			}

			/// <summary>
			/// Delegate.CreateDelegate cannot bind a method taking, say, Order to
			/// Action&lt;object&gt;. So CreateDelegateCore is closed over the real parameter type
			/// through reflection and wraps the typed delegate in an object-taking one. Because the
			/// method runs through a delegate rather than MethodInfo.Invoke, its exceptions,
			/// including OperationCanceledException, reach the caller unwrapped.
			/// </summary>
			private static Action<object> CreateDelegate(object component, MethodInfo method)
			{
				return (Action<object>)typeof(MethodCommand).GetMethod(nameof(CreateDelegateCore), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(method.GetParameters()[0].ParameterType).Invoke(null, new object[] { component, method }); 
			}

			private static Action<object> CreateDelegateCore<TParam>(object component, MethodInfo method)
			{
				Action<TParam> action = (Action<TParam>)Delegate.CreateDelegate(typeof(Action<TParam>), component, method);
				// The cast throws InvalidCastException when the argument is not a TParam.
				return p => action((TParam)p);
			}
		}
	}
}
