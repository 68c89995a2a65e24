/*
 * Renders the body of a resource view. Bucket backgrounds, task boxes and grid lines are painted
 * into an off-screen bitmap and copied onto the drawing context, and bucket and task text is then
 * drawn directly on top. Colours and text come from the data source's bucket and task descriptors.
 * A transform either keeps or swaps X and Y, so one code path serves both orientations. When a
 * task is selected and fading is on, tasks that are neither selected nor connected are drawn pale
 * and get no text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using ELMEVEX.Drawing;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.UI.WPF.Tools;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Sections
{
	public class ResourceViewContentSection : GridViewSection
	{
		/// <summary>
		/// Reused across renders while the section size stays the same.
		/// </summary>
		DrawingBitmap m_bitmap;

		protected internal override void OnRender(GridViewDrawingContext context)
		{
			var resourceView = this.GridView as ResourceViewControl;
			if (resourceView == null)
				return;

			// Nothing is drawn without at least one visible row and one visible column, which also
			// keeps the last-header lookups below in range.
			if (context.Window.Rows.Count == 0 || context.Window.Columns.Count == 0)
				return;

			var verticalRow = resourceView.VerticalRow;
			var transform = verticalRow ? TransformHelper.Standard : TransformHelper.SwitchXY;

			var dataSource = resourceView.DataSource;
			var bucketDescriptor = dataSource.BucketDescriptor;
			var taskDescriptor = dataSource.TaskDescriptor;
			var view = resourceView.View;

			// Headers are picked by orientation so that, after the transform, rows lie along one
			// axis and columns along the other.
			var headersRow = verticalRow ? context.Window.Rows : context.Window.Columns;
			var headersCol = verticalRow ? context.Window.Columns : context.Window.Rows;

			var lastHeaderRow = headersRow[headersRow.Count - 1];
			// The far edge of the last visible header: Shift 300 with Size 30 gives 330.
			var endRow = lastHeaderRow.Shift + lastHeaderRow.Size;
			var lastHeaderCol = headersCol[headersCol.Count - 1];
			var endCol = lastHeaderCol.Shift + lastHeaderCol.Size;

			var customDrawTaskBackgroundDelegate = resourceView.GetCustomDrawTaskBackgroundDelegate();

			// Clips to the area the visible headers cover, plus one pixel on the row axis.
			context.Dc.PushClip(new RectangleGeometry(transform.ToRect(0, 0, endCol, endRow + 1)));

			var taskColorDelegate = taskDescriptor.ColorDelegate;
			var taskBorderColorDelegate = taskDescriptor.BorderColorDelegate;
			var taskFontColorDelegate = taskDescriptor.FontColorDelegate;
			var taskTextDelegate = taskDescriptor.TextDelegate;
			var bucketColorDelegate = bucketDescriptor.ColorDelegate;
			var bucketBarColorDelegate = bucketDescriptor.BarColorDelegate;
			var bucketFontColorDelegate = bucketDescriptor.FontColorDelegate;
			var bucketTextDelegate = bucketDescriptor.TextDelegate;

			var b = context.Bounds;

			var cellBorderColor = context.GridStyle.CellBorderColor;
			var cellBackgroundColor = context.GridStyle.CellBackgroundColor;
			var cellBackgroundLightColor = context.GridStyle.CellBackgroundLightColor;
			var anyTaskSelected = resourceView.SelectedTasks.Count > 0;
			var fadeNotSelectedOrNotConnected = resourceView.FadeNotSelectedOrNotConnected;
			// The bucket header bar counts as shown only when it is enabled and has a positive
			// size.
			var isBucketHeaderShown = resourceView.IsBucketHeaderVisible && resourceView.BucketHeaderSize > 0;

			context.Dc.DrawRectangle(context.Cache.GetSolidBrush(cellBackgroundColor), null, b);

			// A new bitmap is made only when the size changes; otherwise the existing one is
			// cleared and reused.
			if (m_bitmap == null || m_bitmap.Width != (int)b.Width || m_bitmap.Height != (int)b.Height)
				m_bitmap = new DrawingBitmap((int)b.Width, (int)b.Height);
			else
				m_bitmap.Clear();

			m_bitmap.TryLock();

			Execute(view.Buckets.Values, Bucket =>
			{
				if (!Bucket.Visible)
					return;
				
				// The bucket fill uses the descriptor colour when one is set, otherwise the light
				// cell background.
				m_bitmap.DrawRectangle(bucketColorDelegate != null ? bucketColorDelegate(Bucket.Data) : cellBackgroundLightColor, Colors.Transparent, Bucket.ContentBounds);
				if (isBucketHeaderShown)
				{
					m_bitmap.DrawRectangle(bucketBarColorDelegate != null ? bucketBarColorDelegate(Bucket.Data) : cellBackgroundLightColor, Colors.Transparent, Bucket.HeaderBounds);
					// The line under the header bar stops one pixel short of its right edge.
					m_bitmap.DrawLine(Bucket.HeaderBounds.Left, Bucket.HeaderBounds.Bottom, Bucket.HeaderBounds.Right - 1, Bucket.HeaderBounds.Bottom, cellBorderColor);
				}

				foreach (var Task in Bucket.Tasks)
				{
					if (!Task.Visible)
						continue;

					// Full drawing applies when nothing is selected, when fading is off, or when
					// the task is selected or connected; only the remaining case reaches the faded
					// branch.
					if (!anyTaskSelected || Task.UseWithConnection || Task.Selected || !fadeNotSelectedOrNotConnected)
					{
						var bounds = Task.Bounds;
						var fillColor = taskColorDelegate(Task.Data);
						var borderColor = taskBorderColorDelegate(Task.Data);
						if (Task.Selected)
							borderColor = ColorHelper.Lerp(borderColor, Colors.Black, 0.15f);

						m_bitmap.DrawRectangle(fillColor, borderColor, bounds);

						if (Task.Selected && bounds.Width > 3 && bounds.Height > 3)
							m_bitmap.DrawRectangle(Colors.Transparent, ColorHelper.Lerp(borderColor, Colors.White, 0.45f), new Rect(bounds.Left + 1, bounds.Top + 1, bounds.Width - 2, bounds.Height - 2));

						if (customDrawTaskBackgroundDelegate != null)
							customDrawTaskBackgroundDelegate(resourceView, new ResourceCustomDrawObjectEventArgs(Task.Data, Task.Bounds, context, m_bitmap, transform));
					}
					else if (anyTaskSelected && fadeNotSelectedOrNotConnected && !Task.UseWithConnection)
					{
						// Faded tasks mix 90% white into the fill and 60% white into the border.
						var fillColor = ColorHelper.Lerp(taskColorDelegate(Task.Data), Colors.White, 0.9f);
						var borderColor = ColorHelper.Lerp(taskBorderColorDelegate(Task.Data), Colors.White, 0.6f);
						m_bitmap.DrawRectangle(fillColor, borderColor, Task.Bounds);
					}
				}
			});

			//vertical lines
			foreach (var s in headersCol)
				m_bitmap.DrawLine(transform.ToPoint(s.Shift + s.Size - 1, 0), transform.ToPoint(s.Shift + s.Size - 1, endRow), cellBorderColor);
			// Grid lines sit on the last pixel of each header (Shift + Size - 1) and run to the
			// far end of the other axis.
			foreach (var s in headersRow)
				m_bitmap.DrawLine(transform.ToPoint(0, s.Shift + s.Size - 1), transform.ToPoint(endCol, s.Shift + s.Size - 1), cellBorderColor);

			// The bitmap is copied before any text is drawn, so the text lands on top of the boxes
			// and lines.
			m_bitmap.ToContext(context.Dc, 0, 0);

			foreach (var Bucket in view.Buckets.Values)
			{
				// A bucket with an empty header rectangle is skipped completely, including its
				// task text.
				if (Bucket.HeaderBounds == Rect.Empty)
					continue;

				var fillColor = bucketBarColorDelegate != null ? bucketBarColorDelegate(Bucket.Data) : cellBackgroundLightColor;
				var orgFontColor = bucketFontColorDelegate != null ? bucketFontColorDelegate(Bucket.Data) : context.GridStyle.ContentFontColor;
				var fontColor = context.GridStyle.GetFontColor(fillColor, orgFontColor);

				if (isBucketHeaderShown)
					context.DrawText(bucketTextDelegate(Bucket.Data), fontColor, new Rect(Bucket.HeaderBounds.Left + 4, Bucket.HeaderBounds.Top + 1, Bucket.HeaderBounds.Width - 8, Bucket.HeaderBounds.Height - 2), AlignmentX.Right, AlignmentY.Center);

				foreach (var Task in Bucket.Tasks)
				{
					// Text is drawn only in tasks wider than 25 and taller than 15 pixels.
					if (!Task.Visible || Task.Bounds.Width <= 25 || Task.Bounds.Height <= 15)
						continue;

					// Same fade rule as the painting pass: faded tasks get no text.
					if (anyTaskSelected && !Task.Selected && !Task.UseWithConnection && fadeNotSelectedOrNotConnected)
						continue;

					var fillColor2 = taskColorDelegate(Task.Data);
					var orgFontColor2 = taskFontColorDelegate != null ? taskFontColorDelegate(Task.Data) : context.GridStyle.ContentFontColor;
					var fontColor2 = context.GridStyle.GetFontColor(fillColor2, orgFontColor2);

					context.DrawText(taskTextDelegate(Task.Data), fontColor2, new Rect(Task.Bounds.Left + 4, Task.Bounds.Top + 2, Task.Bounds.Width - 8, Task.Bounds.Height), AlignmentX.Left, AlignmentY.Top);
				}
			}

			// Removes the clip pushed before painting.
			context.Dc.Pop();
		}

		/// <summary>
		/// Buckets are grouped by column; the groups run in parallel, and the buckets within one
		/// group run in order.
		/// </summary>
		void Execute(IEnumerable<Bucket> collection, Action<Bucket> action)
		{
			Parallel.ForEach(collection.GroupBy(x => x.Column), x =>
			{
				foreach (var se in x)
					action(se);
			});
		}
	}
}
