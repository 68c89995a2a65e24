using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Widgets;

namespace ELMEVEX.UI.Forms.Controls.Widgets
{
    /// <summary>
    /// Represents a progress bar for work of unknown length: a block keeps running across the bar
    /// instead of showing a position.
    /// </summary>
    public class MarqueeProgressBarControl : ProgressBar, IMarqueeProgressBarControl
    {
        #region Fields

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MarqueeProgressBarControl" /> class.
        /// </summary>
        public MarqueeProgressBarControl()
        {
            // The marquee only animates while visual styles are enabled for the application.
            this.Style = ProgressBarStyle.Marquee;
            this.MarqueeAnimationSpeed = 30;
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
