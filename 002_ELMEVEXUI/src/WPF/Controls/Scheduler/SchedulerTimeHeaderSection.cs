/*
 * Draws the scheduler's time header: the background, colored interval markers, section titles in
 * the upper part and tick labels along the bottom, all at positions already stored in the
 * control's View. An orientation transform swaps X and Y when the time line is vertical, so all
 * the geometry is written as if time ran left to right. The drawing is limited to the smaller of
 * the header's length and the time scroller's extent.
 */
using System;
using System.Windows.Media;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Tools;

namespace ELMEVEX.UI.WPF.Controls.Scheduler
{
	internal class SchedulerTimeHeaderSection : GridViewHeaderSection
	{
		#region Constructors

		public SchedulerTimeHeaderSection()
		{
			Size = 130;
		}

		#endregion

		#region Methods

		protected internal override void OnRender(GridViewDrawingContext context)
		{
			// This small offset is undone by the Pop at the end, so the push and the pop must stay
			// paired.
			context.Dc.PushTransform(new TranslateTransform(0.01, 0.01));

			var control = GridView as SchedulerControl;
			var timeScroller = control.TimeScroller;
			var vertical = control.VerticalTimeLine;
			IOrientationTransform t = vertical ? TransformHelper.SwitchXY : TransformHelper.Standard;
			// The drawn length is the smaller of the scroll extent and the header's length along
			// time. For example, an extent of 400 in a 600-wide header draws only 400.
			double width = control.TimeScroller.ExtentSize < t.GetWidth(context.Bounds) ? control.TimeScroller.ExtentSize : t.GetWidth(context.Bounds);
			

			var headerBackground = context.Cache.GetSolidBrush(context.GridStyle.HeaderBackgroundColor);

			context.Dc.DrawRectangle(headerBackground, null, t.ToRect(0, 0, width, t.GetHeight(context.Bounds)));

			Pen timePen = context.Cache.GetSimplePen(context.GridStyle.CellBorderColor);

			foreach (IntervalMarker intervalMarker in control.View.IntervalMarkers)
			{
				if (!intervalMarker.Visible)
				{
					continue;
				}
				var length = intervalMarker.EndIntervalPosition - intervalMarker.StarIntervalPosition;
				// Markers shorter than 0.1 would not be visible and are skipped.
				if (length < 0.1)
				{
					continue;
				}
				context.Dc.DrawRectangle(context.Cache.GetSolidBrush(intervalMarker.Color), null, t.ToRect(intervalMarker.StarIntervalPosition, 0, length, t.GetHeight(context.Bounds)));
			}

			foreach (TimeScaleSection section in control.View.TimeScaleSections)
			{
				// x is the section's length after clamping it to the header. For example, a
				// section at 50..150 in a header spanning 0..100 gives 100 - 50 = 50. y is 60% of
				// the header height.
				var x = Math.Min(section.EndPosition, t.GetRight(context.Bounds)) - Math.Max(section.StartPosition, t.GetLeft(context.Bounds));
				var y = t.GetHeight(context.Bounds)*0.6;
				if (x <= 0 || y <= 0)
				{
					continue;
				}
				var rect = t.ToRect(Math.Max(section.StartPosition, t.GetLeft(context.Bounds)), 0, x, y);
				if (t.GetRight(rect) > width)
				{
					// This stops the loop instead of skipping the section, so no section after the
					// first one that passes the drawn width is drawn.
					break;
				}
				context.Dc.DrawLine(timePen, t.ToPoint(section.EndPosition, t.GetTop(rect)), t.ToPoint(section.EndPosition, t.GetBottom(rect) - 5));
				context.DrawTextCenter(section.Title, context.GridStyle.FontColor, rect);
			}

			foreach (TimeScaleLine line in control.View.TimeScaleLines)
			{
				// Ticks within 20 units of the end stop the loop, which leaves room for the last
				// label.
				if (line.Possition > width - 20)
				{
					break;
				}
				context.Dc.DrawLine(timePen, t.ToPoint(line.Possition, t.GetBottom(context.Bounds) - 4), t.ToPoint(line.Possition, t.GetBottom(context.Bounds)));
				context.DrawText(line.Title, context.GridStyle.FontColor, t.ToPoint(line.Possition - 1, t.GetHeight(context.Bounds) - (vertical ? 10 : 6)), vertical ? AlignmentX.Right : AlignmentX.Center, vertical ? AlignmentY.Center : AlignmentY.Bottom);
			}

			// When the timeline ends before the header does, a closing line marks where it ends.
			if (timeScroller.ExtentSize < t.GetWidth(context.Bounds))
			{
				context.Dc.DrawLine(timePen, t.ToPoint(timeScroller.ExtentSize, t.GetTop(Bounds)), t.ToPoint(timeScroller.ExtentSize, t.GetBottom(Bounds)));
			}

			context.Dc.Pop();
		}

		#endregion
	}
}
