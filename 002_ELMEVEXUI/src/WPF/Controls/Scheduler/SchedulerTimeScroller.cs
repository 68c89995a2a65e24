using System;
using System.Windows;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.WPF.Controls.GridView.CommonScrollers;
using ELMEVEX.Utils;
using System.Linq;
using System.Collections.Generic;

namespace ELMEVEX.UI.WPF.Controls.Scheduler;

/// <summary>
/// Scroller to handle vertical or horizontal within scheduler control.
/// </summary>
public sealed class SchedulerTimeScroller : GridViewConstSizeOffsetScroller
{
    /// <summary>
    /// Ordered from widest to narrowest; Zoom steps by index, so moving toward the end of the array
    /// zooms in.
    /// </summary>
    private TimeSpan[] _zooms = new TimeSpan[]
    {
        new TimeSpan(365*10, 0, 0, 0),  // 10  years
        new TimeSpan(365*5,  0, 0, 0),  //  5 years
        new TimeSpan(365*4,  0, 0, 0),  //  4 year
        new TimeSpan(365*2,  0, 0, 0),  //  2 year
        new TimeSpan(365,    0, 0, 0),  //  1 year
        new TimeSpan(168,    0, 0, 0),  // 24 weeks
        new TimeSpan(112,    0, 0, 0),  // 16 weeks
        new TimeSpan(56,     0, 0, 0),  //  8 weeks
        new TimeSpan(28,     0, 0, 0),  //  4 weeks
        new TimeSpan(14,     0, 0, 0),  //  2 weeks
        new TimeSpan(7,      0, 0, 0),  //  1 week
        new TimeSpan(4,      0, 0, 0),  //  4 days
        new TimeSpan(2,      0, 0, 0),  //  2 days
        new TimeSpan(1,      0, 0, 0),  //  1 day
        new TimeSpan(12,        0, 0),  //  1/2 day
        new TimeSpan(6,         0, 0),  //  1/4 day
        new TimeSpan(4,         0, 0),  //  1/6 day
        new TimeSpan(2,         0, 0),  //  1/12 day
        new TimeSpan(1,         0, 0),  //  1 hour
        new TimeSpan(0,        30, 0),  //  1/2 hour
        new TimeSpan(0,        15, 0),  //  1/4 hour
        new TimeSpan(0,         5, 0),  //  1/12 hour
        new TimeSpan(0,         2, 0),  //  1/30 hour
        new TimeSpan(0,         1, 0),  //  1 minute
    };

    /// <summary>
    /// Upper limit for Scale; ZoomSteps leaves out every zoom at or above it.
    /// </summary>
    private TimeSpan _maximumScale = new TimeSpan(14, 0, 0, 0);

    /// <summary>
    /// Scale is the time covered by one ScalePartSize segment, so one hour per 32 pixels is the
    /// default.
    /// </summary>
    private TimeSpan _scale = new TimeSpan(1, 0, 0);

    private int _scalePartSize = 32;

    /// <summary>
    /// Taken from the clock once, when the scroller is created: 20 years on each side of 1 January
    /// of the current year.
    /// </summary>
    private DateTimeInterval _extentInterval = new DateTimeInterval(new DateTime(DateTime.Now.Year - 20, 1, 1), new DateTime(DateTime.Now.Year + 20, 1, 1));

    internal SchedulerTimeScroller() { }

    #region ZoomsChanged

    /// <summary>
    /// Occurs when <see cref="Zooms"/> collection is changed.
    /// </summary>
    public event EventHandler ZoomsChanged;

    #endregion

    #region ScaleChanged

    /// <summary>
    /// Occurs when <see cref="Scale"/> is changed.
    /// </summary>
    public event EventHandler ScaleChanged;

    #endregion

    /// <summary>
    /// Gets or sets allowed zoom steps.
    /// </summary>
    public TimeSpan[] Zooms
    {
        get => _zooms;
        set
        {
            // An empty list is rejected because Zoom and SetNearestZoom index into it.
            Guard.ArgumentIsNotNullOrEmpty(value, nameof(Zooms));

            if (CollectionHelper.SequenceEqual(_zooms, value) == false)
            {
                _zooms = value;
                RefreshView();
                ZoomsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Strictly below MaximumScale, so a zoom equal to the maximum is left out.
    /// </summary>
    internal IEnumerable<TimeSpan> ZoomSteps => Zooms.Where(x => x < MaximumScale);

    /// <summary>
    /// Gets or sets maximal <see cref="Scale"/> value.
    /// </summary>
    public TimeSpan MaximumScale
    {
        get => _maximumScale;
        set
        {
            // Limited to about 500 years, which keeps the tick products below within range.
            value = DataHelper.Min(new TimeSpan(365 * 500, 0, 0, 0), value);
            if (_maximumScale != value)
            {
                _maximumScale = value;
                // Setting Scale to itself runs its clamp again, so the current scale shrinks if it
                // is now above the new maximum.
                Scale = Scale;
            }
        }
    }

    /// <summary>
    /// Gets or sets scale value. The less its value the zoomed in is time scale displayed.
    /// </summary>
    public TimeSpan Scale
    {
        get => _scale;
        set
        {
            // Clamped to at least one minute and at most MaximumScale; a value outside is stored
            // as the limit, not rejected.
            value = DataHelper.ValueToRange(value, new TimeSpan(0, 1, 0), MaximumScale);
            if (_scale != value)
            {
                _scale = value;
                RefreshView();
                ScaleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Gets or sets size of the hour separator just displayed or size of the whole day.
    /// </summary>
    public int ScalePartSize
    {
        get => _scalePartSize;
        set
        {
            // Clamped to 24..80 pixels per scale part.
            value = DataHelper.ValueToRange(value, 24, 80);
            if (_scalePartSize != value)
            {
                _scalePartSize = value;
                RefreshView();
            }
        }
    }

    /// <summary>
    /// Gets number of headers to be drawn with the curren scale.
    /// </summary>
    public override long HeaderCount => 1;

    /// <summary>
    /// Gets or sets time interval to be shown by the scroller.
    /// </summary>
    public DateTimeInterval ExtentInterval
    {
        get => _extentInterval;
        set
        {
            // Intervals shorter than one minute, including empty ones, are rejected.
            if (value.Duration.TotalMinutes < 1)
                throw new ArgumentException();
            if (_extentInterval != value)
            {
                _extentInterval = value;
                RefreshView();
            }
        }
    }

    /// <summary>
    /// Gets time interval to be shown within the visible part of the control.
    /// </summary>
    public DateTimeInterval ViewportInterval
    {
        get
        {
            var possition = Offset;
            var size = ViewportSize;
            // Bounded by the extent, so the viewport never reports times outside ExtentInterval.
            var start = DataHelper.Max(ExtentInterval.Start, PossitionToDateTime(possition));
            var end = DataHelper.Min(ExtentInterval.End, PossitionToDateTime(possition + size));
            return new DateTimeInterval(start, end);
        }
    }

    /// <summary>
    /// Method to convert <see cref="DateTime"/> to horizontal or vertical possition on the screen.
    /// </summary>
    public double DateTimeToPossitionOnScreen(DateTime date)
    {
        return DateTimeToPossition(date) - Offset;
    }

    /// <summary>
    /// Method to convert <see cref="DateTime"/> to horizontal or vertical possition within header area.
    /// </summary>
    public double DateTimeToPossition(DateTime date)
    {
        // Ticks from the extent start divided by the scale give scale parts, times the pixel size.
        // With one hour per 32 px, 90 minutes after the start is at 48.
        return (double) (date.Ticks - ExtentInterval.Start.Ticks) / Scale.Ticks * ScalePartSize;
    }

    /// <summary>
    /// Method to convert horizontal or vertical possition of the point on the screen to <see cref="DateTime"/> value.
    /// </summary>
    public DateTime PossitionOnScreenToDateTime(Point point)
    {
        var scheduler = (SchedulerControl) GridView;
        // Makes the point relative to the content section before the axis is chosen.
        point.Offset(-scheduler.ContentSection.Bounds.Left, -scheduler.ContentSection.Bounds.Top);
        // With a vertical time line the time axis runs along screen Y.
        double horizontalPossition = scheduler.VerticalTimeLine ? point.Y : point.X;
        return PossitionOnScreenToDateTime(horizontalPossition);
    }

    /// <summary>
    /// Method to convert horizontal or vertical possition to <see cref="DateTime"/> value.
    /// </summary>
    public DateTime PossitionOnScreenToDateTime(double possition)
    {
        return PossitionToDateTime(possition + Offset);
    }

    /// <summary>
    /// Method to convert horizontal or vertical possition to <see cref="DateTime"/> value.
    /// </summary>
    public DateTime PossitionToDateTime(double possition)
    {
        // Inverse of DateTimeToPossition. It is done in double, so the result is clamped to the
        // DateTime range before conversion.
        double ticks = possition / ScalePartSize * Scale.Ticks + ExtentInterval.Start.Ticks;
        if (ticks < DateTime.MinValue.Ticks)
            return DateTime.MinValue;
        if (ticks > DateTime.MaxValue.Ticks)
            return DateTime.MaxValue;
        return new DateTime((long) ticks);
    }

    /// <summary>
    /// Overriden to return preconfigured value of <see cref="ExtentInterval"/> property.
    /// </summary>
    public override object GetHeader(long index)
    {
        return ExtentInterval;
    }

    /// <summary>
    /// Overriden to return calculated size of the preconfigured interval <see cref="ExtentInterval"/> with current <see cref="Scale"/> value.
    /// </summary>
    public override double GetHeaderSize(long index)
    {
        // The division is on longs and drops partial scale parts: a 90 minute extent at one hour
        // per part gives 1 part, 32 px, not 48.
        return ExtentInterval.Duration.Ticks / Scale.Ticks * ScalePartSize;
    }

    /// <summary>
    /// Scrolls scroller to datetime.
    /// </summary>
    public void ScrollTo(DateTime dateTime)
    {
        // Does nothing when the date is already visible, so scrolling to a visible date does not
        // move the view.
        if (ViewportInterval.Contains(dateTime) == true)
            return;

        ScrollTo(dateTime, Alignment.Center);
    }

    /// <summary>
    /// Scrolls scroller to datetime.
    /// </summary>
    public void ScrollTo(DateTime dateTime, Alignment alignment)
    {
        var location = DateTimeToPossition(dateTime);
        switch (alignment)
        {
            case Alignment.Center:
                // Puts the date in the centre; all cases clamp the offset to the scrollable range.
                Offset = DataHelper.ValueToRange(location - ViewportSize / 2, 0, ScrollableSize);
                break;
            case Alignment.Far:
                Offset = DataHelper.ValueToRange(location - ViewportSize, 0, ScrollableSize);
                break;
            default:
                Offset = DataHelper.ValueToRange(location, 0, ScrollableSize);
                break;
        }
    }

    /// <summary>
    /// Scrolls scroller to interval.
    /// </summary>
    public void ScrollTo(DateTimeInterval interval)
    {
        // Adds a tenth of the duration on each side as a margin, then keeps it inside the extent.
        var extendedInterval = new DateTimeInterval(interval.Start.SafeAdd(-interval.Duration.Ticks / 10), interval.End.SafeAdd(interval.Duration.Ticks / 10));
        extendedInterval = extendedInterval.Intersect(ExtentInterval);

        // Suspended so the scale change and the scroll cause a single refresh.
        using (new ObjectSuspender(GridView))
        {
            // Ticks per scale part needed for the padded interval to fill the viewport.
            var visiblePortion = extendedInterval.Duration.Ticks / (ViewportSize / ScalePartSize);
            // Rounded up to whole 10 minute steps, so the interval fits in the viewport or leaves
            // some room over.
            Scale = new TimeSpan(DataHelper.ModuloCeiling((long) visiblePortion, TimeSpan.TicksPerMinute * 10));
            ScrollTo(extendedInterval.Start, Alignment.Near);
        }
    }

    /// <summary>
    /// Sets scale to one of the <see cref="Zooms"/>.
    /// </summary>
    public void SetNearestZoom()
    {
        // Zooms run from widest to narrowest, so the first entry not wider than Scale gives the
        // nearest narrower step. The check only passes on the first entry, so in practice the
        // result is Zooms[0].
        var zoom = Zooms[0];
        foreach (var value in Zooms)
        {
            if (value <= Scale && Scale <= zoom)
            {
                zoom = value;
                break;
            }
        }
        Scale = zoom;
    }

    /// <summary>
    /// Zooms <see cref="SchedulerControl"/> view in one <see cref="Zooms"/> step.
    /// </summary>
    public void ZoomIn()
    {
        Zoom(1);
    }

    /// <summary>
    /// Zooms <see cref="SchedulerControl"/> view out one <see cref="Zooms"/> step.
    /// </summary>
    public void ZoomOut()
    {
        Zoom(-1);
    }

    /// <summary>
    /// Zooms in or out sefere steps.
    /// </summary>
    public void Zoom(int offset)
    {
        // Picks the zoom nearest to the current scale; on a tie OrderBy is stable and keeps the
        // earlier, wider entry.
        var zoom = Zooms.Select(x => Tuple.Create(x, Math.Abs(x.Ticks - Scale.Ticks))).OrderBy(x => x.Item2).First().Item1;
        var index = Zooms.IndexOf(zoom);
        // Index clamped to the list, so zooming past either end keeps the last step.
        Zoom(Zooms[DataHelper.ValueToRange(index + offset, 0, Zooms.Length - 1)]);
    }

    /// <summary>
    /// Zooms into specific scale.
    /// </summary>
    public void Zoom(TimeSpan scale)
    {
        using (new ObjectSuspender(GridView))
        {
            // The middle is taken before the scale changes, so the same moment stays centred after
            // the zoom.
            var datetime = ViewportInterval.Middle;
            Scale = scale;
            ScrollTo(datetime, Alignment.Center);
        }
    }
}
