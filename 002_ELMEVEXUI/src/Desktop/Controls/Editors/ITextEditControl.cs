/*
 * Text editors in three layers: single-line text with password character and length limit, a text
 * area adding minimum and maximum height in lines, and a code area adding a syntax name.
 */
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface ITextEditControl : IEditControl, IControl {

        /// <summary>
        /// Typed as string, hiding the object Value from IEditControl.
        /// </summary>
        string Value { get; set; }

        char PasswordChar { get; set; }

        int MaximumLength { get; set; }
    }
    /// <summary>
    /// MinimumHeightLines and MaximumHeightLines are independent here; no ordering is enforced.
    /// </summary>
    public interface ITextAreaEditControl : ITextEditControl, IEditControl, IControl {

        int MinimumHeightLines { get; set; }

        int MaximumHeightLines { get; set; }
    }
    public interface ICodeAreaEditControl : ITextAreaEditControl, ITextEditControl, IEditControl, IControl {

        string CodeSyntax { get; set; }
    }
}
