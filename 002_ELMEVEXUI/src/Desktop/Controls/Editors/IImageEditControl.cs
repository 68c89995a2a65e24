/*
 * Image editor with an integer RequiredSize.
 */
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface IImageEditControl : IEditControl, IControl {

        int RequiredSize { get; set; }
    }
}
