using System;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Widgets;

namespace ELMEVEX.UI.Forms.Controls.Widgets
{
    /// <summary>
    /// Represents a progress bar that shows a position between a minimum and a maximum.
    /// </summary>
    public class ProgressBarControl : ProgressBar, IProgressBarControl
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

        /// <summary>
        /// Gets or sets the current position of the progress bar.
        /// </summary>
        /// <returns>
        /// The position, always within <see cref="ProgressBar.Minimum" /> and
        /// <see cref="ProgressBar.Maximum" />.
        /// </returns>
        public int Position
        {
            get { return this.Value; }
            // A position outside the limits is moved to the nearest limit instead of throwing.
            set { this.Value = Math.Max(this.Minimum, Math.Min(this.Maximum, value)); }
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
