/*
 * Row-axis counterpart of the column scroller: the header count, header lookup and scroll-to read
 * the owning resource view's Rows list.
 */
using System;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Scrollers
{
	public sealed class ResourceViewRowScroller : ResourceViewHeaderScroller
	{
		public override long HeaderCount
		{
			get { return (GridView as ResourceViewControl).Rows.Count; }
		}

		public override object GetHeader(long index)
		{
			return (GridView as ResourceViewControl).Rows[(int)index];
		}

		internal ResourceViewRowScroller() { }

		public override void ScrollToElement(object element, Alignment alignment)
		{
			var index = (GridView as ResourceViewControl).Rows.IndexOf(element);
			// An element not found in Rows is ignored instead of scrolled to.
			if (index == -1)
				return;

			ScrollTo(index, alignment);
		}
	}
}
