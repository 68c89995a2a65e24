using System;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Scroller for list of scheduler elenents.
/// </summary>
public sealed class SchedulerElementScroller : GridViewConstSizeOffsetScroller
{
    #region Constructor

    /// <summary>
    /// Internal so that only the scheduler creates it, because the members below cast GridView to
    /// SchedulerControl.
    /// </summary>
    internal SchedulerElementScroller() { }

    #endregion

    #region Constants

    private double _headerSize = 150;

    #endregion

    #region HeaderSizeChanged

    /// <summary>
    /// Occurs when <see cref="HeaderSize"/> is changed.
    /// </summary>
    public event EventHandler HeaderSizeChanged;

    #endregion

    /// <summary>
    /// Overriden to return number of the elements.
    /// </summary>
    public override long HeaderCount => ((SchedulerControl) GridView).Elements.Count;

    /// <summary>
    /// Gets or sets header size for each of the scheduler elements.
    /// </summary>
    public double HeaderSize
    {
        get => _headerSize;
        set
        {
            // Clamped to 24..700, and the long conversion drops the fraction, so 30.9 becomes 30
            // and 900 becomes 700.
            value = DataHelper.ValueToRange((long) value, 24, 700);
            if (_headerSize != value)
            {
                _headerSize = value;
                RefreshView();
                // Raised only after the view is refreshed with the new size.
                HeaderSizeChanged.Call(this);
            }
        }
    }

    /// <summary>
    /// Overriden to return preconfigured object for the index.
    /// </summary>
    public override object GetHeader(long index)
    {
        // Indexes the scheduler's element list directly, so the index must be below HeaderCount.
        return ((SchedulerControl) GridView).Elements[(int) index];
    }

    /// <summary>
    /// Overriden to return size configured iin <see cref="HeaderSize"/>.
    /// </summary>
    public override double GetHeaderSize(long index)
    {
        return HeaderSize;
    }
}
