/*
 * Shows the trimmed message and title in a message box, owned by context when it is a Form; a null
 * message becomes empty and a blank title is left out.
 */
using System.Windows.Forms;
using ELMEVEX.Data;

namespace ELMEVEX.UI {
	internal class DefaultMessageHandler : IMessageHandler {
		public void HandleMessage(object context, DataStateType type, string messge, string title) {
			if (messge == null) {
				messge = string.Empty;
			}

			if (!string.IsNullOrWhiteSpace(title)) {
				MessageBox.Show(context as Form, messge.Trim(), title.Trim());
			}
			else {
				MessageBox.Show(context as Form, messge.Trim());
			}
		}
	}
}
