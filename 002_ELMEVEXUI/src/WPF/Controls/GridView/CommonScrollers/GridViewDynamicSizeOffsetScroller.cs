using DataHelper = ELMEVEX.DataHelper;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers
{
	/// <summary>
	/// The GridView scroller that doesn't suppose that all cells have the same size.
	/// </summary>
	public abstract class GridViewDynamicSizeOffsetScroller : GridViewOffsetScroller
	{
		public override double ExtentSize
		{
			// The extent is the sum of every header size. This is O(HeaderCount) on every read.
			get { return GetOffsetToIndex(HeaderCount); }
		}

		/// <summary>
		/// Scrolls to the column nearest to given index using given allignment.
		/// </summary>
		/// <param name="index">The column index</param>
		/// <param name="alignment">The alignment of a visual part of the column being scrolled to.</param>
		public sealed override void ScrollTo(long index, Alignment alignment)
		{
			long cnt = HeaderCount;
			Guard.ArgumentIndexInRange(index, "index", cnt, 0);

			// Offsets are found by summing sizes, so each ScrollTo costs O(index). Center and Far
			// subtract the free viewport space, and the result is clamped to 0..ScrollableSize.
			double headerOffset = GetOffsetToIndex(index);
			double headerSize = GetHeaderSize(index);

			switch (alignment)
			{
			case Alignment.Center:
				Offset = DataHelper.ValueToRange(headerOffset - (ViewportSize - headerSize) / 2,
					0, ScrollableSize);
				break;

			case Alignment.Far:
				Offset = DataHelper.ValueToRange(headerOffset - (ViewportSize - headerSize),
					0, ScrollableSize);
				break;

			default:
				Offset = DataHelper.ValueToRange(headerOffset,
					0, ScrollableSize);
				break;
			}
		}

		/// <summary>
		/// Returns a fractional header index for the current offset. For example, with sizes 10 and
		/// 20 and an offset of 15, it returns 1 + 5/20 = 1.25. It returns 0 when there are no
		/// headers and cnt when the offset is past the end.
		/// </summary>
		protected internal sealed override double GetCurrentPossition(double avaliableSize)
		{
			long cnt = HeaderCount;
			if (cnt == 0) { return 0; }

			double offset = Offset;
			double current = 0;
			for (int i = 0; i < cnt; i++)
			{
				double size = GetHeaderSize(i);

				// A header of size 0 that meets the offset here divides by zero.
				if (current + size >= offset)
				{
					return i + (offset - current) / size;
				}

				current += size;
			}

			return cnt;
		}

		double GetOffsetToIndex(long index)
		{
			double res = 0;

			for (long i = 0; i < index; i++)
				res += GetHeaderSize(i);

			return res;
		}
	}
}
