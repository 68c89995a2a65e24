/*
 * Links a named event of a control to an action name and stores a status flag as passed in. The
 * control and both names are required, and every value is fixed at construction.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Views
{
	public sealed class UIViewActionBinding
	{
		public object Control { get; private set; }

		public string ControlEventName { get; private set; }

		public string ActionName { get; }

		public bool IsSpecialAction => ActionName[0] == '@';

		public bool ActionStatusToControlStatus { get; private set; }

		public UIViewActionBinding(object control, string controlEventName, string actionName, bool actionStatusToControlStatus)
		{
			Guard.ArgumentNotNull(control, nameof(control));
			Guard.ArgumentIsNotNullOrWhiteSpace(controlEventName, nameof(controlEventName));
			Guard.ArgumentIsNotNullOrWhiteSpace(actionName, nameof(actionName));
			
			Control                   = control;
			ControlEventName          = controlEventName;
			ActionName                = actionName;
			ActionStatusToControlStatus = actionStatusToControlStatus;
		}
	}
}
