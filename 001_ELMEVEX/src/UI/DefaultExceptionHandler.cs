/*
 * Shows a non-null exception in a message box: only the message for a UserException, otherwise the
 * text from GetFullExceptionMessage.
 */
using System;
using System.Windows.Forms;

namespace ELMEVEX.UI {
	internal class DefaultExceptionHandler : IExceptionHandler {
		public void HandleException(object context, Exception exception) {
			if (exception == null) {
				return;
			}

			MessageBox.Show(exception is User.UserException ? exception.Message : UserMessageHelper.GetFullExceptionMessage(exception), "Application Exception");
		}
	}
}
