using System;
using System.Globalization;
using System.Windows.Forms;
using ELMEVEX.UI;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a numeric editor control that can also hold no value and shows an optional unit
    /// after the number.
    /// </summary>
    public class NumericEditControl : NumericUpDown, INumericEditControl
    {
        #region Fields

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

        /// <summary>
        /// True while the control holds no value; the number kept by the base control is then
        /// ignored and the edit box is empty.
        /// </summary>
        private bool _isNull;

        private bool _allowNull;

        private object _unit;

        private IDisplayProvider _unitDisplayProvider;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IEditControl.Value
        {
            get { return this.Value; }
            // Null clears the value; any other value must convert to decimal.
            set { this.Value = value == null ? (decimal?)null : Convert.ToDecimal(value, CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// Gets or sets the value of the editor.
        /// </summary>
        /// <returns>
        /// The value within <see cref="NumericUpDown.Minimum" /> and
        /// <see cref="NumericUpDown.Maximum" />, or null when the editor is empty.
        /// </returns>
        public new decimal? Value
        {
            get
            {
                // Text still being typed is taken first, as the base control does.
                if (this.UserEdit)
                    this.ValidateEditText();

                return _isNull ? (decimal?)null : base.Value;
            }
            set
            {
                // A value set in code wins over text the user has not confirmed yet.
                this.UserEdit = false;
                // Without AllowNull, null stands for Minimum. A value outside the limits is moved
                // to the nearest limit instead of throwing.
                this.SetValueCore(value == null && !this.AllowNull ? this.Minimum : value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor may be left empty.
        /// </summary>
        /// <returns>
        /// true if an empty editor gives a null value; otherwise, false.
        /// </returns>
        public bool AllowNull
        {
            get { return _allowNull; }
            set
            {
                _allowNull = value;
                // An empty editor that no longer allows null falls back to Minimum.
                if (!value && _isNull)
                    this.SetValueCore(this.Minimum);
            }
        }

        /// <summary>
        /// Gets or sets the unit shown after the number.
        /// </summary>
        public object Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                this.UpdateEditText();
            }
        }

        /// <summary>
        /// Gets or sets the provider that gives the text of <see cref="Unit" />; without one the
        /// unit's own string form is shown.
        /// </summary>
        public IDisplayProvider UnitDisplayProvider
        {
            get { return _unitDisplayProvider; }
            set
            {
                _unitDisplayProvider = value;
                this.UpdateEditText();
            }
        }

        object IEditControl.Color { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// An auto-sized editor is one text line high, as on .NET; Mono's NumericUpDown reports a
        /// height of a few pixels.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            return new System.Drawing.Size(base.GetPreferredSize(proposedSize).Width, this.PreferredHeight);
        }

        /// <summary>
        /// Increments the value by <see cref="NumericUpDown.Increment" />; an empty editor starts at
        /// Minimum. Does nothing while the editor is read-only.
        /// </summary>
        public override void UpButton()
        {
            if (this.ReadOnly)
                return;

            if (this.UserEdit)
                this.ParseEditText();

            if (_isNull)
                this.SetValueCore(this.Minimum);
            else
                base.UpButton();
        }

        /// <summary>
        /// Decrements the value by <see cref="NumericUpDown.Increment" />; an empty editor starts at
        /// Minimum. Does nothing while the editor is read-only.
        /// </summary>
        public override void DownButton()
        {
            if (this.ReadOnly)
                return;

            if (this.UserEdit)
                this.ParseEditText();

            if (_isNull)
                this.SetValueCore(this.Minimum);
            else
                base.DownButton();
        }

        /// <summary>
        /// Takes the typed text as the new value and shows it formatted.
        /// </summary>
        protected override void ValidateEditText()
        {
            this.ParseEditText();
            this.UpdateEditText();
        }

        /// <summary>
        /// Shows the value formatted with the decimal places and the unit, or nothing when the
        /// editor is empty.
        /// </summary>
        protected override void UpdateEditText()
        {
            if (this.UserEdit)
                this.ParseEditText();

            // The text is only set when it differs, so ChangingText is always used up by the
            // text change it announces.
            string text = this.GetEditText();
            if (this.Text != text)
            {
                this.ChangingText = true;
                this.Text = text;
            }
        }

        /// <summary>
        /// Reads the typed text without the unit. Empty text clears the value when null is allowed
        /// and keeps the old value otherwise; text that is not a number keeps the old value.
        /// </summary>
        private void ParseEditText()
        {
            string text = this.RemoveUnit(this.Text).Trim();
            this.UserEdit = false;

            if (text.Length == 0 || text == "-")
            {
                if (this.AllowNull)
                    this.SetValueCore(null);
                return;
            }

            decimal parsed;
            if (this.Hexadecimal)
            {
                long hexadecimal;
                if (!long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexadecimal))
                    return;
                parsed = hexadecimal;
            }
            else if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out parsed))
            {
                return;
            }

            this.SetValueCore(parsed);
        }

        /// <summary>
        /// Stores the value, moved into the limits, and raises ValueChanged when it changed,
        /// including a change between no value and a number equal to the one kept by the base
        /// control.
        /// </summary>
        private void SetValueCore(decimal? value)
        {
            if (value == null)
            {
                if (_isNull)
                    return;

                _isNull = true;
                this.UpdateEditText();
                this.OnValueChanged(EventArgs.Empty);
                return;
            }

            decimal number = Math.Max(this.Minimum, Math.Min(this.Maximum, value.Value));
            bool wasNull = _isNull;
            _isNull = false;

            if (base.Value != number)
            {
                // The base setter raises ValueChanged and refreshes the text.
                base.Value = number;
            }
            else if (wasNull)
            {
                this.UpdateEditText();
                this.OnValueChanged(EventArgs.Empty);
            }
        }

        private string GetEditText()
        {
            if (_isNull)
                return string.Empty;

            decimal number = base.Value;
            // The same number formats as the base control uses.
            string text = this.Hexadecimal
                ? ((long)number).ToString("X", CultureInfo.InvariantCulture)
                : number.ToString((this.ThousandsSeparator ? "N" : "F") + this.DecimalPlaces.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);

            string unit = this.GetUnitText();
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        private string GetUnitText()
        {
            if (_unit == null)
                return null;

            return _unitDisplayProvider != null ? _unitDisplayProvider.GetName(_unit) : _unit.ToString();
        }

        private string RemoveUnit(string text)
        {
            string unit = this.GetUnitText();
            if (!string.IsNullOrEmpty(unit) && text.EndsWith(unit, StringComparison.CurrentCulture))
                return text.Substring(0, text.Length - unit.Length);

            return text;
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
