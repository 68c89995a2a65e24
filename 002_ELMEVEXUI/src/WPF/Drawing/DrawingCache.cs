/*
 * Software drawing helpers for WPF. DrawingCache reuses brushes, pens and laid-out text across
 * frames, DrawingBitmap writes pixels straight into a WriteableBitmap's back buffer through a raw
 * pointer, and DrawingContextExtensions places text in a rectangle using the cache. For text, call
 * Begin before a frame's requests and End after them: End discards entries that GetFormattedText
 * did not request in between. For the bitmap, the first drawing call locks it and later calls
 * reuse that lock. ToContext must then be called to unlock it and show the new pixels, because
 * drawing calls alone never publish them.
 */
namespace ELMEVEX.UI.WPF.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A drawing cache to share GDI objects between drawing objects.
    /// </summary>
    public class DrawingCache
    {
        /// <summary>
        /// Typeface for every FormattedText this cache creates; it is built once from the name
        /// passed to the constructor.
        /// </summary>
        private readonly Typeface m_fontTypeface;
        /// <summary>
        /// Brushes keyed by color, created on first request and kept for the life of the cache;
        /// GetSimplePen builds its pens from these as well.
        /// </summary>
        private readonly IDictionary<Color, Brush> m_solidBrushes = new Dictionary<Color, Brush>();
        private readonly IDictionary<Color, Pen> m_simplePens = new Dictionary<Color, Pen>();
        /// <summary>
        /// Formatted texts keyed by their string; each list holds one entry per distinct color and
        /// width/height limit, plus a Used flag for the Begin/End sweep.
        /// </summary>
        private readonly IDictionary<string, IList<FormattedTextCache>> m_texts = new Dictionary<string, IList<FormattedTextCache>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingCache"/> class.
        /// </summary>
        /// <param name="typeFaceName">The typeface name of fonts.</param>
        public DrawingCache(string typeFaceName)
        {
            m_fontTypeface = new Typeface(typeFaceName);
        }

        /// <summary>
        /// Get a solid brush with specified color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>The solid brush.</returns>
        public Brush GetSolidBrush(Color color)
        {
            Brush brush;
            // Lookup-or-create: a color seen before returns the same brush object, so callers
            // share one brush per color.
            if (!m_solidBrushes.TryGetValue(color, out brush))
            {
                m_solidBrushes[color] = brush = new SolidColorBrush(color);
            }

            return brush;
        }

        /// <summary>
        /// Get a pens use a single line (which width is 1 and style PenStyle.Solid) with specified <see cref="Color"/>.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>The pen.</returns>
        public Pen GetSimplePen(Color color)
        {
            Pen pen;
            if (!m_simplePens.TryGetValue(color, out pen))
            {
                // The pen is built on the cached brush with width 1, so the pen and brush for a
                // color share one brush object.
                m_simplePens[color] = pen = new Pen(GetSolidBrush(color), 1);
            }

            return pen;
        }

        /// <summary>
        /// Returns a cached FormattedText for this text, color and size limits, or creates one at
        /// font size 10 on a miss; both hits and new entries are flagged Used so the next End keeps
        /// them.
        /// </summary>
        public FormattedText GetFormattedText(
            string text,
            Color color,
            int maxWidth,
            int maxHeight)
        {
            // When no list is stored for this string yet, an empty one is stored so the new entry
            // below has a place.
            var list = m_texts.TryGetValueDefault(text);
            if (list == null)
            {
                list = new List<FormattedTextCache>();
                m_texts[text] = list;
            }

            // A hit needs the same color and the same MaxTextWidth and MaxTextHeight as requested;
            // any other combination creates a separate entry.
            var textCache = list.FirstOrDefault(
                x => x.Color == color && x.FormattedText.MaxTextWidth == maxWidth && x.FormattedText.MaxTextHeight == maxHeight);
            if (textCache != null)
            {
                textCache.Used = true;
            }
            else
            {
                var formattedText = new FormattedText(
                    text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_fontTypeface, 10, GetSolidBrush(color));
                // A limit of zero or less is not applied, leaving FormattedText's own default for
                // that dimension.
                if (maxWidth > 0)
                {
                    formattedText.MaxTextWidth = maxWidth;
                }

                if (maxHeight > 0)
                {
                    formattedText.MaxTextHeight = maxHeight;
                }

                textCache = new FormattedTextCache
                {
                    FormattedText = formattedText,
                    Color = color,
                    Used = true
                };

                list.Add(textCache);
            }

            return textCache.FormattedText;
        }

        /// <summary>
        /// Marks every cached text as unused at the start of a frame; GetFormattedText sets the
        /// flag again for each text requested before End.
        /// </summary>
        public void Begin()
        {
            foreach (var list in m_texts.Values)
            {
                foreach (var text in list)
                {
                    text.Used = false;
                }
            }
        }

        public void End()
        {
            // Keys to drop are gathered first and removed after the loop, because the dictionary
            // cannot change while its Values are being enumerated.
            var removes = new List<string>();
            foreach (var list in m_texts.Values)
            {
                string removedText = null;
                // Walks backwards so RemoveAt does not shift entries that are still to be checked.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    if (!list[i].Used)
                    {
                        // The key is recovered from FormattedText.Text, which is the string the
                        // entry was created from and stored under.
                        removedText = list[i].FormattedText.Text;
                        list.RemoveAt(i);
                    }
                }

                if (removedText != null)
                {
                    removes.Add(removedText);
                }
            }

            foreach (var remove in removes)
            {
                m_texts.Remove(remove);
            }
        }

        /// <summary>
        /// One cached layout with the color it was made for and whether the current frame requested
        /// it.
        /// </summary>
        private class FormattedTextCache
        {
            public bool Used { get; set; }

            public FormattedText FormattedText { get; set; }

            public Color Color { get; set; }
        }
    }

    /// <summary>
    /// Bitmap buffer used to improve the drawing performance.
    /// </summary>
    public class DrawingBitmap : IDisposable
    {
        /// <summary>
        /// Bytes per Pbgra32 pixel; turns pixel indexes into the byte offsets BlockCopy takes.
        /// </summary>
        private const int SizeOfArgb = 4;

        private WriteableBitmap m_bitmap;
        /// <summary>
        /// True while the bitmap is locked for writing; TryLock sets it on the first write and
        /// ToContext clears it.
        /// </summary>
        private bool m_isLock;

        /// <summary>
        /// Gets the number of width.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Gets the number of height.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Gets the pixel at specified index.
        /// </summary>
        public unsafe int* Pixels { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingBitmap"/> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public unsafe DrawingBitmap(int width, int height)
        {
            // Pbgra32 stores premultiplied alpha, which is why ConvertColor scales channels by
            // alpha; at 96 dpi one pixel is one device-independent unit.
            m_bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
            Width = m_bitmap.PixelWidth;
            Height = m_bitmap.PixelHeight;
            // The back buffer is addressed as one int per pixel, and every draw method indexes it
            // as y * Width + x.
            Pixels = (int*)m_bitmap.BackBuffer.ToPointer();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DrawingBitmap"/> class.
        /// </summary>
        ~DrawingBitmap()
        {
            Dispose(false);
        }

        /// <summary>
        /// If anything was written since the last call, the whole bitmap is marked dirty and
        /// unlocked so WPF picks up the new pixels; then the bitmap is drawn at (x, y) at its pixel
        /// size.
        /// </summary>
        public void ToContext(DrawingContext context, int x, int y)
        {
            if (m_isLock)
            {
                m_bitmap.AddDirtyRect(new Int32Rect(0, 0, Width, Height));
                m_bitmap.Unlock();
                m_isLock = false;
            }

            context.DrawImage(m_bitmap, new Rect(x, y, Width, Height));
        }

        /// <summary>
        /// Draws a one-pixel border in penColor and fills the inside with brushColor; a fully
        /// transparent color skips its part. Edges are clipped to the bitmap, and only edges that
        /// lie inside it get a border line.
        /// </summary>
        public unsafe void DrawRectangle(Color brushColor, Color penColor, Rect rect)
        {
            var width = Width;
            var height = Height;
            var data = Pixels;
            var rect_x1 = (int)rect.Left;
            var rect_y1 = (int)rect.Top;
            // Right and bottom become inclusive pixel indexes: a rect at x 10 with width 20 covers
            // columns 10 to 29.
            var rect_x2 = (int)rect.Right - 1;
            var rect_y2 = (int)rect.Bottom - 1;
            var isInTop = false;
            var isInBottom = false;
            var isInLeft = false;
            var isInRight = false;
            var inCount = 0;
            // Each edge is clamped into the bitmap; an edge already inside sets its flag and
            // counts toward inCount.
            if (rect_y1 < 0)
            {
                rect_y1 = 0;
            }
            else if (rect_y1 >= height)
            {
                rect_y1 = height - 1;
            }
            else
            {
                isInTop = true;
                inCount++;
            }

            if (rect_y2 < 0)
            {
                rect_y2 = 0;
            }
            else if (rect_y2 >= height)
            {
                rect_y2 = height - 1;
            }
            else
            {
                isInBottom = true;
                inCount++;
            }

            if (rect_x1 < 0)
            {
                rect_x1 = 0;
            }
            else if (rect_x1 >= width)
            {
                rect_x1 = width - 1;
            }
            else
            {
                isInLeft = true;
                inCount++;
            }

            if (rect_x2 < 0)
            {
                rect_x2 = 0;
            }
            else if (rect_x2 >= width)
            {
                rect_x2 = width - 1;
            }
            else
            {
                isInRight = true;
                inCount++;
            }

            // Nothing is drawn when no edge is inside, or when the whole rect lies left or right
            // of the bitmap.
            if (inCount < 1 || (int)rect.Right - 1 < 0 || (int)rect.Left >= width)
            {
                return;
            }

            // The bitmap must be locked before the back buffer is written.
            TryLock();
            var pc = ConvertColor(penColor);
            if (pc != 0)
            {
                // border
                var offsetY = rect_y1 * width;
                // Worked example, 100x50 bitmap, rect at 10,5 sized 20x10 (columns 10..29, rows
                // 5..14): topStart 510, topEnd 529, bottomPos 1410; one loop writes 510..529 and
                // 1410..1429 together.
                var bottomPos = rect_y2 * width + rect_x1;
                var topEnd = offsetY + rect_x2;
                var topStart = offsetY + rect_x1;

                // horizontal lines
                if (isInTop && isInBottom)
                {
                    for (var pos = topStart; pos <= topEnd; pos++)
                    {
                        data[pos] = pc;
                        data[bottomPos] = pc;
                        bottomPos++;
                    }
                }
                else if (isInTop)
                {
                    for (var pos = topStart; pos <= topEnd; pos++)
                    {
                        data[pos] = pc;
                    }
                }
                else if (isInBottom)
                {
                    for (var pos = topStart; pos <= topEnd; pos++)
                    {
                        data[bottomPos] = pc;
                        bottomPos++;
                    }
                }

                // vertical lines
                var leftPos = topStart + width;
                // After the horizontal loop bottomPos is one past the bottom line's right end;
                // stepping back a row makes it the limit for the side lines, so they cover only
                // rows between top and bottom. In the example it becomes 1330, rightPos runs
                // 629..1329 and leftPos 610..1310, rows 6 to 13.
                bottomPos -= width;
                if (isInLeft && isInRight)
                {
                    // rightPos starts one row below the top-right corner and moves down a row per
                    // pass; it is the larger index on each row, so it alone decides when to stop.
                    var rightPos = offsetY + rect_x2 + width;
                    while (rightPos <= bottomPos)
                    {
                        data[rightPos] = pc;
                        data[leftPos] = pc;
                        leftPos += width;
                        rightPos += width;
                    }
                }
                else if (isInLeft)
                {
                    var rightPos = offsetY + rect_x2 + width;
                    while (rightPos <= bottomPos)
                    {
                        data[leftPos] = pc;
                        leftPos += width;
                        rightPos += width;
                    }
                }
                else if (isInRight)
                {
                    var rightPos = offsetY + rect_x2 + width;
                    while (rightPos <= bottomPos)
                    {
                        data[rightPos] = pc;
                        rightPos += width;
                    }
                }
            }

            // fill
            var pb = ConvertColor(brushColor);
            if (pb != 0)
            {
                // With a border the fill shrinks one pixel per side so it leaves the border
                // intact; a rect two pixels wide or high has no inside and returns here.
                if (pc != 0)
                {
                    rect_x1++;
                    rect_y1++;
                    rect_x2--;
                    rect_y2--;
                    if (rect_x1 > rect_x2 || rect_y1 > rect_y2)
                    {
                        return;
                    }
                }

                // The first inside row is written pixel by pixel so the later rows can be copied
                // from it.
                var offsetMinusX1 = rect_y1 * width;
                var posA = offsetMinusX1 + rect_x1;
                var posX1 = offsetMinusX1 + rect_x2;
                for (var i = posA; i <= posX1; i++)
                {
                    data[i] = pb;
                }

                // Each later row is a memcpy of the first one, with lengths and offsets in bytes.
                // In the example the inside is columns 11..28 and rows 6..13: 18 pixels, 72 bytes,
                // copied to rows 7 through 13.
                var bufferLength = (rect_x2 - rect_x1 + 1) * SizeOfArgb;
                var bufferBegin = posA * SizeOfArgb;
                var posY2 = rect_y2 * width + rect_x1;
                for (var posY1 = posA + width; posY1 <= posY2; posY1 += width)
                {
                    BlockCopy(bufferBegin, posY1 * SizeOfArgb, bufferLength);
                }
            }
        }

        /// <summary>
        /// The public overloads truncate coordinates to whole pixels and convert the color once
        /// before the pointer-based version runs.
        /// </summary>
        public void DrawLine(Point a, Point b, Color color)
        {
            DrawLine((int)a.X, (int)a.Y, (int)b.X, (int)b.Y, color);
        }

        public void DrawLine(double x1, double y1, double x2, double y2, Color color)
        {
            DrawLine((int)x1, (int)y1, (int)x2, (int)y2, color);
        }

        public void DrawLine(int x1, int y1, int x2, int y2, Color color)
        {
            DrawLine(x1, y1, x2, y2, ConvertColor(color));
        }

        /// <summary>
        /// Draws a line in fixed point, with 8 fractional bits (value &lt;&lt; 8): each step moves
        /// one pixel along the longer axis and adds the slope on the other. Start and end are moved
        /// along the line into the bitmap before any pixel is written.
        /// </summary>
        private unsafe void DrawLine(int x1, int y1, int x2, int y2, int color)
        {
            var width = Width;
            var height = Height;
            var offset = Pixels;

            var dx = x2 - x1;
            var dy = y2 - y1;
            int aDx, aDy;
            if (dy >= 0)
            {
                aDy = dy;
            }
            else
            {
                aDy = -dy;
            }

            if (dx >= 0)
            {
                aDx = dx;
            }
            else
            {
                aDx = -dx;
            }

            int slope, x, y;
            int yOffset;
            int yOffsetStep;
            int yBegin, yEnd;
            int yStart = 0, yStop = 0;

            // More horizontal than vertical: x steps by one, and since |slope| is below 256 y
            // changes by at most one row per step.
            if (aDx > aDy)
            {
                // steep is horizontal
                if (dx < 0)
                {
                    // Swapping makes x increase, so dx is positive and the slope division below
                    // has a nonzero divisor.
                    var swap = x1;
                    x1 = x2;
                    x2 = swap;
                    swap = y1;
                    y1 = y2;
                    y2 = swap;
                }

                // Slope is the change in y per column in 1/256 pixel; dy 10 over dx 20 gives 128,
                // half a row per column.
                slope = (dy << 8) / dx;
                yStart = y1 << 8;
                yStop = y2 << 8;

                var hCheck = height << 8;
                if (y1 < y2)
                {
                    // The line lies wholly above or below the bitmap.
                    if (y1 >= height || y2 < 0)
                    {
                        return;
                    }

                    // check start
                    if (yStart < 0)
                    {
                        // With a zero slope the fixed-point y never changes, so a line starting
                        // above row 0 never reaches it; this also keeps the modulo below from
                        // dividing by zero.
                        if (slope == 0)
                        {
                            return;
                        }

                        var swap = yStart;
                        // yStart moves to the first value of at least 0 reachable in whole slope
                        // steps, and x1 moves forward by that many steps. Example slope 128, y1
                        // -2: yStart -512, (-511) % 128 = -127, new yStart 0, x1 advances 512 /
                        // 128 = 4 columns.
                        yStart = slope - 1 + (yStart + 1) % slope;
                        x1 += (yStart - swap) / slope;
                    }

                    // check stop
                    if (yStop >= hCheck && slope != 0)
                    {
                        // yStop is pulled back to the last reachable value below hCheck (height <<
                        // 8), and x2 to the column where that value is reached.
                        yStop = hCheck - 1 - (hCheck - 1 - yStart) % slope;
                        x2 = x1 + (yStop - yStart) / slope;
                    }
                }
                else
                {
                    if (y2 >= height || y1 < 0)
                    {
                        return;
                    }

                    // check start
                    if (yStart >= hCheck)
                    {
                        if (slope == 0)
                        {
                            return;
                        }

                        var swap = yStart;
                        // Here the slope is negative, so yStart moves to the first reachable value
                        // below hCheck. Example height 10, y1 12, slope -128: yStart 3072, (2559 -
                        // 3072) % -128 = -1, new yStart 2559 - 127 = 2432 (row 9), x1 advances 640
                        // / 128 = 5.
                        yStart = hCheck - 1 + (slope - (hCheck - 1 - swap) % slope);
                        x1 += (yStart - swap) / slope;
                    }

                    // check stop
                    if (yStop < 0 && slope != 0)
                    {
                        // The C# remainder takes the sign of yStart, which is not negative here,
                        // so this is the smallest reachable value of at least 0.
                        yStop = yStart % slope;
                        x2 = x1 + (yStop - yStart) / slope;
                    }
                }

                if (x1 < 0)
                {
                    // A start left of the bitmap advances y by -x1 steps, and drawing begins at
                    // column 0.
                    yStart -= slope * x1;
                    x1 = 0;
                }

                if (x2 >= width)
                {
                    x2 = width - 1;
                }

                // In this branch x holds the fixed-point y, and its top bits give the current row.
                x = yStart;
                TryLock();
                y = x >> 8;
                yBegin = y;

                yOffset = x1 + y * width;
                // A row change also moves one column right: +1 + width going down, +1 - width
                // going up.
                yOffsetStep = slope < 0 ? 1 - width : 1 + width;
                for (var i = x1; i <= x2; i++)
                {
                    offset[yOffset] = color;
                    x += slope;
                    y = x >> 8;
                    if (y != yBegin)
                    {
                        yBegin = y;
                        yOffset += yOffsetStep;
                    }
                    else
                    {
                        yOffset++;
                    }
                }
            }
            else
            {
                // Since aDx is not larger than aDy, both deltas are zero here: a single-point line
                // draws nothing.
                if (aDy == 0)
                {
                    return;
                }

                if (dy < 0)
                {
                    var swap = x1;
                    x1 = x2;
                    x2 = swap;
                    swap = y1;
                    y1 = y2;
                    y2 = swap;
                }

                // In this branch yStart and yEnd hold fixed-point x, and invertslope is the change
                // in x per row in 1/256 pixel.
                yStart = x1 << 8;
                yEnd = x2 << 8;
                var wCheck = width << 8;
                var invertslope = (dx << 8) / dy;
                // Clipping follows the horizontal branch with the axes swapped, against column 0
                // and wCheck (width << 8).
                if (x1 < x2)
                {
                    if (x1 >= width || x2 < 0)
                    {
                        return;
                    }

                    // check start
                    if (yStart < 0)
                    {
                        if (invertslope == 0)
                        {
                            return;
                        }

                        var swap = yStart;
                        yStart = invertslope - 1 + (yStart + 1) % invertslope;
                        y1 += (yStart - swap) / invertslope;
                    }

                    // check stop
                    if (yEnd >= wCheck && invertslope != 0)
                    {
                        yEnd = wCheck - 1 - (wCheck - 1 - yStart) % invertslope;
                        y2 = y1 + (yEnd - yStart) / invertslope;
                    }
                }
                else
                {
                    if (x2 >= width || x1 < 0)
                    {
                        return;
                    }

                    // check start
                    if (yStart >= wCheck)
                    {
                        if (invertslope == 0)
                        {
                            return;
                        }

                        var swap = yStart;
                        yStart = wCheck - 1 + (invertslope - (wCheck - 1 - swap) % invertslope);
                        y1 += (yStart - swap) / invertslope;
                    }

                    // check stop
                    if (yEnd < 0 && invertslope != 0)
                    {
                        yEnd = yStart % invertslope;
                        y2 = y1 + (yEnd - yStart) / invertslope;
                    }
                }

                // A start above the bitmap advances x by -y1 rows, and drawing begins at row 0.
                if (y1 < 0)
                {
                    yStart -= invertslope * y1;
                    y1 = 0;
                }

                if (y2 >= height)
                {
                    y2 = height - 1;
                }

                // x packs the row offset and the fixed-point column into one value, (y * width +
                // column) << 8, so each step adds a row (width << 8) plus invertslope and x >> 8
                // is the pixel index.
                x = yStart + ((y1 * width) << 8);
                TryLock();
                var slopeStep = (width << 8) + invertslope;
                for (var i = y1; i <= y2; i++)
                {
                    offset[x >> 8] = color;
                    x += slopeStep;
                }
            }
        }

        /// <summary>
        /// Fills the first row pixel by pixel, then doubles the filled area with each memcpy. For
        /// height 10 it copies 1, 2, 4 and then 2 rows, since num is capped at height - row. The
        /// source always starts at row 0 and num never exceeds row, so source and target never
        /// overlap.
        /// </summary>
        public unsafe void Clear(Color color)
        {
            TryLock();

            var pixel = ConvertColor(color);
            var data = Pixels;
            var width = Width;
            var height = Height;
            var lineSize = width * SizeOfArgb;
            for (var i = 0; i < width; i++)
            {
                data[i] = pixel;
            }

            var num = 1;
            var row = 1;
            while (row < height)
            {
                BlockCopy(0, row * lineSize, num * lineSize);
                row += num;
                num = Math.Min(2 * num, height - row);
            }
        }

        public void Clear()
        {
            TryLock();

            // Zeroes stride times height bytes; with premultiplied alpha an all-zero pixel is
            // fully transparent black.
            NativeMethods.SetUnmanagedMemory(m_bitmap.BackBuffer, 0, m_bitmap.BackBufferStride * m_bitmap.PixelHeight);
        }

        /// <summary>
        /// Offsets and count are in bytes within the same buffer, and callers keep the two ranges
        /// apart because memcpy does not handle overlap.
        /// </summary>
        private unsafe void BlockCopy(int srcOffset, int destOffset, int count)
        {
            NativeMethods.CopyUnmanagedMemory((byte*)Pixels, srcOffset, (byte*)Pixels, destOffset, count);
        }

        /// <summary>
        /// Locks once; later writes reuse the lock until ToContext unlocks. WPF requires the lock
        /// while the back buffer is written.
        /// </summary>
        internal void TryLock()
        {
            if (!m_isLock)
            {
                m_bitmap.Lock();
                m_isLock = true;
            }
        }

        /// <summary>
        /// Packs a color as a premultiplied Pbgra32 pixel: alpha is kept and each channel is scaled
        /// by (A + 1) / 256. Example A 128, R 255: 255 * 129 &gt;&gt; 8 = 128. With alpha 0 every
        /// channel becomes 0, so the result is 0 exactly for fully transparent colors, and
        /// DrawRectangle uses this to skip border or fill.
        /// </summary>
        private int ConvertColor(Color color)
        {
            var alpha = color.A + 1;

            return ((color.A << 24) | ((byte)((color.R * alpha) >> 8) << 16) | ((byte)((color.G * alpha) >> 8) << 8) | (byte)((color.B * alpha) >> 8));
        }

        /// <summary>
        /// Informs the application that an unmanaged resource is no longer used and is free to be reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_bitmap != null)
            {
                m_bitmap = null;
            }
        }

        internal static class NativeMethods
        {
            /// <summary>
            /// memcpy and memset come from the C runtime and use the Cdecl calling convention.
            /// </summary>
            [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
            private static extern unsafe byte* memcpy(byte* dst, byte* src, int count);

            [DllImport("msvcrt.dll", EntryPoint = "memset", CallingConvention = CallingConvention.Cdecl)]
            private static extern void memset(IntPtr dst, int filler, int count);

            [TargetedPatchingOptOut("Internal method only, inlined across NGen boundaries for performance reasons")]
            internal static unsafe void CopyUnmanagedMemory(byte* srcPtr, int srcOffset, byte* dstPtr, int dstOffset, int count)
            {
                // Offsets are in bytes and are added to the pointers before copying.
                srcPtr += srcOffset;
                dstPtr += dstOffset;
                memcpy(dstPtr, srcPtr, count);
            }

            [TargetedPatchingOptOut("Internal method only, inlined across NGen boundaries for performance reasons")]
            internal static void SetUnmanagedMemory(IntPtr dst, int filler, int count)
            {
                memset(dst, filler, count);
            }
        }
    }

    /// <summary>
    /// Drawing context helper extensions.
    /// </summary>
    public static class DrawingContextExtensions
    {
        /// <summary>
        /// Draw text in specified region.
        /// </summary>
        /// <param name="dc">The drawing context.</param>
        /// <param name="cache">The drawing cache.</param>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        /// <param name="rect">The drawing rectangle.</param>
        /// <param name="alignmentX">
        /// The alignment in X-direction for the text body.
        /// </param>
        /// <param name="alignmentY">
        /// The alignment in Y-direction for the text body.
        /// </param>
        /// <returns>The text drawn size.</returns>
        public static Rect DrawText(
            this DrawingContext dc,
            DrawingCache cache,
            string text,
            Color color,
            Rect rect,
            AlignmentX alignmentX = AlignmentX.Left,
            AlignmentY alignmentY = AlignmentY.Top)
        {
            // Blank text, or a rect under 10 pixels in either direction, draws nothing and returns
            // Rect.Empty.
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
            {
                return Rect.Empty;
            }

            var maxWidth = (int)rect.Width - 4;
            var maxHeight = (int)(rect.Height - 4);

            // avoid super slow draw time
            var textLimit = (maxWidth / 5) * (maxHeight / 14);
            // The limit assumes about 5 pixels per character and 14 per line: a 100x40 rect gives
            // 96 / 5 = 19 times 36 / 14 = 2, so 38 characters. Below 18 pixels high, maxHeight /
            // 14 is 0 and the text is cut to an empty string.
            if (text.Length > textLimit)
            {
                text = text.Substring(0, textLimit);
            }

            // Going through the cache lets a string drawn again with the same color and limits
            // reuse its layout within the frame.
            var formattedText = cache.GetFormattedText(text, color, maxWidth, maxHeight);
            double y = 0;
            switch (alignmentY)
            {
                case AlignmentY.Top:
                    y = rect.Top;
                    break;
                case AlignmentY.Bottom:
                    y = rect.Top + rect.Height - formattedText.Height;
                    break;
                // Center takes the default branch.
                default:
                    y = rect.Top + ((rect.Height - formattedText.Height) / 2);
                    break;
            }

            double x = 0;
            switch (alignmentX)
            {
                case AlignmentX.Left:
                    x = rect.Left;
                    break;
                case AlignmentX.Right:
                    x = rect.Left + rect.Width - formattedText.Width;
                    break;
                default:
                    x = rect.Left + ((rect.Width - formattedText.Width) / 2);
                    break;
            }

            dc.DrawText(formattedText, new Point(x, y));
            // The result is the bounds of the drawn text, not the rect passed in.
            return new Rect(x, y, formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Draw text in specified region.
        /// </summary>
        /// <param name="dc">The drawing context.</param>
        /// <param name="cache">The drawing cache.</param>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        /// <param name="rect">The drawing rectangle.</param>
        /// <param name="alignmentY">
        /// The alignment in Y-direction for the text body.
        /// </param>
        /// <returns>The text drawn size.</returns>
        public static Rect DrawTextWithCenterJustify(
            this DrawingContext dc,
            DrawingCache cache,
            string text,
            Color color,
            Rect rect,
            AlignmentY alignmentY = AlignmentY.Top)
        {
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
            {
                return Rect.Empty;
            }

            var formattedTexts = new List<FormattedText>();
            double totalHeight = 0;
            double maxWidth = 0;
            // Splits on '\n', drops empty pieces and trims the rest, which also removes '\r';
            // whitespace-only pieces stay as empty strings.
            var lines = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim());
            foreach (var line in lines)
            {
                var maxWidthValue = (int)rect.Width - 4;
                // Each line is limited to the height left over after the lines before it.
                var maxHeightValue = (int)(rect.Height - totalHeight - 4);
                // Once 10 pixels or less remain, the rest of the lines are dropped and the block
                // counts as filling the whole rect.
                if (maxHeightValue <= 10)
                {
                    totalHeight = rect.Height;
                    break;
                }

                // avoid super slow draw time
                var textLimit = (maxWidthValue / 5) * (maxHeightValue / 14);
                var t = line;
                // With 11 to 13 pixels left, maxHeightValue / 14 is 0, so the line is cut to an
                // empty string.
                if (t.Length > textLimit)
                {
                    t = t.Substring(0, textLimit);
                }

                var formattedText = cache.GetFormattedText(t, color, maxWidthValue, maxHeightValue);
                formattedTexts.Add(formattedText);
                // Adding the larger of LineHeight and Height makes even an empty line take up one
                // line of height.
                totalHeight += Math.Max(formattedText.LineHeight, formattedText.Height);
                maxWidth = Math.Max(maxWidth, formattedText.Width);
            }

            // The block is centered by its widest line, and every line is drawn at this same x.
            var x = rect.Left + ((rect.Width - maxWidth) / 2);
            double y = 0;
            switch (alignmentY)
            {
                case AlignmentY.Top:
                    y = rect.Top;
                    break;
                case AlignmentY.Bottom:
                    y = rect.Top + rect.Height - totalHeight;
                    break;
                default:
                    y = rect.Top + ((rect.Height - totalHeight) / 2);
                    break;
            }

            var result = new Rect(x, y, maxWidth, totalHeight);
            foreach (var formattedText in formattedTexts)
            {
                dc.DrawText(formattedText, new Point(x, y));
                y += formattedText.Height;
            }

            return result;
        }
    }
}
