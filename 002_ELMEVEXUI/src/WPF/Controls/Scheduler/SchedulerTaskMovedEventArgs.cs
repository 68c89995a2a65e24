using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Data for <see cref="SchedulerControl.TaskMoved"/> event.
/// </summary>
public class SchedulerTaskMovedEventArgs : SchedulerTaskEventArgs
{
    /// <summary>
    /// Element represented by the task. Corresponds to <see cref="SchedulerTaskAccessorDescriptor.ElementAccessor"/>.
    /// </summary>
    public object Element { get; }

    /// <summary>
    /// Interval of the task. Corresponds to <see cref="SchedulerTaskAccessorDescriptor.IntervalAccessor"/>.
    /// </summary>
    public DateTimeInterval Interval { get; }

    /// <summary>
    /// If true, refreshing will be skipped.
    /// </summary>
    public bool SkipRefresh { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerTaskMovedEventArgs(object task, object element, DateTimeInterval interval) : base(task)
    {
        // The interval is read only here because the change has already been applied; handlers can
        // only set SkipRefresh.
        Guard.ArgumentNotNull(element, nameof(element));

        Element = element;
        Interval = interval;
    }
}
