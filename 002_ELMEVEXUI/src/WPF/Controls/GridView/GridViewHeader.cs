/*
 * Immutable descriptor of one laid-out column or row: the data item, its index, its orientation,
 * and its position (Shift) and extent (Size) along the header axis. GetBounds turns it into a
 * rectangle, with Horizontal meaning a column laid out along X.
 */
using System.Windows;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewHeader
    {
        private readonly object _data;
        private readonly long _index;
        private readonly Orientation _orientation;
        private readonly int _shift;
        private readonly int _size;

        public object Data
        {
            get { return _data; }
        }
        public long Index
        {
            get { return _index; }
        }
        public Orientation Orientation
        {
            get { return _orientation; }
        }
        public int Shift
        {
            get { return _shift; }
        }
        public int Size
        {
            get { return _size; }
        }

        internal GridViewHeader(object data, long index, Orientation orientation, int shift, int size)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(data, "data");

            _data = data;
            _index = index;
            _orientation = orientation;
            _shift = shift;
            _size = size;
        }

        public Rect GetBounds(GridViewHeaderSection section)
        {
            // Example: a horizontal header with Shift 100 and Size 80 in a section 20 high gives
            // (100, 0, 80, 20); a vertical one gives (0, 100, section width, 80).
            if (Orientation == Orientation.Horizontal)
                return new Rect(Shift, 0, Size, section.Bounds.Height);

            return new Rect(0, Shift, section.Bounds.Width, Size);
        }

        /// <summary>
        /// Here margin and size give the offset and extent across the axis instead of the section's
        /// full extent.
        /// </summary>
        public Rect GetBounds(int margin, int size)
        {
            if (Orientation == Orientation.Horizontal)
                return new Rect(Shift, margin, Size, size);

            return new Rect(margin, Shift, size, Size);
        }
    }
}
