/*
 * Draws a clickable card with a title, an optional image and an optional description below it. The
 * image is scaled so its longer side equals ImageSize, and everything is painted by hand in
 * CardItem_Paint. Mouse enter and leave keep a hover flag, and mouse down and up keep a pressed
 * flag that ProcessClick computes from ItemMode. The Click handler then toggles Selected for Check
 * and RadioButton cards, and the paint handler picks the background from hover, pressed, Selected
 * and Enabled. In RadioButton mode a press also clears the other CardItems in the same parent.
 * CardItemEventArgs and CardItemClickEventArgs carry a card, and the latter also carries a mouse
 * button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ELMEVEX.Diagnostics;
using Control = System.Windows.Forms.Control;
using TextRenderer = System.Windows.Forms.TextRenderer;

namespace ELMEVEX.Controls
{
    [ToolboxItem(true)]
    [DefaultEvent("Click")]
    public class CardItem : Control
    {
        /// <summary>
        /// Longest side, in pixels, that GetSize scales the image to. When no image is set it is
        /// also the minimum height of the title row.
        /// </summary>
        private int imageSize = 32;
        private Point lastMousePosition = new Point(0, 0);
        private Color _cardColor = Color.WhiteSmoke;
        private Color _borderColor = Color.Silver;
        private Color _titleColor = Color.Black;
        private Color _descriptionColor = Color.Black;
        private Color _mouseOnColor = Color.FromArgb(204, 235, 254);
        private Color _mouseDownColor = Color.FromArgb(163, 227, 254);

        private const string c_standardFont = "Segoe UI";
        private Font _headFont = new Font(c_standardFont, 16F);

        private string _id = "";
        private string _description = "";

        /// <summary>
        /// Pressed flag produced by ProcessClick. It is also written from outside through
        /// CardClicked, which ProcessRadioButtonClick uses to reset sibling cards.
        /// </summary>
        private bool _itemClicked;
        /// <summary>
        /// True between MouseEnter and MouseLeave. The pressed color shows only while this is also
        /// set, unless the card is Selected in a mode other than Click.
        /// </summary>
        private bool _mouseOn;
        private ItemMode _itemMode;

        private IContainer components;

        [Category("Action")]
        [Browsable(true)]
        public event EventHandler SelectChanged;

        /// <summary>
        /// Inset used on every side of the layout, although only the left padding feeds it; with
        /// Padding.Left 0 it is 5 pixels.
        /// </summary>
        private int m_margin { get { return Padding.Left + 5; } }

        [Browsable(true)]
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                if (base.BackColor != value)
                {
                    base.BackColor = value;
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get => base.BackgroundImage;
            set
            {
                base.BackgroundImage = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        public Font HeadFont
        {
            get { return _headFont; }
            set { if (_headFont != value) { _headFont = value; Invalidate(); } }
        }

        [Browsable(true)]
        public override Font Font
        {
            get => base.Font;
            set
            {
                if (base.Font != value)
                {
                    base.Font = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shared by the title and description DrawString calls in CardItem_Paint, which overwrite
        /// its alignments on every paint.
        /// </summary>
        private readonly StringFormat formatTekstu = new StringFormat();

        /// <summary>
        /// Chains through the two-string constructor to the four-argument one, then sets line limit
        /// and word-ellipsis trimming. The other constructors leave those format settings at their
        /// defaults.
        /// </summary>
        public CardItem()
            : this(string.Empty, string.Empty)
        {
            formatTekstu.Alignment = StringAlignment.Near;
            formatTekstu.FormatFlags = StringFormatFlags.LineLimit;
            formatTekstu.LineAlignment = StringAlignment.Center;
            formatTekstu.Trimming = StringTrimming.EllipsisWord;
        }

        public CardItem(string id, string text)
            : this(id, text, string.Empty, null)
        {
        }

        public CardItem(string id, string text, Image image)
            : this(id, text, string.Empty, image)
        {
        }

        public CardItem(string id, string text, string description, Image image)
        {
            // Turns on owner painting with double buffering, so CardItem_Paint draws the whole
            // surface and a resize triggers a full redraw.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
            ID = id;
            Text = text;
            Description = description;
            this.Image = image;
            // Keeps the current font size but switches the family to Segoe UI.
            Font = new Font(c_standardFont, Font.Size);
            // Runs after the property assignments above, so its white BackColor, hand Cursor and
            // 130x50 size win. It is also the place where every event handler gets subscribed.
            InitializeComponent();
        }

        [Browsable(false)]
        public override Color ForeColor { get => base.ForeColor; set => base.ForeColor = value; }

        [Browsable(false)]
        [DefaultValue(ImageLayout.Tile)]
        public override ImageLayout BackgroundImageLayout
        {
            get => base.BackgroundImageLayout;
            set => base.BackgroundImageLayout = value;
        }

        [Browsable(false)]
        [DefaultValue(typeof(Cursors), "Hand")]
        public override Cursor Cursor
        {
            get => base.Cursor;
            set => base.Cursor = value;
        }

        [Browsable(false)]
        public bool CardClicked { get => _itemClicked; set => _itemClicked = value; }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string ID
        {
            get => _id;
            set => _id = value;
        }

        [Browsable(true)]
        [Category("Appearance")]
        public override string Text
        {
            get => base.Text;
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    Invalidate();
                }
            }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Invalidate();
                }
            }
        }

        private Image _image;

        [Browsable(true)]
        [DefaultValue(null)]
        [Category("Appearance")]
        public Image Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                    Invalidate();
                }
            }
        }


        private bool _selected;

        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Selected
        {
            get => _selected;
            // Repaints and raises SelectChanged only on a real change. That applies whether the
            // value is set by code, by CardItem_Click, or by a sibling's ProcessRadioButtonClick.
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    Invalidate();

                    if (SelectChanged != null)
                        SelectChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Setting this does not repaint, so the new size shows on the next paint. The same holds
        /// for the border, title, description, hover and pressed colors and for ItemMode.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        public int ImageSize
        {
            get => imageSize;
            set => imageSize = value;
        }

        [Browsable(true)]
        [Category("Appearance")]
        public Color BorderColor { get => _borderColor; set => _borderColor = value; }

        [Browsable(true)]
        [Category("Appearance")]
        public Color TitleColor { get => _titleColor; set => _titleColor = value; }

        [Browsable(true)]
        [Category("Appearance")]
        public Color DescriptionColor { get => _descriptionColor; set => _descriptionColor = value; }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "204, 235, 254")]
        public Color MouseOnColor { get => _mouseOnColor; set => _mouseOnColor = value; }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "163, 227, 254")]
        public Color MouseDownColor { get => _mouseDownColor; set => _mouseDownColor = value; }

        public ItemMode ItemMode { get => _itemMode; set => _itemMode = value; }

        /// <summary>
        /// Measures the text in Font, adds the scaled image width plus 2, raises the height to the
        /// image height plus 8, then adds 10 to the width. Example: text 60x15 with a 64x32 image
        /// and ImageSize 32 gives an image of 32x16. The width becomes 60+32+2+10 = 104 and the
        /// height becomes max(15, 24) = 24.
        /// </summary>
        internal Size GetMiniumumSize()
        {
            Size result = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(Text, Font);

            if (Image != null)
            {
                Size iconSize = GetSize(Image.Size, ImageSize);
                result.Width += iconSize.Width + 2;

                if (result.Height < (iconSize.Height + 8))
                {
                    result.Height = iconSize.Height + 8;
                }
            }

            //padding
            result.Width += 10;

            return result;
        }

        /// <summary>
        /// Scales the image to fit inside size using the smaller of the two ratios, so the aspect
        /// ratio is kept. Example: 200x100 into 50x50 gives ratios 0.25 and 0.5, so 0.25 is used
        /// and the result is a 50x25 bitmap. The caller owns the returned bitmap.
        /// </summary>
        internal Image resizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = (size.Width / (float)sourceWidth);
            nPercentH = (size.Height / (float)sourceHeight);

            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        /// <summary>
        /// Scales so the longer side equals max; square images take the height branch. Example with
        /// max 32: 64x32 gives ratio 0.5 and a size of 32x16, while 20x40 gives ratio 0.8 and
        /// 16x32. Fractional sides are truncated by the int cast.
        /// </summary>
        private Size GetSize(Size size, int max)
        {
            float ratio = 0;

            if (size.Width > size.Height)
            {
                float aspectRatio = ((float)size.Width / size.Height);
                ratio = (float)max / size.Width;

                return new Size(max, (int)(size.Height * ratio));
            }

            ratio = (float)max / size.Height;

            return new Size((int)(size.Width * ratio), max);
        }

        #region Events Handling
        /// <summary>
        /// Only Check and RadioButton cards toggle Selected. In RadioButton mode a second click
        /// clears it again; sibling cards' Selected was cleared on mouse down.
        /// </summary>
        private void CardItem_Click(object sender, EventArgs e)
        {
            if (this.ItemMode != ItemMode.Click)
                Selected = !Selected;
        }

        private void CardItem_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is Enter. It calls the click handler directly, so Enter toggles
            // Selected without raising the Click event or changing the pressed flag.
            if (Focused && e.KeyChar == 13)
            {
                CardItem_Click(null, null);
            }
        }

        /// <summary>
        /// The pressed state is recalculated on both down and up, so the card repaints after each
        /// to show the new background.
        /// </summary>
        private void CardItem_MouseDown(object sender, MouseEventArgs e)
        {
            _itemClicked = ProcessClick(true);
            Invalidate();
        }

        private void CardItem_MouseUp(object sender, MouseEventArgs e)
        {
            _itemClicked = ProcessClick(false);
            Invalidate();
        }

        private void CardItem_MouseEnter(object sender, EventArgs e)
        {
            _mouseOn = true;
            Invalidate();
        }

        private void CardItem_MouseLeave(object sender, EventArgs e)
        {
            _mouseOn = false;
            Invalidate();
        }

        private void CardItem_GotFocus(object sender, EventArgs e)
        {
        }

        private void CardItem_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the new pressed flag. Check flips it on each press and ignores the release.
        /// RadioButton first clears every sibling, this card included, then sets it. Click is
        /// pressed only while the button is held.
        /// </summary>
        private bool ProcessClick(bool mouseDown)
        {
            switch (ItemMode)
            {
                case ItemMode.Check:
                    {
                        if (!mouseDown)
                            return _itemClicked;
                        return !_itemClicked;
                    }
                case ItemMode.RadioButton:
                    {
                        if (mouseDown)
                            //unselect remindItems
                            ProcessRadioButtonClick();

                        return true;
                    }
                default:
                    return mouseDown;
            }
        }

        /// <summary>
        /// Walks every CardItem in the same parent, this one included, and needs Parent to be
        /// non-null. The pressed flag is cleared on all of them, Selected on the others.
        /// </summary>
        public void ProcessRadioButtonClick()
        {
            foreach (var crd in Parent.Controls)
            {
                var card = crd as CardItem;

                if (card == null)
                    continue;

                card.CardClicked = false;
                if (card != this)
                    card.Selected = false;
                card.Invalidate();
            }
        }

        #endregion

        private void CardItem_Paint(object sender, PaintEventArgs e)
        {
            #region get colors
            Color backGroundColor = BackColor;
            Color borderColor = BorderColor;

            // The pressed color is used while the button is held over the card, or whenever a
            // Check or RadioButton card is Selected. Otherwise hovering gives the hover color.
            if ((_itemClicked && _mouseOn) || (Selected && ItemMode != ItemMode.Click))
                backGroundColor = MouseDownColor;
            else if (_mouseOn)
                backGroundColor = MouseOnColor;

            // Disabled overrides every other state.
            if (!Enabled)
                backGroundColor = Color.Gainsboro;
            #endregion

            // The start and end colors are the same, so the gradient brush fills with one solid
            // color.
            e.Graphics.FillRectangle(new LinearGradientBrush(new Rectangle(0, 0, Width, Height), backGroundColor, backGroundColor, LinearGradientMode.Vertical), 0, 0, Width, Height);

            // Lines end at Width-1 and Height-1, so all four edges fall on the last visible row
            // and column.
            e.Graphics.DrawLine(new Pen(borderColor), new Point(0, Height - 1), new Point(Width - 1, Height - 1));
            e.Graphics.DrawLine(new Pen(borderColor), new Point(0, 0), new Point(Width - 1, 0));
            e.Graphics.DrawLine(new Pen(borderColor), new Point(0, Height - 1), new Point(0, 0));
            e.Graphics.DrawLine(new Pen(borderColor), new Point(Width - 1, 0), new Point(Width - 1, Height - 1));

            Size imgSize = Size.Empty;
            if (Image != null)
            {
                // The image is drawn at (m_margin, m_margin) stretched to its scaled size.
                imgSize = GetSize(Image.Size, imageSize);
                Rectangle rect = new Rectangle(new Point(m_margin, m_margin), imgSize);
                e.Graphics.DrawImage(Image, rect);
            }

            var imgIsEmpty = Image == null;
            var description = string.IsNullOrEmpty(_description);

            // With an image, the title starts after it plus one more margin. Example: width 130,
            // margin 5 and an image 32 wide give a title x of 42 and a width of 130 - (32 + 15) =
            // 83.
            var titleWidth = imgIsEmpty ? Width - (2 * m_margin) : Width - (imgSize.Width + 3 * m_margin);
            // The title row is at least as tall as the image, or as ImageSize when there is no
            // image. The centered title therefore sits level with the image.
            var titleHeight = Math.Max((int)HeadFont.GetHeight(e.Graphics), imgIsEmpty ? ImageSize : imgSize.Height);

            Rectangle titleRect = new Rectangle(imgIsEmpty ? m_margin : imgSize.Width + m_margin * 2, m_margin, titleWidth, titleHeight);

            // These are reset on every paint because the description branch leaves the shared
            // format top-aligned.
            formatTekstu.LineAlignment = StringAlignment.Center;
            formatTekstu.Alignment = StringAlignment.Near;
            e.Graphics.DrawString(Text, HeadFont, new SolidBrush(TitleColor), titleRect, formatTekstu);

            if (!description)
            {
                formatTekstu.LineAlignment = StringAlignment.Far;
                formatTekstu.Alignment = StringAlignment.Near;

                formatTekstu.LineAlignment = StringAlignment.Near;

                // rectY only feeds the description height; its top comes from titleHeight. Example
                // with a 32x32 image, margin 5, a head font no taller than 32 and Height 50: top =
                // 32 + 5 = 37, rectY = 37, height = 50 - (37 + 5) = 8.
                int rectY = imgIsEmpty ? titleRect.Height + m_margin * 3 : imgSize.Height + m_margin;
                Rectangle descRect = new Rectangle(m_margin, titleHeight + m_margin, Width - m_margin * 2, Height - (rectY + m_margin));
                e.Graphics.DrawString(Description, Font, new SolidBrush(DescriptionColor), descRect, formatTekstu);
            }

            e.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Subscribes the mouse, key, focus and paint handlers; the GotFocus and LostFocus handlers
        /// do nothing.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            BackgroundImageLayout = ImageLayout.Stretch;
            Cursor = Cursors.Hand;
            Size = new Size(130, 50);
            MouseLeave += CardItem_MouseLeave;
            Paint += CardItem_Paint;
            Click += CardItem_Click;
            GotFocus += CardItem_GotFocus;
            MouseDown += CardItem_MouseDown;
            KeyPress += CardItem_KeyPress;
            LostFocus += CardItem_LostFocus;
            MouseUp += CardItem_MouseUp;
            MouseEnter += CardItem_MouseEnter;
            ResumeLayout(false);
        }
    }


    public class CardItemEventArgs : EventArgs
    {
        private readonly CardItem cardItem;
        public CardItem CardItem => cardItem;

        /// <summary>
        /// Leaves CardItem null.
        /// </summary>
        public CardItemEventArgs() { }

        public CardItemEventArgs(CardItem item) { cardItem = item; }
    }

    public class CardItemClickEventArgs : EventArgs
    {
        private readonly CardItem cardItem;

        public CardItem CardItem => cardItem;

        private readonly MouseButtons button;
        public MouseButtons Button => button;

        /// <summary>
        /// Defaults Button to Left and leaves CardItem null.
        /// </summary>
        public CardItemClickEventArgs()
        {
            button = MouseButtons.Left;
        }

        public CardItemClickEventArgs(CardItem mozItem, MouseButtons button)
        {
            cardItem = mozItem;
            this.button = button;
        }
    }
}
