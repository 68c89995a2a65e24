/*
 * Paints the scheduler's content area for one frame. Work-time bands, inner time lines, section
 * borders, graphs, time markers, the now line, header separators, connections and task boxes are
 * rasterised into a reused off-screen DrawingBitmap. That bitmap is then copied onto the drawing
 * context, and task text, icons and custom-drawn tasks are drawn directly over it. An orientation
 * transform takes (cross-axis offset, time position) pairs, so one code path serves both vertical
 * and horizontal timelines. Task boxes are painted through Execute, which splits them by Element
 * across parallel workers. The whole render runs inside a clip that is pushed near the start and
 * popped at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.UI.WPF.Tools;
using System.Windows.Media;
using ELMEVEX.Drawing;
using DateTimeInterval = ELMEVEX.DateTimeInterval;

namespace ELMEVEX.UI.WPF.Controls.Scheduler
{
	class SchedulerContentSection : GridViewSection
	{
		/// <summary>
		/// Kept between renders and reallocated only when the truncated integer size of the bounds
		/// changes; otherwise it is cleared and reused.
		/// </summary>
		DrawingBitmap m_bitmap;

		protected internal override void OnRender(GridViewDrawingContext context)
		{
			var scheduler = this.GridView as SchedulerControl;
			// Returning here, before PushClip, keeps the push and the final Pop balanced.
			if (scheduler == null || context.Window.Rows.Count==0 || context.Window.Columns.Count==0) return;
			bool isVertical = scheduler.VerticalTimeLine;
			// With the standard transform the second coordinate is the time axis; SwitchXY swaps
			// the axes for horizontal timelines.
			var transform = (scheduler.VerticalTimeLine ? (IOrientationTransform) TransformHelper.Standard : TransformHelper.SwitchXY);
			var taskDescriptior = scheduler.DataSource.TaskDescriptor;
			var view = scheduler.View;

			// These headers lie across the time axis, so the end of the last one gives the full
			// cross-axis extent held in timeSize. For example, a last header at Shift 300 with
			// Size 100 gives 400.
			var headers = (isVertical ? context.Window.Columns : context.Window.Rows);

			var lastHeader = headers[headers.Count - 1];
			int timeSize = lastHeader.Shift+lastHeader.Size;
			// The smaller of the scrolled content extent and the visible time-axis length, so
			// lines stop where content ends when it is shorter than the view.
			double allSize = (scheduler.TimeScroller.ExtentSize < transform.GetHeight(context.Bounds) ? scheduler.TimeScroller.ExtentSize : transform.GetHeight(context.Bounds));

			var customDrawTaskBackgroundDelegate = scheduler.GetCustomDrawTaskBackgroundDelegate();
			var customDrawTaskDelegate = scheduler.GetCustomDrawTaskDelegate();
			
			// The clip is one pixel longer than allSize so the closing line drawn at allSize is
			// not cut off; it is popped at the end of OnRender.
			context.Dc.PushClip(new RectangleGeometry(transform.ToRect(0, 0, timeSize, allSize+1)));

			var colorDelegate = taskDescriptior.ColorDelegate;
			var borderColorDelegate = taskDescriptior.BorderColorDelegate;
			var fontColorDelegate = taskDescriptior.FontColorDelegate;
			var progressDelegate = taskDescriptior.ProgressDelegate;
			var textDelegate = taskDescriptior.TextDelegate;
			var customDrawnDelegate = taskDescriptior.CustomDrawnDelegate;

			var bounds = context.Bounds;
			var cellBorderColor = context.GridStyle.CellBorderColor;
			var cellBackgroundColor = context.GridStyle.CellBackgroundColor;
			var cellBackgroundLightColor = context.GridStyle.CellBackgroundLightColor;
			var cellInnerBorderColor = context.GridStyle.CellInnerBorderColor;

			bool selected = scheduler.SelectedTasks.Count > 0;
			bool progressBarOnBackground = scheduler.ProgressBarOnBackground;
			bool fadeNotSelectedOrNotConnected = scheduler.FadeNotSelectedOrNotConnected;
			// Faded tasks are lerped toward white by these amounts, so during a move or resize
			// they keep more of their own colour.
			float backgroundFadeFactor = scheduler.IsMovingOrResizingMode ? 0.6f : 0.9f;
			float borderFadeFactor = scheduler.IsMovingOrResizingMode ? 0.3f : 0.6f;

			// The cross-axis headers currently in the window. Graph lookup, marker ends, the now
			// line and separators all use them.
			var windowHeaders = context.Window.GetHeaders(scheduler.VerticalTimeLine ? Orientation.Horizontal : Orientation.Vertical);

			context.Dc.DrawRectangle(context.Cache.GetSolidBrush(cellBackgroundColor), null, bounds);

			// A fresh bitmap is made only on a size change; otherwise clearing it avoids
			// reallocating every frame.
			if (m_bitmap == null || m_bitmap.Width != (int)bounds.Width || m_bitmap.Height != (int)bounds.Height)
				m_bitmap = new DrawingBitmap((int)bounds.Width, (int)bounds.Height);
			else
				m_bitmap.Clear();

			// Work-time bands go in first, so every later line and task is drawn over them.
			foreach (var workTime in view.WorkTimes)
			{
				m_bitmap.DrawRectangle(workTime.Color ?? cellBackgroundLightColor, System.Windows.Media.Colors.Transparent,
					workTime.Bounds);
			}

			if (scheduler.ShowInnerLines)
			{
				// Inner time lines are drawn only for scales up to one day.
				if (scheduler.TimeScroller.Scale.TotalHours <= TimeSpan.FromDays(1).TotalHours)
				{
					// Scales up to 12 hours step by the scale itself, while scales between 12 and
					// 24 hours step by a whole day.
					var scale = scheduler.TimeScroller.Scale.TotalHours <= 12 ? scheduler.TimeScroller.Scale : TimeSpan.FromDays(1);
					var interval = scheduler.TimeScroller.ViewportInterval;
					// Snaps the viewport start down to a multiple of the scale within its day. For
					// example, 09:40 with a 2-hour scale loses 1:40 and starts at 08:00.
					var time = new DateTime(interval.Start.Ticks - (interval.Start.TimeOfDay.Ticks%scale.Ticks));
					if (scheduler.TimeScroller.Scale.TotalHours == 24*7)
					{
						if (time.DayOfWeek != DayOfWeek.Sunday)
							time = time.AddDays(-1*((int) time.DayOfWeek - (int) DayOfWeek.Sunday));
					}
					// Each line stops two pixels short of the cross-axis end.
					for (;
						time <= interval.End;
						time += scale)
					{
						var p = scheduler.TimeScroller.DateTimeToPossitionOnScreen(time);
						if (isVertical)
							m_bitmap.DrawLine(0, (int) p, timeSize - 2, (int) p, cellInnerBorderColor);
						else
							m_bitmap.DrawLine((int) p, 0, (int) p, timeSize - 2, cellInnerBorderColor);
					}
				}

				// A border line at the end position of every time-scale section.
				foreach (var scaleSection in view.TimeScaleSections)
				{
					var startLinePoint = transform.ToPoint(0, scaleSection.EndPosition);
					var finishLinePoint = transform.ToPoint(timeSize - 1, scaleSection.EndPosition);


					m_bitmap.DrawLine(startLinePoint, finishLinePoint, cellBorderColor);
				}
			}

			// When the content is shorter than the visible area, a closing line marks where it
			// ends.
			if (allSize < transform.GetHeight(context.Bounds))
			{
				var startLinePoint = transform.ToPoint(0, allSize);
				var finishLinePoint = transform.ToPoint(timeSize - 1, allSize);

				m_bitmap.DrawLine(startLinePoint, finishLinePoint, cellBorderColor);
			}

			foreach (var graph in view.Graphs)
			{
				// A graph is drawn only if its element's header is in the window.
				var header = windowHeaders.FirstOrDefault(x => Equals(x.Data, graph.Element));

				if (header == null) continue;
				// The two points are mirrored, so under the standard transform min is the header
				// start and max its end minus two. Under the swapped transform the ends trade
				// places, letting min exceed max.
				var min = transform.GetX(new Point(header.Shift, header.Shift + header.Size - 2));
				var max = transform.GetX(new Point(header.Shift + header.Size - 2, header.Shift));

				// Step and StepWithFill share RenderStepGraph and differ only in the fill flag;
				// every other type is drawn as a line graph.
				if (graph.Grap.Type == SchedulerGraphType.Step)
				{
					this.RenderStepGraph(context, m_bitmap, transform, graph, min, max, false);
				}
				else if (graph.Grap.Type == SchedulerGraphType.StepWithFill)
				{
					this.RenderStepGraph(context, m_bitmap, transform, graph, min, max, true);
				}
				else
				{
					this.RenderLineGraph(context, m_bitmap, transform, graph, min, max);
				}
			}

			foreach (var timeMarker in view.Markers)
			{
				if (!timeMarker.Visible) continue;
				// A marker tied to an element spans only from StartShift to EndShift. It gets
				// tapering caps at both ends: a 5-pixel tick and a 3-pixel tick on each side of
				// the joining line.
				if (timeMarker.Element != null)
				{
					m_bitmap.DrawLine(transform.ToPoint(timeMarker.StartShift, timeMarker.DateTimePossition - 2), transform.ToPoint(timeMarker.StartShift, timeMarker.DateTimePossition+ 2), timeMarker.Color);
					m_bitmap.DrawLine(transform.ToPoint(timeMarker.StartShift + 1, timeMarker.DateTimePossition - 1), transform.ToPoint(timeMarker.StartShift + 1, timeMarker.DateTimePossition + 1), timeMarker.Color);

					m_bitmap.DrawLine(transform.ToPoint(timeMarker.StartShift+2, timeMarker.DateTimePossition), transform.ToPoint(timeMarker.EndShift-4, timeMarker.DateTimePossition), timeMarker.Color);

					m_bitmap.DrawLine(transform.ToPoint(timeMarker.EndShift-3, timeMarker.DateTimePossition-1), transform.ToPoint(timeMarker.EndShift-3, timeMarker.DateTimePossition + 1), timeMarker.Color);
					m_bitmap.DrawLine(transform.ToPoint(timeMarker.EndShift-2, timeMarker.DateTimePossition-2), transform.ToPoint(timeMarker.EndShift-2, timeMarker.DateTimePossition+2), timeMarker.Color);
				}
				else
				{
					// A marker without an element spans the full width of all window headers.
					var startLinePoint = transform.ToPoint(0, timeMarker.DateTimePossition);
					var finishLinePoint = transform.ToPoint(windowHeaders.Last().Shift + windowHeaders.Last().Size - 1, timeMarker.DateTimePossition);

					m_bitmap.DrawLine(startLinePoint, finishLinePoint, timeMarker.Color);
				}

			}

			{

				// The now line crosses every window header and uses the grid's special line
				// colour.
				var nowLinePossitionStart = transform.ToPoint(0, view.NowPossition);
				var nowLinePossitionFinish = transform.ToPoint(windowHeaders.Last().Shift + windowHeaders.Last().Size - 1, view.NowPossition);

				m_bitmap.DrawLine(nowLinePossitionStart, nowLinePossitionFinish, context.GridStyle.SpecialLineColor);

				// A separator at the far edge of each header, running along the time axis from 0
				// to allSize.
				foreach (var header in windowHeaders)
				{
					var finishLinePoint = transform.ToPoint(header.Shift + header.Size - 1, 0);
					var finishLinePoint2 = transform.ToPoint(header.Shift + header.Size - 1, allSize);

					m_bitmap.DrawLine(finishLinePoint, finishLinePoint2, cellBorderColor);
				}
			}

			// Runs only when something is selected and fading is on. Visible tasks not used with a
			// connection are painted washed toward white before the connections, so connection
			// lines sit on top of them. A selected task without a connection is painted here and
			// then again at full colour below.
			if (selected && fadeNotSelectedOrNotConnected)
			{
				this.Execute(view.Tasks.Values, item =>
				{
					if (item.Visible)
					{
						if (!item.UseWithConnection)
						{
							var backgroundColor = colorDelegate(item.Data).Lerp(Colors.White, backgroundFadeFactor);
							var boderColor = borderColorDelegate(item.Data).Lerp(Colors.White, borderFadeFactor);

							m_bitmap.DrawRectangle(backgroundColor, boderColor, item.Bounds);
						}
					}
				});
			}

			// Each connection is a polyline joining consecutive points, with coordinates truncated
			// to whole pixels.
			foreach (var conn in view.Connections)
			{
				var color = conn.Color;

				var graphicsPath = conn.Points;

				for (int i = 1; i < graphicsPath.Length; i++)
					m_bitmap.DrawLine((int) graphicsPath[i - 1].X, (int) graphicsPath[i - 1].Y, (int) graphicsPath[i].X, (int) graphicsPath[i].Y, color);
			}

			// Full-colour pass: when nothing is selected or fading is off, every visible task
			// qualifies; otherwise only connected or selected tasks do.
			this.Execute(view.Tasks.Values, item =>
			{
				if (item.Visible)
				{
					if (!selected || item.UseWithConnection || item.Selected ||
							!fadeNotSelectedOrNotConnected)
					{
						var itemBounds = item.Bounds;
						var backgroundColor = colorDelegate(item.Data);
						var boderColor = borderColorDelegate(item.Data);

						if (item.Selected)
						{
							// Selected tasks get a border darkened 15% toward black.
							boderColor = boderColor.Lerp(Colors.Black, 0.15f);
						}

						if (progressDelegate != null && progressBarOnBackground)
						{
							if (itemBounds.Width>2)
							{
								// Progress is clamped to 0..1 and spread over the inner width. For
								// example, a width of 102 and progress 0.25 gives a 25-pixel
								// darker strip starting one pixel in, followed by 75 pixels of
								// normal background.
								var progress = progressDelegate(item.Data).ValueToRange(0, 1)*(itemBounds.Width - 2);
								var rectProgress = new Rect(itemBounds.X + 1, itemBounds.Y, progress, itemBounds.Height);
								var rect = new Rect(itemBounds.X + 1 + progress, itemBounds.Y, itemBounds.Width - progress - 2,
									itemBounds.Height);

								m_bitmap.DrawRectangle(backgroundColor.Lerp(Colors.Black, 0.15f), Colors.Transparent, rectProgress);
								m_bitmap.DrawRectangle(backgroundColor, Colors.Transparent, rect);
							}
							// The border is drawn after, and over, the two fills.
							m_bitmap.DrawRectangle(Colors.Transparent, boderColor, itemBounds);
						}
						else
						{
							m_bitmap.DrawRectangle(backgroundColor, boderColor, itemBounds);
						}
						// Selected tasks bigger than 3 pixels each way get an inner outline
						// lightened toward white.
						if (item.Selected && itemBounds.Width > 3 && itemBounds.Height > 3)
							m_bitmap.DrawRectangle(Colors.Transparent, boderColor.Lerp(Colors.White, 0.45f), new Rect(itemBounds.Left + 1, itemBounds.Top + 1, itemBounds.Width - 2, itemBounds.Height - 2));


						// When progress is not on the background, a thin bar near the bottom edge
						// is drawn instead, for boxes at least 6×6.
						if (progressDelegate!=null && !progressBarOnBackground && itemBounds.Width >= 6 && itemBounds.Height >= 6)
						{
							var progressF = progressDelegate(item.Data).ValueToRange(0, 1);

							if (progressF > 0)
							{
								var y1 = (double)itemBounds.Bottom - 4;
								var y2 = (double)itemBounds.Bottom - 3;

								var x1 = (double)itemBounds.Left + 1;
								var x2 = (double)itemBounds.Right - 2;


								// For example, Left 10 and Right 110 give x1 11 and x2 108, so
								// progress 0.5 puts midX at 59.5. The two lower rows are
								// border-coloured left of midX and white to its right.
								var midX = x1 + progressF * (x2 - x1);

								m_bitmap.DrawLine(x1, y1, x2 ,y1, boderColor);
								m_bitmap.DrawLine(midX, y2, x2, y2, Colors.White);
								m_bitmap.DrawLine(midX, y2+1, x2, y2+1, Colors.White);
								m_bitmap.DrawLine(x1, y2, midX, y2, boderColor);
								m_bitmap.DrawLine(x1, y2 + 1, midX, y2 + 1, boderColor);
							}
						}

						// This hook is invoked from the Parallel.ForEach workers, so calls for
						// different elements may run concurrently.
						customDrawTaskBackgroundDelegate?.Invoke(scheduler,
							new SchedulerCustomDrawObjectEventArgs(item.Data, item.Bounds, context, m_bitmap, transform));
					}
				}
			});

			// Copies the bitmap onto the context; the text and icons below are drawn straight onto
			// the context over it.
			m_bitmap.ToContext(context.Dc, 0, 0);

			foreach (var item in view.Tasks.Values)
			{
				// Custom-drawn tasks skip the visibility, size and fading checks and go only to
				// the custom draw delegate.
				if (customDrawnDelegate != null && customDrawnDelegate(item.Data))
				{
					if (customDrawTaskDelegate != null)
					{
						customDrawTaskDelegate.Invoke(scheduler,
							new SchedulerCustomDrawObjectEventArgs(item.Data, item.Bounds, context, m_bitmap, transform));
					}
				}
				else
				{
					if (item.Visible)
					{
						// Text and icons need a box wider than 25 and taller than 15 pixels.
						if (item.Bounds.Width > 25)
						{
							if (item.Bounds.Height > 15)
							{
								if (!selected || item.UseWithConnection || item.Selected ||
										!fadeNotSelectedOrNotConnected)
								{
									var itemBackgroundColor = colorDelegate(item.Data);
									var itemFontColor = fontColorDelegate != null ? fontColorDelegate(item.Data) : context.GridStyle.ContentFontColor;

									// The grid style picks the final text colour from the
									// background and the requested font colour.
									var connectedFontColor = context.GridStyle.GetFontColor(itemBackgroundColor, itemFontColor);

									if (item.Icons.Count == 0)
									{
										context.DrawText(textDelegate(item.Data), connectedFontColor,
											new Rect(item.Bounds.Left + 4, item.Bounds.Top + 2, item.Bounds.Width - 8, item.Bounds.Height),
											AlignmentX.Left,
												AlignmentY.Top);
									}
									else
									{
										// Icons fill columns from top to bottom. moveRightLeft
										// tracks the right edge of the icon area and moveLeftTop
										// stays at the box top, so the text goes beside the icons.
										var currLeft = item.Bounds.Left + 2;
										var currTop = item.Bounds.Top + 2;
										var moveLeftTop = item.Bounds.Top;
										var moveRightLeft = item.Bounds.Left;

										foreach (string icon in item.Icons)
										{
											var bitmap = view.Icons.TryGetValueDefault(icon);
											if (bitmap == null) continue;

											// Icons are scaled to fit 16×16, and any that ends up
											// under 10 pixels in either dimension is skipped.
											var scale = Tools.ImageHelper.ImageScale(bitmap.Width, bitmap.Height, 16, 16);
											var width = scale.Width;
											var height = scale.Height;


											if (width < 10 || height < 10) continue;

											// When an icon would overrun the bottom, a new column
											// starts to the right of the widest column so far.
											if (currTop + height + 2 > item.Bounds.Bottom)
											{
												currLeft = moveRightLeft + 2;
												currTop = item.Bounds.Top + 2;
											}

											if (moveRightLeft < currLeft + width)
											{
												moveRightLeft = currLeft + width;
											}
											// Layout stops once the icon area would pass the right
											// edge.
											if (moveRightLeft + 2 > item.Bounds.Right)
												break;

											var rect = new Rect(currLeft, currTop, width, height);
											if (item.Bounds.Contains(rect)) context.Dc.DrawImage(bitmap, rect);

											currTop += height + 2;
										}

										// Text is drawn only if more than 15 pixels remain to the
										// right of the icons.
										if (item.Bounds.Right > moveRightLeft + 15)
										{
											if (item.Bounds.Bottom > moveLeftTop + 15)
											{
												context.DrawText(textDelegate(item.Data), connectedFontColor,
											new Rect(moveRightLeft + 4, moveLeftTop + 2, item.Bounds.Right - moveRightLeft - 8, item.Bounds.Bottom - moveLeftTop - 4),
														AlignmentX.Left,
														AlignmentY.Top);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			context.Dc.Pop();
		}

		/// <summary>
		/// Each point's value is clamped to the scale range, normalised to 0..1 and mapped between
		/// min and max. For example, a scale of 0..100 and a value of 150 clamps to 100, normalises
		/// to 1 and lands on max. Consecutive points are joined, from StartPointIndex up to but not
		/// including EndPointIndex.
		/// </summary>
		private void RenderLineGraph(GridViewDrawingContext context, DrawingBitmap mBitmap, IOrientationTransform transform, ElementGraph graph, double min, double max)
		{
			Point prev = new Point();
			var color = graph.Grap.Color;
			var colorFilled = color.Lerp(Colors.White, 0.6f);

			for (int i = graph.StartPointIndex; i < graph.EndPointIndex; i++)
			{
				double value0 = graph.Grap.Points[i].Value.ValueToRange(
					graph.ScaleMinValue, graph.ScaleMaxValue);
				value0 = (value0 - graph.ScaleMinValue) / (graph.ScaleMaxValue - graph.ScaleMinValue);

				double xWindow = graph.Grap.Points[i].DateTimePossition;

				double x = (max - min) * value0 + min;

				Point p = transform.ToPoint(x, xWindow);

				if (i > graph.StartPointIndex)
				{
					m_bitmap.DrawLine(prev, p, color);
				}

				prev = p;
			}
		}

		private void RenderStepGraph2(GridViewDrawingContext context, DrawingBitmap mBitmap, IOrientationTransform transform, ElementGraph graph, double min, double max, bool fill)
		{
			var color = graph.Grap.Color;
			var colorFilled = color.Lerp(Colors.White, 0.6f);
			var reverse = min > max;

			double yPrev = 0;
			double xPrev = 0;

			for (int i = graph.StartPointIndex; i < graph.EndPointIndex; i++)
			{
				var y = graph.Grap.Points[i].DateTimePossition;

				double value0 = graph.Grap.Points[i].Value.ValueToRange(
					graph.ScaleMinValue, graph.ScaleMaxValue);
				value0 = (value0 - graph.ScaleMinValue) / (graph.ScaleMaxValue - graph.ScaleMinValue);

				var x = (max - min) * value0 + min;

				if (i > graph.StartPointIndex)
				{
					var x2 = y; var y2 = xPrev;

					var a = transform.ToPoint(xPrev, yPrev); var b = transform.ToPoint(y2, x2 - 1);
					var c = transform.ToPoint(x, y - 1);

					if (fill)
					{
						var a2 = transform.ToPoint(xPrev, yPrev);
						var c2 = transform.ToPoint(min + (reverse ? 1 : -1), x2);

						m_bitmap.DrawRectangle(colorFilled, Colors.Transparent, new Rect(a2, c2));
					}

					m_bitmap.DrawLine(a, b, color);

					m_bitmap.DrawLine(b, c, color);
				}

				yPrev = y;
				xPrev = x;
			}
		}

		/// <summary>
		/// Each point holds its value until the next point's time. The previous level runs to one
		/// pixel before the new point, then a step moves to the new level; the optional fill covers
		/// the area between the zero baseline and the held level.
		/// </summary>
		private void RenderStepGraph(GridViewDrawingContext context, DrawingBitmap mBitmap, IOrientationTransform transform, ElementGraph graph, double min, double max, bool fill)
		{
			var color = graph.Grap.Color;
			var colorFilled = color.Lerp(Colors.White, 0.6f);

			var reverse = min > max;

			// Maps value zero to a pixel baseline. For example, a scale of -50..150 with min 0 and
			// max 98 normalises zero to 0.25, giving 24.5.
			var zero = 0.0.ValueToRange(graph.ScaleMinValue, graph.ScaleMaxValue);
			zero = (zero - graph.ScaleMinValue) / (graph.ScaleMaxValue - graph.ScaleMinValue);
			zero = (max - min) * zero + min;

			double yPrev = 0;
			double xPrev = 0;

			for (int i = graph.StartPointIndex; i < graph.EndPointIndex; i++)
			{
				var y = graph.Grap.Points[i].DateTimePossition;

				// Non-negative values are clamped only from above and negative ones only from
				// below before being mapped like the baseline.
				var nonNegative = graph.Grap.Points[i].Value >= 0;

				double x;

				if (nonNegative)
				{
					var value0 = DataHelper.Min(graph.Grap.Points[i].Value, graph.ScaleMaxValue);
					value0 = (value0 - graph.ScaleMinValue) / (graph.ScaleMaxValue - graph.ScaleMinValue);
					x = (max - min) * value0 + min;
				}
				else
				{
					var value0 = DataHelper.Max(graph.Grap.Points[i].Value, graph.ScaleMinValue);
					value0 = (value0 - graph.ScaleMinValue) / (graph.ScaleMaxValue - graph.ScaleMinValue);
					x = (max - min) * value0 + min;
				}


				if (i > graph.StartPointIndex)
				{

					var x0 = y;
					var y0 = xPrev;

					// a is the previous level at the previous time, b is the previous level one
					// pixel before this point's time, and c is the new level at that same time.
					var a = transform.ToPoint(xPrev, yPrev); var b = transform.ToPoint(y0, x0 - 1);
					var c = transform.ToPoint(x, y - 1);

					if (fill)
					{
						// The fill runs from the held level to the baseline, or the reverse for
						// negatives. It shifts the baseline by one pixel when zero sits exactly on
						// max in normal direction or on min when reversed.
						var a2 = transform.ToPoint(nonNegative ? xPrev : (zero + ((zero==max && !reverse) ? 1 : 0)), yPrev);
						var c2 = transform.ToPoint(nonNegative ? zero + ((zero == min && reverse) ? 1 : 0) : xPrev, y);
						var rect = new Rect(a2, c2);

						m_bitmap.DrawRectangle(colorFilled, Colors.Transparent, rect);
					}

					m_bitmap.DrawLine(a, b, color);

					m_bitmap.DrawLine(b, c, color);
				}

				yPrev = y;
				xPrev = x;
			}
		}

		/// <summary>
		/// Groups tasks by Element and runs each group on Parallel.ForEach, so one element's tasks
		/// run in order on a single worker while different elements may draw at the same time. The
		/// call returns after every group has finished.
		/// </summary>
		private void Execute(IEnumerable<Task> collection, Action<Task> action)
		{
			Parallel.ForEach(collection.GroupBy(x=>x.Element), x =>
			{
				foreach (var y in x)
					action(y);
			});
		}
	}
}
