using System;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Forms.Helpers;

namespace ELMEVEX.UI.Forms.Controls.Views
{
    /// <summary>
    /// Represents a scrolling host for a single content control. Scroll bars appear once the
    /// panel is smaller than the content or than the AutoScrollMin sizes.
    /// </summary>
    public class ScrollViewControl : Panel, IScrollViewControl
    {
        #region Fields

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        private Control _content;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollViewControl"/> class.
        /// </summary>
        public ScrollViewControl()
        {
            AutoScroll = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width below which a horizontal scroll bar is shown. NaN, infinity and
        /// negative values mean no minimum; fractions are rounded up to whole pixels.
        /// </summary>
        public double AutoScrollMinWidth
        {
            get { return AutoScrollMinSize.Width; }
            set { AutoScrollMinSize = new Size(ToPixels(value), AutoScrollMinSize.Height); }
        }

        /// <summary>
        /// Gets or sets the height below which a vertical scroll bar is shown. NaN, infinity and
        /// negative values mean no minimum; fractions are rounded up to whole pixels.
        /// </summary>
        public double AutoScrollMinHeight
        {
            get { return AutoScrollMinSize.Height; }
            set { AutoScrollMinSize = new Size(AutoScrollMinSize.Width, ToPixels(value)); }
        }

        /// <summary>
        /// Gets or sets the control shown in the view. The previous content is removed; null
        /// leaves the view empty. Any other value than a Control throws
        /// <see cref="ArgumentException"/>.
        /// </summary>
        public object Content
        {
            get { return _content; }
            set { _content = this.ReplaceContent(_content, value); }
        }

        #endregion

        #region Methods

        private static int ToPixels(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value <= 0)
            {
                return 0;
            }

            return value >= int.MaxValue ? int.MaxValue : (int)Math.Ceiling(value);
        }

        #endregion

        #region Implementation of IControl

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
