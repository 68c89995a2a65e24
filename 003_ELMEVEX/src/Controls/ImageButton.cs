using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.Controls
{
    /// <summary>
    /// Button drawn only by an image: one image for each <see cref="ImageButtonState"/> (normal,
    /// mouse over, mouse pressed, disabled). The image of the current state is shown as the
    /// control's BackgroundImage; a state without an image shows the normal image.
    /// </summary>
    [DefaultEvent("Click")]
    public class ImageButton : Control
    {
        private Image _imageNormal;
        private Image _imageMouseEnter;
        private Image _imageMouseDown;
        private Image _imageUnable;

        private bool m_mouseOver;
        private bool m_mouseDown;

        /// <summary>Creates an image button.</summary>
        public ImageButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor
                | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw, true);
            Cursor = Cursors.Hand;
        }

        /// <summary>Image shown when the button is enabled and the mouse is away.</summary>
        [DefaultValue(null)]
        public Image ImageNormal
        {
            get { return _imageNormal; }
            set
            {
                _imageNormal = value;
                RefreshImage();
            }
        }

        /// <summary>Image shown while the mouse is over the button.</summary>
        [DefaultValue(null)]
        public Image ImageMouseEnter
        {
            get { return _imageMouseEnter; }
            set
            {
                _imageMouseEnter = value;
                RefreshImage();
            }
        }

        /// <summary>Image shown while the left mouse button is held on the button.</summary>
        [DefaultValue(null)]
        public Image ImageMouseDown
        {
            get { return _imageMouseDown; }
            set
            {
                _imageMouseDown = value;
                RefreshImage();
            }
        }

        /// <summary>Image shown while the button is disabled.</summary>
        [DefaultValue(null)]
        public Image ImageUnable
        {
            get { return _imageUnable; }
            set
            {
                _imageUnable = value;
                RefreshImage();
            }
        }

        private ImageButtonState State
        {
            get
            {
                if (!Enabled)
                    return ImageButtonState.Unable;
                if (m_mouseDown)
                    return ImageButtonState.MouseDown;
                if (m_mouseOver)
                    return ImageButtonState.MouseEnter;
                return ImageButtonState.Normal;
            }
        }

        private void RefreshImage()
        {
            Image image;
            switch (State)
            {
                case ImageButtonState.Unable:
                    image = _imageUnable;
                    break;
                case ImageButtonState.MouseDown:
                    image = _imageMouseDown;
                    break;
                case ImageButtonState.MouseEnter:
                    image = _imageMouseEnter;
                    break;
                default:
                    image = null;
                    break;
            }

            image = image ?? _imageNormal;
            // Keeps a BackgroundImage set from outside while no state image is given.
            if (image != null && BackgroundImage != image)
                BackgroundImage = image;
        }

        /// <summary>Shows the disabled or normal image.</summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled)
                m_mouseDown = false;
            RefreshImage();
            base.OnEnabledChanged(e);
        }

        /// <summary>Shows the mouse-over image.</summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            m_mouseOver = true;
            RefreshImage();
            base.OnMouseEnter(e);
        }

        /// <summary>Shows the normal image.</summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            m_mouseOver = false;
            RefreshImage();
            base.OnMouseLeave(e);
        }

        /// <summary>Shows the pressed image.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_mouseDown = true;
                RefreshImage();
            }
            base.OnMouseDown(e);
        }

        /// <summary>Shows the mouse-over or normal image again.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_mouseDown = false;
                RefreshImage();
            }
            base.OnMouseUp(e);
        }
    }
}
