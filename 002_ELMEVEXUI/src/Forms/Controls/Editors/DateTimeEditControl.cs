using System;
using System.Windows.Forms;
using ELMEVEX;
using ELMEVEX.Reflection;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a date and time editor control.
    /// </summary>
    public class DateTimeEditControl : DateTimePicker, IDateTimeEditControl
    {
        #region Fields

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IEditControl.Value
        {
            get { return this.Value; }
            // The value must be null or a boxed DateTime; unboxing another type throws.
            set { this.Value = (DateTime?) value; }
        }

        /// <summary>
        /// Gets or sets the value associated with the editing control.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.DateTime" /> value of the editing control.
        /// </returns>
        public new DateTime? Value
        {
            get { return base.Value; }
            // The picker cannot hold null, so null is stored as Minimum (MinDate), and the getter
            // never returns null.
            set { base.Value = value ?? this.Minimum; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can be modified by the user.
        /// </summary>
        /// <returns>
        /// true if the control can be modified by the user; otherwise, false.
        /// </returns>
        public bool ReadOnly
        {
            // Read-only is mapped to Enabled, so a read-only picker is also greyed out and cannot
            // take focus.
            get { return !this.Enabled; }
            set { this.Enabled = !value; }
        }

        public DateTime Minimum
        {
            get { return this.MinDate; }
            set { this.MinDate = value; }
        }

        public DateTime Maximum
        {
            get { return this.MaxDate; }
            set { this.MaxDate = value; }
        }

        public UIDateTimeType Precision
        {
            get
            {
                // Precision is read back from the current format: every non-custom format counts
                // as Date.
                if (this.Format != DateTimePickerFormat.Custom)
                    return UIDateTimeType.Date;

                // "yyyy-MM" is exactly 7 characters and gives Month; "yyyy-MM-dd  HH:mm" (17)
                // gives DateTime.
                return this.CustomFormat?.Length > 7
                    ? UIDateTimeType.DateTime
                    : UIDateTimeType.Month;
            }
            set
            {
                RefreshPrecision(value);
            }
        }

        public bool AllowNull { get; set; }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        public DateTimeEditControl()
        {
            RefreshPrecision(UIDateTimeType.DateTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any precision other than DateTime or Date falls into the month-only format,
        /// which the Precision getter reports as Month.
        /// </summary>
        private void RefreshPrecision(UIDateTimeType precision)
        {
            switch (precision)
            {
                case UIDateTimeType.DateTime:
                    this.Format = DateTimePickerFormat.Custom;
                    this.CustomFormat = "yyyy-MM-dd  HH:mm";
                    this.ShowUpDown = true;
                    break;
                case UIDateTimeType.Date:
                    this.Format = DateTimePickerFormat.Short;
                    this.CustomFormat = null;
                    this.ShowUpDown = true;
                    break;
                default:
                    this.Format = DateTimePickerFormat.Custom;
                    this.CustomFormat = "yyyy-MM";
                    // Without up-down buttons, month mode shows the drop-down calendar.
                    this.ShowUpDown = false;
                    break;
            }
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
