/*
 * Shows a grid of resource rows and columns from an IResourceViewDataSource: each bucket sits
 * where a row meets a column, and tasks are stacked inside their bucket. VerticalRow picks which
 * screen axis the data rows use; its setter moves every header, summary and scroll section to the
 * other side. Each layout pass, PrepareContentCore builds a new ResourceViewDataSourceView, loads
 * content into it, marks selected, grouped and dragged tasks, and works out bucket and task bounds
 * in content-local coordinates, which hit testing then reads. Mouse handlers update four selection
 * lists; a change to any list raises its own event and redraws. A task drag is tracked in
 * m_movingElementInfo: left mouse down creates it, mouse move updates it and mouse up clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Controls.GridView.CommonSections;
using ELMEVEX.UI.WPF.Controls.ResourceView.Scrollers;
using ELMEVEX.UI.WPF.Controls.ResourceView.Sections;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.Utils;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.WPF.Controls.ResourceView
{
    /// <summary>
    /// Implements IGridViewAutoRefresh and IGridViewCount on top of GridViewControl. The data row
    /// and column lists, the selection lists, the drag state and the latest View are all held per
    /// instance.
    /// </summary>
    public class ResourceViewControl : GridViewControl, IGridViewAutoRefresh, IGridViewCount
    {
        public event EventHandler SelectedRowsChanged;
        public event EventHandler<ResourceHeaderElementEventArgs> RowElementClick;
        public event EventHandler<ResourceHeaderElementEventArgs> RowElementDoubleClick;
        public event EventHandler SelectedColumnsChanged;
        public event EventHandler<ResourceHeaderElementEventArgs> ColumnElementClick;
        public event EventHandler<ResourceHeaderElementEventArgs> ColumnElementDoubleClick;
        public event EventHandler SelectedTasksChanged;
        public event EventHandler<ResourceTaskEventArgs> TaskSelected;
        public event EventHandler<ResourceTaskEventArgs> TaskClick;
        public event EventHandler<ResourceTaskEventArgs> TaskDoubleClick;
        public event EventHandler<ResourceTaskMovingEventArgs> TaskMoving;
        public event EventHandler<ResourceTaskMovedEventArgs> TaskMoved;
        public event EventHandler SelectedBucketsChanged;
        public event EventHandler<ResourceBucketEventArgs> BucketSelected;
        public event EventHandler OrientationChanged;
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<ResourceCustomDrawObjectEventArgs> CustomDrawTaskBackground;

        /// <summary>
        /// Only the AutoRefresh property reads or writes this field, and its setter never stores a
        /// negative interval.
        /// </summary>
        TimeSpan _autoRefresh;
        bool _autoRefreshPanel;
        IList<object> _rows;
        IList<object> _columns;
        /// <summary>
        /// Defaults to fading on; changing it through the property triggers a redraw.
        /// </summary>
        bool _fadeNotSelectedOrNotConnected = true;
        IResourceViewDataSource _datasSource;
        /// <summary>
        /// True matches the layout built in the constructor: column headers along the top
        /// (ColumnHeaderSections) and row headers down the left (RowHeaderSections).
        /// </summary>
        bool _verticalRow = true;
        ResourceViewBucketHeaderAlignment _bucketHeaderAlignment = ResourceViewBucketHeaderAlignment.Top;
        bool _verticalBucketContent = true;
        /// <summary>
        /// Default height of the header strip in each bucket; PrepareContentCore uses it only while
        /// IsBucketHeaderVisible is true.
        /// </summary>
        int _bucketHeaderSize = 20;
        bool _bucketheaderShown = true;
        bool _bucketContentfilled = false;

        public bool CanEdit { get; set; } = true;

        public TimeSpan AutoRefresh
        {
            get { return _autoRefresh; }
            set
            {
                // Negative intervals are clamped, so setting -5 seconds stores TimeSpan.Zero.
                if (value.Ticks < 0)
                    value = TimeSpan.Zero;

                if (_autoRefresh != value)
                    _autoRefresh = value;
            }
        }
        public bool AutoRefreshPanel
        {
            get { return _autoRefreshPanel; }
            set
            {
                // The top-right section is rebuilt only when the flag actually changes, so setting
                // the same value again keeps the existing section instance.
                if (_autoRefreshPanel != value)
                {
                    _autoRefreshPanel = value;
                    // True installs a refresh section wrapped in a GridViewControlSection; false
                    // puts back an empty GridViewSection, like the constructor's default.
                    TopRightSection = value ? new GridViewControlSection(new GridViewRefreshSection(this)) : new GridViewSection();
                }
            }
        }
        /// <summary>
        /// Reports the base class's CalculateStart value.
        /// </summary>
        public DateTime LastRefresh => CalculateStart;
        public bool FadeNotSelectedOrNotConnected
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
        /// <summary>
        /// Built lazily on first access from the data source's LoadRows, or empty when no source is
        /// set. It stays cached until PrepareHeaders or the DataSource setter resets it to null, so
        /// the next access reloads. GetRowIndex searches this list.
        /// </summary>
        internal IList<object> Rows => _rows ?? (_rows = (_datasSource != null) ? new ListCollectionView<object>(_datasSource.LoadRows()) : new ListCollectionView<object>());
        /// <summary>
        /// Same lazy caching as Rows, but filled from LoadColumns; GetColumnIndex searches it.
        /// </summary>
        internal IList<object> Columns => _columns ?? (_columns = (_datasSource != null) ? new ListCollectionView<object>(_datasSource.LoadColumns()) : new ListCollectionView<object>());


        public IResourceViewDataSource DataSource
        {
            get { return _datasSource; }
            set
            {
                // Compared by reference, so assigning an equal but distinct source still resets
                // everything.
                if (!ReferenceEquals(_datasSource, value))
                {
                    using (new ObjectSuspender(this))
                    {
                        _datasSource = value;
                        // Selected tasks belong to the old source, so the selection is cleared.
                        // Both cached lists are nulled so the next Rows or Columns access loads
                        // from the new source.
                        SelectedTasks.Clear();
                        _rows = null;
                        _columns = null;
                        RefreshView();
                    }
                }
            }
        }

        /// <summary>
        /// Counts the tasks whose Visible flag was set by the most recent PrepareContentCore pass,
        /// that is, tasks that intersect the content area.
        /// </summary>
        public int RenderElementCount => View.Tasks.Values.Count(x => x.Visible);
        /// <summary>
        /// Truncates the base class's LastRenderDuration to whole milliseconds.
        /// </summary>
        public int RenderTime => (int)LastRenderDuration.TotalMilliseconds;

        /// <summary>
        /// The last entry of SelectedTasks counts as the current task. The setter replaces the
        /// whole selection with one item, or empties it when given null; the comparison is by
        /// object reference.
        /// </summary>
        public object SelectedTask
        {
            get { return SelectedTasks.LastOrDefault(); }
            set
            {
                if (value != SelectedTask)
                {
                    // Clear and Add each raise SelectedTasksChanged and call RefreshView; both
                    // happen inside one ObjectSuspender scope on this control.
                    using (new ObjectSuspender(this))
                    {
                        SelectedTasks.Clear();
                        if (value != null)
                            SelectedTasks.Add(value);
                    }
                }
            }
        }

        /// <summary>
        /// Set once in the constructor to a TaskCollection, so every edit by callers also raises
        /// SelectedTasksChanged and a redraw.
        /// </summary>
        public IList<object> SelectedTasks { get; private set; }

        /// <summary>
        /// Same single-selection semantics as SelectedTask, applied to buckets; edits raise
        /// SelectedBucketsChanged.
        /// </summary>
        public object SelectedBucket
        {
            get { return SelectedBuckets.LastOrDefault(); }
            set
            {
                if (value != SelectedBucket)
                {
                    using (new ObjectSuspender(this))
                    {
                        SelectedBuckets.Clear();
                        if (value != null)
                            SelectedBuckets.Add(value);
                    }
                }
            }
        }

        public IList<object> SelectedBuckets { get; private set; }

        /// <summary>
        /// Single-selection wrapper over SelectedRowElements, whose edits raise
        /// SelectedRowsChanged.
        /// </summary>
        public object SelectedRowElement
        {
            get { return SelectedRowElements.LastOrDefault(); }
            set
            {
                if (value != SelectedRowElement)
                {
                    using (new ObjectSuspender(this))
                    {
                        SelectedRowElements.Clear();
                        if (value != null)
                            SelectedRowElements.Add(value);
                    }
                }
            }
        }

        public IList<object> SelectedRowElements { get; private set; }

        /// <summary>
        /// Single-selection wrapper over SelectedColumnElements, whose edits raise
        /// SelectedColumnsChanged.
        /// </summary>
        public object SelectedColumnElement
        {
            get { return SelectedColumnElements.LastOrDefault(); }
            set
            {
                if (value != SelectedColumnElement)
                {
                    using (new ObjectSuspender(this))
                    {
                        SelectedColumnElements.Clear();
                        if (value != null)
                            SelectedColumnElements.Add(value);
                    }
                }
            }
        }

        public IList<object> SelectedColumnElements { get; private set; }
        /// <summary>
        /// Replaced on every PrepareContentCore pass. It holds the tasks and buckets with bounds
        /// relative to ContentSection, which the hit-test methods read.
        /// </summary>
        public ResourceViewDataSourceView View { get; private set; }

        /// <summary>
        /// Hidden from the designer and from code completion; nothing in this class reads it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Windows.Forms.ToolStripItem[] CustomMenuItems { get; set; }


        public bool IsRowSummaryVisible
        {
            get
            {
                // Reads the visibility of the row summary section, wherever the current
                // orientation has placed it.
                return RowSummary.Visible;
            }
            set
            {
                // Redraws only on an actual change; the constructor relies on this when it sets
                // both summaries to false.
                if (IsRowSummaryVisible == value)
                    return;

                RowSummary.Visible = value;
                RefreshView();
            }
        }
        public bool IsColumnSummaryVisible
        {
            get
            {
                return ColumnSummary.Visible;
            }
            set
            {
                if (IsColumnSummaryVisible == value)
                    return;

                ColumnSummary.Visible = value;
                RefreshView();
            }
        }

        /// <summary>
        /// In vertical mode the row summary lives in RowSummarySections; in horizontal mode the
        /// VerticalRow setter moves it to ColumnSummarySections, so the lookup follows the same
        /// rule.
        /// </summary>
        private ResourceViewRowSummaryHeaderSection RowSummary { get { return VerticalRow ? RowSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().FirstOrDefault() : ColumnSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().FirstOrDefault(); } }
        /// <summary>
        /// Mirror of RowSummary: the column summary is found in ColumnSummarySections when
        /// VerticalRow is true and in RowSummarySections otherwise.
        /// </summary>
        private ResourceViewColumnSummaryHeaderSection ColumnSummary { get { return VerticalRow ? ColumnSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().FirstOrDefault() : RowSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().FirstOrDefault(); } }

        public ResourceViewRowScroller RowScroller { get; }
        public ResourceViewColumnScroller ColumnScroller { get; }
        /// <summary>
        /// With vertical rows the row scroller drives vertical scrolling; otherwise the column
        /// scroller does. HorizontalScroller takes the other one, so the two are always different
        /// scrollers.
        /// </summary>
        protected internal override GridViewScroller VerticalScroller => VerticalRow ? RowScroller : (GridViewScroller)ColumnScroller;
        protected internal override GridViewScroller HorizontalScroller => VerticalRow ? (GridViewScroller)ColumnScroller : RowScroller;

        public bool VerticalRow
        {
            get { return _verticalRow; }
            set
            {
                // The field is set before the sections are rebuilt, so RowSummary and
                // ColumnSummary already resolve against the new orientation when refresh code
                // reads them.
                if (_verticalRow == value)
                    return;

                _verticalRow = value;
                using (new ObjectSuspender(this))
                {
                    // The flags record what exists before everything is cleared: hr and hc for
                    // header sections, hs and hv for scroll sections of the row and column
                    // scroller, vr and vc for summary sections, and vr2 and vc2 for summary
                    // visibility. Both lists are checked because the old orientation decides where
                    // each section is.
                    var hr = RowHeaderSections.OfType<ResourceViewRowHeaderSection>().Any() || ColumnHeaderSections.OfType<ResourceViewRowHeaderSection>().Any();
                    var hc = RowHeaderSections.OfType<ResourceViewColumnHeaderSection>().Any() || ColumnHeaderSections.OfType<ResourceViewColumnHeaderSection>().Any();
                    var hs = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == RowScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == RowScroller);
                    var hv = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ColumnScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ColumnScroller);
                    var vr = RowSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().Any() || ColumnSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().Any();
                    var vc = RowSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().Any() || ColumnSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().Any();
                    var vr2 = (RowSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false) || (ColumnSummarySections.OfType<ResourceViewRowSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false);
                    var vc2 = (RowSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false) || (ColumnSummarySections.OfType<ResourceViewColumnSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false);

                    // All four lists are emptied and rebuilt with fresh section instances. Sizes
                    // are reset to the fixed values below, so any size changed at run time is not
                    // carried over.
                    ColumnHeaderSections.Clear();
                    RowHeaderSections.Clear();
                    ColumnSummarySections.Clear();
                    RowSummarySections.Clear();

                    if (value)
                    {
                        // Vertical layout matches the constructor: column headers 40 high on top,
                        // row headers 120 wide on the left, and each summary added before its
                        // scroll section.
                        if (hc) ColumnHeaderSections.Add(new ResourceViewColumnHeaderSection { Size = 40 });
                        if (hr) RowHeaderSections.Add(new ResourceViewRowHeaderSection { Size = 120 });

                        if (vc) ColumnSummarySections.Add(new ResourceViewColumnSummaryHeaderSection { Size = 40, Visible = vc2 });
                        if (vr) RowSummarySections.Add(new ResourceViewRowSummaryHeaderSection { Size = 80, Visible = vr2 });

                        if (hv) ColumnSummarySections.Add(new GridViewScrollSection(ColumnScroller));
                        if (hs) RowSummarySections.Add(new GridViewScrollSection(RowScroller));
                    }
                    else
                    {
                        // Horizontal layout swaps sides. Row headers go into ColumnHeaderSections
                        // at size 40, column headers into RowHeaderSections at 120, and the row
                        // scroller's scroll section into ColumnSummarySections.
                        if (hr) ColumnHeaderSections.Add(new ResourceViewRowHeaderSection { Size = 40 });
                        if (hc) RowHeaderSections.Add(new ResourceViewColumnHeaderSection { Size = 120 });

                        if (vr) ColumnSummarySections.Add(new ResourceViewRowSummaryHeaderSection { Size = 40, Visible = vr2 });
                        if (vc) RowSummarySections.Add(new ResourceViewColumnSummaryHeaderSection { Size = 80, Visible = vc2 });

                        if (hs) ColumnSummarySections.Add(new GridViewScrollSection(RowScroller));
                        if (hv) RowSummarySections.Add(new GridViewScrollSection(ColumnScroller));
                    }

                    // Resets the column scroller's scrollbar offsets for the new layout before
                    // listeners hear about the change.
                    RefreshVisibleBucket();

                    OrientationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Returns the first scroll section in RowSummarySections, whichever scroller it wraps.
        /// </summary>
        private GridViewScrollSection VerticalScrollbar => RowSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;
        /// <summary>
        /// Returns the first scroll section in ColumnSummarySections, whichever scroller it wraps.
        /// </summary>
        private GridViewScrollSection HorizontalScrollbar => ColumnSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;

        public ResourceViewBucketHeaderAlignment BucketHeaderAlignment
        {
            get { return _bucketHeaderAlignment; }
            set
            {
                // Like the other bucket layout settings, an unchanged value is ignored and any
                // real change triggers a full redraw.
                if (_bucketHeaderAlignment == value)
                    return;

                _bucketHeaderAlignment = value;
                RefreshView();
            }
        }
        /// <summary>
        /// True stacks tasks from the bottom of a bucket upward along its height; false lays them
        /// out left to right along its width.
        /// </summary>
        public bool VerticalBucketContent
        {
            get { return _verticalBucketContent; }
            set
            {
                if (_verticalBucketContent == value)
                    return;

                _verticalBucketContent = value;
                RefreshView();
            }
        }
        public int BucketHeaderSize
        {
            get { return _bucketHeaderSize; }
            set
            {
                // Negative sizes throw. Zero is accepted and gives the same layout as hiding the
                // header.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                if (_bucketHeaderSize == value)
                    return;

                _bucketHeaderSize = value;
                RefreshView();
            }
        }
        /// <summary>
        /// When false, PrepareContentCore passes a header height of 0 to Bucket.SetBounds, whatever
        /// BucketHeaderSize is.
        /// </summary>
        public bool IsBucketHeaderVisible    //Show or hidde TagsSpace 
        {
            get { return _bucketheaderShown; }
            set
            {
                if (_bucketheaderShown == value)
                    return;

                _bucketheaderShown = value;
                RefreshView();
            }
        }
        /// <summary>
        /// When true, PrepareContentCore shares each bucket's space equally among its tasks and
        /// ignores capacity and consumption.
        /// </summary>
        public bool IsBucketContentFilled
        {
            get { return _bucketContentfilled; }
            set
            {
                if (_bucketContentfilled == value)
                    return;

                _bucketContentfilled = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Base for the four selection lists. Any change runs the subclass hook, which raises the
        /// owner's matching event, and then redraws the owner; both happen inside an
        /// ObjectSuspender on the collection.
        /// </summary>
        private abstract class ResourceElementCollection : ListCollection<object>
        {
            public ResourceViewControl Owner { get; }
            public ResourceElementCollection(ResourceViewControl owner)
            {
                Owner = owner;
            }

            protected override void OnListChanged()
            {
                using (new ObjectSuspender(this))
                {
                    InvokeChanged();
                    Owner.RefreshView();
                }
            }

            protected abstract void InvokeChanged();
        }
        /// <summary>
        /// Raises SelectedTasksChanged on the owner whenever the task selection list changes.
        /// </summary>
        private class TaskCollection : ResourceElementCollection
        {
            public TaskCollection(ResourceViewControl owner)
                : base(owner)
            {
            }
            protected override void InvokeChanged()
            {
                Owner.SelectedTasksChanged?.Invoke(Owner, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raises SelectedBucketsChanged on the owner whenever the bucket selection list changes.
        /// </summary>
        private class BucketCollection : ResourceElementCollection
        {
            public BucketCollection(ResourceViewControl owner)
                : base(owner)
            {
            }
            protected override void InvokeChanged()
            {
                Owner.SelectedBucketsChanged?.Invoke(Owner, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raises SelectedColumnsChanged on the owner whenever the column element selection
        /// changes.
        /// </summary>
        private class ColumnCollection : ResourceElementCollection
        {
            public ColumnCollection(ResourceViewControl owner)
                : base(owner)
            {
            }
            protected override void InvokeChanged()
            {
                Owner.SelectedColumnsChanged?.Invoke(Owner, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raises SelectedRowsChanged on the owner whenever the row element selection changes.
        /// </summary>
        private class RowCollection : ResourceElementCollection
        {
            public RowCollection(ResourceViewControl owner)
                : base(owner)
            {
            }
            protected override void InvokeChanged()
            {
                Owner.SelectedRowsChanged?.Invoke(Owner, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drag state for one task. Element is the task's data object, and Bucket is the current
        /// drop target, which starts as the task's own bucket. StartDateTime feeds the 150 ms guard
        /// in OnMouseMove.
        /// </summary>
        private class MovingTaskInfo
        {
            readonly ResourceViewControl m_control;

            public object Element { get; }
            public object Bucket { get; set; }
            public double OffsetX { get; }
            public double OffsetY { get; }
            public DateTime StartDateTime { get; }

            /// <summary>
            /// Compares the bucket the data source currently gives for the element with the drag
            /// target. It reports no change when there is no data source, so TaskMoved is not
            /// raised in that case.
            /// </summary>
            public bool HasChanged
            {
                get
                {
                    var ds = m_control.DataSource;
                    if (ds == null)
                        return false;

                    return !object.Equals(ds.TaskDescriptor.BucketDelegate.Invoke(Element), Bucket);
                }
            }

            public MovingTaskInfo(ResourceViewControl scheduler, Task task, Point point)
            {
                m_control = scheduler;
                Element = task.Data;
                Bucket = task.Bucket;
                // Offsets are measured from the task's leading edges in content coordinates, with
                // axes swapped in horizontal mode. Example: point.X 300, content X 100, task left
                // 150 gives OffsetX 50.
                OffsetX = m_control.VerticalRow ? point.X - scheduler.ContentSection.Bounds.X - task.Bounds.Left : point.Y - scheduler.ContentSection.Bounds.Y - task.Bounds.Top;
                OffsetY = m_control.VerticalRow ? point.Y - scheduler.ContentSection.Bounds.Y - task.Bounds.Top : point.X - scheduler.ContentSection.Bounds.X - task.Bounds.Left;
                StartDateTime = DateTime.Now;
            }

            /// <summary>
            /// Hit-tests the bucket under the pointer. Off every bucket it returns false and keeps
            /// the target. A bucket with null Data also keeps the old target. It returns true only
            /// when the target object actually changed.
            /// </summary>
            public bool SetNewInfo(Point point)
            {
                var previousBucket = Bucket;
                var bucket = m_control.GetBucketAtPointInner(point);
                if (bucket == null)
                    return false;

                Bucket = bucket.Data ?? Bucket;
                return !object.Equals(previousBucket, Bucket);
            }
        }

        public ResourceViewControl()
        {
            // The selection lists are created first because the setters at the end of the
            // constructor, and any later redraw, expect them to exist.
            SelectedTasks = new TaskCollection(this);
            SelectedBuckets = new BucketCollection(this);
            SelectedColumnElements = new ColumnCollection(this);
            SelectedRowElements = new RowCollection(this);


            // The scrollers must exist before the scroll sections that wrap them are added below.
            RowScroller = new ResourceViewRowScroller { GridView = this };
            ColumnScroller = new ResourceViewColumnScroller { GridView = this };

            // Default vertical layout: column headers 40 high and row headers 120 wide. These are
            // the sizes the VerticalRow setter uses when it switches back.
            ColumnHeaderSections.Add(new ResourceViewColumnHeaderSection { Size = 40 });
            RowHeaderSections.Add(new ResourceViewRowHeaderSection { Size = 120 });

            TopLeftSection = new GridViewControlSection(new ResourceViewSettingsSection(this));
            TopRightSection = new GridViewSection();
            BottomLeftSection = new GridViewCountSection();
            BottomRightSection = new GridViewSection();


            // Each summary is added before its scroll section, the same order the VerticalRow
            // setter rebuilds.
            ColumnSummarySections.Add(new ResourceViewColumnSummaryHeaderSection { Size = 40 });
            ColumnSummarySections.Add(new GridViewScrollSection(ColumnScroller));
            RowSummarySections.Add(new ResourceViewRowSummaryHeaderSection { Size = 80 });
            RowSummarySections.Add(new GridViewScrollSection(RowScroller));

            ContentSection = new ResourceViewContentSection();

            // The summaries start visible and are then hidden through the properties, and that
            // change triggers a redraw.
            IsRowSummaryVisible = false;
            IsColumnSummaryVisible = false;
        }

        public void Refresh()
        {
            // Without a data source nothing is reset or redrawn.
            if (DataSource == null)
                return;

            DataSource.Reset();
            RefreshView();
        }

        /// <summary>
        /// Select task and scroll to it.
        /// </summary>
        public void SelectTask(object task)
        {
            using (new ObjectSuspender(this))
            {
                // Null clears the selection without scrolling. Otherwise the task becomes the only
                // selection and the view centers on its bucket.
                if (task == null)
                {
                    SelectedTasks.Clear();
                    return;
                }

                SelectedTask = task;
                ScrollToTask(task);
            }
        }
        /// <summary>
        /// Scroll to task.
        /// </summary>
        public void ScrollToTask(object task)
        {
            // Maps the task to its bucket through BucketDelegate. A task with no bucket leaves the
            // scroll position unchanged.
            var ds = DataSource;
            if (ds == null)
                return;

            var bucket = ds.TaskDescriptor.BucketDelegate.Invoke(task);
            if (bucket == null)
                return;

            ScrollToBucket(bucket);
        }
        /// <summary>
        /// Scrolls to the given bucket object; SelectedBuckets is left unchanged despite the name.
        /// </summary>
        public void SelectContainer(object container)
        {
            using (new ObjectSuspender(this))
            {
                if (container == null)
                    return;

                ScrollToBucket(container);
            }
        }

        /// <summary>
        /// Scroll to bucket.
        /// </summary>
        public void ScrollToBucket(object Bucket)
        {
            if (DataSource == null)
                return;

            // Both indices must resolve, or nothing scrolls. The row and column scrollers are used
            // directly because they index data rows and columns in either orientation.
            var column = GetBucketColumnIndex(Bucket);
            if (column == -1)
                return;

            var row = GetBucketRowIndex(Bucket);
            if (row == -1)
                return;

            using (new ObjectSuspender(this))
            {
                // Both scrolls happen in one ObjectSuspender scope, and each centers its index in
                // view.
                ColumnScroller.ScrollTo(column, Alignment.Center);
                RowScroller.ScrollTo(row, Alignment.Center);
            }
        }

        /// <summary>
        /// Get row index by bucket instance
        /// </summary>
        public int GetBucketRowIndex(object Bucket)
        {
            // Goes from bucket to row object through RowDelegate, then to its position in Rows. It
            // returns -1 when there is no source, the delegate yields null, or the row is not
            // listed.
            var ds = DataSource;
            if (ds == null)
                return -1;

            var o = ds.BucketDescriptor.RowDelegate.Invoke(Bucket);
            if (o == null)
                return -1;

            return GetRowIndex(o);
        }
        /// <summary>
        /// Get column index by bucket instance
        /// </summary>
        public int GetBucketColumnIndex(object Bucket)
        {
            // Same chain as GetBucketRowIndex, but through ColumnDelegate and the Columns list.
            var ds = DataSource;
            if (ds == null)
                return -1;

            var o = ds.BucketDescriptor.ColumnDelegate.Invoke(Bucket);
            if (o == null)
                return -1;

            return GetColumnIndex(o);
        }

        /// <summary>
        /// Get row index by row instance
        /// </summary>
        public int GetRowIndex(object row)
        {
            // A null row throws. Reading Rows may first load the rows from the data source when
            // the cache was reset.
            Guard.ArgumentNotNull(row, "row");

            // IndexOf uses the list's equality and returns -1 when the row is not present.
            return Rows.IndexOf(row);
        }
        /// <summary>
        /// Get column index by column instance
        /// </summary>
        public int GetColumnIndex(object column)
        {
            // A null column throws; otherwise the lookup runs against the lazily loaded Columns
            // list.
            Guard.ArgumentNotNull(column, "column");

            return Columns.IndexOf(column);
        }

        private void RefreshVisibleBucket()
        {
            // In both orientations this picks the scroll section that the VerticalRow setter gives
            // to ColumnScroller, and sets its offset range to 0 to 1.
            var s = (VerticalRow ? HorizontalScrollbar : VerticalScrollbar);
            s.MinimumOffset = 0;
            s.MaximumOffset = 1;
        }

        public object GetTaskAtPoint(Point point)
        {
            return GetTaskAtPointInner(point)?.Data;
        }
        /// <summary>
        /// Takes a point in control coordinates. It returns null outside the content area, then
        /// shifts the point into content-local coordinates because task bounds are stored that way.
        /// Where tasks overlap, the first match in View.Tasks wins.
        /// </summary>
        internal Task GetTaskAtPointInner(Point point)
        {
            var content = ContentSection;
            if (content == null || !content.Bounds.Contains(point))
                return null;

            // Point is a struct, so Offset changes only this local copy, not the caller's value.
            point.Offset(-content.Bounds.Left, -content.Bounds.Top);
            var view = View;
            if (view == null)
                return null;

            return view.Tasks.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }
        public object GetBucketAtPoint(Point point)
        {
            return GetBucketAtPointInner(point)?.Data;
        }
        /// <summary>
        /// Same coordinate handling as GetTaskAtPointInner, but tested against bucket bounds.
        /// SetNewInfo uses it while dragging.
        /// </summary>
        private Bucket GetBucketAtPointInner(Point point)
        {
            var content = ContentSection;
            if (content == null || !content.Bounds.Contains(point))
                return null;

            point.Offset(-content.Bounds.Left, -content.Bounds.Top);
            var view = View;
            if (view == null)
                return null;

            return view.Buckets.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }

        public object GetRowOrColumnElementAtPoint(Point point, bool isRow)
        {
            return GetRowOrColumnHeaderAtPointInner(point, isRow)?.Data;
        }
        private GridViewHeader GetRowOrColumnHeaderAtPointInner(Point point, bool isRow)
        {
            // isRow equal to VerticalRow picks RowHeaderSections. Example: rows asked for in
            // horizontal mode resolve to ColumnHeaderSections, which is where the VerticalRow
            // setter placed the row header section.
            var headerSections = isRow == VerticalRow ? RowHeaderSections : ColumnHeaderSections;
            if (headerSections == null)
                return null;

            var headerSection = headerSections.FirstOrDefault(x => x.Bounds.Contains(point));
            if (headerSection == null)
                return null;

            var window = Window;
            // The point is made relative to the matched section, then compared with each header's
            // bounds within that section, as supplied by the base Window.
            point.Offset(-headerSection.Bounds.Left, -headerSection.Bounds.Top);
            return window.GetHeaders(headerSection).FirstOrDefault(x => x.GetBounds(headerSection).Contains(point));
        }

        /// <summary>
        /// Dropping both caches makes the next Rows or Columns access reload from the data source,
        /// so index lookups match the headers being prepared.
        /// </summary>
        protected override void PrepareHeaders()
        {
            _rows = null;
            _columns = null;
        }

        protected override void PrepareContentCore(GridViewWindow view)
        {
            // In horizontal mode the data rows are laid out as grid columns, so the maps are keyed
            // by data object in data terms. Two headers with the same Data make ToDictionary
            // throw.
            var rows = VerticalRow ? view.Rows : view.Columns;
            var rowMap = rows.ToDictionary(x => x.Data);
            var columns = VerticalRow ? view.Columns : view.Rows;
            var columnMap = columns.ToDictionary(x => x.Data);
            // Picked per orientation to turn column and row header shift and size into a bucket
            // rectangle.
            var tu = VerticalRow ? TransformHelper.Standard : TransformHelper.SwitchXY;
            var service = ContentSection;
            var datasource = DataSource;

            // The View is created before the early return, so hit testing finds an empty view when
            // there is no source, service, row or column.
            View = new ResourceViewDataSourceView(datasource, rowMap.Keys, columnMap.Keys, SelectedTasks);

            if (service == null || datasource == null || rows.Count == 0 || columns.Count == 0)
                return;

            var bucketCapacityDelegate = datasource.BucketDescriptor.CapacityDelegate;
            var tad = datasource.TaskDescriptor;
            var taskGroupDelegate = tad.GroupDelegate;
            var taskConsumptionDelegate = tad.ConsumptionDelegate;

            var bucketHeaderHeight = IsBucketHeaderVisible ? BucketHeaderSize : 0;
            var bucketHeaderAlignment = BucketHeaderAlignment;

            var bucketFilled = IsBucketContentFilled;
            var bucketVertical = VerticalBucketContent;


            // taskPadding insets each task by 2 on both sides of the cross axis; taskMargin leaves
            // a gap of 1 between neighbouring tasks along the stacking axis.
            var taskPadding = 2;
            var taskMargin = 1;

            // Uses content-local coordinates, the same space as the bucket and task bounds, so the
            // visibility tests need no offset.
            var visibleBounds = new Rect(0, 0, service.Bounds.Width, service.Bounds.Height);

            datasource.LoadContent(View);

            // Each selected task is passed to AddTask, and then flagged Selected if View holds an
            // entry for it.
            foreach (var selectedTask in View.SelectedTasks)
            {
                View.AddTask(selectedTask);
                var t = View.Tasks.TryGetValueDefault(selectedTask);
                if (t != null)
                    t.Selected = true;
            }

            // Any task whose group key matches the key of any selected task is flagged
            // UseWithConnection. Example: selecting one task of group G flags every loaded task in
            // G.
            if (taskGroupDelegate != null)
            {
                var groups = View.SelectedTasks.Select(x => taskGroupDelegate.Invoke(x)).ToHashSet();

                foreach (var task in View.Tasks.Values)
                    if (groups.Contains(taskGroupDelegate.Invoke(task.Data)))
                        task.UseWithConnection = true;
            }

            // During a drag, the dragged task's bucket is overridden with the drop target, so it
            // is laid out in the target bucket before the move is committed.
            if (m_movingElementInfo != null)
            {
                View.AddTask(m_movingElementInfo.Element);
                var t = View.Tasks.TryGetValueDefault(m_movingElementInfo.Element);
                if (t != null)
                    t.Bucket = m_movingElementInfo.Bucket;
            }

            // Tasks whose bucket is null or not in View.Buckets are not added to any bucket, so
            // the layout loop below never positions them.
            foreach (var task in View.Tasks.Values)
            {
                Bucket bucket;
                if (task.Bucket != null && View.Buckets.TryGetValue(task.Bucket, out bucket))
                    bucket.Tasks.Add(task);
            }

            foreach (var bucket in View.Buckets.Values)
            {
                GridViewHeader rowItem;
                GridViewHeader columnItem;
                // Buckets whose row or column has no header in this window are skipped and get no
                // bounds this pass.
                if (rowMap.TryGetValue(bucket.Row, out rowItem) && columnMap.TryGetValue(bucket.Column, out columnItem))
                {
                    var bounds = tu.ToRect(columnItem.Shift, rowItem.Shift, columnItem.Size, rowItem.Size);
                    bucket.SetBounds(bounds, bucketHeaderHeight, bucketHeaderAlignment);
                    bucket.Visible = visibleBounds.IntersectsWith(bounds);

                    // A missing capacity delegate gives NaN capacity; a missing consumption
                    // delegate gives NaN consumption.
                    var capacity = (bucketCapacityDelegate != null) ? bucketCapacityDelegate.Invoke(bucket.Data) : Double.NaN;
                    var consumption = (taskConsumptionDelegate != null) ? bucket.Tasks.Sum(x => taskConsumptionDelegate.Invoke(x.Data)) : Double.NaN;
                    var contentHeight = bucket.ContentBounds.Height;
                    var contentWidth = bucket.ContentBounds.Width;
                    var contentLeft = bucket.ContentBounds.Left;
                    var contentBottom = bucket.ContentBounds.Bottom;
                    var contentTop = bucket.ContentBounds.Top;

                    //get visible space for content (remembe for taskPadding)
                    var spacesForTaskCasual = bucketVertical ? contentHeight : contentWidth;
                    // Usable length along the stacking axis after the margins. Example: height 100
                    // with 3 tasks gives 100 - 4 - 2 = 94. If the result is zero or less, the
                    // whole length is used instead.
                    var spaceForTasksPan = spacesForTaskCasual - ((bucket.Tasks.Count + 1) * taskMargin) - 2;
                    //if not posible consider complete with
                    var spacesForTask = spaceForTasksPan > 0 ? spaceForTasksPan : spacesForTaskCasual;
                    //start with last
                    var location = bucketVertical ? contentBottom - taskMargin : contentLeft;
                    // Equal sharing is used when asked for, when no consumption delegate exists,
                    // or when neither a capacity nor a consumption is known; without this,
                    // dividing by a NaN reference would give NaN sizes.
                    var fill = bucketFilled || taskConsumptionDelegate == null || (Double.IsNaN(capacity) && Double.IsNaN(consumption));
                    // Uses capacity when it is known and larger than consumption, otherwise
                    // consumption. Example: capacity 8 and consumption 10 give 10, so a task of 5
                    // gets 0.5 × 94 = 47.
                    var referenceValue = (capacity > consumption && !Double.IsNaN(capacity)) ? capacity : consumption;

                    foreach (var task in bucket.Tasks)
                    {
                        // With equal sharing, 94 over 3 tasks gives 31.33 each. Any result under 1
                        // is raised to 1, so tiny or zero consumptions still get a sliver.
                        var taskConsumption = fill ? spacesForTask / bucket.Tasks.Count : (taskConsumptionDelegate.Invoke(task.Data) / referenceValue) * spacesForTask;

                        if (taskConsumption < 1)
                            taskConsumption = 1;

                        if (bucketVertical)
                        {
                            // Vertical stacking runs bottom up from contentBottom - 1. Example:
                            // bottom 200 and size 31.33 give top 199 - 31.33 - 1 = 166.67. The
                            // first task that would cross the content top stops the loop for this
                            // bucket.
                            var taskPosition = (location - taskConsumption) - taskMargin;

                            if (taskPosition < bucket.ContentBounds.Top)
                                break;

                            task.Bounds = new Rect(contentLeft + taskPadding, (location - taskConsumption) - taskMargin, contentWidth - 2 * taskPadding, taskConsumption);
                            location = task.Bounds.Top;
                        }
                        else
                        {
                            // Horizontal stacking runs left to right. Each task starts one margin
                            // after the previous right edge, and the loop stops once a task would
                            // pass the content's right edge.
                            var taskPosition = location + taskConsumption + taskMargin;
                            if (taskPosition > bucket.ContentBounds.Right)
                                break;

                            task.Bounds = new Rect(location + taskMargin, contentTop + taskPadding, taskConsumption, contentHeight - 2 * taskPadding);
                            location = task.Bounds.Right;
                        }

                        // Tasks outside the visible content area stay in View but are marked not
                        // visible, and RenderElementCount does not count them.
                        task.Visible = visibleBounds.IntersectsWith(task.Bounds);
                    }
                }
            }
        }


        /// <summary>
        /// True only while a left-button drag started by OnMouseDown has not yet ended in
        /// OnMouseUp.
        /// </summary>
        internal bool IsMovingMode => m_movingElementInfo != null;
        private MovingTaskInfo m_movingElementInfo;

        /// <summary>
        /// The content, column header and row header checks all run on every press. A press outside
        /// an area clears that area's selection, and a press inside marks the event handled and
        /// redraws.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDown(e);
                if (e.Handled)
                    return;

                var point = e.GetPosition(this);
                // Only left and right presses hit-test; any other button clears the selection of
                // whichever area it lands in.
                var change = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right;

                var content = ContentSection;
                if (!content.Bounds.Contains(point))
                {
                    SelectedTasks.Clear();
                    SelectedBuckets.Clear();
                }
                else
                {
                    var task = change ? GetTaskAtPointInner(point) : null;
                    if (task == null)
                    {
                        SelectedTasks.Clear();
                    }
                    else
                    {
                        // Clicking a task that is already selected keeps a multi-selection;
                        // otherwise the click replaces it with the single task.
                        if (!SelectedTasks.Contains(task.Data))
                        {
                            SelectedTasks.Clear();
                            SelectedTasks.Add(task.Data);
                        }

                        var ea = new ResourceTaskEventArgs(task.Data);
                        TaskSelected?.Invoke(this, ea);
                        TaskClick?.Invoke(this, ea);
                        // A drag starts only with editing enabled and the left button. The right
                        // button selects without starting a drag.
                        if (CanEdit)
                            if (e.ChangedButton == MouseButton.Left)
                                m_movingElementInfo = new MovingTaskInfo(this, task, point);
                    }

                    // Buckets are hit-tested only when no task was hit, so clicking a task clears
                    // the bucket selection.
                    var bucket = change && task == null ? GetBucketAtPointInner(point) : null;
                    if (bucket == null)
                    {
                        SelectedBuckets.Clear();
                    }
                    else
                    {
                        if (!SelectedBuckets.Contains(bucket.Data))
                        {
                            SelectedBuckets.Clear();
                            SelectedBuckets.Add(bucket.Data);
                        }
                        BucketSelected?.Invoke(this, new ResourceBucketEventArgs(bucket.Data));
                    }

                    e.Handled = true;
                    RefreshView();
                }

                // Column headers sit in ColumnHeaderSections with vertical rows and in
                // RowHeaderSections otherwise, matching the VerticalRow setter.
                if (!(VerticalRow ? ColumnHeaderSections : RowHeaderSections).Any(x => x.Bounds.Contains(point)))
                {
                    SelectedColumnElements.Clear();
                }
                else
                {
                    var item = change ? GetRowOrColumnElementAtPoint(point, false) : null;
                    if (item == null)
                    {
                        SelectedColumnElements.Clear();
                    }
                    else
                    {
                        if (!SelectedColumnElements.Contains(item))
                        {
                            SelectedColumnElements.Clear();
                            SelectedColumnElements.Add(item);
                        }
                        ColumnElementClick?.Invoke(this, new ResourceHeaderElementEventArgs(item));
                    }

                    e.Handled = true;
                    RefreshView();
                }

                // The row header check uses the opposite lists from the column check above.
                if (!(VerticalRow ? RowHeaderSections : ColumnHeaderSections).Any(x => x.Bounds.Contains(point)))
                {
                    SelectedRowElements.Clear();
                }
                else
                {
                    var item = change ? GetRowOrColumnElementAtPoint(point, true) : null;
                    if (item == null)
                    {
                        SelectedRowElements.Clear();
                    }
                    else
                    {
                        if (!SelectedRowElements.Contains(item))
                        {
                            SelectedRowElements.Clear();
                            SelectedRowElements.Add(item);
                        }
                        RowElementClick?.Invoke(this, new ResourceHeaderElementEventArgs(item));
                    }

                    e.Handled = true;
                    RefreshView();
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {

            using (new ObjectSuspender(this))
            {
                base.OnMouseMove(e);
                if (e.Handled)
                    return;

                // External MouseMove handlers can set Handled to stop the tooltip and drag
                // handling below.
                MouseMove?.Invoke(this, e);
                if (e.Handled)
                    return;

                // With the button released, moving over content shows the task's description as a
                // tooltip at its control-space bounds, or clears it over empty space. Outside the
                // content nothing happens here.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    var point = e.GetPosition(this);

                    var content = ContentSection;
                    if (content.Bounds.Contains(point))
                    {
                        var task = GetTaskAtPointInner(point);
                        var ds = DataSource?.TaskDescriptor;

                        if (task == null || ds == null)
                        {
                            ClearToolTip();
                        }
                        else
                        {
                            var bounds = task.Bounds;
                            bounds.Offset(content.Bounds.X, content.Bounds.Y);
                            ShowToolTip(bounds, ds.DescriptionDelegate.Invoke(task.Data));
                        }

                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    if (m_movingElementInfo != null && Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        //if this is accidentally
                        if ((DateTime.Now - m_movingElementInfo.StartDateTime).TotalMilliseconds < 150)
                            return;

                        var originalBucket = m_movingElementInfo.Bucket;

                        var te = TaskMoving;
                        // TaskMoving fires only when the target bucket changed and someone is
                        // listening. Without a listener the target from SetNewInfo is kept.
                        if (m_movingElementInfo.SetNewInfo(e.GetPosition(this)) && te != null)
                        {
                            var ea = new ResourceTaskMovingEventArgs(m_movingElementInfo.Element, m_movingElementInfo.Bucket);

                            te(this, ea);

                            // A handler can redirect the drop by changing ea.Bucket. Cancelling
                            // puts back the target from before this move.
                            if (!ea.Cancel)
                                m_movingElementInfo.Bucket = ea.Bucket;
                            else
                                m_movingElementInfo.Bucket = originalBucket;
                        }

                        e.Handled = true;
                        // The redraw makes PrepareContentCore draw the dragged task in its current
                        // target bucket.
                        RefreshView();
                    }
                }
            }
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseUp(e);
                if (e.Handled)
                    return;

                // Releasing the left button ends the drag. TaskMoved fires only when the target
                // differs from the data source's current bucket for the task.
                if (m_movingElementInfo != null && e.ChangedButton == MouseButton.Left)
                {
                    var info = m_movingElementInfo;
                    m_movingElementInfo = null;

                    var tm = TaskMoved;
                    if (info.HasChanged && tm != null)
                    {
                        tm(this, new ResourceTaskMovedEventArgs(info.Element, info.Bucket));
                    }

                    e.Handled = true;
                    RefreshView();
                }

                // The block above already clears a left-button drag, so this runs only when
                // another button is released mid-drag. It reports the task with its unchanged
                // data-source bucket.
                if (m_movingElementInfo != null)
                {
                    var e2 = m_movingElementInfo.Element;
                    m_movingElementInfo = null;

                    var tm = TaskMoved;
                    var ds = DataSource;
                    if (ds != null && tm != null)
                    {
                        tm(this, new ResourceTaskMovedEventArgs(e2, ds.TaskDescriptor.BucketDelegate.Invoke(e2)));
                    }

                    e.Handled = true;
                    RefreshView();
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDoubleClick(e);
                if (e.Handled)
                    return;

                var point = e.GetPosition(this);
                // Checks run in order: content, then column headers, then row headers. The first
                // area hit handles the event, even when no item is under the point.
                if (ContentSection.Bounds.Contains(point))
                {
                    var task = GetTaskAtPointInner(point);
                    if (task != null && TaskDoubleClick != null)
                    {
                        TaskDoubleClick(this, new ResourceTaskEventArgs(task.Data));
                    }

                    e.Handled = true;
                    return;
                }

                if ((VerticalRow ? ColumnHeaderSections : RowHeaderSections).Any(x => x.Bounds.Contains(point)))
                {
                    var item = GetRowOrColumnElementAtPoint(point, false);
                    if (item != null)
                    {
                        ColumnElementDoubleClick?.Invoke(this, new ResourceHeaderElementEventArgs(item));
                    }

                    e.Handled = true;
                    return;
                }

                if ((VerticalRow ? RowHeaderSections : ColumnHeaderSections).Any(x => x.Bounds.Contains(point)))
                {
                    var item = GetRowOrColumnElementAtPoint(point, true);
                    if (item != null)
                    {
                        RowElementDoubleClick?.Invoke(this, new ResourceHeaderElementEventArgs(item));
                    }

                    e.Handled = true;
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    // One notch of +120 gives -72. With no modifier, the wheel scrolls along the
                    // data-row axis: vertically with vertical rows and horizontally otherwise.
                    var scroll = -(int)(e.Delta * 0.6);

                    var x = VerticalRow ? 0 : 1;
                    var y = VerticalRow ? 1 : 0;
                    if (x != 0)
                        HorizontalScroller.Scroll(x * scroll);
                    if (y != 0)
                        VerticalScroller.Scroll(y * scroll);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    // Alt scrolls the other axis, the one that follows the columns.
                    var scroll = -(int)(e.Delta * 0.6);
                    var x = VerticalRow ? 1 : 0;
                    var y = VerticalRow ? 0 : 1;
                    if (x != 0)
                        HorizontalScroller.Scroll(x * scroll);
                    if (y != 0)
                        VerticalScroller.Scroll(y * scroll);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    var mousePoint = Mouse.GetPosition(this);
                    if (ContentSection.Bounds.Contains(mousePoint))
                        mousePoint.Offset(-ContentSection.Bounds.X, -ContentSection.Bounds.Y);

                    // Control zooms the row scroller and Shift zooms the column scroller; a
                    // positive delta zooms in.
                    if (e.Delta > 0)
                        RowScroller.ZoomIn();
                    else
                        RowScroller.ZoomOut();
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    if (e.Delta > 0)
                        ColumnScroller.ZoomIn();
                    else
                        ColumnScroller.ZoomOut();
                }
                else
                {
                    // Other modifier combinations leave the event unhandled so other handlers can
                    // see it.
                    return;
                }

                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // The numeric keypad + and - keys zoom the row scroller; all other keys stay
            // unhandled.
            if (e.Key == Key.Add)
            {
                RowScroller.ZoomIn();
            }
            else if (e.Key == Key.Subtract)
            {
                RowScroller.ZoomOut();
            }
            else
            {
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Gives drawing code the current subscriber list for CustomDrawTaskBackground, or null
        /// when no handler is attached.
        /// </summary>
        internal EventHandler<ResourceCustomDrawObjectEventArgs> GetCustomDrawTaskBackgroundDelegate()
        {
            return CustomDrawTaskBackground;
        }
    }
}
