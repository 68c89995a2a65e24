/*
 * Layout and state of one control: margins, padding, alignment, size bounds, and enabled and
 * visible flags.
 */
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.Drawing;

namespace ELMEVEX.UI.Desktop.Controls {
    public interface IControlLayout {

        Thickness Margin { get; set; }

        Thickness Padding { get; set; }

        ControlLayoutAlignment Alignment { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double MinWidth { get; set; }

        double MinHeight { get; set; }

        double MaxWidth { get; set; }

        double MaxHeight { get; set; }

        /// <summary>
        /// CanInvoke is read-only with no setter.
        /// </summary>
        bool CanInvoke { get; }

        /// <summary>
        /// IsEnabled and IsVisible are settable; IsEnabledForUser and IsVisibleForUser below are
        /// read-only and kept as separate properties.
        /// </summary>
        bool IsEnabled { get; set; }

        bool IsVisible { get; set; }

        bool IsEnabledForUser { get; }

        bool IsVisibleForUser { get; }
    }
}
