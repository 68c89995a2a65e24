/*
 * Lets a caller poll or request cancellation of one ProgressState; a token built without a state
 * never reports cancellation, and its Cancel does nothing.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	public class ProgressCancelToken
	{
		private readonly ProgressState m_progress;

		public bool CancellationPending
		{
			get
			{
				if (m_progress == null)
					return false;

				return m_progress.CancellationPending;
			}
		}

		public ProgressCancelToken()
		{
		}

		public ProgressCancelToken(ProgressState progress)
		{
			Guard.ArgumentNotNull(progress, "progress");
			m_progress = progress;
		}

		public void Cancel()
		{
			if (m_progress != null)
				m_progress.Cancel();
		}
	}
}
