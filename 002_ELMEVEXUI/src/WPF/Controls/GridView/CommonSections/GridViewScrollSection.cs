/*
 * Draws a scrollbar section 17 units thick that drives a GridViewOffsetScroller. MinimumOffset and
 * MaximumOffset pick the slice of the scroller's 0..1 offset that the bar's travel covers.
 * GetButton lays out the decrease button, the bar and the increase button, and both OnRender and
 * hit testing use it. Mouse down records the part hit in shared fields; dragging the bar maps
 * pointer movement back to an offset, while end buttons repeat scrolling until the button is
 * released.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DataHelper = ELMEVEX.DataHelper;
using ELMEVEX.Forms;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonSections
{
	public class GridViewScrollSection : GridViewHeaderSection
	{
		double _minimumOffset = 0;
		public double MinimumOffset
		{
			get { return _minimumOffset; }
			set
			{
				value = DataHelper.ValueToRange(value, 0, 1);
				if (_minimumOffset != value)
				{
					_minimumOffset = value;
					// Raising the minimum drags the maximum up with it, so the range never
					// inverts.
					_maximumOffset = DataHelper.Max(_minimumOffset, _maximumOffset);
					RefreshView();
				}
			}
		}

		double _maximumOffset = 1;
		public double MaximumOffset
		{
			get { return _maximumOffset; }
			set
			{
				value = DataHelper.ValueToRange(value, 0, 1);
				if (_maximumOffset != value)
				{
					_maximumOffset = value;
					// Lowering the maximum pulls the minimum down with it.
					_minimumOffset = DataHelper.Min(_minimumOffset, _maximumOffset);
					RefreshView();
				}
			}
		}

		internal GridViewOffsetScroller Scroller { get; private set; }

		public GridViewScrollSection(GridViewOffsetScroller scroller)
		{
			// Size is both the section thickness and the side of each square end button.
			Size = 17;

			RegisterMouseDownEvent(GridView_MouseDown);
			RegisterMouseUpEvent(GridView_MouseUp);
			RegisterMouseMoveEvent(GridView_MouseMove);

			Scroller = scroller;
		}

		enum ButtonType
		{
			IncreaseButton, DecreaseButton, BarButton
		}

		/// <summary>
		/// Lays out the part in a frame where the scroll axis is Height, then passes the result
		/// through the same orientation transform again.
		/// </summary>
		Rect GetButton(ButtonType buttonType, Rect bounds)
		{
			IOrientationTransform t = TransformHelper.GetTransform(Orientation);
			bounds = t.Transform(bounds);

			// End buttons are Size squares, decrease at the start of the track and increase at its
			// end.
			if (buttonType == ButtonType.BarButton)
			{
				double viewportSize = Scroller.ViewportSize;
				double extentSize = Scroller.ExtentSize;
				// There is no bar when everything fits; Rect.Empty is skipped by OnRender and
				// contains no point for hit tests.
				if (viewportSize >= extentSize)
				{ return Rect.Empty; }

				double normalizedOffset = Scroller.NormalizedOffset;
				// Maps the scroller's fraction into the MinimumOffset..MaximumOffset slice: with
				// 0.2..0.6, a fraction of 0.4 gives 0.5, below 0.2 gives 0, and 0.6 or more gives
				// 1.
				if (normalizedOffset < MinimumOffset)
					normalizedOffset = 0;
				else if (normalizedOffset >= MaximumOffset)
					normalizedOffset = 1;
				else
					normalizedOffset = (normalizedOffset - MinimumOffset) / (MaximumOffset - MinimumOffset);

				// This is the track length between the two end buttons. The bar length is
				// proportional to viewport/extent but never shorter than Size. For example, with a
				// 300 section length, a 300 viewport, a 900 extent and Size 17, the track is 266 and
				// the bar is max(17, 88.7) = 88.7.
				double freeSpace = bounds.Height - 2 * Size;
				double barSize = Math.Max(Size, freeSpace * (viewportSize / extentSize));

				// What remains is the bar's travel, 177.3 in the example above, so a fraction of
				// 0.5 places the bar 17 + 88.7 from the top, inset 3 on each side across the axis.
				freeSpace -= barSize;
				// the place to draw bar button
				Rect barRect = new Rect(
					bounds.Left + 3, bounds.Top + Size + freeSpace * normalizedOffset,
					bounds.Width - 6, barSize);

				return t.Transform(barRect);
			}
			else
				return t.Transform(buttonType == ButtonType.IncreaseButton
					? new Rect(bounds.Left, bounds.Bottom - Size, Size, Size)
					: new Rect(bounds.Left, bounds.Top, Size, Size));
		}

		/// <summary>
		/// Builds a closed triangle inside a button: the increment glyph points right or down and
		/// the decrement glyph left or up, by orientation.
		/// </summary>
		Geometry GetButtonGeometry(bool increment, Rect buttonRect)
		{
			Point startPoint;
			LineSegment[] lineSegments = null;

			if (Orientation == Orientation.Horizontal)
			{
				// make the glyph smaller
				buttonRect.Y += 4;
				buttonRect.X += 6;
				buttonRect.Width -= 12;
				buttonRect.Height -= 8;

				if (increment)
				{
					startPoint = new Point(buttonRect.Right, buttonRect.Y + buttonRect.Height / 2);
					lineSegments = new[]
					{
						new LineSegment(buttonRect.TopLeft, true),
						new LineSegment(buttonRect.BottomLeft, true),
					};
				}
				else
				{
					startPoint = new Point(buttonRect.Left, buttonRect.Y + buttonRect.Height / 2);
					lineSegments = new[]
					{
						new LineSegment(buttonRect.TopRight, true),
						new LineSegment(buttonRect.BottomRight, true),
					};
				}
			}
			else
			{
				// make the glyph smaller
				buttonRect.Y += 6;
				buttonRect.X += 4;
				buttonRect.Width -= 8;
				buttonRect.Height -= 12;

				if (increment)
				{
					startPoint = new Point(buttonRect.X + buttonRect.Width / 2, buttonRect.Bottom);
					lineSegments = new[]
					{
						new LineSegment(buttonRect.TopLeft, true),
						new LineSegment(buttonRect.TopRight, true),
					};
				}
				else
				{
					startPoint = new Point(buttonRect.X + buttonRect.Width / 2, buttonRect.Top);
					lineSegments = new[]
					{
						new LineSegment(buttonRect.BottomLeft, true),
						new LineSegment(buttonRect.BottomRight, true),
					};
				}
			}

			return new PathGeometry(new[]
			{
				new PathFigure(startPoint, lineSegments, true)
			});
		}

		/// <summary>
		/// Draws the background first, then both arrow glyphs, then the bar when one exists.
		/// </summary>
		protected internal override void OnRender(GridViewDrawingContext context)
		{
			Brush backBrush = context.Cache.GetSolidBrush(context.GridStyle.ScrollBackgroundColor);
			Brush buttonBackBrush = context.Cache.GetSolidBrush(context.GridStyle.ScrollBarColor);

			context.Dc.DrawRectangle(backBrush, null, context.Bounds);

			Geometry geometry = GetButtonGeometry(true,
				GetButton(ButtonType.IncreaseButton, context.Bounds));
			context.Dc.DrawGeometry(buttonBackBrush, null, geometry);

			geometry = GetButtonGeometry(false,
				GetButton(ButtonType.DecreaseButton, context.Bounds));
			context.Dc.DrawGeometry(buttonBackBrush, null, geometry);

			Rect barButton = GetButton(ButtonType.BarButton, context.Bounds);
			if (!barButton.IsEmpty)
			{
				context.Dc.DrawRectangle(buttonBackBrush, null, barButton);
			}
		}

		void GridView_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Point mousePoint = e.GetPosition(GridView);
			Rect bounds = Bounds;

			// Only left clicks inside this section start an interaction.
			if (e.ChangedButton != MouseButton.Left || !bounds.Contains(mousePoint)) { return; }

			// Parts are tested in enum order and the first hit wins.
			foreach (ButtonType button in Enum.GetValues(typeof(ButtonType)))
			{
				Rect rect = GetButton(button, bounds);
				if (rect.Contains(mousePoint))
				{
					m_mouseDownButton = button;
					m_mouseStart = mousePoint;
					// The bar's top-left at press time is the anchor the drag computes from.
					m_mouseBar = rect.TopLeft;
					m_mouseDown = true;

					if (m_mouseDownButton != ButtonType.BarButton)
					{
						// End buttons scroll at once and then repeat through TryScroll.
						TryScroll();
					}
					break;
				}
			}
		}

		void GridView_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Ends bar dragging; repeat scrolling stops on its own because TryScroll checks the
			// mouse button itself.
			m_mouseDown = false;
		}

		/// <summary>
		/// Press state shared by the mouse handlers and TryScroll.
		/// </summary>
		Point m_mouseStart;
		Point m_mouseBar;
		bool m_mouseDown;
		ButtonType m_mouseDownButton;
		void GridView_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_mouseDown && m_mouseDownButton == ButtonType.BarButton &&
				Mouse.LeftButton == MouseButtonState.Pressed)
			{
				Point newPoint = e.GetPosition(GridView);
				Rect bounds = GetButton(ButtonType.BarButton, Bounds);
				double newNormalizedOffset = 0;
				if (Orientation == Orientation.Horizontal)
				{
					// A horizontal section (the bottom strip) scrolls along X. The new position is
					// the bar's start edge plus the mouse delta, divided by the travel.
					double freeSpace = Bounds.Width - 2 * Size - bounds.Width;
					newNormalizedOffset = (m_mouseBar.X - Bounds.X - Size - (m_mouseStart.X - newPoint.X)) / freeSpace;
				}
				else
				{
					// Does the same computation along Y for a vertical section.
					double freeSpace = Bounds.Height - 2 * Size - bounds.Height;
					newNormalizedOffset = (m_mouseBar.Y - Bounds.Y - Size - (m_mouseStart.Y - newPoint.Y)) / freeSpace;
				}

				// take the range into account
				newNormalizedOffset = DataHelper.ValueToRange(
					newNormalizedOffset * (MaximumOffset - MinimumOffset) + MinimumOffset,
					MinimumOffset, MaximumOffset);

				// Turns the bar fraction back into the slice: with 0.2..0.6, a bar fraction of 0.5
				// gives 0.4, and drags past either end clamp to the slice.
				Scroller.NormalizedOffset = newNormalizedOffset;
			}
		}

		/// <summary>
		/// While the left button is held, scrolls 15 units toward the pressed end button whenever
		/// the pointer is over it; Scroll clamps at the ends.
		/// </summary>
		void TryScroll()
		{
			if (Mouse.LeftButton == MouseButtonState.Pressed)
			{
				Rect rect = GetButton(m_mouseDownButton, Bounds);
				if (rect.Contains(Mouse.GetPosition(GridView)))
				{
					int multiplier = m_mouseDownButton == ButtonType.IncreaseButton ? 1 : -1;
					Scroller.Scroll(multiplier * 15);
				}
				// Reschedules itself every 30 ms even after the pointer leaves the button, so
				// moving back over it resumes scrolling.
				MainThreadManager.RunAfter(30, () => TryScroll());
			}
		}
	}
}
