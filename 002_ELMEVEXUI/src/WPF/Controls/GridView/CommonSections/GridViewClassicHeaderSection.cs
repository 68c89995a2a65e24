/*
 * Paints each header the window reports for this section: a background fill, one border line on
 * the right edge for vertical sections or the bottom edge for horizontal ones, and the header
 * text. Horizontal sections draw left-aligned text with a 5-unit inset, and vertical ones centre
 * it. Each header is drawn inside a clip to its own bounds.
 */
using System.Windows;
using System.Windows.Media;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonSections
{
	public class GridViewClassicHeaderSection : GridViewHeaderSection
	{
		protected internal override void OnRender(GridViewDrawingContext context)
		{
			Brush headerBrush = context.Cache.GetSolidBrush(context.GridStyle.HeaderBackgroundColor);
			Pen borderPen = context.Cache.GetSimplePen(context.GridStyle.HeaderBorderColor);

			foreach (GridViewHeader header in context.Window.GetHeaders(this))
			{
				using (var drawC = context.Clip(header.GetBounds(this)))
				{
					Rect rect = drawC.Bounds;
					context.Dc.DrawRectangle(headerBrush, null, rect);

					if (Orientation == Orientation.Vertical)
					{
						context.Dc.DrawLine(borderPen, rect.TopRight, rect.BottomRight);
					}
					else
					{
						context.Dc.DrawLine(borderPen, rect.BottomLeft, rect.BottomRight);
					}

					if (Orientation == Orientation.Horizontal)
					{
						rect.X += 5;
						rect.Width = System.Math.Max(0, rect.Width - 5);
						context.DrawText(GetHeaderText(header.Data), context.GridStyle.FontColor, rect,
							AlignmentX.Left, AlignmentY.Center);
					}
					else
					{
						context.DrawTextCenter(GetHeaderText(header.Data), context.GridStyle.FontColor, rect);
					}
				}
			}
		}

		/// <summary>
		/// Override this to change the label; the default uses the header data's ToString.
		/// </summary>
		protected virtual string GetHeaderText(object component)
		{
			return component.ToString();
		}
	}
}
