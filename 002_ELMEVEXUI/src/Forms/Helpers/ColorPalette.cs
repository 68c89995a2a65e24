/*
 * Cycles through five RGB triples stored in a flat byte array.
 */
using System.Drawing;

namespace ELMEVEX.UI.Forms.Helpers
{
    public static class ColorPalette
    {
        private static readonly byte[] s_colors = new byte[]{
            226, 244, 251,   237, 255, 213,  245, 234, 250,  255, 246, 223,  240, 248, 219
        };

        public static Color GetNext(int index)
        {
            // Example: index 7 wraps to triple 2, which starts at byte offset 6.
            index = (index % (s_colors.Length/3))*3;
            return Color.FromArgb(s_colors[index], s_colors[index + 1], s_colors[index + 2]);
        }
    }
}
