/*
 * Base contract for editors: read-only flag, untyped Value, and a color.
 */
namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface IEditControl : IControl {

        bool ReadOnly { get; set; }

        object Value { get; set; }

        object Color { get; set; }
    }
}
