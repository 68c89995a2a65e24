/*
 * Event data carrying a closing view's result and a settable Canceled flag.
 */
using System;

namespace ELMEVEX.UI
{
	public class DynamicViewClosingEventArgs : EventArgs
	{
		public bool? ViewResult { get; private set; }
		public bool Canceled { get; set; }
		public DynamicViewClosingEventArgs(bool viewResult)
		{
			this.ViewResult = viewResult;
		}
	}
}
