using System;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a multi line text editor control.
    /// </summary>
    public class TextAreaEditControl : TextEditControl, ITextAreaEditControl
    {
        #region Fields

        /// <summary>
        /// This field is separate from the base class one, because IControl.Layout is
        /// re-implemented here and must wrap this instance.
        /// </summary>
        private IControlLayout _layout;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        /// <summary>
        /// Gets or sets the minimum number of lines the control shows.
        /// </summary>
        /// <value>
        /// The number of minimum lines.
        /// </value>
        public int MinimumHeightLines { get; set; }

        /// <summary>
        /// Equal to MinimumHeightLines, including both at their default of 0, means a fixed height
        /// with no auto-sizing.
        /// </summary>
        public int MaximumHeightLines { get; set; }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAreaEditControl" /> class.
        /// </summary>
        public TextAreaEditControl()
        {
            // AutoSize is off so that RefreshSize can set Height freely.
            this.AutoSize = false;
            this.Multiline = true;
            this.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        }

        #endregion

        #region Methods

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // A read-only area drops the selection it gets on focus, so its text is not shown
            // highlighted.
            if (this.ReadOnly)
                this.DeselectAll();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The area only grows or shrinks when a line range is given; with equal limits the
            // height is left to the layout.
            if (this.MinimumHeightLines != this.MaximumHeightLines)
                this.RefreshSize();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if (this.MinimumHeightLines != this.MaximumHeightLines)
                this.RefreshSize();
        }

        private void RefreshSize()
        {
            this.Height = this.GetSize();
        }

        /// <summary>
        /// Retrieves the size of a rectangular area into which a control can be fitted.
        /// </summary>
        /// <param name="proposedSize">The proposedSize parameter is a Size object indicating the proposed height and width of the area in pixels.</param>
        /// <returns>The custom-sized area for a control.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Only the height is derived; the current width is kept whatever size is proposed.
            return new Size(this.Width, this.GetSize());
        }

        public int GetSize()
        {
            // Lines = index of the line holding the text end + 1, passed to ValueToRange with the
            // minimum and maximum line counts.
            int lines = DataHelper.ValueToRange(this.GetLineFromCharIndex(this.TextLength) + 1, this.MinimumHeightLines, this.MaximumHeightLines);
            // The border and other non-client height, added back so the text area itself fits the
            // lines.
            int space = this.Height - this.ClientSize.Height;
            // For example, Font.Height 13, 4 lines and 4 px of border give 13 * 4 + 3 + 4 = 59 px.
            return this.Font.Height * lines + 3 + space;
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
