using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Data for <see cref="SchedulerControl.HeaderElementMouseUp"/> event.
/// </summary>
public class SchedulerHeaderElementEventArgs : EventArgs
{
    /// <summary>
    /// Element represented with the header
    /// </summary>
    public object Element { get; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="element"></param>
    public SchedulerHeaderElementEventArgs(object element)
    {
        // A header event always refers to an element, so null is rejected here.
        Guard.ArgumentNotNull(element, nameof(element));
        Element = element;
    }
}
