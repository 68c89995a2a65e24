/*
 * Implements a vertically scrolling menu control. Items are kept in a MenuItemsCollection. Its add
 * and remove events move each item into a fill-docked inner panel and hook or unhook the item's
 * select, size and visibility events. Nearly every change ends in ResizeItems. That method stacks
 * the visible items from a shared scroll offset, itemsStartPosition, and turns the top and bottom
 * scroll bars on or off depending on whether content lies above or below the view. The bars and
 * the mouse wheel change that offset and lay the items out again. In Select mode the control
 * tracks one selected item and raises ItemSelectChanged when it changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ELMEVEX.Controls
{
    /// <summary>
    /// Click leaves selection untracked by Menu; Select makes Menu keep one selected item, deselect
    /// the previous one and raise ItemSelectChanged.
    /// </summary>
    public enum MenuMode
    {
        Click,

        Select
    }

    ///<summary>
    ///Контрол системного меню модуля
    ///</summary>
    [
        Designer(typeof(System.Windows.Forms.Design.ControlDesigner)),
        ToolboxItem(true),
        DefaultEvent( "ItemClick" )
    ]
    public class Menu : System.Windows.Forms.Control, IMenu
    {
        /// <summary>
        /// Inner panel that hosts the item controls; BackListColor and BorderColor read and write
        /// this panel's colours instead of storing their own.
        /// </summary>
        readonly ColorPanel CP_Items = new ColorPanel();
        /// <summary>
        /// Scroll bars docked above and below the item panel; they start disabled and ResizeItems
        /// enables them when content lies outside the view.
        /// </summary>
        private readonly MenuScrollButton B_Top;
        private readonly MenuScrollButton B_Bottom;
        /// <summary>
        /// Y position, in item-panel coordinates, where the first visible item is placed; 0 is the
        /// top, and it only stays negative, because ResizeItems resets any positive value to 0.
        /// </summary>
        private int itemsStartPosition;

        #region Public Events ===============================================

        /// <summary>
        /// Raised only in Select mode, after SelectedItem already refers to the newly selected
        /// item.
        /// </summary>
        [Category("Action"), Browsable(true)]
        public event EventHandler ItemSelectChanged;

        #endregion Public Events

        Color _barFillColorA = Color.FromArgb(249, 249, 249);
        Color _barFillColorB = Color.FromArgb(230, 230, 230);
        int _barHeight = 25;
        MenuScrollButtonEdgeStyle _menuScrollButtonEdgeStyle = MenuScrollButtonEdgeStyle.Both;
        MenuMode _menuMode = MenuMode.Click;
        readonly MenuItemStyle _itemsStyle;
        readonly MenuItemsCollection _items;
        MenuItem _selectedItem = null;

        #region Public Properties ===========================================

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "WhiteSmoke")]
        public Color BackListColor
        {
            get
            {
                return this.CP_Items.BackColor;
            }
            set
            {
                this.CP_Items.BackColor = value;
            }
        }


        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Silver")]
        public Color BorderColor
        {
            get
            {
                return this.CP_Items.BorderColor;
            }
            set
            {
                this.CP_Items.BorderColor = value;
            }
        }


        [
            Category("Appearance"),
            DefaultValue(typeof(Color), "249, 249, 249")
        ]
        public Color BarFillColorA
        {
            get
            {
                return this._barFillColorA;
            }
            set
            {
                // Only a real change invalidates the two bars, so assigning the same colour causes
                // no repaint.
                if (this._barFillColorA != value)
                {
                    this._barFillColorA = value;
                    this.B_Top.Invalidate();
                    this.B_Bottom.Invalidate();
                }
            }
        }


        [
            Category("Appearance"),
            DefaultValue(typeof(Color), "230, 230, 230")
        ]
        public Color BarFillColorB
        {
            get
            {
                return this._barFillColorB;
            }
            set
            {
                if (this._barFillColorB != value)
                {
                    this._barFillColorB = value;
                    this.B_Top.Invalidate();
                    this.B_Bottom.Invalidate();
                }
            }
        }


        [
            Category("Appearance"),
            DefaultValue(25)
        ]
        public int BarHeight
        {
            get
            {
                return this._barHeight;
            }
            set
            {
                // The height goes straight to the bars, and the bottom bar gets one pixel more: a
                // value of 25 gives a 25 px top bar and a 26 px bottom bar, both at the top bar's
                // width; the fill-docked item panel loses that space.
                if (this._barHeight != value)
                {
                    this._barHeight = value;
                    this.B_Top.Size = new Size(this.B_Top.Size.Width, value);
                    this.B_Bottom.Size = new Size(this.B_Top.Size.Width, value + 1);
                }
            }
        }

        /// <summary>
        /// This and the following overrides only hide inherited properties from the Properties
        /// window; get and set pass straight through to the base control.
        /// </summary>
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
        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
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

        [
            Category("Appearance"),
            DefaultValue(MenuScrollButtonEdgeStyle.Both)
        ]
        public MenuScrollButtonEdgeStyle MenuScrollButtonEdgeStyle
        {
            get
            {
                return this._menuScrollButtonEdgeStyle;
            }
            set
            {
                // A new edge style is pushed to both bars through DoLayout, and only when it
                // actually changes.
                if (value != this._menuScrollButtonEdgeStyle)
                {
                    this._menuScrollButtonEdgeStyle = value;
                    this.B_Top.DoLayout(value);
                    this.B_Bottom.DoLayout(value);
                }
            }
        }

        [
            Category("Behavior"),
            DefaultValue(MenuMode.Click)
        ]
        public MenuMode MenuMode
        {
            get
            {
                return this._menuMode;
            }
            set
            {
                // Changing the mode does not deselect the current item or clear _selectedItem.
                this._menuMode = value;
            }
        }

        /// <summary>
        /// Read-only; content serialization makes the designer save the style's own properties, and
        /// its StyleChanged event repaints the whole menu through MenuItemStyleChanged.
        /// </summary>
        [
            Browsable(true),
            Category("Appearance"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public MenuItemStyle ItemsStyle
        {
            get
            {
                return this._itemsStyle;
            }
        }


        /// <summary>
        /// Content serialization makes the designer fill this existing collection instead of
        /// assigning a new one, so items go through the collection's events and get wired up.
        /// </summary>
        [
            Category("Behavior"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))
        ]
        public MenuItemsCollection Items
        {
            get
            {
                return this._items;
            }
        }


        /// <summary>
        /// Changed only by MenuItem_SelectChanged in Select mode; null until some item reports a
        /// selection.
        /// </summary>
        [Browsable(false)]
        public MenuItem SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
        }

        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // The bars receive the same colour as the control, so its background shows through
                // them too.
                if (base.BackColor != value)
                {
                    base.BackColor = value;
                    B_Bottom.BackColor = value;
                    B_Top.BackColor = value;
                }
            }
        }

        #endregion Public Properties


        #region Constructors & Destructor ===================================

        public Menu()
        {
            // Painting is custom and double-buffered; ResizeRedraw repaints everything on resize,
            // and SupportsTransparentBackColor permits the Transparent default of BackColor.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer |
                     ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;

            // The container is created empty here and is only disposed in Dispose.
            components = new System.ComponentModel.Container();

            // The collection handlers are attached before any item can exist, so every added item
            // passes through MenuItemAdded.
            this._items = new MenuItemsCollection();
            _items.ItemAdded += MenuItemAdded;
            _items.ItemRemoved += MenuItemRemoved;

            this._itemsStyle = new MenuItemStyle();
            this._itemsStyle.StyleChanged += MenuItemStyleChanged;

            this.Name = "Menu";
            this.Size = new Size(120, 250);

            // Resizing re-runs layout so items stretch to the new width and the bars are
            // re-enabled correctly.
            this.SizeChanged += This_SizeChanged;

            // Кнопка прокрутки вверх
            B_Top = new MenuScrollButtonTop(this);
            B_Top.Size = new Size(this.Width, this.BarHeight);
            B_Top.Dock = DockStyle.Top;
            B_Top.Enabled = false;
            B_Top.BackColor = Color.Transparent;
            B_Top.ScrollMove += This_ScrollMove;

            // Кнопка прокрутки вниз
            B_Bottom = new MenuScrollButtonBottom(this);
            B_Bottom.Size = new Size(this.Width, this.BarHeight);
            B_Bottom.Dock = DockStyle.Bottom;
            B_Bottom.Enabled = false;
            B_Bottom.BackColor = Color.Transparent;
            B_Bottom.ScrollMove += This_ScrollMove;

            // Контейнер для хранения пунктов меню
            CP_Items.Size = new Size(this.Width, this.Height - this.BarHeight * 2);
            CP_Items.Dock = DockStyle.Fill;
            CP_Items.BackColor = Color.WhiteSmoke;

            // The fill panel is added first: WinForms docks children from the last added back to
            // the first, so both bars claim their edges before the panel takes the remaining
            // space.
            this.Controls.Add(CP_Items);
            this.Controls.Add(B_Top);
            this.Controls.Add(B_Bottom);

            // Wheel scrolling reuses the same offset as the bars; see Menu_MouseWheel.
            MouseWheel += Menu_MouseWheel;
        }

        #endregion Constructors & Destructor


        #region Event Handlers ==============================================

        /// <summary>
        /// In Click mode the event is ignored. In Select mode the reporting item replaces the
        /// previous SelectedItem, which is deselected first. A report from the item that already is
        /// SelectedItem changes nothing, so if deselecting the old item raises this event again,
        /// that call stops at the check.
        /// </summary>
        private void MenuItem_SelectChanged(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (MenuMode == MenuMode.Select && item != _selectedItem)
            {
                if (_selectedItem != null)
                {
                    _selectedItem.Selected = false;
                }

                _selectedItem = item;

                if (ItemSelectChanged != null)
                {
                    ItemSelectChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Layout is redone only when the item's top edge is above the panel's bottom edge, that
        /// is, inside or above the visible area; items lying wholly below it are skipped.
        /// </summary>
        private void MenuItem_SizeChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is MenuItem)
            {
                if (((MenuItem)sender).Location.Y < CP_Items.Height)
                {
                    ResizeItems();
                }
            }
        }

        /// <summary>
        /// Same rule as for size changes: a hidden or shown item above the panel's bottom edge
        /// shifts every item under it, so the layout is redone.
        /// </summary>
        private void MenuItem_VisibleChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is MenuItem)
            {
                if (((MenuItem)sender).Location.Y < CP_Items.Height)
                {
                    ResizeItems();
                }
            }
        }

        /// <summary>
        /// The collection raises ItemAdded with the item itself as sender; anything that is not a
        /// MenuItem is ignored. The item gets its back-reference and handlers, joins the panel, and
        /// the whole list is laid out again.
        /// </summary>
        private void MenuItemAdded(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null) return;


            item.Menu = this;

            // привязка обработчиков событий пункта меню
            item.SelectChanged += MenuItem_SelectChanged;
            item.SizeChanged += MenuItem_SizeChanged;
            item.VisibleChanged += MenuItem_VisibleChanged;

            //добавление пункта меню в коллекцию
            CP_Items.Controls.Add((MenuItem)sender);

            ResizeItems();
        }

        /// <summary>
        /// Undoes exactly what MenuItemAdded attached, so a removed item no longer drives this
        /// menu's layout or selection.
        /// </summary>
        private void MenuItemRemoved(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null) return;

            item.Menu = null;

            // отвязка обработчиков событий пункта меню
            item.SelectChanged -= MenuItem_SelectChanged;
            item.SizeChanged -= MenuItem_SizeChanged;
            item.VisibleChanged -= MenuItem_VisibleChanged;

            //удаление пункта меню из коллекции
            CP_Items.Controls.Remove((MenuItem)sender);

            ResizeItems();
        }

        #endregion Event Handlers


        #region Public Methods ==============================================

        ///<summary>
        ///Выбирает заданный пункт
        ///</summary>
        public void SelectItem(string id)
        {
            // Works only in Select mode. The old item is deselected, then only the first item with
            // an equal ID gets Selected set; this method never writes _selectedItem itself. When
            // no ID matches, nothing ends up selected.
            if (MenuMode == MenuMode.Select)
            {
                if (_selectedItem != null)
                {
                    _selectedItem.Selected = false;
                }

                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].ID == id)
                    {
                        Items[i].Selected = true;
                        break;
                    }
                }
            }
        }

        #endregion Public Methods


        #region Private Methods =============================================

        private void This_SizeChanged(object sender, EventArgs e)
        {
            ResizeItems();
        }


        /// <summary>
        /// Invalidate(true) repaints the menu and every child, including all items, after any style
        /// change.
        /// </summary>
        private void MenuItemStyleChanged(object sender, EventArgs e)
        {
            this.Invalidate(true);
        }

        #endregion Private Methods


        #region Overridable =================================================

        /// <summary>
        /// Explicit interface member that exposes the private layout pass to code holding an IMenu
        /// reference.
        /// </summary>
        void IMenu.ResizeItems()
        {
            ResizeItems();
        }

        /// <summary>
        /// Each bar event moves content 20 px: the top bar adds 20 toward 0 and the bottom bar
        /// subtracts 20. For example, from -10 a top press gives +10, which ResizeItems resets to
        /// 0.
        /// </summary>
        private void This_ScrollMove(ScrollButton e)
        {
            if (e == ScrollButton.Top)
            {
                this.itemsStartPosition += 20;
            }
            else
            {
                this.itemsStartPosition -= 20;
            }

            ResizeItems();
        }


        /// <summary>
        /// Перерисовка меню после переполнения
        /// </summary>
        private void ResizeItems()
        {
            // Layout is suspended while items are moved one by one, so each move does not trigger
            // its own layout pass.
            SuspendLayout();

            // pos_y walks down from the scroll offset; all_y sums the heights of the visible items
            // as they are before this pass resizes them.
            int pos_y = this.itemsStartPosition;
            int all_y = 0;

            // высчитывание высоты всех видимых элементов
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Visible)
                {
                    all_y += Items[i].Height;
                }
            }


            // пункты меню ниже верхней границы или все пункты в видимой области
            if (pos_y > 0 || all_y < CP_Items.Height)
            {
                // устанавливаем на самый верх
                pos_y = 0;
                // The offset returns to the top when it has drifted above 0, or when all visible
                // items fit. For example, six 25 px items (150 px) in a 200 px panel are never
                // left scrolled.
                this.itemsStartPosition = 0;
            }


            // переставляем все пункты меню с учетом переполнения и невидимых элементов
            for (int i = 0; i < Items.Count; i++)
            {
                // Visible items are stacked at x = 1 with width Width - 2, leaving a one-pixel
                // margin on each side, and at ItemsStyle.Height; pos_y then advances by the item's
                // actual height.
                if (Items[i].Visible)
                {
                    Items[i].Location = new Point(1, pos_y);
                    Items[i].Size = new Size(this.Width - 2, this.ItemsStyle.Height);

                    pos_y += Items[i].Height;
                }
                else if (pos_y < 0)
                {
                    // A hidden item met while pos_y is still negative still advances pos_y by its
                    // height, but never past 0: pos_y -10 with a hidden 25 px item gives 0, not
                    // 15.
                    pos_y += Items[i].Height;

                    if (pos_y > 0)
                    {
                        pos_y = 0;
                    }
                }
            }

            // The top bar is on while content is scrolled above the view. The bottom bar is on
            // while the last visible item ends more than one pixel below the panel. Example: a 200
            // px panel with ten 25 px items at offset -40 ends at 210 > 201, so both bars are on;
            // at offset -60 it ends at 190 and the bottom bar is off.
            this.B_Top.Enabled = this.itemsStartPosition < 0;
            this.B_Bottom.Enabled = pos_y > this.CP_Items.Height + 1;

            // false skips an extra layout pass, because positions and sizes were already set
            // directly.
            ResumeLayout(false);
        }

        private void Menu_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel delta is scaled down and capped: one 120-unit notch moves 12 px, and
            // anything past ±500 moves 50 px. Upward scrolling needs the top bar enabled; zero or
            // downward scrolling needs the bottom bar enabled.
            int delta = e.Delta / 10;
            if (delta > 50)
            {
                delta = 50;
            }
            else if (delta < -50)
            {
                delta = -50;
            }

            if (delta > 0)
            {
                if (this.B_Top.Enabled)
                {
                    this.itemsStartPosition += delta;
                    ResizeItems();
                }
                return;
            }

            if (this.B_Bottom.Enabled)
            {
                this.itemsStartPosition += delta;
                ResizeItems();
            }
        }


        /// <summary>
        /// Performs the first layout once the control is attached to its container, before any size
        /// change has fired.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();
            ResizeItems();
        }

        #endregion Overridable

        #region Component =======================
        private System.ComponentModel.IContainer components;
        #endregion
        
        #region IDisposable =====================

        /// <summary>
        /// Disposes the components container, then the base control, which also disposes the child
        /// panel, bars and items it holds.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
