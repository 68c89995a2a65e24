using System;
using System.Windows;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.UI.WPF.Tools;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Data for <see cref="SchedulerControl.CustomDrawObject"/> event.
/// </summary>
public class SchedulerCustomDrawObjectEventArgs : EventArgs
{
    /// <summary>
    /// Area to draw. Has to be smaller then <see cref="SchedulerControl.TaskObjectHeight"/>.
    /// </summary>
    public Rect Bounds { get; set; }

    /// <summary>
    /// Data about drawn object. It's either scheduler task (<see cref="SchedulerTaskAccessorDescriptor"/>) or one of the element headers (<see cref="SchedulerElementAccessorDescriptor"/>).
    /// </summary>
    public object Data { get; set; }

    /// <summary>
    /// Context frist drawn into. When you overdraw bitmap <see cref="GridViewDrawingContext.Bitmap"/> the resulting bitmap will be drawn to the screen.
    /// </summary>
    public GridViewDrawingContext Context { get; }

    /// <summary>
    /// Background of the drawn object. Actual object will be drawn first into this bitmap.
    /// </summary>
    public DrawingBitmap BackgroundBitmap { get; }

    /// <summary>
    /// Transformation returned from <see cref="TransformHelper.GetTransform"/>. Logical XY coordinates will be converted with this to the the vertical or horizontal representation.
    /// </summary>
    public IOrientationTransform Transform { get; }

    /// <summary>
    /// Internal so that only the control creates these arguments; Bounds and Data can still be
    /// replaced by handlers.
    /// </summary>
    internal SchedulerCustomDrawObjectEventArgs(
        object data,
        Rect bounds,
        GridViewDrawingContext context,
        DrawingBitmap backgroundBitmap,
        IOrientationTransform transform)
    {
        Bounds = bounds;
        Data = data;
        Context = context;
        BackgroundBitmap = backgroundBitmap;
        Transform = transform;
    }
}
