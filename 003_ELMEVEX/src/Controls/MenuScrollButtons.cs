/*
 * Draws the two arrow buttons that scroll a Menu and turns a held mouse button into repeated
 * scroll requests. The abstract base handles input: a press fires ScrollMove once immediately and
 * then every 200 ms from a timer until release or disable, passing which ScrollButton it is. Each
 * subclass builds a polygon outline in DoLayout, clipping 3-pixel corners according to the menu's
 * MenuScrollButtonEdgeStyle and rebuilding it on every size change. It then paints that outline
 * with a vertical gradient, a border and an arrow glyph.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ELMEVEX.Controls {
    internal abstract class MenuScrollButton : Control {
        /// <summary>
        /// A Windows Forms timer whose ticks arrive on the UI thread. It drives auto-repeat
        /// scrolling while a button is held.
        /// </summary>
        private readonly Timer timer = new Timer();
        private bool _pressed;
        private readonly Menu _menu;
        private readonly ScrollButton _scrollButton;
        internal abstract void DoLayout(MenuScrollButtonEdgeStyle style);
        protected abstract void DrawButton(PaintEventArgs e);

        public event ScrollMove ScrollMove;

        public bool Pressed {
            get { return _pressed; }
            set { _pressed = value; }
        }

        public Menu Menu {
            get { return _menu; }
        }

        public ScrollButton ScrollButton {
            get { return _scrollButton; }
        }

        /// <summary>
        /// The owner is dereferenced here, so it must not be null. DoLayout runs from this base
        /// constructor, before the subclass constructor body, and uses the control's initial size.
        /// The SizeChanged handler later rebuilds the outline for the real size.
        /// </summary>
        public MenuScrollButton(Menu ower, ScrollButton type) {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            _scrollButton = type;
            _menu = ower;
            MouseDown += new MouseEventHandler(MenuScrollButton_MouseDown);
            MouseUp += new MouseEventHandler(MenuScrollButton_MouseUp);
            EnabledChanged += new EventHandler(MenuScrollButton_EnabledChanged);
            SizeChanged += new EventHandler(MenuScrollButton_SizeChanged);
            Cursor = Cursors.Hand;
            timer.Interval = 200;
            timer.Tick += new EventHandler(Scroll_Move);
            DoLayout(_menu.MenuScrollButtonEdgeStyle);
        }

        /// <summary>
        /// Order matters: the pressed look and focus move to the menu first. The timer starts
        /// before the first ScrollMove so repeats follow at 200 ms intervals, and the button
        /// scrolls once even for a quick click.
        /// </summary>
        private void MenuScrollButton_MouseDown(object sender, MouseEventArgs e) {
            _pressed = true;
            Menu.Select();
            Invalidate();
            timer.Start();
            if (ScrollMove != null) {
                ScrollMove(_scrollButton);
            }
        }

        private void MenuScrollButton_MouseUp(object sender, MouseEventArgs e) {
            _pressed = false;
            Invalidate();
            timer.Stop();
        }

        /// <summary>
        /// Disabling mid-press clears the pressed look and stops the repeat, since the MouseUp that
        /// would normally stop the timer may never arrive.
        /// </summary>
        private void MenuScrollButton_EnabledChanged(object sender, EventArgs e) {
            if (Enabled == false) {
                _pressed = false;
                Invalidate();
                timer.Stop();
            }
        }

        /// <summary>
        /// Each tick repeats the same direction as the initial press.
        /// </summary>
        private void Scroll_Move(object sender, EventArgs e) {
            if (ScrollMove != null) {
                ScrollMove(_scrollButton);
            }
        }

        private void MenuScrollButton_SizeChanged(object sender, EventArgs e) {
            DoLayout(Menu.MenuScrollButtonEdgeStyle);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            DrawButton(e);
        }
    }

    internal class MenuScrollButtonTop : MenuScrollButton {
        private Point[] drawPoints;

        public MenuScrollButtonTop(Menu ower)
            :
            base(ower, ScrollButton.Top) {
        }

        /// <summary>
        /// The outline's corner clipping follows the edge style; the first and last points repeat
        /// to close the path. Example for the default style with Width 20 and Height 10: (0,9),
        /// (0,3), (3,0), (16,0), (19,3), (19,9), (0,9). Both top corners are cut by 3 pixels.
        /// </summary>
        internal override void DoLayout(MenuScrollButtonEdgeStyle style) {
            switch (style) {
                case MenuScrollButtonEdgeStyle.OnlyLeft:
                    drawPoints = new Point[] {
                        new Point(0, Height - 1),
                        new Point(0, 3),
                        new Point(3, 0),
                        new Point(Width - 1, 0),
                        new Point(Width - 1, Height - 1),
                        new Point(0, Height - 1)
                    };
                    break;

                case MenuScrollButtonEdgeStyle.OnlyRight:
                    drawPoints = new Point[] {
                        new Point(0, Height - 1),
                        new Point(0, 0),
                        new Point(Width - 4, 0),
                        new Point(Width - 1, 3),
                        new Point(Width - 1, Height - 1),
                        new Point(0, Height - 1)
                    };
                    break;

                default:
                    drawPoints = new Point[] {
                        new Point(0, Height - 1),
                        new Point(0, 3),
                        new Point(3, 0),
                        new Point(Width - 4, 0),
                        new Point(Width - 1, 3),
                        new Point(Width - 1, Height - 1),
                        new Point(0, Height - 1)
                    };
                    break;
            }
        }

        protected override void DrawButton(PaintEventArgs e) {
            if (Menu == null) { return; }
            GraphicsPath path = new GraphicsPath(FillMode.Alternate);
            path.AddPolygon(drawPoints);
            // While pressed, fixed colours replace the menu bar's pair. The gradient runs from
            // colour A at the top to B at the bottom of the path bounds.
            e.Graphics.FillPath(new LinearGradientBrush(path.GetBounds(), Pressed ? 
                Color.FromArgb(255, 206, 158) : Menu.BarFillColorA, Pressed ? 
                Color.FromArgb(255, 227, 199) : Menu.BarFillColorB, 
                LinearGradientMode.Vertical), path);
            e.Graphics.DrawPath(new Pen(Menu.BorderColor), path);
            if (Enabled) {
                // The arrow is laid out in a 10-pixel cell anchored at (Width/2-5, Height/2-5).
                // Example: Width 20 and Height 16 give cx 5 and cy 3, so the shaft runs from (9,3)
                // to (9,12) and the head meets at the top (9,3).
                int cx = Width / 2 - 5;
                int cy = Height / 2 - 5;
                Pen pen = Pressed ? Pens.DarkMagenta : Pens.Silver;
                e.Graphics.DrawRectangle(pen, new Rectangle(cx + 3, cy + 1, 2, 8));
                e.Graphics.DrawRectangle(pen, new Rectangle(cx + 1, cy + 3, 6, 1));
                e.Graphics.DrawLine(pen, cx, cy + 4, cx + 4, cy);
                e.Graphics.DrawLine(pen, cx + 4, cy, cx + 8, cy + 4);
                e.Graphics.DrawLine(pen, cx + 4, cy, cx + 4, cy + 9);
            }
            path.Dispose();
            e.Dispose();
        }
    }

    /// <summary>
    /// A mirror of the top button: corners are clipped at the bottom edge and the arrow points
    /// down.
    /// </summary>
    internal class MenuScrollButtonBottom : MenuScrollButton {
        private Point[] drawPoints;

        public MenuScrollButtonBottom(Menu ower)
            :
            base(ower, ScrollButton.Bottom) {
        }

        /// <summary>
        /// Same scheme as the top button, but the 3-pixel cuts sit on the bottom corners. With the
        /// default style, Width 20 and Height 10, the cut points are (19,6), (16,9), (3,9) and
        /// (0,6).
        /// </summary>
        internal override void DoLayout(MenuScrollButtonEdgeStyle style) {
            switch (style) {
                case MenuScrollButtonEdgeStyle.OnlyLeft:
                    drawPoints = new Point[] {
                        new Point(0, Height - 4),
                        new Point(0, 0),
                        new Point(Width - 1, 0),
                        new Point(Width - 1, Height - 1),
                        new Point(3, Height - 1),
                        new Point(0, Height - 4)
                    };
                    break;

                case MenuScrollButtonEdgeStyle.OnlyRight:
                    drawPoints = new Point[] {
                        new Point(0, Height - 1),
                        new Point(0, 0),
                        new Point(Width - 1, 0),
                        new Point(Width - 1, Height - 4),
                        new Point(Width - 4, Height - 1),
                        new Point(0, Height - 1)
                    };
                    break;

                default:
                    drawPoints = new Point[] {
                        new Point(0, Height - 4),
                        new Point(0, 0),
                        new Point(Width - 1, 0),
                        new Point(Width - 1, Height - 4),
                        new Point(Width - 4, Height - 1),
                        new Point(3, Height - 1),
                        new Point(0, Height - 4)
                    };
                    break;
            }
        }

        protected override void DrawButton(PaintEventArgs e) {
            if (Menu == null) { return; }
            GraphicsPath path = new GraphicsPath(FillMode.Alternate);
            path.AddPolygon(drawPoints);
            // The gradient pair is reversed (B at the top, A at the bottom), so the two buttons
            // shade symmetrically toward the menu between them.
            e.Graphics.FillPath(new LinearGradientBrush(path.GetBounds(), Pressed ? 
                Color.FromArgb(255, 227, 199) : Menu.BarFillColorB, Pressed ? 
                Color.FromArgb(255, 206, 158) : Menu.BarFillColorA, 
                LinearGradientMode.Vertical), path);
            e.Graphics.DrawPath(new Pen(Menu.BorderColor), path);
            if (Enabled) {
                int cx = Width / 2 - 5;
                int cy = Height / 2 - 5;
                Pen pen = Pressed ? Pens.DarkMagenta : Pens.Silver;
                e.Graphics.DrawRectangle(pen, new Rectangle(cx + 3, cy, 2, 8));
                e.Graphics.DrawRectangle(pen, new Rectangle(cx + 1, cy + 5, 6, 1));
                // The head lines meet at (cx+4, cy+9), the lower end of the shaft, giving a
                // downward arrow.
                e.Graphics.DrawLine(pen, cx, cy + 5, cx + 4, cy + 9);
                e.Graphics.DrawLine(pen, cx + 4, cy + 9, cx + 8, cy + 5);
                e.Graphics.DrawLine(pen, cx + 4, cy, cx + 4, cy + 9);
            }
            path.Dispose();
            e.Dispose();
        }
    }
}
