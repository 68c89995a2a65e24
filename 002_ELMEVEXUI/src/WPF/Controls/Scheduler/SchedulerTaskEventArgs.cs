using System;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Data for <see cref="SchedulerControl.TaskMouseDoubleClick"/> and <see cref="SchedulerControl.TaskContextMenu"/> event.
/// </summary>
public class SchedulerTaskEventArgs : EventArgs
{
    /// <summary>
    /// Task. Corresponds to <see cref="SchedulerControl.ItemsSource"/> members.
    /// </summary>
    public object Task { get; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerTaskEventArgs(object task)
    {
        // Every task event carries a task, so null is rejected for all derived argument types as
        // well.
        ELMEVEX.Utils.Guard.ArgumentNotNull(task, nameof(task));

        Task = task;
    }
}
