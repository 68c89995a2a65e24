/*
 * Maps a scroll position, counted in headers, to the headers that fit in the grid's viewport along
 * one axis. Subclasses supply the header count, header data, sizes and current position. Arrange,
 * called from the grid's layout pass, returns the visible headers with their pixel offsets.
 */
using System.Collections.Generic;
using ELMEVEX.Collections.ObjectModel;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public abstract class GridViewScroller : GridViewElement
    {
        public abstract long HeaderCount { get; }

        public abstract object GetHeader(long index);

        public abstract double GetHeaderSize(long index);

        public abstract void Scroll(double shift);

        public abstract void ScrollTo(long index, Alignment alignment);

        protected internal abstract double GetCurrentPossition(double avaliableSize);

        /// <summary>
        /// Content height when this is the grid's vertical scroller, content width otherwise, and 0
        /// while detached.
        /// </summary>
        public double ViewportSize
        {
            get
            {
                var gridView = GridView;
                if (gridView == null)
                    return 0;
                var b = gridView.ContentSection.Bounds;
                return gridView.VerticalScroller == this ? b.Height : b.Width;
            }
        }

        internal GridViewHeader[] Arrange(double avaliableSize)
        {
            var headerCount = HeaderCount;
            if (headerCount <= 0)
                return new GridViewHeader[0];

            // The position is fractional: 3.25 means a quarter of header 3 is scrolled out of
            // view. It is limited with ValueToRange to 0..headerCount; at headerCount the last
            // header counts as fully scrolled (offset 1).
            var realPossition = GetCurrentPossition(avaliableSize).ValueToRange(0, headerCount);

            //Get most left/top header
            var firstIndex = 0L;
            var offset = 0d;
            if (realPossition >= headerCount)
            {
                firstIndex = headerCount - 1;
                offset = 1;
            }
            else if (realPossition > 0)
            {
                firstIndex = (long)realPossition;
                offset = realPossition - (long)realPossition;
            }

            var sizes = new List<double>();

            //First header size
            var size = GetHeaderSize(firstIndex);
            sizes.Add(size);

            //Smoothed first header visible part size
            offset = (long)(offset * -size);
            avaliableSize -= size + offset;

            //Next headers visible part size
            for (var i = sizes.Count + firstIndex; avaliableSize > 0 && i < headerCount; i++)
            {
                size = GetHeaderSize(i);
                sizes.Add(size);
                avaliableSize -= size;
            }

            //If remains space then align most left header to left position
            if (avaliableSize > 0)
            {
                avaliableSize += offset;
                offset = 0;
            }

            //Get headers before first header if remains avaliable size
            if (avaliableSize > 0)
            {
                while (avaliableSize > 0 && firstIndex - 1 >= 0)
                {
                    size = GetHeaderSize(--firstIndex);
                    sizes.Insert(0, size);
                    avaliableSize -= size;
                }

                if (avaliableSize < 0)
                    offset = avaliableSize;
            }

            // The element must be attached here, because GridView is dereferenced. Each header
            // starts where the previous one ended, in whole pixels.
            var orientation = GridView.VerticalScroller == this ? Orientation.Vertical : Orientation.Horizontal;
            var result = new GridViewHeader[sizes.Count];
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = new GridViewHeader(GetHeader(firstIndex + i), firstIndex + i, orientation, (int)offset, (int)sizes[i]);
                offset += (int)sizes[i];
            }

            return result;
        }
    }
}
