/*
 * Keeps the scroll position as a 0..1 fraction of the scrollable range and derives the Offset from
 * it, so the fraction stays put when extent or viewport change. Subclasses supply ExtentSize.
 * Setting either offset raises OffsetChanged and refreshes only when the fraction changes.
 * Example: extent 900 and viewport 300 give ScrollableSize 600, and Offset 150 stores 0.25.
 */
using System;
using DataHelper = ELMEVEX.DataHelper;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers
{
	public abstract class GridViewOffsetScroller : GridViewScroller
	{
		public event EventHandler OffsetChanged;
		public abstract double ExtentSize { get; }

		double _normalizedOffset;
		public double NormalizedOffset
		{
			get { return _normalizedOffset; }
			set
			{
				Guard.ArgumentInRange(value, "value", 0, 1);
				if (_normalizedOffset != value)
				{
					_normalizedOffset = value; 
					if (OffsetChanged != null)
						OffsetChanged(this, EventArgs.Empty);
					RefreshView();
				}
			}
		}

		public double Offset
		{
			get { return NormalizedOffset * ScrollableSize; }
			set
			{
				double scrollableSize = ScrollableSize;
				Guard.ArgumentInRange(value, "value", 0, scrollableSize);
				// With nothing to scroll the fraction is set to 0, so there is no division by
				// zero.
				NormalizedOffset = scrollableSize > 0
					? value / scrollableSize
					: 0;
			}
		}
		
		public double ScrollableSize
		{
			get
			{
				double val = ExtentSize - ViewportSize;
				return val > 0 ? val : 0;
			}
		}

		internal GridViewOffsetScroller()
		{ }

		public sealed override void Scroll(double shift)
		{
			// Clamping first keeps the guard in the Offset setter from rejecting shifts past
			// either end.
			Offset = DataHelper.ValueToRange(Offset + shift, 0, ScrollableSize);
		}
	}
}
