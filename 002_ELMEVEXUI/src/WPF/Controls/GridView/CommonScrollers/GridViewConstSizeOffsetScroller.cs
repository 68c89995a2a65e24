/*
 * Scrolls header lists in which every header is as long as header 0, so positions come from
 * multiplying rather than summing sizes. ExtentSize is that header size times the count, and the
 * index properties and GetCurrentPossition turn the shared Offset into a fractional header index.
 * ScrollTo picks an offset that puts a header at the near edge, the centre or the far edge,
 * clamped to the scrollable range.
 */
using DataHelper = ELMEVEX.DataHelper;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers
{
	/// <summary>
	/// The GridView scroller that suppose that all cells have the same size.
	/// </summary>
	public abstract class GridViewConstSizeOffsetScroller : GridViewOffsetScroller
	{
		public sealed override double ExtentSize
		{
			get { return GetHeaderSize(0) * HeaderCount; }
		}

		/// <summary>
		/// Gives the fractional index of the first visible header; cnt*(Offset/ExtentSize) equals
		/// Offset divided by the header size, so offset 100 with 20-unit headers gives 5.
		/// </summary>
		public double ViewportStartIndexWithOffset
		{
			get
			{
				long cnt = HeaderCount;
				
				if (cnt == 0)
					return 0;

				return cnt * (Offset / ExtentSize);
			}
		}
		/// <summary>
		/// Does the same for the far edge: with 20-unit headers, offset 100 and a 60-unit viewport,
		/// this gives 8.
		/// </summary>
		public double ViewportEndIndexWithOffset
		{
			get
			{
				long cnt = HeaderCount;

				if (cnt == 0)
					return 0;

				return cnt * ((Offset + ViewportSize) / ExtentSize);
			}
		}

		public sealed override void ScrollTo(long index, Alignment alignment)
		{
			long cnt = HeaderCount;
			Guard.ArgumentIndexInRange(index, "index", cnt, 0);

			double headerSize = GetHeaderSize(0);

			switch (alignment)
			{
			// Shifts back by half the spare viewport, e.g. index 10, size 20 and viewport 100 give
			// 200 - 40 = 160 before clamping.
			case Alignment.Center:
				Offset = DataHelper.ValueToRange(index * headerSize - (ViewportSize - headerSize) / 2,
					0, ScrollableSize);
				break;

			// Puts the header's far edge on the viewport's far edge.
			case Alignment.Far:
				Offset = DataHelper.ValueToRange(index * headerSize - (ViewportSize - headerSize),
					0, ScrollableSize);
				break;

			default:
				Offset = DataHelper.ValueToRange(index * headerSize,
					0, ScrollableSize);
				break;
			}
		}

		/// <summary>
		/// avaliableSize is not used; the result equals ViewportStartIndexWithOffset.
		/// </summary>
		protected internal sealed override double GetCurrentPossition(double avaliableSize)
		{
			long cnt = HeaderCount;
			if (cnt == 0) { return 0; }

			return cnt * (Offset / ExtentSize);
		}
	}
}
