/*
 * Draws a breadcrumb bar and reports clicks on its crumbs. Every change to Items and every resize
 * runs LogicLayout, which measures crumbs from the last one backwards, keeps only as many as fit,
 * and stores their rectangles left to right in m_positions. OnPaint and HitTest both read
 * m_positions, so hover, cursor and clicks follow the last layout. Every crumb except the last one
 * has a ButtonWidth-wide arrow area at its right edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.Navigation
{
    public class CrumbBar : Control
    {
        /// <summary>
        /// Holds the crumb under a point (null if none) and whether the point falls in that crumb's
        /// arrow area.
        /// </summary>
        private class HitTestInfo
        {
            public CrumbBarItem Item { get; }
            public bool IsItemButton { get; }
            internal HitTestInfo(CrumbBarItem item, bool isItemButton)
            {
                Item = item;
                IsItemButton = isItemButton;
            }
        }

        private const int ButtonWidth = 15;

        private readonly StringFormat m_sf;
        /// <summary>
        /// One pixel is held back so the hover outline, which DrawRectangle draws one pixel wider
        /// and taller than its rectangle, still fits inside the control.
        /// </summary>
        private int ItemHeight { get { return Height - Padding.Vertical - 1; } }
        private readonly ItemCollection _items;
        /// <summary>
        /// Holds only the crumbs that fit, left to right. It is empty until the first layout and
        /// after a zero-width layout.
        /// </summary>
        private readonly List<KeyValuePair<CrumbBarItem, Rectangle>> m_positions = new List<KeyValuePair<CrumbBarItem, Rectangle>>();
        public event EventHandler<ELMEVEX.EventArgs<CrumbBarItem>> Navigate;

        public ItemCollection Items { get { return _items; } }

        public CrumbBar()
        {

            _items = new ItemCollection(this);
            m_sf = new StringFormat(StringFormat.GenericDefault)
            {
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
            };

            // The control does all of its own painting, double-buffered, to avoid flicker on the
            // frequent hover repaints.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            this.SizeChanged += (s, e) => LogicLayout();
            this.MouseEnter += (s, e) => Invalidate();
            this.MouseLeave += (s, e) => Invalidate();
            this.MouseMove += (s, e) =>
            {
                // Runs a hit test on every mouse move and repaints, so the hover highlight follows
                // the pointer.
                var hti = HitTest(e.Location);
                Cursor = hti.Item != null ? Cursors.Hand : Cursors.Default;
                Invalidate();
            };
            this.MouseClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    var hti = HitTest(e.Location);
                    if (hti.Item != null)
                    {
                        // A click on the text or on the arrow area both navigate to that crumb,
                        // because IsItemButton is not checked here.
                        Navigate.Call(this, hti.Item);
                    }
                }
            };
            this.MouseDoubleClick += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    var hti = HitTest(e.Location);
                    if (hti.Item != null)
                    {
                        Navigate.Call(this, hti.Item);
                    }
                }
            };
        }


        /// <summary>
        /// Returns the first stored rectangle that contains the point. Example: for a crumb at
        /// X=100 with width 80 (Right 180) that has an arrow, X=170 is in the arrow area because
        /// 170 &gt; 180-15, and X=160 is not.
        /// </summary>
        private HitTestInfo HitTest(Point location)
        {
            CrumbBarItem item = null;
            var itemButton = false;
            foreach (var kv in m_positions)
            {
                if (kv.Value.Contains(location))
                {
                    item = kv.Key;
                    itemButton = HasChildButton(kv.Key) && (location.X > kv.Value.Right - ButtonWidth);
                    break;
                }
            }
            return new HitTestInfo(item, itemButton);
        }

        private bool HasChildButton(CrumbBarItem item)
        {
            // Items are compared by reference, so only the exact last instance goes without an
            // arrow.
            return Items.Count > 0 && Items.LastOrDefault() != item;
        }

        private void LogicLayout()
        {
            m_positions.Clear();
            // ButtonWidth is kept in reserve beyond the crumbs themselves.
            var itemMaxWidth = Width - Padding.Horizontal - ButtonWidth;
            if (itemMaxWidth == 0)
            {
                return;
            }

            var g = CreateGraphics();
            var sizeItems = new List<Tuple<CrumbBarItem, Size>>();
            // Walks from the deepest crumb towards the root, so the most recent crumbs get space
            // first.
            foreach (var item in Items.Reverse())
            {
                var size = g.MeasureString(item.Text, Font, itemMaxWidth, m_sf);
                // Example: text measured at 60.4 wide on a crumb with an arrow gives (int)(60.4 +
                // 5 + 15) = 80.
                var width = (int)(size.Width + 5 + (HasChildButton(item) ? ButtonWidth : 0));
                // An earlier crumb that does not fit is shrunk to a ButtonWidth-wide stub, and no
                // further crumbs are taken. The last crumb is clipped to the space left instead.
                if (item != Items.Last() && width > itemMaxWidth)
                {
                    sizeItems.Add(Tuple.Create(item, new Size(ButtonWidth, ItemHeight)));
                    break;
                }
                width = Math.Min(width, itemMaxWidth);
                sizeItems.Add(Tuple.Create(item, new Size(width, ItemHeight)));
                itemMaxWidth -= width;
                // Stops once the space is used up exactly, since later crumbs would get no width.
                if (itemMaxWidth == 0)
                {
                    break;
                }
            }
            g.Dispose();
            var x = Padding.Left;
            // Reverses the list back to left-to-right order and places the crumbs side by side
            // from Padding.Left.
            foreach (var si in sizeItems.AsEnumerable().Reverse())
            {
                m_positions.Add(new KeyValuePair<CrumbBarItem, Rectangle>(si.Item1, new Rectangle(x, Padding.Top, si.Item2.Width, si.Item2.Height)));
                x += si.Item2.Width;
            }
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Hover is read from the current cursor position, because a repaint can happen without
            // a mouse event.
            var mousePosition = PointToClient(Cursor.Position);
            var hti = HitTest(mousePosition);

            using (Brush brush = new SolidBrush(ForeColor))
            using (Brush bg = new SolidBrush(Color.FromArgb(229, 243, 251)))
            using (var pen = new Pen(Color.FromArgb(112, 192, 231)))
            using (var triangleBgPen = new Pen(Color.FromArgb(128, 128, 128)))
            {
                foreach (var pair in m_positions)
                {
                    bool hasChildButton = HasChildButton(pair.Key);
                    bool isItemOver = hti.Item == pair.Key;
                    bool isItemButtonOver = isItemOver && hti.IsItemButton;

                    var rect = pair.Value;
                    int right = pair.Value.Right - ButtonWidth;
                    // The text area is shifted right by 2 pixels and leaves out the arrow area.
                    // For a 15-wide stub with an arrow it is 0 wide, so no text is drawn.
                    var itemRect = new Rectangle(pair.Value.X + 2, pair.Value.Y, hasChildButton ? rect.Width - ButtonWidth : rect.Width, pair.Value.Height);
                    if (isItemOver)
                    {
                        e.Graphics.FillRectangle(bg, pair.Value);
                        e.Graphics.DrawRectangle(pen, pair.Value);
                        if (hasChildButton)
                        {
                            e.Graphics.DrawLine(pen, right, pair.Value.Top, right, pair.Value.Bottom); // Vertical line
                        }
                    }
                    if (itemRect.Width > 0)
                    {
                        e.Graphics.DrawString(pair.Key.Text, Font, brush, itemRect, m_sf);
                    }
                    if (hasChildButton)
                    {
                        DrawArrow(e.Graphics, right, isItemButtonOver);
                    }
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws a triangle from four lines of length 7, 5, 3 and 1, each starting one pixel
        /// further down and to the right. On hover the lines are horizontal and the triangle points
        /// down. Otherwise they are vertical and it points right.
        /// </summary>
        private void DrawArrow(Graphics graphics, int x, bool mouseOver)
        {
            int xPos = x + (mouseOver ? 4 : 6);
            int yPos = Padding.Top + ItemHeight/2 - (mouseOver ? 1 : 3);
            int arrowPointHeight = 7;

            using (var triangleBgPen = new Pen(Color.FromArgb(128, 128, 128)))
            {
                while (arrowPointHeight > 0)
                {
                    graphics.DrawLine(triangleBgPen, xPos, yPos, mouseOver ? xPos + arrowPointHeight : xPos, mouseOver ? yPos : yPos + arrowPointHeight);
                    arrowPointHeight -= 2;
                    yPos++;
                    xPos++;
                }
            }
        }

        /// <summary>
        /// Lays out the owning bar again whenever the list changes, except while Reset is refilling
        /// it.
        /// </summary>
        public class ItemCollection : ListCollection<CrumbBarItem>
        {
            private readonly CrumbBar m_owner;
            private bool m_suspend;

            internal ItemCollection(CrumbBar owner)
            {
                m_owner = owner;
            }

            /// <summary>
            /// Turns off the relayout during Clear and the Adds, so the bar is laid out once. The
            /// finally block turns it back on and lays out even if enumerating items throws.
            /// </summary>
            public void Reset(IEnumerable<CrumbBarItem> items)
            {
                m_suspend = true;
                try
                {
                    Clear();
                    foreach (var item in items)
                    {
                        Add(item);
                    }
                }
                finally
                {
                    m_suspend = false;
                    OnListChanged();
                }
            }

            protected override void OnListChanged()
            {
                if (!m_suspend)
                {
                    m_owner.LogicLayout();
                }
            }
        }

    }
}
