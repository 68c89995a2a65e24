/*
 * Supplies IUICommandStatus values that combine availability, visibility, an optional execute
 * prompt and an optional unavailable reason. The four plain combinations are shared singletons
 * handed out by the bool factory methods. Prompt and reason statuses are new objects built from
 * the given text. All status classes are private, so callers reach them only through these factory
 * members.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI {
	public static class UICommandStatus {
		/// <summary>
		/// Shared instances: the bool factories return these rather than allocating a new status.
		/// </summary>
		public static readonly IUICommandStatus AvailableStatus = new CommandAvailableStatus();

		public static readonly IUICommandStatus AvailableHiddenStatus = new CommandAvailableHiddenStatus();

		public static readonly IUICommandStatus UnavailableStatus = new CommandUnavailableStatus();

		public static readonly IUICommandStatus UnavailableHiddenStatus = new CommandUnavailableHiddenStatus();
		
		/// <summary>
		/// CreateStatus(false) gives UnavailableStatus, which is still visible.
		/// </summary>
		public static IUICommandStatus CreateStatus(bool available) {
			if (!available) {
				return UnavailableStatus;
			}

			return AvailableStatus;
		}

		/// <summary>
		/// Example: CreateStatus(true, false) skips the first branch and returns
		/// AvailableHiddenStatus; (false, false) returns UnavailableHiddenStatus.
		/// </summary>
		public static IUICommandStatus CreateStatus(bool available, bool visible) {
			if (!available) {
				if (!visible) {
					return UnavailableHiddenStatus;
				}
				return UnavailableStatus;
			}

			if (!visible) {
				return AvailableHiddenStatus;
			}

			return AvailableStatus;
		}

		/// <summary>
		/// Both flags move together: false hides and disables, true shows and enables, with no
		/// mixed state.
		/// </summary>
		public static IUICommandStatus CreateAbsoluteStatus(bool availableAndVisible) {
			if (!availableAndVisible) {
				return UnavailableHiddenStatus;
			}

			return AvailableStatus;
		}

		/// <summary>
		/// The prompt status is available and visible and carries the message; each call allocates
		/// a new instance.
		/// </summary>
		public static IUICommandStatus CreatePromptStatus(string executePromptMessage) {
			Guard.ArgumentIsNotNullOrEmpty(executePromptMessage, "executePromptMessage");

			return new CommandPromptStatus(executePromptMessage);
		}

		/// <summary>
		/// Only reason goes through Guard.ArgumentIsNotNullOrEmpty; this overload passes a null
		/// solution, so Solution reads null.
		/// </summary>
		public static IUICommandStatus CreateUnavailableStatus(string reason) {
			Guard.ArgumentIsNotNullOrEmpty(reason, "reason");

			return new CommandUnavailableStatusWithReason(reason, null);
		}

		public static IUICommandStatus CreateUnavailableStatus(string reason, string solution) {
			Guard.ArgumentIsNotNullOrEmpty(reason, "reason");

			return new CommandUnavailableStatusWithReason(reason, solution);
		}

		/// <summary>
		/// Same as CreateUnavailableStatus, except that Visible is false.
		/// </summary>
		public static IUICommandStatus CreateUnavailableHiddenStatus(string reason) {
			Guard.ArgumentIsNotNullOrEmpty(reason, "reason");

			return new CommandUnavailableHiddenStatusWithReason(reason, null);
		}

		public static IUICommandStatus CreateUnavailableHiddenStatus(string reason, string solution) {
			Guard.ArgumentIsNotNullOrEmpty(reason, "reason");

			return new CommandUnavailableHiddenStatusWithReason(reason, solution);
		}

		class CommandAvailableStatus : IUICommandStatus {
			public bool Available { get { return true; } }

			public bool Visible { get { return true; } }

			public string ExecutePromptMessage { get { return null; } }

			/// <summary>
			/// Only the two WithReason classes below return a non-null UnavailableReason.
			/// </summary>
			public IUICommandUnavailableReason UnavailableReason { get { return null; } }
		}

		class CommandAvailableHiddenStatus : IUICommandStatus {
			public bool Available { get { return true; } }

			public bool Visible { get { return false; } }

			public string ExecutePromptMessage { get { return null; } }

			public IUICommandUnavailableReason UnavailableReason {
				get { return null; }
			}
		}

		class CommandPromptStatus : IUICommandStatus {
			readonly string _executePromptMessage;

			public bool Available { get { return true; } }

			public bool Visible { get { return true; } }

			public string ExecutePromptMessage {
				get { return _executePromptMessage; }
			}

			public IUICommandUnavailableReason UnavailableReason { get { return null; } }

			public CommandPromptStatus(string executePromptMessage) {
				_executePromptMessage = executePromptMessage;
			}
		}

		class CommandUnavailableStatus : IUICommandStatus {
			public bool Available { get { return false; } }

			public bool Visible { get { return true; } }

			public string ExecutePromptMessage { get { return null; } }

			public IUICommandUnavailableReason UnavailableReason { get { return null; } }
		}

		class CommandUnavailableHiddenStatus : IUICommandStatus {
			public bool Available { get { return false; } }

			public bool Visible { get { return false; } }

			public string ExecutePromptMessage { get { return null; } }

			public IUICommandUnavailableReason UnavailableReason {
				get { return null; }
			}
		}

		/// <summary>
		/// Serves as its own UnavailableReason, so status.UnavailableReason.Reason reads _reason
		/// from the same object.
		/// </summary>
		class CommandUnavailableStatusWithReason : IUICommandStatus, IUICommandUnavailableReason {
			readonly string _reason;

			readonly string _solution;

			public bool Available { get { return false; } }

			public bool Visible { get { return true; } }

			public string ExecutePromptMessage { get { return null; } }

			public IUICommandUnavailableReason UnavailableReason {
				get { return this; }
			}

			public string Reason {
				get { return _reason; }
			}

			public string Solution {
				get { return _solution; }
			}

			public CommandUnavailableStatusWithReason(string reason, string solution) {
				_reason = reason;
				_solution = solution;
			}
		}

		/// <summary>
		/// Matches CommandUnavailableStatusWithReason except that Visible is false.
		/// </summary>
		class CommandUnavailableHiddenStatusWithReason : IUICommandStatus, IUICommandUnavailableReason {
			readonly string _reason;

			readonly string _solution;

			public bool Available { get { return false; } }

			public bool Visible { get { return false; } }

			public string ExecutePromptMessage { get { return null; } }

			public IUICommandUnavailableReason UnavailableReason {
				get { return this; }
			}

			public string Reason {
				get { return _reason; }
			}

			public string Solution {
				get { return _solution; }
			}

			public CommandUnavailableHiddenStatusWithReason(string reason, string solution) {
				_reason = reason;
				_solution = solution;
			}
		}
	}
}
