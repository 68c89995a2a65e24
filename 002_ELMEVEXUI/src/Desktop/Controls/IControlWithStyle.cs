/*
 * Control style settings: text color and font, background color, and a background image of any
 * type.
 */
using ELMEVEX.Drawing;

namespace ELMEVEX.UI.Desktop.Controls
{
    public interface IControlWithStyle
    {
        StyleColor Color { get; set; }
        StyleFont Font { get; set; }
        StyleColor BackgroundColor { get; set; }
        object BackgroundImage { get; set; }
    }
}
