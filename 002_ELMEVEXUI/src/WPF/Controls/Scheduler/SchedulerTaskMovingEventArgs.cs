using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Data for <see cref="SchedulerControl.TaskMoving"/> event.
/// </summary>
public class SchedulerTaskMovingEventArgs : SchedulerTaskEventArgs
{
    /// <summary>
    /// Element represented by the task. Corresponds to <see cref="SchedulerTaskAccessorDescriptor.ElementAccessor"/>.
    /// </summary>
    public object Element { get; }

    /// <summary>
    /// If <b>true</b> task will be resized. Otherwise, move.
    /// </summary>
    public bool Resizeing { get; }

    /// <summary>
    /// Interval of the task. Corresponds to <see cref="SchedulerTaskAccessorDescriptor.IntervalAccessor"/>.
    /// </summary>
    public DateTimeInterval Interval { get; set; }

    /// <summary>
    /// Operation can be canceled by setting this property to <b>true</b>.
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerTaskMovingEventArgs(object task, object element, DateTimeInterval interval, bool resizeing) : base(task)
    {
        // Element is required, but interval is a value and the task is checked by the base
        // constructor.
        Guard.ArgumentNotNull(element, nameof(element));

        Element = element;
        Resizeing = resizeing;
        // Interval can be set by handlers, so they can adjust the proposed interval as well as
        // cancel the change.
        Interval = interval;
        // Cancel starts false, so an operation goes ahead unless a handler sets it.
        Cancel = false;
    }
}
