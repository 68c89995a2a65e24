using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents an image editor control: shows the image scaled into a square of
    /// <see cref="RequiredSize" /> and lets the user load an image from a file or clear it.
    /// </summary>
    public class ImageEditControl : PictureBox, IImageEditControl
    {
        #region Fields

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

        private int _requiredSize = 64;

        private bool _readOnly;

        private readonly ContextMenuStrip _menu;

        private readonly ToolStripItem _loadItem;

        private readonly ToolStripItem _clearItem;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when value changed.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IEditControl.Value
        {
            get { return this.Value; }
            // Null is accepted; anything that is not an Image throws InvalidCastException.
            set { this.Value = (Image)value; }
        }

        /// <summary>
        /// Gets or sets the image shown and edited by the control.
        /// </summary>
        /// <returns>
        /// The image, or null when there is none.
        /// </returns>
        public Image Value
        {
            get { return this.Image; }
            set
            {
                // Compared by reference: ValueChanged is raised only for another image object.
                if (this.Image == value)
                    return;

                this.Image = value;
                this.ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the size, in pixels, of the square the image is shown in.
        /// </summary>
        public int RequiredSize
        {
            get { return _requiredSize; }
            set
            {
                _requiredSize = value;
                this.Size = this.GetPreferredSize(Size.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control draws a border around the image.
        /// </summary>
        public bool ShowBorder
        {
            get { return this.BorderStyle != BorderStyle.None; }
            set
            {
                this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                this.Size = this.GetPreferredSize(Size.Empty);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image can be changed by the user.
        /// </summary>
        /// <returns>
        /// true if the image cannot be loaded or cleared by the user; otherwise, false.
        /// </returns>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEditControl" /> class.
        /// </summary>
        public ImageEditControl()
        {
            this.SizeMode = PictureBoxSizeMode.Zoom;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = this.GetPreferredSize(Size.Empty);

            _menu = new ContextMenuStrip();
            _loadItem = _menu.Items.Add("Load image...", null, this.LoadItem_Click);
            _clearItem = _menu.Items.Add("Clear", null, this.ClearItem_Click);
            _menu.Opening += this.Menu_Opening;
            this.ContextMenuStrip = _menu;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted.
        /// </summary>
        /// <param name="proposedSize">The proposed size; ignored.</param>
        /// <returns>The square of <see cref="RequiredSize" /> plus the border.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Taken from the border style rather than from ClientSize, which lags behind a border
            // change until the control is laid out again.
            Size border = this.BorderStyle == BorderStyle.FixedSingle
                ? SystemInformation.BorderSize
                : this.BorderStyle == BorderStyle.Fixed3D ? SystemInformation.Border3DSize : Size.Empty;
            return new Size(_requiredSize + 2 * border.Width, _requiredSize + 2 * border.Height);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            if (!this.ReadOnly)
                this.LoadImage();
        }

        /// <summary>
        /// Asks for an image file and makes its image the new value. The file is read into memory,
        /// so it is not kept locked.
        /// </summary>
        private void LoadImage()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.ico|All files|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                try
                {
                    using (var stream = File.OpenRead(dialog.FileName))
                    using (var image = Image.FromStream(stream))
                    {
                        this.Value = new Bitmap(image);
                    }
                }
                catch (ArgumentException ex)
                {
                    // Image.FromStream throws ArgumentException for a file that is not an image.
                    MessageBox.Show(this, ex.Message, dialog.FileName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _loadItem.Enabled = !this.ReadOnly;
            _clearItem.Enabled = !this.ReadOnly && this.Value != null;
        }

        private void LoadItem_Click(object sender, EventArgs e)
        {
            this.LoadImage();
        }

        private void ClearItem_Click(object sender, EventArgs e)
        {
            this.Value = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _menu.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Implementation of IControl

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
