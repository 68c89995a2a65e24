using System;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a single line text editor control.
    /// </summary>
    public class TextEditControl : TextBox, ITextEditControl
    {
        #region Fields

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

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
            // Null is accepted; anything that is not a string throws InvalidCastException.
            set { this.Value = (string) value; }
        }

        /// <summary>
        /// Gets or sets the text of this control.
        /// </summary>
        /// <returns>
        /// The text of this control.
        /// </returns>
        public string Value
        {
            get { return this.Text; }
            // Setting null leaves Text empty, so reading Value back returns "".
            set { this.Text = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters that can be entered into a control.
        /// </summary>
        /// <returns>
        /// The maximum number of characters that can be entered into a control.
        /// </returns>
        public int MaximumLength
        {
            get { return this.MaxLength; }
            // MaxLength only limits typing; text assigned in code is not cut to this length.
            set { this.MaxLength = value; }
        }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Raised after every TextChanged, including changes made through Value, and always
            // with EventArgs.Empty rather than the incoming arguments.
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public TextEditControl()
        {
        }

        #endregion

        #region Implementation of ITextEditControl

        char ITextEditControl.PasswordChar
        {
            get { return this.PasswordChar; }
            set { this.PasswordChar = value; }
        }

        #endregion

        #region Implementation of IEditControl

        bool IEditControl.ReadOnly
        {
            get { return this.ReadOnly; }
            set { this.ReadOnly = value; }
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
