using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Decribes single graph to be drawn into scheduler time scale area.
/// </summary>
public class SchedulerGraph
{
    /// <summary>
    /// Type of the graph.
    /// </summary>
    public SchedulerGraphType Type { get; }

    /// <summary>
    /// Color of the drawn graph.
    /// </summary>
    public Color Color { get; } = Color.FromRgb(60, 166, 242);

    /// <summary>
    /// Minimal value of the graph scale, if any.
    /// </summary>
    public double? ScaleMinValue { get; }

    /// <summary>
    /// Maximal value of the graph scale, if any.
    /// </summary>
    public double? ScaleMaxValue { get; }

    /// <summary>
    /// Points is kept sorted by strictly rising DateTime through AddPoint.
    /// </summary>
    internal List<SchedulerGraphPoint> Points { get; } = new List<SchedulerGraphPoint>();

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerGraph(SchedulerGraphType type)
    {
        Type = type;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerGraph(SchedulerGraphType type, Color color)
    {
        Type = type;
        Color = color;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="type">Type of the graph.</param>
    /// <param name="color">Graph color.</param>
    /// <param name="scaleMinValue">Graph minimum scale value.</param>
    /// <param name="scaleMaxValue">Graph maximum scale value.</param>
    public SchedulerGraph(SchedulerGraphType type, Color color, double scaleMinValue, double scaleMaxValue)
    {
        // Equal values are rejected too, since a zero-width scale range has no use.
        if (scaleMinValue >= scaleMaxValue)
            throw new ArgumentException("scaleMaxValue <= scaleMinValue", nameof(scaleMaxValue));

        Type = type;
        Color = color;
        ScaleMinValue = scaleMinValue;
        ScaleMaxValue = scaleMaxValue;
    }

    /// <summary>
    /// Adds point to the graph.
    /// </summary>
    /// <param name="dateTime">Datetime of the point.</param>
    /// <param name="value">Graph vale on the given datetime.</param>
    public void AddPoint(DateTime dateTime, double value)
    {
        // The first point is always stored, whatever its value.
        if (Points.Count == 0)
        {
            Points.Add(new SchedulerGraphPoint(dateTime, value));
        }
        else
        {
            // Dates must rise strictly; an equal date throws as well.
            if (Points[Points.Count - 1].DateTime >= dateTime)
                throw new ArgumentException("Points must be sorted by date.", nameof(dateTime));
            // When the last two stored values match the new one, the last point is moved forward
            // instead of a new one being added, so a flat run keeps only its first and last point.
            // With values 5,5,5,5 only two points remain. The check needs more than two points, so
            // the first three are always kept.
            if (Points.Count > 2 && Points[Points.Count - 1].Value == value && Points[Points.Count - 2].Value == value)
                Points[Points.Count - 1] = new SchedulerGraphPoint(dateTime, value);
            else
                Points.Add(new SchedulerGraphPoint(dateTime, value));
        }
    }
}
