/*
 * Public holder of a reason and solution, both set once in the constructor and not checked for
 * null.
 */
namespace ELMEVEX.UI {
	public class UICommandUnavailableReason : IUICommandUnavailableReason {
		public string Reason { get; private set; }

		public string Solution { get; private set; }

		public UICommandUnavailableReason(string reason, string solution) {
			Reason = reason;
			Solution = solution;
		}
	}
}
