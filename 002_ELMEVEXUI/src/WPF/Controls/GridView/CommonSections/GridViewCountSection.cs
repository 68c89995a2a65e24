/*
 * Draws a centered "N tasks / M ms" line from the grid's rendered element count and render time,
 * and draws nothing when the grid does not implement IGridViewCount.
 */
namespace ELMEVEX.UI.WPF.Controls.GridView.CommonSections
{
    internal class GridViewCountSection : GridViewSection
    {
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var count = GridView as IGridViewCount; if (count == null) return;

            var elementCount = count.RenderElementCount;
            var renderTime = count.RenderTime;

            context.DrawTextCenter(elementCount + " tasks / " + renderTime + " ms", context.GridStyle.FontColor, context.Bounds);
        }
    }
}
