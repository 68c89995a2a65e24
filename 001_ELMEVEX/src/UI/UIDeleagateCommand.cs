/*
 * Command built from supplied delegates and values rather than by reflection: a fixed display
 * name, an action and an optional status check. Image and group names are plain settable
 * properties returned unchanged for any parameter.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.Utils;

namespace ELMEVEX.UI {
	public class UIDeleagateCommand<T> : UICommand<T> {

		readonly string m_displayName;

		readonly Action<T> m_execute;

		readonly Func<T, IUICommandStatus> m_getExecuteStatus;

		public string[] GroupDisplayName { get; set; }

		public object Image { get; set; }

		/// <summary>
		/// A bool check is wrapped so true gives AvailableStatus and false gives UnavailableStatus;
		/// a null check passes null on, and GetStatus then reports available.
		/// </summary>
		public UIDeleagateCommand(string name, string displayName, Action<T> execute,
			Func<T, bool> canExecute = null, IList<Attribute> attributes = null, UIActionBehavior behavior = UIActionBehavior.None)
			: this(name, displayName, execute, canExecute != null ? x => UICommandStatus.CreateStatus(canExecute(x)) : (Func<T, IUICommandStatus>)null, attributes, behavior) {
		}

		public UIDeleagateCommand(string name, string displayName, Action<T> execute,
			Func<T, IUICommandStatus> getExecuteStatus, IList<Attribute> attributes = null, UIActionBehavior behavior = UIActionBehavior.None)
			: base(name, attributes, behavior) {
			// name, displayName and execute pass through Guard checks; getExecuteStatus may be
			// null.
			Guard.ArgumentIsValidPropertyName(name, "name");
			Guard.ArgumentIsNotNullOrEmpty(displayName, "displayName");
			Guard.ArgumentNotNull(execute, "execute");

			m_displayName = displayName;
			m_execute = execute;
			m_getExecuteStatus = getExecuteStatus;
		}

		public override object GetImage(int preferedSize, T parameter) {
			return Image;
		}

		/// <summary>
		/// The parameter is ignored; the constructor's displayName is always returned.
		/// </summary>
		public override string GetDisplayName(T parameter) {
			return m_displayName;
		}

		public override IUICommandStatus GetStatus(T parameter) {
			if (m_getExecuteStatus != null) {
				return m_getExecuteStatus(parameter);
			}

			return UICommandStatus.AvailableStatus;
		}

		public override void Execute(T parameter) {
			m_execute(parameter);			
		}

		public override IList<string> GetGroupDisplayName(T parameter) {
			return GroupDisplayName;
		}
	}
}
