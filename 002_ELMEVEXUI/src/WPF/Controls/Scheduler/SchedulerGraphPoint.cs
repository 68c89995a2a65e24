using System;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Point of the drawn <see cref="SchedulerGraph"/>.
/// </summary>
public class SchedulerGraphPoint
{
    /// <summary>
    /// Datetime of the point.
    /// </summary>
    public DateTime DateTime { get; }

    /// <summary>
    /// Graph value for the point.
    /// </summary>
    public double Value { get; }


    /// <summary>
    /// Cached position along the time axis, filled in by the control during layout.
    /// </summary>
    internal double DateTimePossition { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerGraphPoint(DateTime dateTime, double value)
    {
        DateTime = dateTime;
        Value = value;
    }
}
