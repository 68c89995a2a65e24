/*
 * Checkbox editor: nullable Value, plain Checked flag, and a ThreeState switch.
 */
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface ICheckEditControl : IEditControl, IControl {

        string Text { get; set; }

        /// <summary>
        /// Declaring Value again hides IEditControl.Value, so access through this interface sees
        /// bool?.
        /// </summary>
        bool? Value { get; set; }

        bool Checked { get; set; }

        bool ThreeState { get; set; }
    }

}
