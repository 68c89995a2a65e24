/*
 * Base for grid sections. Bounds is the section's place in grid coordinates and is set internally,
 * while ContentBounds has the same size at the origin. Arrange and OnRender are empty for
 * subclasses to override, and a Visible change makes an attached grid arrange again.
 */
using System.Windows;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewSection : GridViewElement
    {
        private bool _visible = true;

        private Rect _bounds;

        public Rect Bounds
        {
            get { return _bounds; }
            internal set { _bounds = value; }
        }

        public Rect ContentBounds
        {
            get { return new Rect(0, 0, _bounds.Width, _bounds.Height); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    if (GridView != null)
                    {
                        GridView.InvalidateArrange();
                    }
                }
            }
        }

        protected internal virtual void Arrange()
        {
        }

        protected internal virtual void OnRender(GridViewDrawingContext context)
        {
        }

        /// <summary>
        /// Converts the pointer position to section-local coordinates; for example, Bounds at (100,
        /// 20) and the pointer at (130, 25) give (30, 5).
        /// </summary>
        protected Point GetMousePossition(System.Windows.Input.MouseEventArgs e)
        {
            var point = e.GetPosition(GridView);
            var bounds = Bounds; point.Offset(-bounds.X, -bounds.Y);
            return point;
        }
    }
}
