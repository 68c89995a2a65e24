using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls.Editors;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a multi line editor for source code: fixed-width font, tabs typed into the text
    /// and no word wrapping.
    /// </summary>
    public class CodeTextBox : TextAreaEditControl, ICodeAreaEditControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the code syntax, for example "html".
        /// </summary>
        /// <remarks>
        /// A plain text box has no coloring, so the syntax is only kept for callers and replacement
        /// controls; the text is shown the same for every syntax.
        /// </remarks>
        public string CodeSyntax { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeTextBox" /> class.
        /// </summary>
        public CodeTextBox()
        {
            this.AcceptsTab = true;
            this.WordWrap = false;
            this.ScrollBars = ScrollBars.Both;
            this.Font = new Font(FontFamily.GenericMonospace, this.Font.Size);
        }

        #endregion
    }
}
