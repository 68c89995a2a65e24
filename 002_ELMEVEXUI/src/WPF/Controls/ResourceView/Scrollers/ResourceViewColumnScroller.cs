/*
 * Column-axis header scroller: the header count, header lookup and scroll-to all read the owning
 * resource view's Columns list.
 */
using System;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Scrollers
{
	public sealed class ResourceViewColumnScroller : ResourceViewHeaderScroller
	{
		public override long HeaderCount
		{
			get { return (GridView as ResourceViewControl).Columns.Count; }
		}
		
		public override object GetHeader(long index)
		{
			return (GridView as ResourceViewControl).Columns[(int)index];
		}

		internal ResourceViewColumnScroller() { }

		public override void ScrollToElement(object element, Alignment alignment)
		{
			var index = (GridView as ResourceViewControl).Columns.IndexOf(element);
			// An element not found in Columns is ignored instead of scrolled to.
			if (index == -1)
				return;

			ScrollTo(index, alignment);
		}
	}
}
