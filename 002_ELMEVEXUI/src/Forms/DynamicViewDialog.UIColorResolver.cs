/*
 * Turns an arbitrary value into a Color. Color instances pass straight through, and any other
 * value, null included, goes to the optional CustomColorResolver hook. The result is null when no
 * hook is set or the hook returns null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.Drawing;
using System.Drawing;

namespace ELMEVEX.UI.Forms
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class UIColorResolver
    {
        public static Color DefaultFontColor { get; set; } = Color.FromArgb(33, 37, 41);

        public static Func<object, Color?> CustomColorResolver { get; set; }

        public static Color? Resolve(object color)
        {
            if (color is Color)
            {
                var converted = (Color)color;

                return converted;
            }
            else
            {
                var custom = CustomColorResolver?.Invoke(color);

                if (custom != null)
                {
                    return custom;
                }
            }

            return null;
        }
    }
}
