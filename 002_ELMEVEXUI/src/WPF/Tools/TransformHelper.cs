using System.Windows;

namespace ELMEVEX.UI.WPF.Tools;

/// <summary>
/// Helper class for swiching between horizontal and vertical orientation of objects with accessing their properties.
/// </summary>
public static class TransformHelper
{
    #region Constants

    /// <summary>
    /// Identity mapping, where logical X and Y are the screen X and Y.
    /// </summary>
    private sealed class OrientationNormal : IOrientationTransform
    {
        public double GetX(Point point) => point.X;

        public double GetY(Point point) => point.Y;

        public double GetX(Rect rect) => rect.X;

        public double GetY(Rect rect) => rect.Y;

        public double GetTop(Rect rect) => rect.Top;

        public double GetBottom(Rect rect) => rect.Bottom;

        public double GetLeft(Rect rect) => rect.Left;

        public double GetRight(Rect rect) => rect.Right;

        public double GetWidth(Rect rect) => rect.Width;

        public double GetHeight(Rect rect) => rect.Height;

        public double GetWidth(Size size) => size.Width;

        public double GetHeight(Size size) => size.Height;

        public Point Transform(Point point) => point;

        public Rect Transform(Rect rect) => rect;

        public Point ToPoint(double x, double y) => new Point(x, y);

        public Rect ToRect(double x, double y, double width, double height) => new Rect(x, y, width, height);
    }

    /// <summary>
    /// Swaps the axes so the same logical layout code can draw a vertical time line; logical X is
    /// screen Y and logical width is screen height.
    /// </summary>
    private sealed class OrientationToLeft : IOrientationTransform
    {
        public double GetX(Point point) => point.Y;

        public double GetY(Point point) => point.X;

        public double GetX(Rect rect) => rect.Y;

        public double GetY(Rect rect) => rect.X;

        /// <summary>
        /// Logical top is the screen left edge because the row axis now runs horizontally.
        /// </summary>
        public double GetTop(Rect rect) => rect.Left;

        public double GetBottom(Rect rect) => rect.Right;

        public double GetLeft(Rect rect) => rect.Top;

        public double GetRight(Rect rect) => rect.Bottom;

        public double GetWidth(Rect rect) => rect.Height;

        public double GetHeight(Rect rect) => rect.Width;

        public double GetWidth(Size size) => size.Height;

        public double GetHeight(Size size) => size.Width;

        public Point Transform(Point point) => new Point(point.Y, point.X);

        /// <summary>
        /// Both the position and the size are swapped; a rect at (10,20) sized 30x40 becomes
        /// (20,10) sized 40x30.
        /// </summary>
        public Rect Transform(Rect rect) => new Rect(rect.Y, rect.X, rect.Height, rect.Width);

        /// <summary>
        /// ToPoint and ToRect take logical coordinates and return screen ones, so applying the swap
        /// twice gives back the original.
        /// </summary>
        public Point ToPoint(double x, double y) => new Point(y, x);

        public Rect ToRect(double x, double y, double width, double height) => new Rect(y, x, height, width);
    }

    /// <summary>
    /// Transform for standard orientation.
    /// </summary>
    public static readonly IOrientationTransform Standard = new OrientationNormal();

    /// <summary>
    /// Transform for switched orientation.
    /// </summary>
    public static readonly IOrientationTransform SwitchXY = new OrientationToLeft();

    #endregion

    /// <summary>
    /// Gets transformaion for given orientation.
    /// </summary>
    public static IOrientationTransform GetTransform(Orientation orientation)
    {
        // Each call returns a new instance, not the shared Standard or SwitchXY fields. Any
        // orientation other than Horizontal gets the identity transform: the scroll bar geometry is
        // worked out for a vertical strip, so a horizontal strip swaps its axes.
        if (orientation is Orientation.Horizontal)
            return new OrientationToLeft();
        return new OrientationNormal();
    }
}
