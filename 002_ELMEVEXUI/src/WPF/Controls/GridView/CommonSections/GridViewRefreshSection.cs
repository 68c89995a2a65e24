/*
 * Small WPF control that drives periodic auto-refresh of a grid: a 60 ms DispatcherTimer
 * accumulates elapsed time and calls Refresh on the IGridViewAutoRefresh once the configured
 * interval has passed. The interval is stored on the grid as AutoRefresh and is edited here as a
 * count plus a unit (seconds, minutes or hours). OnRender draws the countdown fill, the count, the
 * unit and the refresh icon, and records their hit rectangles. The mouse handlers test against
 * those rectangles, so a render must happen before clicks can hit anything. The timer runs only
 * while the control is loaded and the interval is non-zero.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Drawing;

namespace ELMEVEX.UI.WPF.Controls.GridView.CommonSections
{
    internal class GridViewRefreshSection: Control
    {
        #region Refresh Scheduler

        /// <summary>
        /// OnClickPart cycles through the units in this declaration order.
        /// </summary>
        private enum TimePart { Seconds, Minutes, Hours }

        /// <summary>
        /// The owning grid holds the interval (AutoRefresh) and the last refresh time; OnRender
        /// casts it to GridViewControl, so it must be one.
        /// </summary>
        private readonly IGridViewAutoRefresh m_autoRefreshGridView;
        private readonly System.Windows.Media.Imaging.BitmapSource m_refreshBitmap = ELMEVEX.UI.WPF.Tools.ImageHelper.CreateBitmapSourceFromBitmap(ELMEVEX.UI.Resources.Icons.refresh_gray_16x16);
        /// <summary>
        /// Null while the timer is off; TimerEnabled is defined by whether this is null.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_dispatcherTimer;

        /// <summary>
        /// Hit areas captured by the latest OnRender and widened to the full control width; the
        /// mouse handlers test points against them.
        /// </summary>
        private Rect m_timeTicksRectangle;
        private Rect m_timePartRectangle;
        private Rect m_refreshRectangle;

        /// <summary>
        /// Set only by a left press, so OnMouseMove and OnMouseUp act only on a gesture that
        /// started on this control.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// A click counts only when the press point and the release point fall in the same
        /// rectangle.
        /// </summary>
        private Point m_mouseFirstDown;

        public bool TimerEnabled
        {
            get { return (m_dispatcherTimer != null); }
            set
            {
                // Enabling is turned into false when the interval is zero or the control is not
                // loaded, so a zero AutoRefresh keeps the timer off.
                value = value && TimeToRefresh.Ticks > 0 && IsLoaded;
                if (TimerEnabled != value)
                {
                    if (!value)
                    {
                        m_dispatcherTimer.IsEnabled = false;
                        m_dispatcherTimer = null;
                    }
                    else
                    {
                        // Elapsed time restarts on every enable, so the countdown always begins
                        // from empty.
                        TimeEclised = default(TimeSpan);

                        m_dispatcherTimer = new DispatcherTimer();
                        m_dispatcherTimer.Tick += (s, e) =>
                        {
                            // Mouse.LeftButton is the global button state, so holding the left
                            // button (for example while dragging the count) pauses the countdown.
                            if (Mouse.LeftButton != MouseButtonState.Pressed)
                            {
                                TimeEclised += m_dispatcherTimer.Interval;
                            }

                            // When the interval is reached, elapsed time resets and a non-forced
                            // refresh is attempted; the refresh may be skipped if the control is
                            // hidden or the grid refreshed within the last second, but the
                            // countdown restarts either way.
                            if (TimeEclised >= TimeToRefresh)
                            {
                                TimeEclised = default(TimeSpan);
                                RefreshScheduler(false);
                            }

                            // A repaint on each tick grows the fill; for example, a 3 s interval
                            // fills over 50 ticks of 60 ms.
                            InvalidateVisual();
                        };

                        m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 60);
                        m_dispatcherTimer.Start();
                    }

                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Time accumulated since the last reset; it is compared with TimeToRefresh and drawn as
        /// the fill.
        /// </summary>
        private TimeSpan TimeEclised
        {
            get;
            set;
        }
        /// <summary>
        /// Proxy to the grid's AutoRefresh; only a real change resets the elapsed time and
        /// repaints, so the countdown starts over after each edit.
        /// </summary>
        private TimeSpan TimeToRefresh
        {
            get { return m_autoRefreshGridView.AutoRefresh; }
            set
            {
                if (m_autoRefreshGridView.AutoRefresh != value)
                {
                    m_autoRefreshGridView.AutoRefresh = value;

                    TimeEclised = default(TimeSpan);

                    this.InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// The unit is derived from the interval rather than stored: strictly more than one hour
        /// reads as Hours, strictly more than one minute as Minutes, anything else as Seconds; for
        /// example, exactly 60 s reads as Seconds with count 60.
        /// </summary>
        private TimePart TimeToRefreshPart
        {
            get
            {
                if (TimeToRefresh.TotalHours > 1) return TimePart.Hours;
                if (TimeToRefresh.TotalMinutes > 1) return TimePart.Minutes;
                return TimePart.Seconds;
            }
            set
            {
                // Keeps the current count and reinterprets it in the new unit, capped at 24 for
                // hours and 60 for minutes or seconds; for example, 30 s switched to Minutes
                // becomes 30 min.
                var newTimeToRefreshCount = TimeToRefreshPartCount;

                TimeToRefresh = new TimeSpan(
                    value == TimePart.Hours ? Math.Min(newTimeToRefreshCount, 24) : 0,
                    value == TimePart.Minutes ? Math.Min(newTimeToRefreshCount, 60) : 0,
                    value == TimePart.Seconds ? Math.Min(newTimeToRefreshCount, 60) : 0
                );
            }
        }

        private int TimeToRefreshPartCountMax
        {
            get { return (TimeToRefreshPart == TimePart.Hours ? 24 : 60); }
        }
        /// <summary>
        /// Whole units, truncated; for example, 90 s reads as Minutes (TotalMinutes 1.5) with count
        /// 1.
        /// </summary>
        private int TimeToRefreshPartCount
        {
            get
            {
                switch (TimeToRefreshPart)
                {
                    case TimePart.Seconds:
                        return (int)TimeToRefresh.TotalSeconds;

                    case TimePart.Minutes:
                        return (int)TimeToRefresh.TotalMinutes;

                    default:
                        return (int)TimeToRefresh.TotalHours;
                }
            }
            set
            {
                var timePart = TimeToRefreshPart;
                var timePartMax = TimeToRefreshPartCountMax;

                // The requested count is passed to DataHelper.ValueToRange with bounds 1 and the
                // unit maximum.
                value = DataHelper.ValueToRange(value, 1, timePartMax);
                // The extra millisecond keeps the unit stable under the strict comparisons in
                // TimeToRefreshPart. For example, 1 minute + 1 ms still reads as Minutes, whereas
                // an exact 1 minute would read as 60 seconds. At the maximum it is omitted: 60
                // minutes stays Minutes with count 60 instead of becoming Hours with count 1.
                TimeToRefresh = new TimeSpan(
                    0,
                    timePart == TimePart.Hours ? value : 0,
                    timePart == TimePart.Minutes ? value : 0,
                    timePart == TimePart.Seconds ? value : 0,
                    value == timePartMax ? 0 : 1
                    );
            }
        }
        
        #endregion

        /// <summary>
        /// Shows a hand cursor. The timer follows Loaded and Unloaded, so a control taken out of
        /// the tree stops ticking.
        /// </summary>
        public GridViewRefreshSection(IGridViewAutoRefresh autoRefreshGridView)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(autoRefreshGridView, "scheduler");

            m_autoRefreshGridView = autoRefreshGridView;
            Cursor = System.Windows.Input.Cursors.Hand;
            Loaded += (s, e) => { TimerEnabled = true; };
            Unloaded += (s, e) => { TimerEnabled = false; };
        }

        #region Events

        /// <summary>
        /// A forced refresh bypasses the visibility and one-second checks; resetting elapsed time
        /// afterwards puts the next automatic refresh a full interval later.
        /// </summary>
        private void OnClickRefresh()
        {
            RefreshScheduler(true);
            TimeEclised = default(TimeSpan);
        }
        /// <summary>
        /// Acts as a toggle.
        /// </summary>
        private void OnClickEnabled()
        {
            if (TimerEnabled) { TimerEnabled = false; return; }

            // Before enabling, the interval and a one-minute floor go through DataHelper.Max,
            // because the TimerEnabled setter refuses a zero interval.
            TimeToRefresh = DataHelper.Max(TimeToRefresh, new TimeSpan(0, 1, 0));
            TimerEnabled = true;
        }
        private void OnClickPart()
        {
            // Advances the unit Seconds, Minutes, Hours and then wraps back to Seconds.
            var values = Enum.GetValues(typeof(TimePart)).Cast<TimePart>().ToList();
            TimeToRefreshPart = values[(values.IndexOf(TimeToRefreshPart) + 1) % values.Count];
        }
        private void OnClickPartCount(int newCount)
        {
            TimeToRefreshPartCount = newCount;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, force alone is enough; otherwise the control
        /// must be visible to the user and the last refresh must be more than one second ago.
        /// </summary>
        private void RefreshScheduler(bool force)
        {
            if (force || IsVisibleToUser() && ((DateTime.Now - m_autoRefreshGridView.LastRefresh).TotalSeconds > 1D))
            {
                m_autoRefreshGridView.Refresh();
            }
        }
        /// <summary>
        /// Visible means IsVisible is true and the control's rendered rectangle, mapped into its
        /// immediate visual parent's coordinates, overlaps the parent's area, so a control scrolled
        /// outside its parent counts as hidden. The parent must be a FrameworkElement.
        /// </summary>
        private bool IsVisibleToUser()
        {
            var info = this;
            if (!info.IsVisible) return false;

            var container = VisualTreeHelper.GetParent(info) as FrameworkElement;
            ELMEVEX.Utils.Guard.ArgumentNotNull(container, "container");

            var elementBounds = info.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, info.RenderSize.Width, info.RenderSize.Height));
            var containerBounds = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            return containerBounds.IntersectsWith(elementBounds);
        }

        #endregion
        #region Control Events

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Capture is taken for any button so that OnMouseUp still arrives if the pointer
            // leaves; it is released in OnMouseUp.
            Mouse.Capture(this, CaptureMode.SubTree);
            if (e.ChangedButton == MouseButton.Left)
            {
                m_isMouseDown = true;
                m_mouseFirstDown = e.GetPosition(this);

                // A left press on the count row adds one and a right press subtracts one, with the
                // setter keeping the result within 1 and the unit maximum; for example, 60 minutes
                // + 1 stays 60.
                if (TimerEnabled && m_timeTicksRectangle.Contains(m_mouseFirstDown))
                {
                    TimeToRefreshPartCount = TimeToRefreshPartCount + 1;
                }
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                if (TimerEnabled && m_timeTicksRectangle.Contains(e.GetPosition(this)))
                {
                    TimeToRefreshPartCount = TimeToRefreshPartCount - 1;
                }
            }
        }
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_isMouseDown)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Dragging adjusts the count only when the press began on the count row. The X
                    // position across the control's width maps linearly onto the unit maximum. For
                    // example, width 40 and X 20 in Minutes give 0.5 × 60 = 30; X 0 gives 0, which
                    // the setter raises to 1.
                    if (TimerEnabled && m_timeTicksRectangle.Contains(m_mouseFirstDown))
                    {
                        const int MinValue = 0;
                        var maxValue = ActualWidth;
                        var value = (((double)DataHelper.ValueToRange(e.GetPosition(this).X, MinValue, maxValue)) - MinValue) / (maxValue - MinValue);

                        OnClickPartCount((int)(TimeToRefreshPartCountMax * value));
                    }
                }
            }
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            ReleaseMouseCapture();
            if (m_isMouseDown)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    var mouseUp = e.GetPosition(this);
                    // The unit area reacts only while the timer is on; while it is off, that
                    // rectangle is the same as the count row.
                    if (TimerEnabled && m_timePartRectangle.Contains(m_mouseFirstDown) && m_timePartRectangle.Contains(mouseUp))
                    {
                        OnClickPart();
                    }
                    else if (m_refreshRectangle.Contains(m_mouseFirstDown) && m_refreshRectangle.Contains(mouseUp))
                    {
                        OnClickRefresh();
                    }
                }

                m_isMouseDown = false;
            }
        }
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.ChangedButton == MouseButton.Left)
            {
                // A left double-click anywhere above the bottom of the unit row toggles the timer;
                // the refresh icon area below does not react.
                if (e.GetPosition(this).Y <= m_timePartRectangle.Bottom)
                {
                    OnClickEnabled();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var view = (GridViewControl)m_autoRefreshGridView;
            var timerEnabled = TimerEnabled;

            var cache = view.DrawingCache;
            var rectangle = new Rect(0, 0, ActualWidth, ActualHeight);

            drawingContext.DrawRectangle(Brushes.White, null, rectangle);
            if (timerEnabled)
            {
                // The fill rises from the bottom in proportion to elapsed time over the interval,
                // capped at full height; for example, interval 10 s, elapsed 2.5 s and height 40
                // give a band starting at y 30 with height 10.
                double value = ((double)Math.Min(TimeEclised.Ticks, TimeToRefresh.Ticks)) / TimeToRefresh.Ticks;
                var rectangleColored = new Rect(0, (1 - value) * rectangle.Height, rectangle.Width, value * rectangle.Height);
                drawingContext.DrawRectangle(cache.GetSolidBrush(view.ViewStyle.CellFocusedBackgroundColor), null, rectangleColored);
            }

            var timePart = TimeToRefreshPart;
            var timeCount = TimeToRefreshPartCount;
            var timePartText = (timePart == TimePart.Hours ? "h" : timePart == TimePart.Minutes ? "m" : "s");
            // While the timer is off, the count is shown as "-".
            var timeCountText = (timerEnabled ? timeCount.ToString() : "-");

            // The count as a fraction of the unit maximum, drawn as the slider line under the
            // count.
            var value1 = ((double)TimeToRefreshPartCount) / TimeToRefreshPartCountMax;
            var offset = 0.0;

            var subRectangle = rectangle;

            // The measured text bounds are widened to the full width and grown by 2 px so the hit
            // area includes the slider line below.
            m_timeTicksRectangle = drawingContext.DrawText(cache, timeCountText, view.ViewStyle.FontColor, subRectangle, AlignmentX.Center, AlignmentY.Top);
            m_timeTicksRectangle.X = 0;
            m_timeTicksRectangle.Width = rectangle.Width;
            m_timeTicksRectangle.Height += 2;
            offset += m_timeTicksRectangle.Height;

            if (timerEnabled)
            {
                // The slider line is inset 2 px on each side; gray runs up to x and silver runs
                // from x to the right end.
                var y = rectangle.Top + offset - 2;
                var x1 = rectangle.Left + 2;
                var x2 = rectangle.Right - 2;
                var x = DataHelper.ValueToRange((x1 + (x2 - x1)) * value1, x1, x2);

                drawingContext.DrawLine(new Pen(Brushes.Gray, 1), new Point(x1, y), new Point(x, y));
                drawingContext.DrawLine(new Pen(Brushes.Silver, 1), new Point(x, y), new Point(x2, y));

                subRectangle = new Rect(0, offset - 1, rectangle.Width, rectangle.Height - offset);

                m_timePartRectangle = drawingContext.DrawText(cache, timePartText, view.ViewStyle.FontColor, subRectangle, AlignmentX.Center, AlignmentY.Top);
                m_timePartRectangle.X = 0;
                m_timePartRectangle.Width = rectangle.Width;
                offset += m_timePartRectangle.Height;
            }
            else
            {
                // No unit row is drawn while the timer is off, so the unit rectangle takes the
                // count row's bounds and the double-click test uses that row's bottom.
                m_timePartRectangle = m_timeTicksRectangle;
            }

            // With the timer on, the icon sits 2 px above the bottom. With it off, y = (H − h) / 2
            // + 3; for example, H 60 and h 16 give y 25.
            m_refreshRectangle = new Rect((rectangle.Width - m_refreshBitmap.Width) / 2, rectangle.Height - m_refreshBitmap.Height - (timerEnabled ? 2 : (rectangle.Height - m_refreshBitmap.Height) / 2 - 3), m_refreshBitmap.Width, m_refreshBitmap.Height);
            drawingContext.DrawImage(m_refreshBitmap, m_refreshRectangle);
            // After drawing, the icon's hit area is widened to the full width and, while the timer
            // is off, extended down to the bottom edge.
            m_refreshRectangle.X = 0;
            m_refreshRectangle.Width = rectangle.Width;
            if (!timerEnabled)
            {
                m_refreshRectangle.Height = rectangle.Height - m_refreshRectangle.Y;
            }
        }

        #endregion
    }
}
