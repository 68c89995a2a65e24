/*
 * On/off editor contract with a boolean value and a text caption.
 */
namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    public interface ISwitchEditControl : IEditControl
    {
        bool Value { get; set; }
        string Text { get; set; }
    }
}
