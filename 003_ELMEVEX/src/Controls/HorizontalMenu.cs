/*
 * Lays out a row of MenuItem child controls across a top-docked strip and draws separators and a
 * border around them. Items arrive through the MenuItemsCollection. Its ItemAdded and ItemRemoved
 * events hook each item's events, make it a child control and trigger a layout. ResizeItems() does
 * the layout, either splitting the width evenly among visible items or packing them at their
 * minimum widths. OnPaint calls it on every paint, so invalidating the control is enough to lay it
 * out again. In MenuMode.Select the control tracks one selected item and raises ItemSelectChanged
 * when it changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;

namespace ELMEVEX.Controls
{
    [Designer(typeof(ControlDesigner))]
    [ToolboxItem(true)]
    [DefaultEvent("ItemClick")]
    public class HorizontalMenu : Control, IMenu
    {
        private Color _borderColor = Color.Silver;
        private readonly MenuItemStyle _itemsStyle;
        private readonly MenuItemsCollection _items;
        private bool _itemsFillWidth = true;
        /// <summary>
        /// Changed only by MenuItem_SelectChanged, and only while MenuMode is Select.
        /// </summary>
        private MenuItem _selectedItem;
        private MenuMode _menuMode;

        [Category("Action")]
        [Browsable(true)]
        public event EventHandler ItemSelectChanged;
        [DefaultValue(typeof(Color), "Silver")]
        [Category("Appearance")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [Browsable(true)]
        public MenuItemStyle ItemsStyle
        {
            get { return _itemsStyle; }
        }
        [DefaultValue(true)]
        [Category("Appearance")]
        [Browsable(true)]
        public bool ItemsFillWidth
        {
            get { return _itemsFillWidth; }
            set
            {
                _itemsFillWidth = value;
                ResizeItems();
            }
        }
        [Browsable(false)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }
        [Browsable(false)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }
        [Browsable(false)]
        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }
        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        [Category("Behavior")]
        [Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MenuItemsCollection Items
        {
            get { return _items; }
        }
        [Browsable(false)]
        public MenuItem SelectedItem
        {
            get { return _selectedItem; }
        }
        [DefaultValue(MenuMode.Click)]
        [Category("Behavior")]
        public MenuMode MenuMode
        {
            get { return _menuMode; }
            set { _menuMode = value; }
        }

        public HorizontalMenu()
        {
            // ResizeRedraw makes every resize repaint, and each repaint runs the layout again
            // through OnPaint.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            _items = new MenuItemsCollection();
            // The collection events must be hooked before any item is added, or added items would
            // never become child controls.
            _items.ItemAdded += OnMenuItemAdded;
            _items.ItemRemoved += OnMenuItemRemoved;
            _itemsStyle = new MenuItemStyle();
            _itemsStyle.StyleChanged += ResizeItems;

            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "MenuItem";
            this.Size = new Size(130, 20);
            this.MinimumSize = new Size(50, 10);
            this.Dock = DockStyle.Top;
            // Resizing lays items out directly only in fill-width mode, where item widths depend
            // on Width.
            this.SizeChanged += This_SizeChanged;
        }
        /// <summary>
        /// Keeps a single selection by deselecting the previous item before storing the new one. If
        /// deselecting raises SelectChanged for the old item, the ReferenceEquals check ignores it,
        /// because _selectedItem still points at that item.
        /// </summary>
        private void MenuItem_SelectChanged(object sender, EventArgs e)
        {
            var item = sender as MenuItem;
            if (MenuMode == MenuMode.Select && !ReferenceEquals(item, _selectedItem))
            {
                if (_selectedItem != null)
                {
                    _selectedItem.Selected = false;
                }
                _selectedItem = item;
                if (ItemSelectChanged != null)
                {
                    ItemSelectChanged(this, EventArgs.Empty);
                }
            }
        }
        private void MenuItem_SizeChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is MenuItem)
            {
                ResizeItems();
            }
        }
        private void MenuItem_VisibleChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is MenuItem)
            {
                ResizeItems();
            }
        }
        /// <summary>
        /// The collection passes the added item as sender, and anything else is ignored. The item
        /// gets a back-reference to this menu and becomes a child control so it is drawn and
        /// receives input.
        /// </summary>
        private void OnMenuItemAdded(object sender, EventArgs e)
        {
            var item = sender as MenuItem;
            if (item == null)
            { return; }
            item.SelectChanged += MenuItem_SelectChanged;
            item.SizeChanged += MenuItem_SizeChanged;
            item.VisibleChanged += MenuItem_VisibleChanged;
            item.Menu = this;
            Controls.Add(item);
            ResizeItems();
        }
        /// <summary>
        /// Undoes each step of OnMenuItemAdded so a removed item no longer calls back into this
        /// menu or stays on screen.
        /// </summary>
        private void OnMenuItemRemoved(object sender, EventArgs e)
        {
            var item = sender as MenuItem;
            if (item == null)
            { return; }
            item.SelectChanged -= MenuItem_SelectChanged;
            item.SizeChanged -= MenuItem_SizeChanged;
            item.VisibleChanged -= MenuItem_VisibleChanged;
            item.Menu = null;
            Controls.Remove(item);
            ResizeItems();
        }
        /// <summary>
        /// Only invalidates this control and its children; the layout itself happens when OnPaint
        /// calls ResizeItems().
        /// </summary>
        internal void ResizeItems(object sender, EventArgs e)
        {
            Invalidate(true);
        }
        private void This_SizeChanged(object sender, EventArgs e)
        {
            if (ItemsFillWidth)
            {
                ResizeItems();
            }
        }
        /// <summary>
        /// Counts visible items first so the placement loops know when to stop; with none visible,
        /// neither loop runs. Fill mode gives each item Width / count - 1, and the last one takes
        /// what is left. For example, Width 100 with 3 items gives x=1 w=32, x=34 w=32, then x=67
        /// w=100-67-1=32. Packed mode sizes each item to GetMiniumumSize().Width and starts the
        /// next one a pixel after its right edge. Hidden items keep their old bounds.
        /// </summary>
        private void ResizeItems()
        {
            int visibleItemCount = 0;
            for (int i = 0;  i < _items.Count;  i++)
            {
                if (_items[i].Visible)
                { ++visibleItemCount; }
            }

            if (ItemsFillWidth)
            {
                int itemX = 1;
                int itemN = 0;
                int visibles = 0;
                while (visibles < visibleItemCount)
                {
                    if (_items[itemN].Visible)
                    {
                        int itemW = (++visibles == visibleItemCount) ? this.Width - itemX - 1 : (Width / visibleItemCount) - 1;

                        _items[itemN].Location = new Point(itemX, 1);
                        _items[itemN].Size = new Size(itemW, Height - 2);
                        itemX += Width / visibleItemCount;
                    }
                    itemN++;
                }
            }
            else
            {
                int itemX = 1;
                int itemN = 0;
                int visibles = 0;
                while (visibles < visibleItemCount)
                {
                    if (_items[itemN].Visible)
                    {
                        _items[itemN].Height = Height - 2;
                        _items[itemN].Width = _items[itemN].GetMiniumumSize().Width;
                        _items[itemN].Location = new Point(itemX, 1);
                        itemX = _items[itemN].Right + 1;
                        ++visibles;
                    }
                    itemN++;
                }
            }
        }

        /// <summary>
        /// The explicit interface implementation lets callers that hold this control as IMenu
        /// request a layout without reaching the private method.
        /// </summary>
        void IMenu.ResizeItems()
        {
            ResizeItems();
        }
        /// <summary>
        /// Lays items out before drawing, so lines follow current bounds. Each child's right edge
        /// falls in the one-pixel gap before its neighbour, where a vertical separator is drawn.
        /// The outer border is drawn last.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            ResizeItems();
            foreach (Control item in Controls)
            {
                e.Graphics.DrawLine(new Pen(BorderColor), item.Right, 0, item.Right, this.Height - 1);
            }
            e.Graphics.DrawRectangle(new Pen(BorderColor), 0, 0, this.Width - 1, this.Height - 1);

        }
    }
}
