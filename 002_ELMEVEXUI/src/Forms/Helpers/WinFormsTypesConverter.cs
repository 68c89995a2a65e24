/*
 * Converts layout values between the library's own types (Thickness, LayoutAlignment,
 * HorizontalAlignment, VerticalAlignment) and their Windows Forms counterparts. It also reads or
 * writes a control collection as a single content slot. Anchor conversion packs one alignment per
 * axis into AnchorStyles bits and reads them back. The two directions give back Near, Far and
 * Stretch unchanged, while Center becomes no anchor on that axis. The ContentAlignment conversions
 * split a flag value into a column and a row by testing bit masks.
 */
using System;
using System.Drawing;
using System.Linq;

namespace ELMEVEX.UI.Forms.Helpers
{
    public static class WinFormsTypesConverter
    {
        public static Thickness ConvertPaddingToThickness(this System.Windows.Forms.Padding padding)
        {
            return new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
        }

        public static System.Windows.Forms.Padding ConvertThicknessToPadding(this Thickness thickness)
        {
            // Negative sides become 0 and fractions are truncated toward zero, e.g. Thickness(-2,
            // 3.7, 0, 10) gives Padding(0, 3, 0, 10).
            return new System.Windows.Forms.Padding(
                (int)Math.Max(0.0, thickness.Left),
                (int)Math.Max(0.0, thickness.Top),
                (int)Math.Max(0.0, thickness.Right),
                (int)Math.Max(0.0, thickness.Bottom));
        }

        /// <summary>
        /// Anchors encode Near as the near edge, Far as the far edge and Stretch as both; Center
        /// and any other value add no edge on that axis, so Center with Center yields
        /// AnchorStyles.None.
        /// </summary>
        public static System.Windows.Forms.AnchorStyles ToAnchorStyles(this LayoutAlignment horizontal, LayoutAlignment vertical)
        {
            // The vertical switch sets the starting value and the horizontal switch ORs into it.
            // For example, horizontal Stretch with vertical Near gives Top | Left | Right.
            System.Windows.Forms.AnchorStyles anchor = System.Windows.Forms.AnchorStyles.None;

            switch (vertical)
            {
                case LayoutAlignment.Near:
                    anchor = System.Windows.Forms.AnchorStyles.Top;
                    break;
                case LayoutAlignment.Far:
                    anchor = System.Windows.Forms.AnchorStyles.Bottom;
                    break;
                case LayoutAlignment.Stretch:
                    anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
                    break;
            }

            switch (horizontal)
            {
                case LayoutAlignment.Near:
                    anchor |= System.Windows.Forms.AnchorStyles.Left;
                    break;
                case LayoutAlignment.Far:
                    anchor |= System.Windows.Forms.AnchorStyles.Right;
                    break;
                case LayoutAlignment.Stretch:
                    anchor |= System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                    break;
            }

            return anchor;
        }

        /// <summary>
        /// Inverse of ToAnchorStyles for the horizontal axis: Left only gives Near, Left and Right
        /// gives Stretch, Right only gives Far, and neither gives Center.
        /// </summary>
        public static LayoutAlignment ToHorizontaLayoutAlignment(this System.Windows.Forms.AnchorStyles anchor)
        {
            if ((anchor & System.Windows.Forms.AnchorStyles.Left) == System.Windows.Forms.AnchorStyles.Left)
            {
                // Right is tested only after Left has decided the branch, so both edges together
                // give Stretch.
                return ((anchor & System.Windows.Forms.AnchorStyles.Right) != System.Windows.Forms.AnchorStyles.Right) ?
                    LayoutAlignment.Near :
                    LayoutAlignment.Stretch;
            }
            else
            {
                return ((anchor & System.Windows.Forms.AnchorStyles.Right) != System.Windows.Forms.AnchorStyles.Right) ?
                    LayoutAlignment.Center :
                    LayoutAlignment.Far;
            }
        }

        /// <summary>
        /// Same test as the horizontal version, on Top and Bottom: Top only gives Near, both give
        /// Stretch, Bottom only gives Far, and neither gives Center. AnchorStyles.None therefore
        /// maps to Center on both axes.
        /// </summary>
        public static LayoutAlignment ToVerticalLayoutAlignment(this System.Windows.Forms.AnchorStyles anchor)
        {
            if ((anchor & System.Windows.Forms.AnchorStyles.Top) == System.Windows.Forms.AnchorStyles.Top)
            {
                return ((anchor & System.Windows.Forms.AnchorStyles.Bottom) != System.Windows.Forms.AnchorStyles.Bottom) ?
                    LayoutAlignment.Near :
                    LayoutAlignment.Stretch;
            }
            else
            {
                return ((anchor & System.Windows.Forms.AnchorStyles.Bottom) != System.Windows.Forms.AnchorStyles.Bottom) ?
                    LayoutAlignment.Center :
                    LayoutAlignment.Far;
            }
        }

        /// <summary>
        /// Default has no ContentAlignment counterpart and is mapped to the left column; an unknown
        /// vertical value falls back to the top row, while an unknown horizontal value throws.
        /// </summary>
        public static ContentAlignment ToContentAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            switch (vertical)
            {
                case VerticalAlignment.Top:
                default:
                    switch (horizontal)
                    {
                        case HorizontalAlignment.Near:
                        case HorizontalAlignment.Default:
                            return ContentAlignment.TopLeft;
                        case HorizontalAlignment.Center:
                            return ContentAlignment.TopCenter;
                        case HorizontalAlignment.Far:
                            return ContentAlignment.TopRight;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(horizontal), horizontal, null);
                    }
                // Example: Default with Middle gives MiddleLeft, because Default shares the Near
                // label in every row.
                case VerticalAlignment.Middle:
                    switch (horizontal)
                    {
                        case HorizontalAlignment.Near:
                        case HorizontalAlignment.Default:
                            return ContentAlignment.MiddleLeft;
                        case HorizontalAlignment.Center:
                            return ContentAlignment.MiddleCenter;
                        case HorizontalAlignment.Far:
                            return ContentAlignment.MiddleRight;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(horizontal), horizontal, null);
                    }
                case VerticalAlignment.Bottom:
                    switch (horizontal)
                    {
                        case HorizontalAlignment.Near:
                        case HorizontalAlignment.Default:
                            return ContentAlignment.BottomLeft;
                        case HorizontalAlignment.Center:
                            return ContentAlignment.BottomCenter;
                        case HorizontalAlignment.Far:
                            return ContentAlignment.BottomRight;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(horizontal), horizontal, null);
                    }
            }
        }

        public static HorizontalAlignment ToHorizontalAlignment(ContentAlignment alignment)
        {
            // Each ContentAlignment value is a single bit, so masking with the three left-column
            // values tests the column. A value carrying both left and right bits counts as Near
            // because left is tested first, and 0 falls through to Center.
            if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.MiddleLeft | ContentAlignment.TopLeft)) != 0)
                return HorizontalAlignment.Near;
            if ((alignment & (ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight)) != 0)
                return HorizontalAlignment.Far;
            return HorizontalAlignment.Center;
        }

        public static VerticalAlignment ToVerticalAlignment(ContentAlignment alignment)
        {
            // The top row is tested before the middle row, and a value matching neither, including
            // 0, is treated as Bottom.
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.TopLeft | ContentAlignment.TopRight)) != 0)
                return VerticalAlignment.Top;
            if ((alignment & (ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight)) != 0)
                return VerticalAlignment.Middle;
            return VerticalAlignment.Bottom;
        }

        /// <summary>
        /// The first control in the collection counts as the content; an empty collection gives
        /// null.
        /// </summary>
        public static object GetContentFormControlCollection(this System.Windows.Forms.Control.ControlCollection collection)
        {
            return collection.Count > 0 ?
                 collection[0] :
                 null;
        }

        public static void SetContentFormControlCollection(this System.Windows.Forms.Control.ControlCollection collection, object content)
        {
            // The collection is kept only when it already holds exactly this content. Null
            // content, more than one child or a different child clears it. Content that is not a
            // Control therefore leaves the collection empty, because nothing is added after the
            // clear.
            if (content == null ||
                 collection.Count > 1 ||
                (collection.Count == 1 && collection[0] != content))
                collection.Clear();

            System.Windows.Forms.Control control = content as System.Windows.Forms.Control;
            if (control != null)
                collection.Add(control);
        }
    }
}
