/*
 * Declares a mapping between a logical x/y frame and WPF points, rects and sizes. Through this one
 * interface, callers can read coordinates, edges and extents, and build points and rects from
 * logical values.
 */
using System.Windows;

namespace ELMEVEX.UI.WPF.Tools {

  public interface IOrientationTransform {
    double GetX(Point point);
    double GetY(Point point);
    double GetX(Rect rect);
    double GetY(Rect rect);
    double GetTop(Rect rect);
    double GetBottom(Rect rect);
    double GetLeft(Rect rect);
    double GetRight(Rect rect);
    double GetWidth(Rect rect);
    double GetHeight(Rect rect);
    double GetWidth(Size size);
    double GetHeight(Size size);
    Point Transform(Point point);
    Rect Transform(Rect rect);
    Point ToPoint(double x, double y);
    Rect ToRect(double x, double y, double width, double height);
  }

}
