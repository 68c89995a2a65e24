/*
 * Lays out tasks from an ISchedulerDataSource on a grid where one axis is time and the other lists
 * elements, and handles selection, hover tooltips, drag-to-move or resize, zooming and scrolling.
 * Setters and mouse handlers change state and call RefreshView. The PrepareHeaders and
 * PrepareContentCore overrides drop the element cache and build a fresh SchedulerDataSourceView,
 * filling it with time-scale lines, task rectangles, connector routes, work-time bands, graph
 * ranges and marker positions in screen coordinates. Selection lives in a TaskCollection that
 * refreshes the control on every change. A MovingTaskInfo holds an in-progress drag, which each
 * content pass overlays on the loaded tasks until mouse up raises TaskMoved. VerticalTimeLine
 * decides which of the two scrollers acts as the vertical one and which as the horizontal one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler
{
    /// <summary>
    /// Exposes auto-refresh and count data to the shared grid sections through IGridViewAutoRefresh
    /// and IGridViewCount.
    /// </summary>
    public class SchedulerControl : GridViewControl, IGridViewAutoRefresh, IGridViewCount
    {
        /// <summary>
        /// Interval stored for IGridViewAutoRefresh. The setter keeps it at zero or above.
        /// </summary>
        private TimeSpan _autoRefresh;
        private bool _autoRefreshPanel;
        /// <summary>
        /// _exactDates and _minimalSize are coupled through their setters. The pair ExactDates =
        /// false with MinimalSize = false cannot be reached through the properties.
        /// </summary>
        private bool _exactDates;
        private bool _gantConnections;
        private bool _progressBarOnBackground;
        private bool _useSingleGraphScale;
        private bool _minimalSize = true;
        private bool _showInnerLines = true;
        private bool _fadeNotSelectedOrNotConnected = true;
        private bool _verticalTimeLine = true;

        /// <summary>
        /// Lazily loaded list of all elements, built on first access to Elements. Setting it to
        /// null forces LoadElements to run again on the next access.
        /// </summary>
        private IList<Object> _elements;
        private ISchedulerDataSource _datasSource;
        /// <summary>
        /// Holds the same TaskCollection instance that SelectedTasks returns. Any change to it
        /// raises SelectedTasksChanged and refreshes the view.
        /// </summary>
        public IList<Object> _selectedTasks;
        /// <summary>
        /// Replaced by a new instance on every PrepareContentCore pass, so it always describes the
        /// last layout.
        /// </summary>
        private SchedulerDataSourceView m_view;
        /// <summary>
        /// An empty interval means the time scrollbar may cover the whole extent.
        /// </summary>
        private DateTimeInterval _visibleDateTimeInterval;

        private readonly SchedulerElementScroller _elementScroller;
        private readonly SchedulerTimeScroller _timeScroller;

        /// <summary>
        /// Non-null only while a left-button drag on a task is in progress, from OnMouseDown to
        /// OnMouseUp. PrepareContentCore draws the task at the element and interval stored here.
        /// </summary>
        private MovingTaskInfo m_movingTaskInfo;

        #region Events

        public event EventHandler<SchedulerHeaderElementEventArgs> HeaderElementClick;
        public event EventHandler<SchedulerHeaderElementEventArgs> HeaderElementDoubleClick;

        public event EventHandler SelectedTasksChanged;
        public event EventHandler<SchedulerTaskEventArgs> TaskSelected;
        public event EventHandler<SchedulerTaskEventArgs> TaskClick;
        public event EventHandler<SchedulerTaskEventArgs> TaskDoubleClick;
        public event EventHandler<SchedulerTaskMovingEventArgs> TaskMoving;
        public event EventHandler<SchedulerTaskMovedEventArgs> TaskMoved;

        public event EventHandler OrientationChanged;
        /// <summary>
        /// Raised from OnMouseMove before hover and drag handling. Setting Handled in a handler
        /// suppresses both.
        /// </summary>
        public event EventHandler<MouseEventArgs> MouseMove;

        public event EventHandler<SchedulerCustomDrawObjectEventArgs> CustomDrawTaskBackground;
        public event EventHandler<SchedulerCustomDrawObjectEventArgs> CustomDrawTask;

        #endregion

        #region Properties

        public TimeSpan AutoRefresh
        {
            get { return _autoRefresh; }
            set
            {
                // Negative spans are clamped, so a value of -5 seconds is stored as zero.
                if (value.Ticks < 0) value = TimeSpan.Zero;
                if (_autoRefresh != value) _autoRefresh = value;
            }
        }
        public bool AutoRefreshPanel
        {
            get { return _autoRefreshPanel; }
            set
            {
                if (_autoRefreshPanel != value)
                {
                    _autoRefreshPanel = value;
                    // The top-right corner shows a refresh section when enabled and an empty
                    // placeholder section otherwise.
                    if (value)
                        TopRightSection = new GridViewControlSection(new GridViewRefreshSection(this));
                    else
                        TopRightSection = new GridViewSection();
                }
            }
        }
        public DateTime LastRefresh
        {
            // Reads CalculateStart from the base grid; nothing in this class sets it.
            get { return CalculateStart; }
        }

        public Boolean ExactDates
        {
            get { return _exactDates; }
            set
            {
                if (_exactDates != value)
                {
                    _exactDates = value;
                    // Turning exact dates off forces minimal size back on, so short tasks stay
                    // visible as at least one scale part.
                    if (!value) _minimalSize = true;
                    RefreshView();
                }
            }
        }

        public Boolean MinimalSize
        {
            get { return _minimalSize; }
            set
            {
                if (_minimalSize != value)
                {
                    _minimalSize = value;
                    // Turning minimal size off forces exact dates on, which disables snapping to
                    // grid lines in PrepareContentCore.
                    if (!value) _exactDates = true;
                    RefreshView();
                }
            }
        }

        public Boolean ShowInnerLines
        {
            get { return _showInnerLines; }
            set
            {
                if (_showInnerLines != value)
                {
                    _showInnerLines = value;
                    RefreshView();
                }
            }
        }

        public Boolean GantConnections
        {
            get { return _gantConnections; }
            set
            {
                if (_gantConnections != value)
                {
                    _gantConnections = value;
                    RefreshView();
                }
            }
        }

        public Boolean FadeNotSelectedOrNotConnected
        {
            get { return _fadeNotSelectedOrNotConnected; }
            set
            {
                if (_fadeNotSelectedOrNotConnected != value)
                {
                    _fadeNotSelectedOrNotConnected = value;
                    RefreshView();
                }
            }
        }

        public bool ProgressBarOnBackground
        {
            get { return _progressBarOnBackground; }
            set
            {
                if (_progressBarOnBackground != value)
                {
                    _progressBarOnBackground = value;
                    RefreshView();
                }
            }
        }

        public bool UseSingleGraphScale
        {
            get { return _useSingleGraphScale; }
            set
            {
                if (_useSingleGraphScale != value)
                {
                    _useSingleGraphScale = value;
                    RefreshView();
                }
            }
        }

        public Boolean AllowMoveTask { get; set; }

        /// <summary>
        /// Snapping applies only when one scale part is two hours or less. A 30-minute scale snaps;
        /// a 3-hour scale draws exact positions.
        /// </summary>
        internal bool SnapTasksToGridLines
        {
            get { return TimeScroller.Scale.TotalHours <= 2; }
        }

        internal IList<Object> Elements
        {
            get
            {
                if (_elements == null)
                {
                    // Without a data source the list is empty, so GetElementIndex returns -1 for
                    // every element.
                    _elements = _datasSource != null ? new ListCollectionView<object>(_datasSource.LoadElements()) : new ListCollectionView<object>();
                }
                return _elements;
            }
        }

        public ISchedulerDataSource DataSource
        {
            get { return _datasSource; }
            set
            {
                // The object casts force a reference comparison, so an == operator overloaded on
                // the data source type is not used.
                if ((object)_datasSource != (object)value)
                {
                    using (new ObjectSuspender(this))
                    {
                        _datasSource = value;
                        // The selection, element cache and drag state all belong to the old
                        // source, so they are discarded before the view is rebuilt.
                        _selectedTasks.Clear();
                        _elements = null;
                        m_movingTaskInfo = null;
                        RefreshView();
                    }
                }
            }
        }

        public Int32 RenderElementCount
        {
            // Counts tasks of the last built view whose time span fell inside the content bounds
            // in the most recent layout.
            get { return View.Tasks.Values.Count(x => x.Visible); }
        }

        public Int32 RenderTime { get { return (Int32)LastRenderDuration.TotalMilliseconds; } }

        public Object SelectedTask {
            // During a drag the dragged task is reported while it is still selected. Otherwise the
            // most recently added selected task is reported, or null when nothing is selected.
            get { return m_movingTaskInfo == null || !SelectedTasks.Contains(m_movingTaskInfo.Task) ? SelectedTasks.LastOrDefault() : m_movingTaskInfo.Task; }
            set
            {
                // Comparing against the getter makes reassigning the current selection a no-op.
                // Assigning null clears the selection without adding anything.
                if (value != SelectedTask)
                {
                    using (new ObjectSuspender(this))
                    {
                        _selectedTasks.Clear();
                        m_movingTaskInfo = null;
                        if (value != null) SelectedTasks.Add(value);
                    }
                }
            }
        }

        public IList<Object> SelectedTasks { get { return _selectedTasks; } }

        public SchedulerDataSourceView View { get { return m_view; } }

        public DateTimeInterval VisibleDateTimeInterval
        {
            get { return _visibleDateTimeInterval; }
            set
            {
                if (_visibleDateTimeInterval != value)
                {
                    // Only a change of interval recomputes the scrollbar limits.
                    _visibleDateTimeInterval = value;
                    RefreshVisibleDateTimeInterval();
                }
            }
        }

        /// <summary>
        /// Hidden from the designer property grid and from editor completion.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Windows.Forms.ToolStripItem[] CustomMenuItems { get; set; }

        #region Scroller properties

        public SchedulerElementScroller  ElementScroller  {get{return _elementScroller;}}
        public SchedulerTimeScroller TimeScroller { get { return _timeScroller; } }
        /// <summary>
        /// The time scroller drives vertical scrolling when time runs down the screen; otherwise
        /// the element scroller does. HorizontalScroller always takes the other one.
        /// </summary>
        protected internal override GridViewScroller VerticalScroller { get { return VerticalTimeLine ? TimeScroller : (GridViewScroller)ElementScroller; } }
        protected internal override GridViewScroller HorizontalScroller { get { return VerticalTimeLine ? ElementScroller : (GridViewScroller)TimeScroller; } }

        public bool VerticalTimeLine
        {
            get { return _verticalTimeLine; }
            set
            {
                if (_verticalTimeLine != value)
                {
                    _verticalTimeLine = value;

                    using (new ObjectSuspender(this))
                    {
                        // Records which header and scroll sections exist before clearing them. The
                        // same set is rebuilt on the swapped axes, so switching orientation keeps
                        // the sections that were present. The thin 40-pixel header always runs
                        // across the columns and the 120-pixel one down the rows.
                        Boolean st = RowHeaderSections.OfType<SchedulerTimeHeaderSection>().Any() || ColumnHeaderSections.OfType<SchedulerTimeHeaderSection>().Any();
                        Boolean spr = RowHeaderSections.OfType<SchedulerHeaderSection>().Any() || ColumnHeaderSections.OfType<SchedulerHeaderSection>().Any();
                        Boolean str = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == _timeScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == _timeScroller);
                        Boolean spe = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == _elementScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == _elementScroller);

                        ColumnHeaderSections.Clear();
                        RowHeaderSections.Clear();
                        ColumnSummarySections.Clear();
                        RowSummarySections.Clear();

                        if (value)
                        {
                            if (spr) ColumnHeaderSections.Add(new SchedulerHeaderSection { Size = 40 });
                            if (st) RowHeaderSections.Add(new SchedulerTimeHeaderSection { Size = 120 });
                            if (spe) ColumnSummarySections.Add(new GridViewScrollSection(_elementScroller));
                            if (str) RowSummarySections.Add(new GridViewScrollSection(_timeScroller));
                        }
                        else
                        {
                            if (st) ColumnHeaderSections.Add(new SchedulerTimeHeaderSection { Size = 40 });
                            if (spr) RowHeaderSections.Add(new SchedulerHeaderSection { Size = 120 });
                            if (str) ColumnSummarySections.Add(new GridViewScrollSection(_timeScroller));
                            if (spe) RowSummarySections.Add(new GridViewScrollSection(_elementScroller));
                        }

                        // The time scrollbar has moved to the other axis, so its offset limits
                        // must be recomputed.
                        RefreshVisibleDateTimeInterval();
                        OrientationChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The first scroll section among the row summaries, or null when none is present.
        /// </summary>
        GridViewScrollSection VerticalScrollbar
        {
            get { return RowSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection; }
        }

        GridViewScrollSection HorizontalScrollbar
        {
            get { return ColumnSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection; }
        }

        #endregion

        #endregion

        public SchedulerControl()
        {
            AllowMoveTask = true;
            // The collection needs its owner so that list changes can raise SelectedTasksChanged
            // and refresh the control.
            _selectedTasks = new TaskCollection(this);
            _elementScroller = new SchedulerElementScroller { GridView = this };
            _timeScroller = new SchedulerTimeScroller { GridView = this };


            // The default layout matches the default vertical time line: element headers across
            // the top and the time header down the left side.
            ColumnHeaderSections.Add(new SchedulerHeaderSection { Size = 40 });
            RowHeaderSections.Add(new SchedulerTimeHeaderSection { Size = 120 });


            TopLeftSection = new GridViewControlSection(new SchedulerSettingsSection(this));
            TopRightSection = new GridViewSection();
            BottomLeftSection = new GridViewCountSection();
            BottomRightSection = new GridViewSection();


            // Element scrolling sits in the column summary and time scrolling in the row summary,
            // matching the vertical default.
            ColumnSummarySections.Add(new GridViewScrollSection(_elementScroller));
            RowSummarySections.Add(new GridViewScrollSection(_timeScroller));
            ContentSection = new SchedulerContentSection();
        }

        public void Refresh()
        {
            ISchedulerDataSource dataSource = DataSource;
            if (dataSource == null) return;
            // The data source is reset before the view is rebuilt, so the next layout pass loads
            // its content again. Without a data source the call does nothing.
            dataSource.Reset();
            RefreshView();
        }

        public void Select(Object task)
        {
            using (new ObjectSuspender(this))
            {
                // Null clears the whole selection and skips scrolling.
                if (task == null)
                {
                    SelectedTasks.Clear();
                    return;
                }
                // The setter replaces the selection; ScrollTo then centres the task on both axes.
                SelectedTask = task;
                ScrollTo(task);
            }
        }
        public void ScrollTo(Object task)
        {
            ISchedulerDataSource dataSource = DataSource;
            if (dataSource == null) return;
            // The interval is read before the element lookup, but nothing scrolls if the task's
            // element is not in the element list.
            DateTime taskStart = dataSource.TaskDescriptor.IntervalDelegate(task).Start;
            int elementIndex = GetTaskElementIndex(task);
            if (elementIndex == -1) return;

            using (new ObjectSuspender(this))
            {
                // Both scrollers are moved inside one suspender scope, so the time and element
                // positions change together.
                TimeScroller.ScrollTo(taskStart, Alignment.Center);
                ElementScroller.ScrollTo(elementIndex, Alignment.Center);
            }
        }
        public void ScrollTo(DateTime dateTime, Alignment alignment)
        {
            TimeScroller.ScrollTo(dateTime, alignment);
        }
        public void ScrollTo(DateTimeInterval interval)
        {
            TimeScroller.ScrollTo(interval);
        }

		private void RefreshVisibleDateTimeInterval()
		{
			// The time scrollbar is the vertical one when time runs vertically; the other
			// scrollbar belongs to elements.
			GridViewScrollSection timeSection = VerticalTimeLine ? VerticalScrollbar : HorizontalScrollbar;
		    GridViewScrollSection viewSection = VerticalTimeLine ? HorizontalScrollbar : VerticalScrollbar;
			// With no visible interval set, the time scrollbar may range over the whole extent,
			// expressed as the fractions 0 to 1.
			if (VisibleDateTimeInterval.IsEmpty)
			{
                timeSection.MinimumOffset = 0;
                timeSection.MaximumOffset = 1;
			}
			else
			{
				// Offsets are fractions of the extent duration. For an extent of 1–11 Jan (10
				// days) and a visible interval of 3–8 Jan, startoffset is 2/10 = 0.2 and endoffset
				// is 7/10 = 0.7.
				DateTimeInterval availableInterval = VisibleDateTimeInterval.Intersect(TimeScroller.ExtentInterval);
			    long secondsPerPixel = TimeScroller.ExtentInterval.Duration.Ticks;

			    double startoffset = (double)(availableInterval.Start.Ticks - TimeScroller.ExtentInterval.Start.Ticks) / secondsPerPixel;
			    double endoffset = (double)(availableInterval.End.Ticks - TimeScroller.ExtentInterval.Start.Ticks) / secondsPerPixel;

			    timeSection.MinimumOffset = startoffset;
			    timeSection.MaximumOffset = endoffset;
			}
            // The element scrollbar is never restricted.
            viewSection.MinimumOffset = 0;
            viewSection.MaximumOffset = 1;
		}

		public Int32 GetTaskElementIndex(Object task)
        {
            ISchedulerDataSource dataSource = DataSource;
            if (dataSource == null) return -1;
            // ElementDelegate maps a task to its element. The result is -1 when there is no data
            // source, when the task has no element, or when the element is not in Elements.
            Object element = dataSource.TaskDescriptor.ElementDelegate(task);
            return element != null ? GetElementIndex(element) : -1;
        }
        public Int32 GetElementIndex(Object element)
        {
            // Throws on a null element instead of returning -1.
            Guard.ArgumentNotNull(element, "element");
            return Elements.IndexOf(element);
        }

        public Object GetElementAtPoint(Point point)
        {
            GridViewSection section = ContentSection;
            GridViewWindow view = Window;
            if (section == null || view == null || !section.Bounds.Contains(point)) return null;

            var verical = VerticalTimeLine;
            // Element headers are columns when time runs vertically and rows otherwise. The point
            // is made relative to the content section before it is tested against the header
            // shifts.
            ListCollectionView<GridViewHeader> headers = view.GetHeaders(verical ? Orientation.Horizontal : Orientation.Vertical);
            point.Offset(-section.Bounds.Left, -section.Bounds.Top);
            foreach (var header in headers)
            {
                if (verical)
                {
                    // Both edges count as inside, so a point on the border shared by two headers
                    // returns the earlier header.
                    if (point.X < header.Shift || point.X > header.Shift + header.Size)
                        continue;
                    return header.Data;
                }
                if (point.Y < header.Shift || point.Y > header.Shift + header.Size)
                    continue;
                return header.Data;
            }

            return null;
        }

        public Object GetTaskAtPoint(Point point)
        {
            return GetTaskAtPointInner(point)?.Data;
        }

        internal Task GetTaskAtPointInner(Point point)
        {
            GridViewSection section = ContentSection;
            if (section == null || !section.Bounds.Contains(point)) return null;
            point.Offset(-section.Bounds.Left, -section.Bounds.Top);

            SchedulerDataSourceView dataSourceView = View;
            // Tasks are tested in dictionary enumeration order, and the first whose bounds contain
            // the point wins when tasks overlap. The point is made content-relative first because
            // task bounds are stored relative to the content section.
            return dataSourceView?.Tasks.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }

        public Object GetHeaderElementAtPoint(Point point)
        {
            // Element headers are the column headers in vertical mode and the row headers in
            // horizontal mode.
            GridViewHeaderSectionCollection headerSections = VerticalTimeLine ? ColumnHeaderSections : RowHeaderSections;
            if (headerSections == null) return null;

            GridViewHeaderSection headerSection = headerSections.FirstOrDefault(x => x.Bounds.Contains(point));
            if (headerSection == null) return null;


            var view = Window;
            point.Offset(-headerSection.Bounds.Left, -headerSection.Bounds.Top);
            // The point is made relative to the header section hit, then matched against each
            // header's bounds within that section.
            return view.GetHeaders(headerSection).FirstOrDefault(x => x.GetBounds(headerSection).Contains(point))?.Data;
        }

        protected override void PrepareHeaders()
        {
            // Clearing the cache makes the next Elements access call LoadElements again, so every
            // header pass sees current elements.
            _elements = null;
        }
        /// <summary>
        /// Builds the whole content layout in one pass. It loads tasks into a new view, adds
        /// selected and dragged tasks, picks time-scale labels from the zoom, positions and packs
        /// tasks into lanes per element, routes connections, and sizes work times, graphs and
        /// markers. Everything is computed as if time ran down the Y axis with elements along X.
        /// The tt transform turns this into real coordinates when time runs horizontally.
        /// </summary>
        protected override void PrepareContentCore(GridViewWindow view)
        {
            SchedulerTimeScroller timeScroller = TimeScroller;

            IList<Object> elements = Elements;
            ListCollectionView<GridViewHeader> elementSections = VerticalTimeLine ? view.Columns : view.Rows;
            // Only elements that have a realized header appear here. Tasks, work times, graphs and
            // markers of other elements are hidden or pushed off-screen. Two headers with the same
            // data would make ToDictionary throw.
            Dictionary<Object, GridViewHeader> elementSectionDatas = elementSections.ToDictionary(x => x.Data);

            var vertical = VerticalTimeLine;
            IOrientationTransform tt = vertical ? TransformHelper.Standard : TransformHelper.SwitchXY;

            DateTimeInterval dateTimeInterval = timeScroller.ViewportInterval;
            DateTimeInterval extentDateTimeInterval = timeScroller.ExtentInterval;
            TimeSpan dateTimeScale = timeScroller.Scale;
            Int32 dateTimeScalePartSize = timeScroller.ScalePartSize;

            GridViewSection contentSection = ContentSection;
            ISchedulerDataSource dataSource = DataSource;

            Boolean gantConnection = GantConnections;

            // The view is created and stored before the early return, so View reflects this pass
            // even when there is nothing to lay out.
            SchedulerDataSourceView dataSourceView = m_view = new SchedulerDataSourceView(dataSource, elementSectionDatas.Keys, dateTimeInterval, SelectedTasks);
            if (contentSection == null || dataSource == null || elementSections.Count == 0) return;

            // Optional per-task fraction of the lane width. Without it, tasks use their full lane.
            var tasksHeightPercentsDelegate = dataSource.TaskDescriptor.MaximumHeightPercentageDelegate;
            dataSource.LoadContent(dataSourceView);

            // Selected tasks are added even if LoadContent did not include them, so a selection
            // stays drawn and flagged after it scrolls out of the loaded range.
            foreach (Object task in dataSourceView.SelectedTasks)
            {
                dataSourceView.AddTask(task);
                Task innerTask = dataSourceView.Tasks.TryGetValueDefault(task);
                if (innerTask != null) innerTask.Selected = true;
            }

            // The dragged task is redrawn at the element and interval held by the drag state, so
            // the preview moves before the data source is changed.
            if (m_movingTaskInfo != null)
            {
                dataSourceView.AddTask(m_movingTaskInfo.Task);
                Task innerTask = dataSourceView.Tasks.TryGetValueDefault(m_movingTaskInfo.Task);
                if (innerTask != null)
                {
                    innerTask.Element = m_movingTaskInfo.Element;
                    innerTask.Interval = m_movingTaskInfo.Interval;
                }
            }

            double offX = 0;
            double offY = 0;

            Rect bounds = new Rect(offX, offY, contentSection.Bounds.Width, contentSection.Bounds.Height);
            // Screen position of the current time along the time axis.
            dataSourceView.NowPossition = timeScroller.DateTimeToPossitionOnScreen(DateTime.Now);

            // The label scheme is chosen from the size of one scale part. At 30 minutes, each day
            // becomes a section titled with date and day name, and minor lines fall every 30
            // minutes. At 4 hours there are plain date sections with lines every 240 minutes. At 1
            // day there are untitled daily lines under dd-MM day sections. At 3 days there are
            // month sections with lines every 3 days. At 30 days there are year sections. From
            // about 91 days upward there is a single scale of year lines.
            Func<DateTime, string> smallDateFormat = null;
            Func<DateTime, string> timeFormat = null;
            DateTimePart scaleType = DateTimePart.Day;
            DateTimePart showType = DateTimePart.Minute;
            int c = 1;

            // A scale below 8 hours always produces two scales, using minutes as the line unit.
            if (dateTimeScale.Ticks < TimeSpan.TicksPerHour * 8)
            {
                if (dateTimeScale.Ticks < TimeSpan.TicksPerMinute * 144)
                {
                    smallDateFormat = x => String.Format("{0:yyyy-MM-dd}{1}{2}", x, vertical ? '\n' : ' ', Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetDayName(x.DayOfWeek));
                }
                else
                {
                    smallDateFormat = x => x.ToString("yyyy-MM-dd");
                }
                timeFormat = x => x.ToString("HH:mm");
                // The line step is one scale part in minutes, so a 45-minute scale draws a line
                // every 45 minutes.
                c = Math.Max(1, (int)dateTimeScale.TotalMinutes);
            }
            else
            {
                if (dateTimeScale.Ticks <= TimeSpan.TicksPerDay)
                {
                    smallDateFormat = x => x.ToString("dd-MM");
                    scaleType = DateTimePart.Day;
                    timeFormat = x => null;
                    showType = DateTimePart.Day;
                    c = 1;
                }
                else if (dateTimeScale.Ticks < TimeSpan.TicksPerDay * 365 / 4)
                {
                    if (dateTimeScale.Ticks <= TimeSpan.TicksPerDay * 7)
                    {
                        smallDateFormat = x => String.Format("{0:yyyy}-{1:00}{2}{3}", x, x.Month, vertical ? '\n' : ' ', Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetMonthName(x.Month));
                        scaleType = DateTimePart.Month;
                    }
                    else
                    {
                        smallDateFormat = x => x.ToString("yyyy");
                        scaleType = DateTimePart.Year;
                    }
                    timeFormat = x => x.ToString("dd-MM");
                    showType = DateTimePart.Day;
                    c = Math.Max(1, (int)dateTimeScale.TotalDays);
                }
                else
                {
                    timeFormat = x => x.ToString("yyyy");
                    showType = DateTimePart.Year;
                    // Integer division of days by 365 gives a step of at least one year; a 400-day
                    // scale steps by 1 year.
                    c = Math.Max(1, (int)(dateTimeScale.TotalDays / 365));
                }
            }

            // Lines start from the viewport start rounded to the line unit.
            DateTime dateTime = dateTimeInterval.Start.RoundTo(showType);

            if (smallDateFormat == null)
            {
                // With a single scale, in horizontal mode, lines closer than 50 pixels to the
                // previous one are skipped. A first line at exactly position 0 is also skipped
                // while the scroller sits at its start.
                for (; dateTime < dateTimeInterval.End; dateTime = dateTime.SafeAdd(showType, c))
                {
                    double pos = timeScroller.DateTimeToPossitionOnScreen(dateTime);
                    if (dataSourceView.TimeScaleLines.Count > 0)
                    {
                        if (!vertical && pos - dataSourceView.TimeScaleLines[dataSourceView.TimeScaleLines.Count - 1].Possition < 50) continue;
                    }
                    else if (pos == 0 && timeScroller.Offset == 0) continue;

                    TimeScaleLine line = new TimeScaleLine
                    {
                        DateTime = dateTime,
                        Possition = pos,
                        Title = timeFormat(dateTime)
                    };
                    dataSourceView.TimeScaleLines.Add(line);
                }
            }
            else
            {// две шкалы врем€
                // Sections run from the viewport start, rounded to the section unit, up to one
                // unit past the rounded end, so the last partial section is covered. Sections
                // starting before the extent start are skipped by the loop below.
                DateTime rDateTime = dateTimeInterval.End.RoundTo(scaleType).SafeAdd(scaleType, 1);
                DateTime dateTime1 = dateTimeInterval.Start.RoundTo(scaleType);
                while (dateTime1 < extentDateTimeInterval.Start)
                {
                    dateTime1 = dateTime1.SafeAdd(scaleType, 1);
                }
                double pos1 = timeScroller.DateTimeToPossitionOnScreen(dateTime1);

                for (; dateTime1 < rDateTime;)
                {
                    DateTime rDateTime1 = dateTime1.SafeAdd(scaleType, 1);
                    double pos2 = timeScroller.DateTimeToPossitionOnScreen(rDateTime1);

                    TimeScaleSection section = new TimeScaleSection
                    {
                        DateTime = dateTime1,
                        StartPosition = pos1,
                        EndPosition = pos2,
                        Title = smallDateFormat(dateTime1)
                    };
                    dataSourceView.TimeScaleSections.Add(section);

                    // The last minor line of a section is one step before the section end. If that
                    // line would be closer than 20 pixels (vertical) or 40 pixels (horizontal) to
                    // the end, it is dropped too. With 30-minute steps and a midnight section end,
                    // the section stops at 23:00 instead of 23:30 when 23:30 falls within that
                    // distance of midnight.
                    DateTime rDateTime2 = rDateTime1.Add(showType, -c);
                    if (pos2 - timeScroller.DateTimeToPossitionOnScreen(rDateTime2) < (vertical ? 20 : 40))
                    {// если шкалы слишком близко, то добавл€м еще
                        rDateTime2 = rDateTime2.Add(showType, -c);
                    }

                    DateTime dd = dateTime1;
                    Double pos;
                    timeScroller.DateTimeToPossitionOnScreen(dd);
                    for (; dd <= rDateTime2; )
                    {
                        pos = timeScroller.DateTimeToPossitionOnScreen(dd);
                        // Line generation stops 40 pixels past the bottom of the content, so
                        // off-screen days do not fill the list.
                        if (pos > tt.GetBottom(bounds) + 40) break;

                        // In horizontal mode a line needs at least 40 pixels from the previous one
                        // to keep titles from overlapping. In vertical mode every line is kept.
                        if ((vertical || dataSourceView.TimeScaleLines.Count <= 0 || pos - dataSourceView.TimeScaleLines[dataSourceView.TimeScaleLines.Count - 1].Possition >= 40))
                        {
                            TimeScaleLine line = new TimeScaleLine
                            {
                                DateTime = dd,
                                Possition = pos,
                                Title = timeFormat(dd)
                            };
                            dataSourceView.TimeScaleLines.Add(line);
                        }
                        dd = dd.SafeAdd(showType, c);
                    }

                    // The next section starts where this one ended, reusing the already computed
                    // screen position.
                    dateTime1 = rDateTime1;
                    pos1 = pos2;
                }
            }

            foreach (Task task in dataSourceView.Tasks.Values)
            {
                if (!ExactDates && SnapTasksToGridLines)
                {
                    // Snapping floors the start and ceils the end to multiples of the scale within
                    // the day. With a 30-minute scale, 09:10–09:50 becomes 09:00–10:00, while an
                    // end of exactly 10:00 stays unchanged.
                    DateTime start = new DateTime(task.Interval.Start.Ticks - task.Interval.Start.TimeOfDay.Ticks % timeScroller.Scale.Ticks);
                    Int64 ticks = task.Interval.End.TimeOfDay.Ticks % timeScroller.Scale.Ticks;
                    DateTime end = ticks != 0 ? new DateTime(task.Interval.End.Ticks - ticks + timeScroller.Scale.Ticks) : task.Interval.End;

                    // A 2-pixel inset at the start and 1 pixel at the end separate adjacent
                    // snapped tasks. If that collapses the task, it is stretched to one scale part
                    // minus 3 pixels.
                    task.StartPosition = timeScroller.DateTimeToPossitionOnScreen(start) + 2;
                    task.EndPosition = timeScroller.DateTimeToPossitionOnScreen(end) - 1;
                    if (task.StartPosition >= task.EndPosition) task.EndPosition += dateTimeScalePartSize - 3;
                }
                else
                {
                    task.StartPosition = timeScroller.DateTimeToPossitionOnScreen(task.Interval.Start);
                    task.EndPosition = timeScroller.DateTimeToPossitionOnScreen(task.Interval.End);
                    // On sub-day scales with minimal size on, a task is never shorter than one
                    // scale part minus 3 pixels, so zero-length tasks stay clickable.
                    if (MinimalSize && dateTimeScale.TotalDays < 1)
                        task.EndPosition = task.StartPosition + Math.Max(dateTimeScalePartSize-3, task.EndPosition - task.StartPosition);
                }

                // Visibility here depends only on the time axis. Tasks of unrealized elements are
                // hidden later.
                task.Visible = task.IntersectsWith(tt.GetTop(bounds), tt.GetBottom(bounds));
            }

            // Lanes are computed per element, so overlapping tasks of one element share its header
            // width.
            foreach (var taskGroup in dataSourceView.Tasks.Values.GroupBy(x => x.Element))
            {
                LayoutTasks(taskGroup);

                GridViewHeader elementSection;
                // For an element without a realized header, tasks are placed 10 pixels before the
                // content or 10 pixels after the last header, depending on the element's index.
                // They get zero width and are hidden, but connections can still point toward them.
                if (!elementSectionDatas.TryGetValue(taskGroup.Key, out elementSection))
                {
                    Int32 index = elements.IndexOf(taskGroup.Key);

                    GridViewHeader lastSection = elementSections.Last();
                    Int32 lastSectionIndex = elements.IndexOf(lastSection.Data);
                    Int32 shift = index < lastSectionIndex ? -10 : lastSection.Shift + lastSection.Size + 10;
                    foreach (Task t in taskGroup)
                    {
                        t.Bounds = tt.ToRect(shift, t.StartPosition, 0, t.EndPosition - t.StartPosition);
                        t.Visible = false;
                    }
                    continue;
                }

                foreach (Task t in taskGroup)
                {
                    // Lane width is capped by the height percentage and scaled to the header size
                    // minus 4 pixels, then reduced by 3 pixels with a minimum of 2. For a header
                    // size of 104 and a lane from 0 to 0.5 with no delegate, the width is 0.5 ×
                    // 100 − 3 = 47 at shift + 3.
                    Int32 elementSectArea = elementSection.Size - 4;
                    Double tasksHeightPercents = tasksHeightPercentsDelegate != null ? tasksHeightPercentsDelegate(t.Data) : 1;
                    Double width = Math.Max(2, Math.Min((t.EndShift - t.StartShift), tasksHeightPercents) * elementSectArea - 3);
                    t.Bounds = tt.ToRect(elementSection.Shift + 3 + t.StartShift * elementSectArea, t.StartPosition, width, t.EndPosition - t.StartPosition);
                }
            }

            // The loop runs backwards so RemoveAt does not skip entries. A connection whose start
            // or end task is not in this view is removed. The others are numbered per task so
            // their anchors can be spread out.
            for (Int32 i = dataSourceView.Connections.Count - 1; i >= 0; i--)
            {
                Connection connection = dataSourceView.Connections[i];
                connection.StartTask = dataSourceView.Tasks.TryGetValueDefault(connection.StartTaskData);
                connection.EndTask = dataSourceView.Tasks.TryGetValueDefault(connection.EndTaskData);
                if (connection.StartTask == null || connection.EndTask == null)
                {// тут провер€ем, онлайн значение было или нет. если нет, то удал€ем.
                    dataSourceView.Connections.RemoveAt(i);
                }
                else
                {
                    connection.OutputConnectionIndex = connection.StartTask.OutputConnectionCount++;
                    connection.InputConnectionIndex = connection.EndTask.InputConnectionCount++;
                }
            }

            if (dataSourceView.Connections.Count > 0)
            {
                // Coordinates already used by connector legs, so parallel connectors are nudged
                // apart instead of drawn on top of each other.
                HashSet<Double> occupiedVertical = new HashSet<Double>();
                HashSet<Double> occupiedHorizontal = new HashSet<Double>();

                foreach (Connection connection in dataSourceView.Connections)
                {
                    Task t1 = connection.StartTask;
                    Task t2 = connection.EndTask;
                    // Bounds are turned back into the layout frame, so X is the element axis and
                    // the time positions can be used directly.
                    Rect t1bounds = tt.Transform(t1.Bounds);
                    Rect t2bounds = tt.Transform(t2.Bounds);

                    // Gantt mode anchors at the middle of the task. Otherwise anchors are spread
                    // evenly by connection index; with a width of 60 and two outputs, they sit at
                    // 20 and 40.
                    double p1 = t1bounds.X + (gantConnection ? t1bounds.Width / 2 : ((t1bounds.Width / (t1.OutputConnectionCount + 1)) * (connection.OutputConnectionIndex + 1)));
                    double p3 = t2bounds.X + (gantConnection ? t2bounds.Width / 2 : ((t2bounds.Width / (t2.InputConnectionCount + 1)) * (connection.InputConnectionIndex + 1)));
                    // p4 is the time coordinate of the crossing leg. It is 5 pixels after the
                    // start task ends in Gantt mode, and halfway between the end of t1 and the
                    // start of t2 otherwise.
                    double p2 = 0, p4 = gantConnection ? t1.EndPosition + 5 : (t2.StartPosition + t1.EndPosition) / 2;

                    // The side leg runs between the two tasks when their lanes are apart. It runs
                    // between the anchors when the tasks overlap on the element axis but t1 ends
                    // before t2 starts. Otherwise it runs 2 pixels to the right of both.
                    if (t1bounds.Right < t2bounds.Left)
                    {
                        p2 = (t1bounds.Right + t2bounds.Left) / 2;
                    }
                    else if (t1bounds.Left > t2bounds.Right)
                    {
                        p2 = (t1bounds.Left + t2bounds.Right) / 2;
                    }
                    else if (t1.EndPosition < t2.StartPosition)
                    {
                        p2 = (p1 + p3) / 2;
                    }
                    else
                    {
                        p2 = Math.Max(t1bounds.Right, t2bounds.Right) + 2;
                    }

                    if (!gantConnection)
                    {
                        Int32 iii = 0;
                        if (p2 > 0 && p2 < bounds.Right)
                        {
                            // The step alternates between −2 and 0, so a taken coordinate walks
                            // down in 2-pixel steps until a free one is found. This happens only
                            // when the coordinate lies inside the content bounds.
                            while (!occupiedVertical.Add(p2))
                            {
                                p2 += 2 * (iii = (iii + 1) * -1);
                            }
                        }
                        iii = 0;
                        if (p4 > 0 && p4 < bounds.Bottom)
                        {
                            while (!occupiedHorizontal.Add(p4))
                            {
                                p4 += 2 * (iii = (iii + 1) * -1);
                            }
                        }
                    }

                    // When t2 starts clearly after t1 ends (strictly after when the anchors line
                    // up, more than 1 pixel after otherwise), a four-point route is used.
                    // Otherwise a six-point detour leaves 5 pixels past the end of t1, runs along
                    // p2, and enters 5 pixels before the start of t2.
                    if (p1 == p3 ? (t1.EndPosition <= t2.StartPosition) : (t1.EndPosition + 1 < t2.StartPosition))
                    {
                        connection.Points = vertical
                            ? new[] { new Point(p1, t1.EndPosition), new Point(p1, p4), new Point(p3, p4), new Point(p3, t2.StartPosition) }
                            : new[] { new Point(t1.EndPosition, p1), new Point(p4, p1), new Point(p4, p3), new Point(t2.StartPosition, p3) };
                    }
                    else
                    {
                        connection.Points = vertical
                            ? new[] { new Point(p1, t1.EndPosition), new Point(p1, t1.EndPosition + 5), new Point(p2, t1.EndPosition + 5), new Point(p2, t2.StartPosition - 5), new Point(p3, t2.StartPosition - 5), new Point(p3, t2.StartPosition) }
                            : new[] { new Point(t1.EndPosition, p1), new Point(t1.EndPosition + 5, p1), new Point(t1.EndPosition + 5, p2), new Point(t2.StartPosition - 5, p2), new Point(t2.StartPosition - 5, p3), new Point(t2.StartPosition, p3) };
                    }
                }
            }

            // Work times fill the full width of their element's header. Those of unrealized
            // elements are skipped.
            foreach (WorkTime workTime in dataSourceView.WorkTimes)
            {
                GridViewHeader elementHeader;
                if (!elementSectionDatas.TryGetValue(workTime.Element, out elementHeader)) continue;

                double p1 = timeScroller.DateTimeToPossitionOnScreen(workTime.Interval.Start);
                double p2 = timeScroller.DateTimeToPossitionOnScreen(workTime.Interval.End);
                workTime.Bounds = tt.ToRect(elementHeader.Shift, p1, elementHeader.Size, p2 - p1);
            }

            foreach (ElementGraph graph in dataSourceView.Graphs)
            {
                GridViewHeader header;
                if (!elementSectionDatas.TryGetValue(graph.Element, out header))
                {
                    graph.Visible = false;
                    continue;
                }

                // A null minimum means auto-scaling from the drawn points. Because the starting
                // minimum is the default 0, an auto-scaled range always includes zero.
                bool autoScaleMin = graph.Grap.ScaleMinValue == null;
                double minValue = graph.Grap.ScaleMinValue.GetValueOrDefault();
                double maxValue = graph.Grap.ScaleMaxValue.GetValueOrDefault();
                bool firstPoint = true;

                double bottom = tt.GetBottom(bounds);
                Int32 startPointIndex = 0;
                Int32 endPointIndex = 0;
                // Points before the screen are counted in startPointIndex. At the first on-screen
                // point, one preceding point is taken back in so the line enters from the edge.
                // The loop stops after including the first point past the bottom. With positions
                // −30, −10, 5, 50, 200, 400 and a bottom of 300, the range is indices 1 to 5.
                foreach (SchedulerGraphPoint point in graph.Grap.Points)
                {
                    point.DateTimePossition = timeScroller.DateTimeToPossitionOnScreen(point.DateTime);
                    if (point.DateTimePossition < 0)
                    {
                        startPointIndex++;
                        continue;
                    }

                    if (autoScaleMin)
                    {
                        if (firstPoint)
                        {
                            if (startPointIndex > 0)
                            {
                                startPointIndex--;
                                endPointIndex++;
                                minValue = Math.Min(minValue, graph.Grap.Points[startPointIndex].Value);
                                maxValue = graph.Grap.Points[startPointIndex].Value;
                            }
                            else
                            {
                                minValue = Math.Min(minValue, point.Value);
                                maxValue = point.Value;
                            }
                            firstPoint = false;
                        }

                        if (point.Value < minValue)
                        {
                            minValue = point.Value;
                        }
                        else if (point.Value > maxValue)
                        {
                            maxValue = point.Value;
                        }
                    }
                    else if (firstPoint)
                    {
                        if (startPointIndex > 0)
                        {
                            startPointIndex--;
                            endPointIndex++;
                        }
                        firstPoint = false;
                    }

                    endPointIndex++;

                    if (point.DateTimePossition > bottom)
                    {
                        break;
                    }
                }

                // A graph needs at least two included points to draw a line.
                graph.Visible = endPointIndex > 1;

                if (graph.Visible)
                {
                    // A flat range is widened by 1 so later scaling does not divide by zero
                    // height.
                    if (minValue == maxValue)
                    {
                        maxValue += 1;
                    }

                    graph.VisibleMinValue = minValue;
                    graph.VisibleMaxValue = maxValue;
                    graph.ScaleMinValue = minValue;
                    graph.ScaleMaxValue = maxValue;
                    graph.StartPointIndex = startPointIndex;
                    // EndPointIndex is an exclusive end: the start index plus the number of
                    // included points.
                    graph.EndPointIndex = startPointIndex + endPointIndex;
                }
            }

            // With a single scale, every visible graph gets the union of the visible graphs'
            // ranges. Ranges of 0–5 and −2–3 both become −2–5.
            if (UseSingleGraphScale)
            {
                bool firstValue = true;
                double minValue = 0;
                double maxValue = 0;

                foreach (var graph in dataSourceView.Graphs)
                {
                    if (graph.Visible)
                    {
                        if (firstValue)
                        {
                            minValue = graph.ScaleMinValue;
                            maxValue = graph.ScaleMaxValue;
                            firstValue = false;
                        }
                        else
                        {
                            if (graph.ScaleMinValue < minValue)
                            {
                                minValue = graph.ScaleMinValue;
                            }
                            if (graph.ScaleMaxValue > maxValue)
                            {
                                maxValue = graph.ScaleMaxValue;
                            }
                        }
                    }
                }

                foreach (var graph in dataSourceView.Graphs)
                {
                    if (graph.Visible)
                    {
                        graph.ScaleMinValue = minValue;
                        graph.ScaleMaxValue = maxValue;
                    }
                }
            }

            // Markers bound to an element span that element's header and are hidden if it has no
            // realized header. Markers without an element keep their own shifts.
            foreach (var marker in dataSourceView.Markers)
            {
                if (marker.Element != null)
                {
                    GridViewHeader header;
                    if (!elementSectionDatas.TryGetValue(marker.Element, out header))
                    {
                        marker.Visible = false;
                        continue;
                    }
                    marker.StartShift = header.Shift;
                    marker.EndShift = marker.StartShift + header.Size;
                }

                // A marker is positioned only when its date lies inside the view interval.
                marker.Visible = dataSourceView.Interval.Contains(marker.DateTime);
                if (marker.Visible)
                {
                    marker.DateTimePossition = timeScroller.DateTimeToPossitionOnScreen(marker.DateTime); ;
                }
            }

            foreach (var marker in dataSourceView.IntervalMarkers)
            {
                // Positions are computed even for interval markers outside the view.
                marker.Visible = dataSourceView.Interval.IntersectsWith(marker.Interval);
                marker.StarIntervalPosition = timeScroller.DateTimeToPossitionOnScreen(marker.Interval.Start);
                marker.EndIntervalPosition = timeScroller.DateTimeToPossitionOnScreen(marker.Interval.End);
            }
        }

        internal Boolean IsMovingOrResizingMode { get { return m_movingTaskInfo != null; } }
        /// <summary>
        /// Tasks are sorted by start, then end, then by data hash to break ties. They form clusters
        /// until a task starts at or after the furthest end seen so far. Within a cluster, each
        /// task joins the first column whose last task it does not overlap, or opens a new column.
        /// Each finished cluster is packed into fractional lanes. Hidden tasks get EndShift 1 and
        /// no column.
        /// </summary>
        private void LayoutTasks(IEnumerable<Task> tasks)
        {
            List<List<Task>> columns = new List<List<Task>>();

            Double lastColumnEnd = Double.NaN;
            foreach (Task task in tasks.OrderBy(x => x.StartPosition).ThenBy(x => x.EndPosition).ThenBy(x => x.Data.GetHashCode()))
            {
                if (!task.Visible)
                {
                    task.EndShift = 1;
                    continue;
                }

                if (!Double.IsNaN(lastColumnEnd) && task.StartPosition >= lastColumnEnd)
                {
                    PackTasks(columns);

                    columns.Clear();
                    lastColumnEnd = Double.NaN;
                }

                Boolean placed = false;
                foreach (List<Task> column in columns)
                {
                    if (!column.Last().IntersectsWith(task))
                    {
                        column.Add(task);
                        placed = true;
                        break;
                    }
                }

                if (!placed)
                {
                    columns.Add(new List<Task> { task });
                }

                if (Double.IsNaN(lastColumnEnd) || task.EndPosition > lastColumnEnd)
                {
                    lastColumnEnd = task.EndPosition;
                }
            }

            if (columns.Count > 0)
            {
                PackTasks(columns);
            }
        }
        /// <summary>
        /// Each column gets an equal share of the width. A task spans from its own column up to the
        /// first later column that holds an overlapping task. With 3 columns, a task in column 1
        /// with no overlap in column 2 gets shifts 1/3 to 1.
        /// </summary>
        private void PackTasks(List<List<Task>> columns)
        {
            float colCount = columns.Count;
            int iColumn = 0;
            foreach (List<Task> column in columns)
            {
                foreach (Task t in column)
                {
                    Int32 colSpan = ExpandTask(t, iColumn, columns);
                    t.StartShift = iColumn / colCount;
                    t.EndShift = (iColumn + colSpan) / colCount;
                }
                iColumn++;
            }
        }
        /// <summary>
        /// The span grows by one for each later column free of overlapping tasks and stops at the
        /// first conflict.
        /// </summary>
        private Int32 ExpandTask(Task task, Int32 iColumn, List<List<Task>> columns)
        {
            int colSpan = 1;
            foreach (List<Task> column in columns.Skip(iColumn + 1))
            {
                foreach (Task t in column)
                {
                    if (t.IntersectsWith(task)) return colSpan;
                }
                colSpan++;
            }
            return colSpan;
        }

        /// <summary>
        /// A click in the content replaces the selection with the task under the pointer, or clears
        /// it. It then raises TaskSelected and TaskClick, and a left click on a task starts a drag
        /// when moving is allowed. A click on the element header raises HeaderElementClick.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDown(e);
                if (e.Handled) return;

                Point point = e.GetPosition(this);
                if (ContentSection.Bounds.Contains(point))
                {
                    // Only the left and right buttons hit-test tasks, so a middle click in the
                    // content just clears the selection.
                    Task task = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right ? GetTaskAtPointInner(point) : null;
                    if (task == null)
                    {
                        SelectedTasks.Clear();
                    }
                    else
                    {
                        SelectedTasks.Clear();
                        SelectedTasks.Add(task.Data);
                    }

                    if (task != null)
                    {
                        SchedulerTaskEventArgs ea = new SchedulerTaskEventArgs(task.Data);
                        TaskSelected?.Invoke(this, ea);
                        TaskClick?.Invoke(this, ea);
                    }

                    // Any click in the content is marked handled, even on empty space.
                    e.Handled = true;

                    if (AllowMoveTask && task != null && e.ChangedButton == MouseButton.Left)
                    {
                        m_movingTaskInfo = new MovingTaskInfo(this, task, point);
                    }

                    RefreshView();
                }
                else
                {
                    // Element headers are the column headers in vertical mode and the row headers
                    // otherwise. Clicks on the time header are not handled here.
                    Boolean headerClicked = VerticalTimeLine
                         ? ColumnHeaderSections.Any(x => x.Bounds.Contains(point))
                         : RowHeaderSections.Any(x => x.Bounds.Contains(point));
                    if (headerClicked)
                    {
                        Object element = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right ? GetHeaderElementAtPoint(point) : null;
                        if (element != null)
                        {
                            HeaderElementClick?.Invoke(this, new SchedulerHeaderElementEventArgs(element));
                        }

                        e.Handled = true;
                        RefreshView();
                    }
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseMove(e);
                if (e.Handled) return;

                MouseMove?.Invoke(this, e);
                if (e.Handled) return;


                // With the left button up, the pointer only updates the tooltip over tasks. The
                // tooltip rectangle is shifted from content-relative task bounds back to control
                // coordinates.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    Point point = e.GetPosition(this);
                    Rect bounds = ContentSection.Bounds;
                    if (ContentSection.Bounds.Contains(point))
                    {
                        Task task = GetTaskAtPointInner(point);
                        SchedulerTaskAccessorDescriptor tad = DataSource != null ? DataSource.TaskDescriptor : null;

                        if (task == null || tad == null)
                        {
                            ClearToolTip();
                        }
                        else
                        {
                            Rect rect = task.Bounds;
                            rect.Offset(bounds.X, bounds.Y);
                            ShowToolTip(rect, tad.DescriptionDelegate(task.Data));
                        }

                        e.Handled = true;
                        return;
                    }
                }
                else if (m_movingTaskInfo != null)
                {
                    // Moves within 150 ms of the press are ignored, so a quick click does not
                    // shift the task.
                    double d = (DateTime.Now - m_movingTaskInfo.StartDateTime).TotalMilliseconds;
                    if (d < 150) return;

                    Object oldElement = m_movingTaskInfo.Element;
                    DateTimeInterval oldInterval = m_movingTaskInfo.Interval;
                    EventHandler<SchedulerTaskMovingEventArgs> dlg = TaskMoving;
                    // TaskMoving fires only when the element or interval actually changed. The
                    // handler may replace the interval or cancel; cancelling restores both the old
                    // element and interval. Without a handler the new position is kept as is. The
                    // last argument is true only for a resize that changed the duration.
                    if (m_movingTaskInfo.SetNewInfo(e.GetPosition(this)) && dlg != null)
                    {
                        SchedulerTaskMovingEventArgs ea = new SchedulerTaskMovingEventArgs(m_movingTaskInfo.Task, m_movingTaskInfo.Element, m_movingTaskInfo.Interval, ((m_movingTaskInfo.ResizeTop || m_movingTaskInfo.ResizeBottom) && oldInterval.Duration != m_movingTaskInfo.Interval.Duration));
                        dlg(this, ea);

                        if (!ea.Cancel)
                        {
                            m_movingTaskInfo.Interval = ea.Interval;
                        }
                        else
                        {
                            m_movingTaskInfo.Element = oldElement;
                            m_movingTaskInfo.Interval = oldInterval;
                        }
                    }
                    e.Handled = true;

                    // The view is rebuilt on every drag move past the delay so the preview follows
                    // the pointer.
                    RefreshView();
                }
            }
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseUp(e);
                if (e.Handled) return;

                // Releasing the left button ends the drag. TaskMoved fires only when the final
                // element or interval differs from what the data source reports. A handler can set
                // SkipRefresh to suppress the rebuild.
                if (m_movingTaskInfo != null && e.ChangedButton == MouseButton.Left)
                {
                    MovingTaskInfo taskInfo = m_movingTaskInfo;
                    m_movingTaskInfo = null;

                    SchedulerTaskMovedEventArgs ea = null;
                    EventHandler<SchedulerTaskMovedEventArgs> dlg = TaskMoved;
                    if (taskInfo.HasChanged && dlg != null)
                    {
                        ea = new SchedulerTaskMovedEventArgs(taskInfo.Task, taskInfo.Element, taskInfo.Interval);
                        dlg(this, ea);
                    }
                    e.Handled = true;
                    if (ea?.SkipRefresh != true) RefreshView();
                }

                // Reached only when another button is released during a drag, because the
                // left-button branch clears the drag state. The drag is dropped and TaskMoved
                // reports the task's current element and interval from the data source.
                if (m_movingTaskInfo != null)
                {
                    Object task = m_movingTaskInfo.Task;
                    m_movingTaskInfo = null;

                    SchedulerTaskMovedEventArgs ea = null;
                    EventHandler<SchedulerTaskMovedEventArgs> dlg = TaskMoved;
                    ISchedulerDataSource dataSource = DataSource;
                    if (dataSource != null && dlg != null)
                    {
                        ea = new SchedulerTaskMovedEventArgs(task, dataSource.TaskDescriptor.ElementDelegate(task), dataSource.TaskDescriptor.IntervalDelegate(task));
                        dlg(this, ea);
                    }
                    if (ea?.SkipRefresh != true) RefreshView();
                }
            }
        }
        /// <summary>
        /// A double click on a task raises TaskDoubleClick. On the element header it raises
        /// HeaderElementDoubleClick; any other area is left to the base control.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDoubleClick(e);
                if (e.Handled) return;

                Point point = e.GetPosition(this);
                if (ContentSection.Bounds.Contains(point))
                {
                    Task task = GetTaskAtPointInner(point);
                    if (task != null && TaskDoubleClick != null)
                    {
                        TaskDoubleClick(this, new SchedulerTaskEventArgs(task.Data));
                    }
                    e.Handled = true;
                }
                else
                {
                    Boolean headerClicked = VerticalTimeLine
                         ? ColumnHeaderSections.Any(x => x.Bounds.Contains(point))
                         : RowHeaderSections.Any(x => x.Bounds.Contains(point));
                    if (headerClicked)
                    {
                        Object element = GetHeaderElementAtPoint(point);
                        if (element != null)
                        {
                            HeaderElementDoubleClick?.Invoke(this, new SchedulerHeaderElementEventArgs(element));
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Without modifiers the wheel scrolls along the time axis and with Alt along the element
        /// axis. Ctrl zooms time around the pointer and Shift scales element header size. Other
        /// modifier combinations are not handled.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    // One wheel notch of 120 scrolls by −72 pixels, so rolling forward moves
                    // toward earlier positions.
                    int offset = -(int)(e.Delta * 0.6);

                    int h = VerticalTimeLine ? 0 : 1;
                    int v = VerticalTimeLine ? 1 : 0;
                    if (h != 0) HorizontalScroller.Scroll(h * offset);
                    if (v != 0) VerticalScroller.Scroll(v * offset);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    int offset = -(int)(e.Delta * 0.6);

                    int h = VerticalTimeLine ? 1 : 0;
                    int v = VerticalTimeLine ? 0 : 1;
                    if (h != 0) HorizontalScroller.Scroll(h * offset);
                    if (v != 0) VerticalScroller.Scroll(v * offset);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // The date under the pointer is remembered before zooming. Afterwards the view
                    // scrolls by the pixel difference so the same date returns under the pointer:
                    // if 10:00 was at 300 and zooming moves it to 500, the scroll is 200.
                    Point point = Mouse.GetPosition(this);
                    Boolean isInContentSection = false;
                    DateTime dateTimeAtPoint = DateTime.MinValue;
                    Double pixelAtPoint = 0;
                    if (ContentSection.Bounds.Contains(point))
                    {
                        point.Offset(-ContentSection.Bounds.X, -ContentSection.Bounds.Y);
                        pixelAtPoint = VerticalTimeLine ? point.Y : point.X;
                        dateTimeAtPoint = TimeScroller.PossitionOnScreenToDateTime(pixelAtPoint);
                        isInContentSection = true;
                    }

                    if (e.Delta > 0)
                    {
                        TimeScroller.ZoomIn();
                    }
                    else
                    {
                        TimeScroller.ZoomOut();
                    }

                    if (isInContentSection)
                    {
                        Double newPixelAtPoint = TimeScroller.DateTimeToPossitionOnScreen(dateTimeAtPoint);
                        TimeScroller.Scroll(newPixelAtPoint - pixelAtPoint);
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    if (e.Delta > 0)
                    {
                        // The 10% steps are not symmetric: 100 grows to 110, and one step back
                        // gives 99.
                        ElementScroller.HeaderSize += ElementScroller.HeaderSize * 0.1;
                    }
                    else
                    {
                        ElementScroller.HeaderSize -= ElementScroller.HeaderSize * 0.1;
                    }
                }
                else return;

                e.Handled = true;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The numeric keypad plus and minus keys zoom the time scale. Other keys are left
            // unhandled.
            if (e.Key == Key.Add)
            {
                TimeScroller.ZoomIn();
            }
            else if (e.Key == Key.Subtract)
            {
                TimeScroller.ZoomOut();
            }
            else return;

            e.Handled = true;
        }

        /// <summary>
        /// Selection list that notifies its owner on every change.
        /// </summary>
        private class TaskCollection : ListCollection<Object>
        {
            public SchedulerControl Owner { get; private set; }
            public TaskCollection(SchedulerControl owner)
            {
                Owner = owner;
            }
            /// <summary>
            /// Every change raises SelectedTasksChanged and rebuilds the view, so Clear followed by
            /// Add refreshes twice unless suspended.
            /// </summary>
            protected override void OnListChanged()
            {
                using (new ObjectSuspender(this))
                {
                    Owner.SelectedTasksChanged.Call(Owner);
                    Owner.RefreshView();
                }
            }
        }

        /// <summary>
        /// State of one drag: the task's data, its tentative element and interval, and the grab
        /// offset. It also records whether the press began on the leading or trailing edge, which
        /// selects a resize instead of a move.
        /// </summary>
        private class MovingTaskInfo
        {
            private readonly SchedulerControl m_scheduler;

            public object Task { get; }

            public Object Element { get; set; }

            public DateTimeInterval Interval { get; set; }

            public double Offset { get; }

            public bool ResizeTop { get; }

            public bool ResizeBottom { get; }

            public DateTime StartDateTime { get; }

            /// <summary>
            /// Compares the drag result with the values the data source currently reports. It
            /// returns false when there is no data source.
            /// </summary>
            public Boolean HasChanged
            {
                get
                {
                    ISchedulerDataSource dataSource = m_scheduler.DataSource;
                    if (dataSource == null) return false;

                    return !Equals(dataSource.TaskDescriptor.ElementDelegate(this.Task), Element) ||
                        !Equals(dataSource.TaskDescriptor.IntervalDelegate(this.Task), Interval);
                }
            }

            public MovingTaskInfo(SchedulerControl scheduler, Task task, Point point)
            {
                m_scheduler = scheduler;
                this.Task = task.Data;
                Element = task.Element;
                Interval = task.Interval;
                // Distance along the time axis from the task's leading edge to the press point, in
                // content coordinates.
                Offset = scheduler.VerticalTimeLine ? (point.Y - scheduler.ContentSection.Bounds.Y) - task.Bounds.Top : point.X - scheduler.ContentSection.Bounds.X - task.Bounds.Left;
                // Presses within 4 pixels of either edge resize instead of moving, and only for
                // tasks wider than 10 pixels. In vertical mode with a height of 60, a press at 58
                // selects ResizeBottom.
                ResizeTop = Offset <= 4 && task.Bounds.Width > 10;
                ResizeBottom = Offset >= (scheduler.VerticalTimeLine ? task.Bounds.Height : task.Bounds.Width) - 4 && task.Bounds.Width > 10;
                // For a trailing-edge resize the offset becomes relative to the trailing edge; 58
                // becomes −2, so the end follows the pointer.
                if (ResizeBottom) Offset -= (scheduler.VerticalTimeLine ? task.Bounds.Height : task.Bounds.Width);

                StartDateTime = DateTime.Now;
            }

            /// <summary>
            /// Updates the element and interval from a pointer position and returns whether either
            /// changed. Resizes keep the element. A move takes the element under the pointer, or
            /// keeps the old one when none is there. The time under the pointer minus the grab
            /// offset becomes the new start.
            /// </summary>
            public Boolean SetNewInfo(Point point)
            {
                Object oldElement = Element;
                DateTimeInterval oldInterval = Interval;

                if (!ResizeTop && !ResizeBottom)
                {
                    Element = m_scheduler.GetElementAtPoint(point) ?? Element;
                }

                var vertical = m_scheduler.VerticalTimeLine;
                if (vertical)
                {
                    point.Y -= Offset;
                }
                else
                {
                    point.X -= Offset;
                }

                DateTime dateTime = m_scheduler.TimeScroller.PossitionOnScreenToDateTime(point);
                if (ResizeTop)
                {
                    // The start is clamped so it never passes the end; dragging past the end
                    // yields a zero-length interval.
                    Interval = new DateTimeInterval(DataHelper.Min(dateTime, Interval.End), Interval.End);
                }
                else if (ResizeBottom)
                {
                    // The end is clamped so it never precedes the start.
                    Interval = new DateTimeInterval(Interval.Start, DataHelper.Max(dateTime, Interval.Start));
                }
                else
                {
                    // A move keeps the duration, capped at 36500 days.
                    Interval = new DateTimeInterval(dateTime, TimeSpan.FromDays(Math.Min(Interval.Duration.TotalDays, 36500)));
                }
                return !Equals(oldElement, Element) || !Equals(oldInterval, Interval);
            }
        }

        #region CustomDrawObjectEventArgs

        /// <summary>
        /// Events can be invoked only by their declaring class, so these accessors hand the
        /// custom-draw handlers to other code in the assembly.
        /// </summary>
        internal EventHandler<SchedulerCustomDrawObjectEventArgs> GetCustomDrawTaskBackgroundDelegate()
        {
            return CustomDrawTaskBackground;
        }

        internal EventHandler<SchedulerCustomDrawObjectEventArgs> GetCustomDrawTaskDelegate()
        {
            return CustomDrawTask;
        }

        #endregion

    }
}
