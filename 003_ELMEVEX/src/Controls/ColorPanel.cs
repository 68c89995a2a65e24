/*
 * A Panel that fills itself with BackColor and draws a one-pixel border on whichever edges the
 * BorderEdgeStyle flags select. CanDrawSite tests one flag, and DisplayRectangle, GetPreferredSize
 * and OnPaint each ask it per edge. As a result the area given to child controls shrinks by one
 * pixel for each drawn edge, so docked children leave the border visible. Changing the edges lays
 * out and repaints again once a handle exists.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ELMEVEX.Controls
{
    public class ColorPanel : Panel
    {
        private Color m_borderColor = Color.Silver;
        private BorderEdgeStyle _borderEdgeStyle = ELMEVEX.Controls.BorderEdgeStyle.All;

        /// <summary>
        /// True when any edge flag is set; setting true selects all edges and setting false selects
        /// none.
        /// </summary>
        public bool ShowBorder { get => BorderEdgeStyle != 0; set { if (ShowBorder != value) BorderEdgeStyle = (value ? BorderEdgeStyle.All : BorderEdgeStyle.None); } }

        [DefaultValue(typeof(Color), "Silver")]
        public Color BorderColor { get => m_borderColor; set { if (m_borderColor != value) { m_borderColor = value; if (IsHandleCreated) Invalidate(); } } }

        [DefaultValue(BorderEdgeStyle.All)]
        public BorderEdgeStyle BorderEdgeStyle
        {
            get { return _borderEdgeStyle; }
            set
            {
                if (_borderEdgeStyle != value)
                {
                    _borderEdgeStyle = value;
                    if (IsHandleCreated)
                    {
                        // Layout must run again because DisplayRectangle depends on the edges, so
                        // docked children have to be moved.
                        PerformLayout();
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Example: with only Top and Left set on a 100x50 panel, the base rectangle (0,0,100,50)
        /// becomes (1,1,99,49).
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                int top = CanDrawSite(BorderEdgeStyle.Top) ? 1 : 0;
                int bottom = CanDrawSite(BorderEdgeStyle.Bottom) ? 1 : 0;
                int left = CanDrawSite(BorderEdgeStyle.Left) ? 1 : 0;
                int right = CanDrawSite(BorderEdgeStyle.Right) ? 1 : 0;
                var displayRectangle = base.DisplayRectangle;
                displayRectangle.X += left;
                displayRectangle.Y += top;
                displayRectangle.Width -= left + right;
                displayRectangle.Height -= (top + bottom);
                return displayRectangle;
            }
        }

        public ColorPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size preferredSize = base.GetPreferredSize(proposedSize);
            if (CanDrawSite(BorderEdgeStyle.Top))
            {
                preferredSize.Height++;
            }
            if (CanDrawSite(BorderEdgeStyle.Bottom))
            {
                preferredSize.Height++;
            }
            if (CanDrawSite(BorderEdgeStyle.Left))
            {
                preferredSize.Width++;
            }
            if (CanDrawSite(BorderEdgeStyle.Right))
            {
                preferredSize.Width++;
            }

            return preferredSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen pen = new Pen(this.BorderColor))
            {
                using (Brush brush = new SolidBrush(this.BackColor))
                {
                    // One pixel smaller than the control, so the Right and Bottom lines land on
                    // the last visible column and row.
                    Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                    e.Graphics.FillRectangle(brush, rect);
                    if (CanDrawSite(BorderEdgeStyle.Top))
                    {
                        e.Graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                    }
                    if (CanDrawSite(BorderEdgeStyle.Bottom))
                    {
                        e.Graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    }
                    if (CanDrawSite(BorderEdgeStyle.Left))
                    {
                        e.Graphics.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                    }
                    if (CanDrawSite(BorderEdgeStyle.Right))
                    {
                        e.Graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
                    }
                }
            }
            // Called after the border is drawn, so Paint subscribers draw on top of it.
            base.OnPaint(e);
        }

        /// <summary>
        /// True only if every bit of site is set in BorderEdgeStyle.
        /// </summary>
        private bool CanDrawSite(BorderEdgeStyle site)
        {
            return (BorderEdgeStyle & site) == site;
        }
    }
}
