/*
 * Defines a command whose behaviour comes from supplied delegates rather than overrides, with
 * display name, image, grouping and style values set by the caller. A bool predicate is adapted
 * into a status-returning one, and with no predicate the command is always available.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
	public class UIDelegateCommand<T> : UICommand<T>, IUICommandWithStyle
	{
		private readonly string m_displayName;
		private readonly Action<T> m_execute;
		private readonly Func<T, IUICommandStatus> m_getExecuteStatus;

		public string[] GroupDisplayName { get; set; }

		public object Image { get; set; }

		public bool? IsPrimary { get; set; }

		public int? Order { get; set; }

		public StyleColor Color { get; set; }

		public StyleColor BackgroundColor { get; set; }

		/// <summary>
		/// The bool overload wraps canExecute in CreateStatus. A null predicate passes null
		/// through, which GetStatus treats as always available.
		/// </summary>
		public UIDelegateCommand(string name, string displayName, Action<T> execute, Func<T, bool> canExecute = null, IList<Attribute> attributes = null, UIActionBehavior behavior = UIActionBehavior.None) : this(name, displayName, execute, canExecute != null ? (Func<T, IUICommandStatus>)(x => UICommandStatus.CreateStatus(canExecute(x))): null, attributes, behavior)
		{
		}

		/// <summary>
		/// Because attributes are passed explicitly, the base never reads the subclass's type
		/// attributes, and null becomes the shared empty list. The display name is required and is
		/// returned for every parameter.
		/// </summary>
		public UIDelegateCommand(string name, string displayName, Action<T> execute, Func<T, IUICommandStatus> getExecuteStatus, IList<Attribute> attributes = null, UIActionBehavior behavior = UIActionBehavior.None) : base(name, attributes, behavior)
		{
			Guard.ArgumentIsValidMemberName(name, nameof(name));
			Guard.ArgumentNotNullOrEmpty(displayName, nameof(displayName));
			Guard.ArgumentNotNull(execute, nameof(execute));

			m_displayName = displayName;
			m_execute = execute;
			m_getExecuteStatus = getExecuteStatus;
		}

		public override object GetImage(int preferedSize, T parameter)
		{
			return Image;
		}

		public override string GetDisplayName(T parameter)
		{
			return m_displayName;
		}

		public override IUICommandStatus GetStatus(T parameter)
		{
			if (m_getExecuteStatus == null)
				return UICommandStatus.AvailableStatus;
			return m_getExecuteStatus(parameter);
		}

		public override void Execute(T parameter)
		{
			m_execute(parameter);
		}

		public override IList<string> GetGroupDisplayName(T parameter)
		{
			return GroupDisplayName;
		}
	}
}
