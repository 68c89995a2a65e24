/*
 * A custom-painted WinForms menu entry that draws an optional scaled image, a title and an
 * optional second line of text, and tells its owning IMenu when its size-relevant values change.
 * The Font, Text, SubText and Image setters ask the menu to re-lay out its items. Painting reads
 * colours and fonts from Menu.ItemsStyle, so an item with no Menu draws nothing. The menu's
 * MenuMode decides behaviour: in Select mode a click toggles Selected, and in Click mode mouse
 * down and up drive a pressed look. Two small EventArgs types carry an item and, for clicks, a
 * mouse button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;

namespace ELMEVEX.Controls {

    [ToolboxItem(true)]
    [DefaultEvent("Click")]
    public class MenuItem : Control {
        private Point lastMousePosition = new Point(0, 0);
        /// <summary>
        /// mouseDown is set only in Click mode and selects the pressed colours in paint. mouseOn
        /// tracks hover and selects the focus colours. Both change only while Menu is set.
        /// </summary>
        private bool mouseDown;
        private bool mouseOn;
        private IMenu _menu;
        private string _id = "";
        private string _subText = "";
        private Image _image;
        private bool _selected;
        private IContainer components;
        /// <summary>
        /// A single StringFormat is shared by both DrawString calls in paint. Its LineAlignment is
        /// rewritten before each draw, so the order of those assignments decides where the title
        /// and subtext sit.
        /// </summary>
        private readonly StringFormat formatTekstu = new StringFormat();

        [Category("Action")]
        [Browsable(true)]
        public event EventHandler SelectChanged;

        [Browsable(false)]
        public override bool AutoSize {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        [Browsable(false)]
        public override Color BackColor {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [Browsable(false)]
        public override Image BackgroundImage {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        [Browsable(false)]
        [DefaultValue(DockStyle.None)]
        public override DockStyle Dock {
            // Docking is refused: any assigned value is replaced by None, and the getter reports
            // None whatever the base holds.
            get { return DockStyle.None; }
            set { base.Dock = DockStyle.None; }
        }

        [Browsable(false)]
        public override Font Font {
            get { return base.Font; }
            set {
                // Font, Text, SubText and Image all follow this pattern, because each feeds
                // GetMiniumumSize. Only a real change, and only while attached to a menu, calls
                // Menu.ResizeItems.
                if (Font != value) {
                    base.Font = value;
                    if (Menu != null) {
                        Menu.ResizeItems();
                    }
                }
            }
        }

        [Browsable(false)]
        public override Color ForeColor {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        [Browsable(false)]
        public override Size MaximumSize {
            get { return base.MaximumSize; }
            set { base.MaximumSize = value; }
        }

        [Browsable(false)]
        public override Size MinimumSize {
            get { return base.MinimumSize; }
            set { base.MinimumSize = value; }
        }

        [Browsable(false)]
        public override RightToLeft RightToLeft {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }

        [Browsable(false)]
        public override AnchorStyles Anchor {
            get { return base.Anchor; }
            set { base.Anchor = value; }
        }

        [Browsable(false)]
        [DefaultValue(ImageLayout.Tile)]
        public override ImageLayout BackgroundImageLayout {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        [Browsable(false)]
        [DefaultValue(typeof(Cursors), "Hand")]
        public override Cursor Cursor {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }

        /// <summary>
        /// Null until assigned. While it is null, the click, mouse, Selected and paint code return
        /// early.
        /// </summary>
        [Browsable(false)]
        internal IMenu Menu {
            get { return _menu; }
            set { _menu = value; }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string ID {
            get { return _id; }
            set { _id = value; }
        }

        [Browsable(true)]
        [Category("Appearance")]
        public override string Text {
            get {
                return base.Text;
            }
            set {
                if (base.Text != value) {
                    base.Text = value;
                    if (Menu != null) {
                        Menu.ResizeItems();
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string SubText {
            get { return _subText; }
            set {
                if (_subText != value) {
                    _subText = value;
                    if (Menu != null) {
                        Menu.ResizeItems();
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Appearance")]
        public Image Image {
            get { return _image; }
            set {
                if (_image != value) {
                    _image = value;
                    if (Menu != null) {
                        Menu.ResizeItems();
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Selected {
            get { return _selected; }
            set {
                // Selected sticks only in Select mode; in any other mode an assignment forces it
                // to false. Selecting also disables the item. Because a disabled control gets no
                // mouse input, an item's own click cannot deselect it. Paint still uses the normal
                // text colour for it through the Enabled || Selected test.
                if (Menu == null) { return; }
                if (Menu.MenuMode == MenuMode.Select) {
                    if (_selected != value) {
                        _selected = value;
                        Enabled = !value;
                        Invalidate();
                        // Raised only when the value actually flips. Setting the same value twice
                        // fires once.
                        if (SelectChanged != null) {
                            SelectChanged(this, EventArgs.Empty);
                        }
                    }
                } else {
                    _selected = false;
                }
            }
        }

        public MenuItem()
            :
            this(string.Empty, string.Empty) {
        }

        public MenuItem(string id, string text)
            :
            this(id, text, string.Empty, null) {
        }

        public MenuItem(string id, string text, Image image)
            :
            this(id, text, string.Empty, image) {
        }

        /// <summary>
        /// The properties are assigned before InitializeComponent while Menu is still null, so none
        /// of their setters reach ResizeItems here.
        /// </summary>
        public MenuItem(string id, string text, string subText, Image image) {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            ID = id;
            Text = text;
            SubText = subText;
            Image = image;
            InitializeComponent();
        }

        /// <summary>
        /// Picks the icon edge length from the item height: below 16 the image fills the height, 16
        /// to 31 gives 16, and 32 or more gives 32. For example, Height 50 gives 32, 20 gives 16
        /// and 10 gives 10.
        /// </summary>
        internal int GetImageSize() {
            if (Height < 16) {
                return Height;
            } else if (Height < 32) {
                return 16;
            } else {
                return 32;
            }
        }

        /// <summary>
        /// Measures the title, then widens it by the scaled image plus a 5-pixel gap and raises the
        /// height to image + 4. It then adds 10 of padding and applies the style's MinimumWidth
        /// floor. Example: title 60×13 with a 32×32 image gives 60+32+5+10 = 107 wide and max(13,
        /// 36) = 36 high. With no image and MinimumWidth 80, 60+10 = 70 is raised to 80.
        /// </summary>
        internal Size GetMiniumumSize() {
            Size size = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(Text, Font);
            if (Image != null) {
                Size sizeImage = Image.Size.Scale(GetImageSize());
                size.Width += sizeImage.Width + 5;
                if (size.Height < sizeImage.Height + 4) {
                    size.Height = sizeImage.Height + 4;
                }
            }
            size.Width += 10;
            if (Menu != null && Menu.ItemsStyle.MinimumWidth > size.Width) {
                size.Width = Menu.ItemsStyle.MinimumWidth;
            }
            return size;
        }

        /// <summary>
        /// Only Select mode toggles here. In Click mode the handler does nothing, though the Click
        /// event still reaches other subscribers.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e) {
            if (Menu == null) { return; }
            if (Menu.MenuMode == MenuMode.Select) {
                Selected = !Selected;
            }
        }

        private void MenuItem_KeyPress(object sender, KeyPressEventArgs e) {
            // Enter on a focused item acts like a click and raises the Click event.
            if (Focused && e.KeyChar == '\r') {
                OnClick(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The pressed shading applies only in Click mode. In Select mode, selection drives the
        /// highlight instead.
        /// </summary>
        private void MenuItem_MouseDown(object sender, MouseEventArgs e) {
            if (Menu == null) { return; }
            if (Menu.MenuMode == MenuMode.Click) {
                mouseDown = true;
                Invalidate();
            }
        }

        private void MenuItem_MouseUp(object sender, MouseEventArgs e) {
            if (Menu == null) { return; }
            if (Menu.MenuMode == MenuMode.Click) {
                mouseDown = false;
                Invalidate();
            }
        }

        private void MenuItem_MouseEnter(object sender, EventArgs e) {
            if (Menu == null) { return; }
            mouseOn = true;
            Invalidate();
        }

        private void MenuItem_MouseLeave(object sender, EventArgs e) {
            if (Menu == null) { return; }
            mouseOn = false;
            Invalidate();
        }

        /// <summary>
        /// Focus changes the colour pair chosen in paint, so a repaint is requested.
        /// </summary>
        private void MenuItem_GotFocus(object sender, EventArgs e) {
            Invalidate();
        }

        private void MenuItem_LostFocus(object sender, EventArgs e) {
            Invalidate();
        }

        private void MenuItem_Paint(object sender, PaintEventArgs e) {
            if (Menu == null) { return; }
            Color clrA, clrB;
            // Colour priority: selected or pressed wins, then keyboard focus or hover, then the
            // plain pair.
            if (Selected || mouseDown) {
                clrA = Menu.ItemsStyle.SelectedColorA;
                clrB = Menu.ItemsStyle.SelectedColorB;
            } else if (Focused || mouseOn) {
                clrA = Menu.ItemsStyle.FocusColorA;
                clrB = Menu.ItemsStyle.FocusColorB;
            } else {
                clrA = Menu.ItemsStyle.ColorA;
                clrB = Menu.ItemsStyle.ColorB;
            }
            // The vertical gradient fills the whole client area. One-pixel lines in the menu
            // border colour are then drawn along the bottom and top edges only.
            e.Graphics.FillRectangle(new LinearGradientBrush(new Rectangle(0, 0, Width, Height),
                clrA, clrB, LinearGradientMode.Vertical), 0, 0, Width, Height);
            e.Graphics.DrawLine(new Pen(Menu.BorderColor), new Point(0, Height - 1), new Point(Width - 1, Height - 1));
            e.Graphics.DrawLine(new Pen(Menu.BorderColor), new Point(0, 0), new Point(Width - 1, 0));
            Size rozmiarObrazka = Size.Empty;
            if (Image != null) {
                rozmiarObrazka = Image.Size.Scale(GetImageSize());
                // Centres the image vertically with a 1-pixel downward bias. Example: Height 50
                // and a 32-high image give (50-32)/2+1 = 10. An image as tall as the item is
                // pinned to y 0.
                int locY = rozmiarObrazka.Height < Height ? (Height - rozmiarObrazka.Height) / 2 + 1 : 0;
                Rectangle drawImage = new Rectangle(new Point(5, locY), rozmiarObrazka);
                e.Graphics.DrawImage(Image, drawImage);
            }
            bool noImage = Image == null;
            bool noSubText = string.IsNullOrEmpty(_subText);
            // The title box starts 5 px in, or 10 px right of the image. It takes the full height
            // minus 4, or only the top half when a subtext exists. Example: Height 50 with subtext
            // gives y 2 and height 21.
            Rectangle draw = new Rectangle(noImage ? 5 : rozmiarObrazka.Width + 10, 2,
                noImage ? Width - 10 : Width - (rozmiarObrazka.Width + 10),
                noSubText ? Height - 4 : Height / 2 - 4);
            // With a subtext, the title hugs the bottom of its top-half box (Far) so the two lines
            // sit close together; otherwise it is centred.
            formatTekstu.LineAlignment = noSubText ? StringAlignment.Center : StringAlignment.Far;
            e.Graphics.DrawString(Text, Menu.ItemsStyle.TextFont, new SolidBrush(Enabled || Selected ? Menu.ItemsStyle.TextColor : Color.Silver), draw, formatTekstu);
            if (!noSubText) {
                // The subtext box uses a fixed x of 42, or 5 without an image. This lines up with
                // the title column when the scaled image is 32 wide (32 + 10). For Height 50 the
                // box is y 27, height 21.
                Rectangle drawSubText = new Rectangle(Image == null ? 5 : 42, Height / 2 + 2,
                    Image == null ? Width - 10 : Width - 46, Height / 2 - 4);
                formatTekstu.LineAlignment = StringAlignment.Near;
                e.Graphics.DrawString(SubText, Menu.ItemsStyle.SubTextFont, new SolidBrush(Enabled || Selected ? Menu.ItemsStyle.SubTextColor : Color.Silver), drawSubText, formatTekstu);
            }
            e.Dispose();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            } 
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the shared StringFormat (left-aligned, whole lines only, word-ellipsis trimming)
        /// and a default size of 130×50. It then wires every handler above, so handlers exist only
        /// after the constructor's final step.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();
            formatTekstu.Alignment = StringAlignment.Near;
            formatTekstu.FormatFlags = StringFormatFlags.LineLimit;
            formatTekstu.LineAlignment = StringAlignment.Center;
            formatTekstu.Trimming = StringTrimming.EllipsisWord;
            BackColor = Color.White;
            BackgroundImageLayout = ImageLayout.Stretch;
            Cursor = Cursors.Hand;
            Name = "MenuItem";
            Size = new Size(130, 50);
            Click += new EventHandler(MenuItem_Click);
            MouseDown += new MouseEventHandler(MenuItem_MouseDown);
            MouseUp += new MouseEventHandler(MenuItem_MouseUp);
            GotFocus += new EventHandler(MenuItem_GotFocus);
            LostFocus += new EventHandler(MenuItem_LostFocus);
            MouseEnter += new EventHandler(MenuItem_MouseEnter);
            MouseLeave += new EventHandler(MenuItem_MouseLeave);
            KeyPress += new KeyPressEventHandler(MenuItem_KeyPress);
            Paint += new PaintEventHandler(MenuItem_Paint);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries the item an event concerns. The parameterless constructor leaves MenuItem null.
    /// </summary>
    public class MenuItemEventArgs : EventArgs {
        private readonly MenuItem menuItem;

        public MenuItem MenuItem {
            get { return menuItem; }
        }

        public MenuItemEventArgs() {
        }

        public MenuItemEventArgs(MenuItem item) {
            menuItem = item;
        }
    }

    public class MenuItemClickEventArgs : EventArgs {
        private readonly MenuItem menuItem;
        private readonly MouseButtons button;

        public MenuItem MenuItem {
            get { return menuItem; }
        }

        public MouseButtons Button {
            get { return button; }
        }

        /// <summary>
        /// With no arguments, MenuItem is null and Button defaults to Left.
        /// </summary>
        public MenuItemClickEventArgs() {
            button = MouseButtons.Left;
        }

        public MenuItemClickEventArgs(MenuItem mozItem, MouseButtons button) {
            menuItem = mozItem;
            this.button = button;
        }
    }
}
