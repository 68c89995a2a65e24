/*
 * Base for row and column scrollers in which every header has the same size. HeaderSize is clamped
 * to [minimum, maximum], and a change redraws the view and raises HeaderSizeChanged.
 */
using System;
using System.Linq;
using ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Scrollers
{
	public abstract class ResourceViewHeaderScroller : GridViewConstSizeOffsetScroller
	{
		public event EventHandler HeaderSizeChanged;

		public override double GetHeaderSize(long index)
		{
			return HeaderSize;
		}

		public double MinimumHeaderSize
		{
			get { return m_minimumHeaderSize; }
			set
			{
				if (m_minimumHeaderSize != value)
				{
					// The minimum is floored at 24, and the current size is then re-applied so it
					// stays inside the new range.
					m_minimumHeaderSize = Math.Max(24, value);
					HeaderSize = m_headerSize;
				}
			}
		}

		public double MaximumHeaderSize
		{
			get { return m_maximumHeaderSize; }
			set
			{
				if (m_maximumHeaderSize != value)
				{
					// The maximum is kept between the minimum and 1500, and the current size is
					// then re-clamped.
					m_maximumHeaderSize = DataHelper.ValueToRange(value, MinimumHeaderSize, 1500);
					HeaderSize = m_headerSize;
				}
			}
		}

		double m_headerSize = 30, m_minimumHeaderSize = 30, m_maximumHeaderSize = 1500;

		public double HeaderSize
		{
			get
			{
				return m_headerSize;
			}
			set
			{
				value = DataHelper.ValueToRange(value, MinimumHeaderSize, MaximumHeaderSize);
				if (m_headerSize != value)
				{
					m_headerSize = value;
					RefreshView();
					HeaderSizeChanged.Call(this);
				}
			}
		}

		public void ZoomIn()
		{
			Zoom(0.1f);
		}

		public void ZoomOut()
		{
			Zoom(-0.1f);
		}

		void Zoom(float offset)
		{
			// Scales the size by 10%: 200 becomes 220 on zoom in or 180 on zoom out, and the
			// setter then clamps it.
			HeaderSize += HeaderSize * offset;
		}

		public abstract void ScrollToElement(object element, Alignment alignment);
	}
}
