/*
 * Supplies the default progress display: Log hands MainThreadManager.RunNext a delegate that shows
 * a modal ProgressStateForm for the given state.
 */
using ELMEVEX.Forms;
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	public class ProgressLogger : IProgressLogger
	{
		public static IProgressLogger Default { get; set; }

		static ProgressLogger()
		{
			Default = new ProgressLogger();
		}

		public void Log(ProgressState state)
		{
			Guard.ArgumentNotNull(state, "state");

			MainThreadManager.RunNext(delegate
			{
				var dialog = new ProgressStateForm(state);
				dialog.ShowDialog();
			});
		}
	}
}
