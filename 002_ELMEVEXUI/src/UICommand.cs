/*
 * Defines a typed base for UI commands and a wrapper that runs one command against one parameter.
 * UICommand<T> implements the untyped interface members by casting the object parameter to T and
 * forwarding to typed virtual members that subclasses override. UICommandContext works out the
 * command's status on first use and keeps it. Its Execute checks availability, asks for any
 * confirmation prompt and runs the command, reporting failures through UIManager instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Inputs;
using ELMEVEX.Utils;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI
{
	/// <summary>
	/// The casts in the explicit interface members throw InvalidCastException when the parameter is
	/// not a T, and unboxing null throws when T is a non-nullable value type.
	/// </summary>
	public abstract class UICommand<T> : IUICommandWithSupportedTypes
	{
		public abstract void Execute(T parameter);
		public string Name { get; private set; }
		public virtual string Section => null;
		public IList<Attribute> Attributes { get; private set; }
		public UIActionBehavior Behavior { get; private set; }
		/// <summary>
		/// An attached UIBrowsable attribute decides visibility; otherwise the attribute list's
		/// GetBrowsable extension does.
		/// </summary>
		public virtual bool Browsable
		{
			get
			{
				Attribute browsable = Attributes.FirstOrDefault(x => x is UIBrowsable);
				if (browsable != null)
					return ((UIBrowsable)browsable).Browsable;
				return this.Attributes.GetBrowsable();
			}
		}

		protected UICommand() : this(null, null, UIActionBehavior.NoBehavior, true, true)
		{

		}

		protected UICommand(string name) : this(name, null, UIActionBehavior.NoBehavior, true, false)
		{
			
		}

		protected UICommand(string name, IList<Attribute> attributes, UIActionBehavior behavior) : this(name, attributes, behavior, false, false)
		{
			
		}

		/// <summary>
		/// The default name comes from the runtime type with a trailing Command removed, e.g.
		/// SaveOrderCommand gives SaveOrder. A type named exactly Command keeps its name because of
		/// the length check. Explicit names must pass the member-name guard.
		/// </summary>
		private UICommand(string name, IList<Attribute> attributes, UIActionBehavior behavior, bool defaultAttributes, bool defaultName)
		{
			if (defaultName)
			{
				Name = this.GetType().Name;
				if (Name.EndsWith("Command") && Name.Length > "Command".Length)
					Name = Name.Remove(Name.Length - "Command".Length, "Command".Length);
			}
			else
			{
				Guard.ArgumentIsValidMemberName(name, nameof(name));
				Name = name;
			}

			// The parameterless and name-only constructors read the subclass's custom attributes,
			// inherited ones included; the three-argument one uses the supplied list as is. A null
			// or empty list becomes the shared empty array, and any other list gets a read-only
			// wrapper.
			Attributes = defaultAttributes ? GetType().GetTypeInfo().GetCustomAttributes(true).Cast<Attribute>().ToList() : attributes;
			Attributes = Attributes != null && Attributes.Count != 0 ? new ReadOnlyCollection<Attribute>(Attributes) : Boxes.EmptyAttributeArray;
			Behavior = behavior;
		}

		string IUICommand.GetDisplayName(object parameter)
		{
			return this.GetDisplayName((T)parameter);
		}

		public virtual string GetDisplayName(T parameter)
		{
			return UIMemberDisplayDescriptorProvider.GetDescriptor(this.GetType()).DisplayName;
		}

		IList<string> IUICommand.GetGroupDisplayName(object parameter)
		{
			return this.GetGroupDisplayName((T)parameter);
		}

		public virtual IList<string> GetGroupDisplayName(T parameter)
		{
			return UIMemberDisplayDescriptorProvider.GetDescriptor(this.GetType()).GroupDisplayName;
		}

		object IUICommand.GetImage(int preferedSize, object parameter)
		{
			return this.GetImage(preferedSize, (T)parameter);
		}

		public virtual object GetImage(int preferedSize, T parameter)
		{
			return null;
		}

		bool ILogicAction.CanExecute(object parameter)
		{
			return this.CanExecute((T)parameter);
		}

		public bool CanExecute(T parameter)
		{
			IUICommandStatus status = this.GetStatus(parameter);
			return status == null || status.Available;
		}

		IUICommandStatus IUICommand.GetStatus(object parameter)
		{
			return this.GetStatus((T)parameter);
		}

		public virtual IUICommandStatus GetStatus(T parameter)
		{
			return UICommandStatus.AvailableStatus;
		}

		void ILogicAction.Execute(object parameter)
		{
			this.Execute((T)parameter);
		}

		IEnumerable<Type> IUICommandWithSupportedTypes.GetSupportedParameterTypes()
		{
			yield return typeof(T);
		}
	}

	public class UICommandContext
	{
		private IUICommandStatus _status;

		public IUICommand Command { get; private set; }

		public object Parameter { get; private set; }

		public object InvokeContext { get; private set; }

		public IUICommandStatus Status
		{
			get
			{
				// Resolved once. A status passed to the constructor skips GetStatus entirely, and
				// a null result is replaced by AvailableStatus, so later reads and repeated
				// Execute calls all see the same status.
				if (_status == null)
				{
					_status = this.Command.GetStatus(this.Parameter) ?? UICommandStatus.AvailableStatus;
				}
				return _status;
			}
		}
		public KeyShortcut Shortcut { get; private set; }

		public UICommandContext(IUICommand command, object parameter, object invokeContext = null, IUICommandStatus status = null, KeyShortcut shortcut = KeyShortcut.None)
		{
			Guard.ArgumentNotNull(command, nameof(command));
			Guard.ArgumentNotNull(parameter, nameof(parameter));

			_status = status;
			this.Command = command;
			this.Parameter = parameter;
			this.InvokeContext = invokeContext;
			this.Shortcut = shortcut;
		}

		public bool Execute()
		{
			IUICommandStatus status = this.Status;
			// An unavailable command that is also hidden fails silently; a visible one shows its
			// unavailable reason, or a fixed fallback text, as an error.
			if (!status.Available)
			{
				if (!status.Visible)
					return false;
				string reason = status.UnavailableReason != null ? status.UnavailableReason.Reason : "Method is unavailable.";
				UIManager.ShowMessage(this.InvokeContext, Data.DataStateType.Error, reason, null);
				return false;
			}
			if (!string.IsNullOrEmpty(status.ExecutePromptMessage))
			{
				if (!UIManager.ShowConfirmationDialog(status.ExecutePromptMessage))
					return false;
			}
			// OperationCanceledException returns false with no message; any other exception is
			// shown through UIManager and swallowed, so callers only see the boolean.
			try
			{
				this.Command.Execute(this.Parameter);
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			catch (Exception ex)
			{
				UIManager.ShowException(this.InvokeContext, ex);
				return false;
			}
			return true;
		}
	}
}
