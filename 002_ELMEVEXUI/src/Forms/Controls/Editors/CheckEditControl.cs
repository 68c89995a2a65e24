using System;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a check box editor for a boolean value; in three-state mode the undecided state
    /// stands for null.
    /// </summary>
    public class CheckEditControl : CheckBox, ICheckEditControl
    {
        #region Fields

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

        /// <summary>
        /// The value last reported through ValueChanged, so one change is reported once.
        /// </summary>
        private bool? _reportedValue = false;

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
            // Null is accepted; any other value must convert to bool.
            set { this.Value = value == null ? (bool?)null : Convert.ToBoolean(value); }
        }

        /// <summary>
        /// Gets or sets the value of the check box.
        /// </summary>
        /// <returns>
        /// true if checked, false if unchecked, null in the undecided state.
        /// </returns>
        public bool? Value
        {
            get
            {
                if (this.CheckState == CheckState.Indeterminate)
                    return null;

                return this.CheckState == CheckState.Checked;
            }
            set
            {
                // Null shows the undecided state only in three-state mode; otherwise it unchecks.
                if (value == null)
                    this.CheckState = this.ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
                else
                    this.CheckState = value.Value ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can be modified by the user.
        /// </summary>
        /// <returns>
        /// true if the control can be modified by the user; otherwise, false.
        /// </returns>
        public bool ReadOnly
        {
            // Read-only is mapped to Enabled, as in the other editors built on controls without a
            // read-only mode.
            get { return !this.Enabled; }
            set { this.Enabled = !value; }
        }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckEditControl" /> class.
        /// </summary>
        public CheckEditControl()
        {
            this.AutoSize = true;
        }

        #endregion

        #region Methods

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            this.ReportValue();
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            // CheckedChanged is not raised between the checked and undecided states, so the check
            // state is followed too.
            this.ReportValue();
        }

        /// <summary>
        /// Raises ValueChanged when the value differs from the one last reported. Both change
        /// handlers call it, because a runtime may raise either one alone for a change.
        /// </summary>
        private void ReportValue()
        {
            bool? value = this.Value;
            if (value == _reportedValue)
                return;

            _reportedValue = value;
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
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
