/*
 * Builds a command manager for a controller by turning its methods into UI commands.
 * GetUICommandManager lets a controller that implements ICustomUICommandManagerProvider supply its
 * own manager, and otherwise falls back to the reflection scan in GetDefaultUICommandManager. The
 * scan wraps each qualifying method in a MethodCommand. That constructor resolves optional status,
 * display-name and image helpers on the same controller once, and later calls them with the
 * controller and the command parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Attributes;
using ELMEVEX.Utils;

namespace ELMEVEX.UI {
	public class UICommandManagerProvider {
		/// <summary>
		/// Both arguments pass through Guard.ArgumentNotNull before dispatch; a custom provider's
		/// manager is returned as is, with no scan.
		/// </summary>
		public static IUICommandManager GetUICommandManager(object controller, Type modelType) {
			Guard.ArgumentNotNull(controller, "controller");
			Guard.ArgumentNotNull (modelType, "modelType");

			if (controller is ICustomUICommandManagerProvider) {
				return ( (ICustomUICommandManagerProvider)controller ).GetUICommandManager(modelType);
			}

			return GetDefaultUICommandManager(controller, modelType);
		}

		public static UICommandManager GetDefaultUICommandManager(object controller, Type modelType) {
			Guard.ArgumentNotNull(controller, "controller");
			Guard.ArgumentNotNull (modelType, "modelType");

			var uic = new UICommandManager();

			// Public and non-public instance methods are scanned, public ones inherited from base
			// classes included, so an inherited public void method can also become a command.
			var methods = controller.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var registeredNames = new HashSet<string>();

			foreach (var m1 in methods) {
				if (m1.ReturnType != typeof(void)) {
					continue;
				}

				// Methods for which Property.GetMethodProperty finds a property are skipped.
				var property = Property.GetMethodProperty(m1);

				if (property != null) {
					continue;
				}

				// Dispose is excluded only when the controller implements IDisposable; on other
				// controllers a public void Dispose still qualifies.
				if (m1.Name == "Dispose" && controller is IDisposable) {
					continue;
				}

				var actionAttribute = m1.TryGetFirstAttribute<UIActionAttribute>(true);

				// Public methods qualify without an attribute; non-public ones need
				// UIActionAttribute.
				if (!m1.IsPublic && actionAttribute == null) {
					continue;
				}

				// registeredNames.Add runs only after the parameter check passes, so an overload
				// that does not fit the model does not reserve its name.
				var parameters = m1.GetParameters();

				// A method qualifies with no parameters or with one parameter that can accept the
				// model type; for example, a method taking object qualifies for any model, one
				// taking a subtype of the model does not.
				// Only the first qualifying method of a given name becomes a command.
				if ((parameters.Length == 0 || parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(modelType)) && registeredNames.Add(m1.Name)) {
					var info = new MethodCommand(controller, m1, actionAttribute);

					if (info.Shortcut != Keys.None) {
						uic.RegisterCommand(info, info.Shortcut);
					}
					else {
						uic.RegisterCommand(info);
					}
				}
			}

			return uic;
		}

		/// <summary>
		/// Adapts one controller method to IUICommand; every helper delegate is fixed in the
		/// constructor and is called with m_component as its first argument.
		/// </summary>
		class MethodCommand : IUICommand, ILogicAction {
			readonly UIActionAttribute m_actionAttribute;

			readonly MethodInfo m_method;

			readonly Func<object, object, IUICommandStatus> m_getExecuteStatus;

			readonly Func<object, object, string> m_getDisplayName;

			readonly Func<object, object, object> m_getImage;

			readonly object m_component;

			readonly UIMemberDescriptor m_descriptor;

			IList<Attribute> m_attributes;

			object m_image;

			public string Name {
				get { return m_method.Name; }
			}

			public string Section {
				get { return null; }
			}

			/// <summary>
			/// Shortcut may hold a Keys value or a key name string; no attribute or any other value
			/// gives Keys.None.
			/// </summary>
			public Keys Shortcut {
				get {
					if (m_actionAttribute != null) {
						
						if (m_actionAttribute.Shortcut is Keys) {
							return (Keys)m_actionAttribute.Shortcut;
						}

						if (m_actionAttribute.Shortcut is string) {
							Keys result = Keys.None;
							// Flag lists parse, so "Control, S" yields Keys.Control | Keys.S and
							// replaces the string on the attribute; a string that fails yields
							// Keys.None and is parsed again on each read.
							if (Enum.TryParse((string)m_actionAttribute.Shortcut, out result)) {

								// cache converted enum value
								m_actionAttribute.Shortcut = result;
							}

							return result;
						}
					}

					return Keys.None;
				}
			}

			public IList<Attribute> Attributes {
				get {
					if (m_attributes == null) {
						m_attributes = m_method.GetCustomAttributes(true).Cast<Attribute>().ToList();
					}

					return m_attributes;
				}
			}

			public UIActionBehavior Behavior { get; private set; }

			public bool Browsable {
				get {
					var browsableAttribute = m_descriptor.TryGetFirstAttribute<System.ComponentModel.BrowsableAttribute>(true);
					
					if (browsableAttribute == null) {
						return true;
					}

					return browsableAttribute.Browsable;
				}
			}

			/// <summary>
			/// When a helper is missing or its signature does not fit, its delegate stays null and
			/// the matching getter falls back to a default.
			/// </summary>
			public MethodCommand(object component, MethodInfo method, UIActionAttribute actionAttribute) {
				m_component = component;
				m_method = method;
				m_actionAttribute = actionAttribute;

				m_descriptor = UIMemberDescriptor.Create(m_method);

				Behavior = actionAttribute != null ? actionAttribute.Behavior : UIActionBehavior.None;

				MethodInfo statusMethod = null;

				// A StatusMethod named on the attribute takes precedence; the Can-prefix
				// convention is tried only when no name is set, not when the named method is
				// absent.
				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.StatusMethod)) {
					// try to get status method from action attribute
					statusMethod = Method.Get(m_component.GetType(), m_actionAttribute.StatusMethod, false, true);
				}
				else {
					// try to get status method using name convention: Can + MethodName
					// for ex.: CanAddUser
					statusMethod = Method.Get(m_component.GetType(), string.Format("Can{0}", m_method.Name), false, true);
				}

				if (statusMethod != null) {
					// A helper parameter must accept the command's parameter type, or the
					// declaring type for a parameterless command: a parameterless Save on
					// OrderController accepts CanSave(OrderController) or CanSave(object).
					var executeAction = method.GetParameters();
					var paramType = executeAction != null && executeAction.Length == 1 ? executeAction[0].ParameterType : method.DeclaringType;
					var declaredParams = statusMethod.GetParameters();

					// A bool result goes through UICommandStatus.CreateStatus, so false means
					// unavailable but still visible; returning IUICommandStatus allows hidden
					// states and reasons.
					if (statusMethod.ReturnType == typeof(bool)) {
						// bool Can*(*) methods
						
						// with no parameters 
						if (declaredParams.Length == 0) {
							var func = (Func<object, bool>)statusMethod.BuildDelegate();

							m_getExecuteStatus = (c, p) => UICommandStatus.CreateStatus(func(c));
						}
						// with one parameter assignable from the command method's one
						else if (declaredParams.Length == 1 && declaredParams[0].ParameterType.IsAssignableFrom(paramType)) {
							var func = (Func<object, object, bool>)statusMethod.BuildDelegate();

							m_getExecuteStatus = (c, p) => UICommandStatus.CreateStatus(func(c, p));
						}
					}
					// IUICommandStatus Can*(*) methods
					else if (statusMethod.ReturnType == typeof(IUICommandStatus)) {
						// with no parameters
						if (declaredParams.Length == 0) {
							var func = (Func<object, IUICommandStatus>)statusMethod.BuildDelegate();
							
							m_getExecuteStatus = (c, p) => func(c);
						}
						// with one parameter assignable from the command method's one
						else if (declaredParams.Length == 1 && declaredParams[0].ParameterType.IsAssignableFrom(paramType)) {
							var func = (Func<object, object, IUICommandStatus>)statusMethod.BuildDelegate();

							m_getExecuteStatus = func;
						}
					}
				}

				MethodInfo displayNameMethod = null;

				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.DisplayNameMethod)) {
					displayNameMethod = Method.Get(m_component.GetType(), m_actionAttribute.DisplayNameMethod, false, true);
				}

				// A display-name helper that does not return string is ignored.
				if (displayNameMethod != null && displayNameMethod.ReturnType == typeof(string)) {
					var executeAction = method.GetParameters();
					var paramType = executeAction != null && executeAction.Length == 1 ? executeAction[0].ParameterType : method.DeclaringType;
					var declaredParams = displayNameMethod.GetParameters();

					// without parameters
					if (declaredParams.Length == 0) {
						var func = (Func<object, string>)displayNameMethod.BuildDelegate();

						m_getDisplayName = (c, p) => func(c);
					}
					// one parameter assignable from the command method's one
					else if (declaredParams.Length == 1 && declaredParams[0].ParameterType.IsAssignableFrom(paramType)) {
						var func = (Func<object, object, string>)displayNameMethod.BuildDelegate();
						m_getDisplayName = func;
					}
				}

				MethodInfo imageMethod = null;

				if (m_actionAttribute != null && !string.IsNullOrWhiteSpace(m_actionAttribute.ImageMethod)) {
					imageMethod = Method.Get(m_component.GetType(), m_actionAttribute.ImageMethod, false, true);
				}

				// Any non-void return type is accepted, and the value is returned as the image
				// without conversion.
				if (imageMethod != null && imageMethod.ReturnType != typeof(void)) {
					var executeAction = method.GetParameters();
					var paramType = executeAction != null && executeAction.Length == 1 ? executeAction[0].ParameterType : method.DeclaringType;
					var declaredParams = imageMethod.GetParameters();

					// without parameters
					if (declaredParams.Length == 0) {
						var func = (Func<object, object>)imageMethod.BuildDelegate();

						m_getImage = (c, p) => func(c);
					}
					// one parameter assignable from the command method's one
					else if (declaredParams.Length == 1 && declaredParams[0].ParameterType.IsAssignableFrom(paramType)) {
						var func = (Func<object, object, object>)imageMethod.BuildDelegate();
						m_getImage = func;
					}
				}
			}

			/// <summary>
			/// The helper runs on each call, so the name can follow the parameter; otherwise the
			/// descriptor's fixed DisplayName is used.
			/// </summary>
			public string GetDisplayName(object parameter) {
				if (m_getDisplayName != null) {

					return m_getDisplayName(m_component, parameter);
				}

				return m_descriptor.DisplayName;
			}

			public IList<string> GetGroupDisplayName(object parameter) {
				return UIMemberDescriptor.Create(m_method).GroupDisplayName;
			}

			/// <summary>
			/// A helper image is fetched on every call, and preferedSize is not passed to it.
			/// </summary>
			public object GetImage(int preferedSize, object parameter) {
				if (m_getImage != null) {
					return m_getImage(m_component, parameter);
				}

				// The descriptor image is fetched with the size of the first call and reused; a
				// null result is fetched again next time.
				if (m_image == null) {
					m_image = m_descriptor.GetImage(preferedSize);
				}

				return m_image;
			}

			/// <summary>
			/// A null status counts as executable; only Available false blocks.
			/// </summary>
			public bool CanExecute(object parameter) {
				var status = GetStatus(parameter);

				return status == null || status.Available;
			}

			public IUICommandStatus GetStatus(object parameter) {
				if (m_getExecuteStatus != null) {
					return m_getExecuteStatus(m_component, parameter);
				}

				return UICommandStatus.AvailableStatus;
			}

			/// <summary>
			/// A one-parameter method gets the parameter cast to its declared type, so a wrong
			/// type, or null for a value-type parameter, throws.
			/// </summary>
			public void Execute(object parameter) {
				var parameters = m_method.GetParameters();

				if (parameters.Length == 0) {
					var d = (Action)Delegate.CreateDelegate(typeof(Action), m_component, m_method);
					d();
				}
				else {
					var param = CreateDelegate(m_component, m_method);
					param(parameter);
				}
			}

			/// <summary>
			/// Action&lt;object&gt; binds only to a method taking object, so the helper is closed
			/// over the declared parameter type by reflection.
			/// </summary>
			static Action<object> CreateDelegate(object component, MethodInfo method) {
				return (Action<object>)typeof(MethodCommand).GetMethod("CreateDelegateCore", BindingFlags.NonPublic | BindingFlags.Static)
							.MakeGenericMethod(method.GetParameters()[0].ParameterType)
								.Invoke(null, new object[] { component, method });
			}

			/// <summary>
			/// Binds a typed Action&lt;TParam&gt; to the component and wraps it in a lambda that
			/// casts the object argument.
			/// </summary>
			static Action<object> CreateDelegateCore<TParam>(object component, MethodInfo method) {
				var d = (Action<TParam>)Delegate.CreateDelegate(typeof(Action<TParam>), component, method);
				return p => d((TParam)p);
			}
		}
	}
}
