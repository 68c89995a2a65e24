/*
 * Measures how large text will be when drawn, without needing a visible control, by keeping one
 * Graphics created from a zero window handle and passing each call to its MeasureString.
 */
using System.Drawing;

namespace ELMEVEX.Drawing
{
    public class TextMeasurer
    {
        private readonly Graphics m_graphics;

        public TextMeasurer()
        {
            m_graphics = Graphics.FromHwnd(System.IntPtr.Zero);
        }

        public SizeF MeasureString(string text, Font font)
        {
            return m_graphics.MeasureString(text, font);
        }

        public SizeF MeasureString(string text, Font font, StringFormat format)
        {
            // Passing int.MaxValue as the layout width leaves no practical width limit, so the
            // string format's own rules decide any line breaks.
            return m_graphics.MeasureString(text, font, int.MaxValue, format);
        }

        public SizeF MeasureString(string text, Font font, int maxWidth, StringFormat format)
        {
            return m_graphics.MeasureString(text, font, maxWidth, format);
        }
    }
}
