/*
 * Lets an editor expose and change how it handles the Enter key.
 */
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    public interface IEditControlWithEnterBehavior
    {
        UIKeyboardEnterBehavior KeyboardEnterBehavior { get; set; }
    }
}
