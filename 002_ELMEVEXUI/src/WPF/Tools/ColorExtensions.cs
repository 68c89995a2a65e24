using System.Windows.Media;

namespace ELMEVEX.UI.WPF.Tools;

/// <summary>
/// Helper class for color.
/// </summary>
public static class ColorExtensions
{
    /// <summary>
    /// Converts <see cref="System.Drawing.Color"/> to <see cref="System.Windows.Media.Color"/>
    /// </summary>
    public static Color ToMediaColor(this System.Drawing.Color color)
    {
        // Copies all four channels one to one, so alpha is kept and nothing is premultiplied or
        // clamped.
        return Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}
