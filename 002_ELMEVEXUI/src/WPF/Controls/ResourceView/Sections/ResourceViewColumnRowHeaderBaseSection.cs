/*
 * Shared drawing for row and column headers. Each visible header is clipped to its bounds and
 * filled with the header colour, or with a gold-tinted colour when the subclass reports it
 * selected. It then gets one border line and its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ELMEVEX.Drawing;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;

namespace ELMEVEX.UI.WPF.Controls.ResourceView.Sections
{
	internal abstract class ResourceViewColumnRowHeaderBaseSection : GridViewClassicHeaderSection
	{
		protected internal abstract bool IsSelected(GridViewHeader header);

		protected internal override void OnRender(GridViewDrawingContext context)
		{
			var hb = context.Cache.GetSolidBrush(context.GridStyle.HeaderBackgroundColor);
			// The selected fill lies 70% of the way from the header background toward gold.
			var sb = context.Cache.GetSolidBrush(ColorHelper.Lerp(context.GridStyle.HeaderBackgroundColor, Colors.Gold, 0.7f));
			var pen = context.Cache.GetSimplePen(context.GridStyle.HeaderBorderColor);

			foreach (var header in context.Window.GetHeaders(this))
			{
				using (var c = context.Clip(header.GetBounds(this)))
				{
					var b = c.Bounds;
					context.Dc.DrawRectangle(IsSelected(header) ? sb : hb, null, b);
					// Vertical headers get a right-edge line and centred text; horizontal headers
					// get a bottom-edge line.
					if (Orientation == Orientation.Vertical)
						context.Dc.DrawLine(pen, b.TopRight, b.BottomRight);
					else
						context.Dc.DrawLine(pen, b.BottomLeft, b.BottomRight);

					if (Orientation == Orientation.Vertical)
						context.DrawTextCenter(GetHeaderText(header.Data), context.GridStyle.FontColor, b);
					else
					{
						// Horizontal text is left-aligned and inset 5 pixels from the left edge.
						b.X += 5;
						b.Width -= 5;
						context.DrawText(GetHeaderText(header.Data), context.GridStyle.FontColor, b, AlignmentX.Left, AlignmentY.Center);
					}
				}
			}
		}
	}
}
