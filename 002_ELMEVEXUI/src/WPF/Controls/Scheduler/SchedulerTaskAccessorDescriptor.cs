using System;
using System.ComponentModel;
using ELMEVEX.Drawing;
using ELMEVEX.Utils;
using System.Windows.Media;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Defines how scheduler tasks are accessed.
/// </summary>
public sealed class SchedulerTaskAccessorDescriptor : AccessorDescriptor
{
    private Accessor<DateTimeInterval> m_intervalAccessor;
    private Accessor<object> m_elementAccessor;

    /// <summary>
    /// Text and description both default to ToString, so those delegates are never null.
    /// </summary>
    private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());
    private Accessor<string> m_descriptionAccessor = new Accessor<string>(x => x.ToString());
    /// <summary>
    /// Colour accessors start out null; RefreshColorDelegates derives fallbacks from whichever are
    /// set.
    /// </summary>
    private Accessor<Color> m_colorAccessor;
    private Accessor<Color> m_borderColorAccessor;
    private Accessor<Color> m_fontColorAccessor;
    private Accessor<double> m_progressAccessor;
    private Accessor<double> m_maximumHeightPercentageAccessor;
    private Accessor<bool> m_customDrawnAccessor;

    /// <summary>
    /// These delegates are cached, so every change to a colour accessor must call
    /// RefreshColorDelegates.
    /// </summary>
    private Func<object, Color> m_colorDelegate;
    private Func<object, Color> m_borderColorDelegate;

    /// <summary>
    /// Accesses interval of the scheduler task represented with <see cref="ElementAccessor"/> result.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    [DefaultValue("Interval")]
    public object IntervalAccessor
    {
        get => m_intervalAccessor;
        set
        {
            Guard.ArgumentNotNull(value, nameof(value));
            SetAccessor<DateTimeInterval>(ref m_intervalAccessor, value);
        }
    }

    /// <summary>
    /// Accesses element of the scheduler task.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    [DefaultValue("Element")]
    public object ElementAccessor
    {
        get => m_elementAccessor;
        set
        {
            Guard.ArgumentNotNull(value, nameof(value));
            SetAccessor<object>(ref m_elementAccessor, value);
        }
    }

    /// <summary>
    /// Access objet or expression for scheduler tasks text.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    public object TextAccessor
    {
        get => m_textAccessor;
        set
        {
            Guard.ArgumentNotNull(value, nameof(value));
            SetAccessor<string>(ref m_textAccessor, value);
        }
    }

    /// <summary>
    /// Access objet or expression for scheduler tasks description used just with <see cref="SchedulerControl.VerticalTimeLine"/>>true</b>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    public object DescriptionAccessor
    {
        get => m_descriptionAccessor;
        // Unlike TextAccessor there is no null check, and DescriptionDelegate falls back to the
        // text delegate while this is null.
        set => SetAccessor<string>(ref m_descriptionAccessor, value);
    }

    /// <summary>
    /// Access objet or expression for scheduler tasks color.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    public object ColorAccessor
    {
        get => m_colorAccessor;
        set
        {
            // The delegates are rebuilt only when SetAccessor reports a change.
            if (SetAccessor<Color>(ref m_colorAccessor, value))
                RefreshColorDelegates();
        }
    }

    /// <summary>
    /// Access objet or expression for scheduler tasks border.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    public object BorderColorAccessor
    {
        get => m_borderColorAccessor;
        set
        {
            if (SetAccessor<Color>(ref m_borderColorAccessor, value))
                RefreshColorDelegates();
        }
    }

    /// <summary>
    /// Access objet or expression for scheduler tasks font color.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor{T}"/> documentation.
    /// </para>
    /// </remarks>
    public object FontColorAccessor
    {
        get => m_fontColorAccessor;
        set
        {
            // The font colour has no derived fallback, so FontColorDelegate can be null; the
            // refresh call leaves it alone.
            if (SetAccessor<Color>(ref m_fontColorAccessor, value))
                RefreshColorDelegates();
        }
    }

    /// <summary>
    /// Access object or expression for task progress in <b>start..1</b> range.
    /// </summary>
    public object ProgressAccessor
    {
        get => m_progressAccessor;
        // A null accessor gives a null delegate, which callers must check before calling.
        set => SetAccessor<double>(ref m_progressAccessor, value);
    }

    /// <summary>
    /// Access object or expression for task maximum height in <b>0..1</b> range.
    /// </summary>
    public object MaximumHeightPercentageAccessor
    {
        get => m_maximumHeightPercentageAccessor;
        set => SetAccessor<double>(ref m_maximumHeightPercentageAccessor, value);
    }

    /// <summary>
    /// Access object or expression to indicate whether task is custom drawn.
    /// </summary>
    public object CustomDrawnAccessor
    {
        get => m_customDrawnAccessor;
        set => SetAccessor<bool>(ref m_customDrawnAccessor, value);
    }

    /// <summary>
    /// Access delegate for <see cref="IntervalAccessor"/>.
    /// </summary>
    public Func<object, DateTimeInterval> IntervalDelegate => m_intervalAccessor.Delegate;

    /// <summary>
    /// Access delegate for <see cref="ElementAccessor"/>.
    /// </summary>
    public Func<object, object> ElementDelegate => m_elementAccessor.Delegate;

    /// <summary>
    /// Access delegate for <see cref="TextAccessor"/>.
    /// </summary>
    public Func<object, string> TextDelegate => m_textAccessor.Delegate;

    /// <summary>
    /// Access delegate for <see cref="DescriptionAccessor"/>
    /// </summary>
    public Func<object, string> DescriptionDelegate => m_descriptionAccessor is null ? m_textAccessor.Delegate : m_descriptionAccessor.Delegate;

    /// <summary>
    /// Access delegate for <see cref="ColorAccessor"/>.
    /// </summary>
    /// <returns>Falls back to <see cref="BorderColorAccessor"/> or returns default color.</returns>
    public Func<object, Color> ColorDelegate => m_colorDelegate;

    /// <summary>
    /// Access delegate for <see cref="BorderColorAccessor"/>.
    /// </summary>
    /// <returns>Falls back to <see cref="ColorAccessor"/> or returns calculated border color.</returns>
    public Func<object, Color> BorderColorDelegate => m_borderColorDelegate;

    /// <summary>
    /// Access delegate for <see cref="FontColorAccessor"/>.
    /// </summary>
    public Func<object, Color> FontColorDelegate => m_fontColorAccessor?.Delegate;

    /// <summary>
    /// Access delegate for <see cref="ProgressAccessor"/>.
    /// </summary>
    public Func<object, double> ProgressDelegate => m_progressAccessor?.Delegate;

    /// <summary>
    /// Access delegate for <see cref="MaximumHeightPercentageAccessor"/>.
    /// </summary>
    public Func<object, double> MaximumHeightPercentageDelegate => m_maximumHeightPercentageAccessor?.Delegate;

    /// <summary>
    /// Access delegate for <see cref="CustomDrawnAccessor"/>.
    /// </summary>
    public Func<object, bool> CustomDrawnDelegate => m_customDrawnAccessor?.Delegate;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="intervalAccessor"></param>
    /// <param name="elementAccessor"></param>
    public SchedulerTaskAccessorDescriptor(object intervalAccessor, object elementAccessor) : this(typeof(object), intervalAccessor, elementAccessor)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerTaskAccessorDescriptor(Type componentType, object intervalAccessor, object elementAccessor) : base(componentType)
    {
        // Setting these through the properties keeps their null checks, so both accessors are
        // required.
        IntervalAccessor = intervalAccessor;
        ElementAccessor = elementAccessor;
        // Needed once, since no colour accessor has been set yet and the delegates are still null.
        RefreshColorDelegates();
    }

    private void RefreshColorDelegates()
    {
        // Default fill colour; its border is the same colour moved 20% toward black.
        var defaultColor = Color.FromRgb(175, 217, 255);
        var defaultBorderColor = ColorHelper.Lerp(defaultColor, Colors.Black, 0.2f);
        // Each colour falls back to the other one: a set fill gives a border 20% darker, and a set
        // border gives a fill 20% lighter.
        if (m_colorAccessor != null)
        {
            m_colorDelegate = m_colorAccessor.Delegate;
        }
        else if (m_borderColorAccessor != null)
        {
            // The delegate is captured now, so replacing the border accessor later needs another
            // refresh; the setters do that.
            var del = m_borderColorAccessor.Delegate;
            m_colorDelegate = x => ColorHelper.Lerp(del(x), Colors.White, 0.2f);
        }
        else
        {
            m_colorDelegate = x => defaultColor;
        }

        if (m_borderColorAccessor != null)
        {
            m_borderColorDelegate = m_borderColorAccessor.Delegate;
        }
        else if (m_colorAccessor != null)
        {
            var del = m_colorAccessor.Delegate;
            m_borderColorDelegate = x => ColorHelper.Lerp(del(x), Colors.Black, 0.2f);
        }
        else
        {
            m_borderColorDelegate = x => defaultBorderColor;
        }
    }
}
