using System;
using System.ComponentModel;
using ELMEVEX.Utils;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Defines how scheduler elements headers are accessed.
/// </summary>
public class SchedulerElementAccessorDescriptor : AccessorDescriptor
{
    /// <summary>
    /// By default the header text is the element's ToString, so the text delegate is never null.
    /// </summary>
    private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());

    /// <summary>
    /// Access object or expression for scheduler elements header.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Allowed values are listed in <see cref="Accessor"/> documentation.
    /// </para>
    /// </remarks>
    [DefaultValue(null)]
    public object TextAccessor
    {
        get => m_textAccessor;
        set
        {
            // Null is rejected, so the default text accessor can be replaced but never removed.
            Guard.ArgumentNotNull(value, nameof(value));
            SetAccessor<string>(ref m_textAccessor, value);
        }
    }

    /// <summary>
    /// Acccess delegate for <see cref="TextAccessor"/>.
    /// </summary>
    public Func<object, string> TextDelegate => m_textAccessor.Delegate;

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerElementAccessorDescriptor() : this(typeof(object))
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SchedulerElementAccessorDescriptor(Type componentType) : base(componentType)
    {
    }
}
