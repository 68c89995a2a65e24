/*
 * Lays out and paints a scrollable grid built from header, summary, corner and content sections,
 * together with a drawing-context helper the sections paint through. On each layout pass the
 * section strips and corners get pixel bounds separated by 1-pixel gaps, and every section
 * arranges itself. The two scrollers then turn the content size into the visible headers that make
 * up the current GridViewWindow, which subclasses fill through PrepareHeaders and
 * PrepareContentCore. OnRender paints each section through a clipped GridViewDrawingContext that
 * shares one style and drawing cache. Wheel and arrow keys scroll, button presses are turned into
 * double-click events, and a timer drives a delayed tooltip that closes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ELMEVEX.Drawing;
using ELMEVEX.UI.WPF.Drawing;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using ELMEVEX.Collections.ObjectModel;
using System.Windows.Threading;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    /// <summary>
    /// Abstract base for the grid. Subclasses supply both scrollers and must assign ContentSection
    /// before the first layout pass, because ArrangeOverride and ArrangeWindow read its Bounds
    /// without a null check. XAML content is routed to Children through the ContentProperty
    /// attribute.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Children")]
    public abstract class GridViewControl : Panel
    {
        /// <summary>
        /// Every drawing context made in OnRender shares this style; while the control is loaded,
        /// its Changed event triggers a repaint.
        /// </summary>
        private readonly GridViewStyle m_style = new GridViewStyle();
        private readonly DrawingCache m_drawingCache;

        public GridViewControl()
        {
            // The drawing cache takes the style's font name once, at construction.
            m_drawingCache = new DrawingCache(ViewStyle.FontName);

            // Device-pixel snapping and aliased edges keep the 1-pixel gaps between sections
            // sharp; OnRender relies on those gaps to show the border color as grid lines.
            SnapsToDevicePixels = true;
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            // Focusable so arrow keys reach OnKeyDown; the null focus style removes the dashed
            // focus rectangle.
            Focusable = true;
            FocusVisualStyle = null;

            // Each collection gets this control as owner and an orientation: horizontal for the
            // column strips above and below the content, vertical for the row strips left and
            // right of it.
            _columnHeaderSections = new GridViewHeaderSectionCollection(this, Orientation.Horizontal);
            _columnSummarySections = new GridViewHeaderSectionCollection(this, Orientation.Horizontal);
            _rowHeaderSections = new GridViewHeaderSectionCollection(this, Orientation.Vertical);
            _rowSummarySections = new GridViewHeaderSectionCollection(this, Orientation.Vertical);

            // The handler is added on Loaded and removed on Unloaded, so style changes repaint
            // only a loaded control.
            Loaded += (s, e) => ViewStyle.Changed += ViewStyle_Changed;
            Unloaded += (s, e) => ViewStyle.Changed -= ViewStyle_Changed;
        }

        private readonly GridViewHeaderSectionCollection _columnHeaderSections;
        private readonly GridViewHeaderSectionCollection _columnSummarySections;
        private readonly GridViewHeaderSectionCollection _rowSummarySections;
        private readonly GridViewHeaderSectionCollection _rowHeaderSections;

        private GridViewSection _topLeftSection;
        private GridViewSection _topRightSection;
        private GridViewSection _bottomLeftSection;
        private GridViewSection _bottomRightSection;
        private GridViewSection _contentSection;

        /// <summary>
        /// Both events use Direct routing, so they are raised on this control only and neither
        /// bubble nor tunnel; HandleDoubleClick is what raises them.
        /// </summary>
        public static readonly RoutedEvent PreviewMouseDoubleClickEvent = EventManager.RegisterRoutedEvent("PreviewMouseDoubleClick", RoutingStrategy.Direct, typeof(MouseButtonEventHandler), typeof(GridViewControl));
        public static readonly RoutedEvent MouseDoubleClickEvent = EventManager.RegisterRoutedEvent("MouseDoubleClick", RoutingStrategy.Direct, typeof(MouseButtonEventHandler), typeof(GridViewControl));

        protected internal abstract GridViewScroller HorizontalScroller { get; }

        protected internal abstract GridViewScroller VerticalScroller { get; }

        /// <summary>
        /// Runs at the start of every ArrangeWindow, before either scroller arranges, so header
        /// counts and sizes can be updated first.
        /// </summary>
        protected abstract void PrepareHeaders();

        /// <summary>
        /// Fills the window just built in ArrangeWindow; PrepareContent times this call.
        /// </summary>
        protected abstract void PrepareContentCore(GridViewWindow view);

        static GridViewControl()
        {
            // handledEventsToo is true, so double clicks are detected even when a section has
            // already handled the press; preview and bubbling presses of both buttons are watched.
            EventManager.RegisterClassHandler(typeof(GridViewControl), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), MouseLeftButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), PreviewMouseRightButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), MouseRightButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
        }

        /// <summary>
        /// CalculateStart is stamped when content preparation begins. LastRenderDuration is
        /// measured from it, so it covers preparation plus painting, not painting alone.
        /// </summary>
        public DateTime CalculateStart { get; private set; }
        public TimeSpan LastCalculateDuration { get; private set; }
        public TimeSpan LastRenderDuration { get; private set; }

        public GridViewStyle ViewStyle { get { return m_style; } }
        public DrawingCache DrawingCache { get { return m_drawingCache; } }

        public GridViewHeaderSectionCollection ColumnHeaderSections { get { return _columnHeaderSections; } }

        public GridViewHeaderSectionCollection ColumnSummarySections { get { return _columnSummarySections; } }

        public GridViewHeaderSectionCollection RowHeaderSections { get { return _rowHeaderSections; } }

        public GridViewHeaderSectionCollection RowSummarySections { get { return _rowSummarySections; } }

        public GridViewSection TopLeftSection
        {
            get { return _topLeftSection; }
            protected set { SetStaticSection(ref _topLeftSection, value, Orientation.Horizontal); }
        }

        public GridViewSection TopRightSection
        {
            get { return _topRightSection; }
            protected set { SetStaticSection(ref _topRightSection, value, Orientation.Horizontal); }
        }

        public GridViewSection BottomLeftSection
        {
            get { return _bottomLeftSection; }
            protected set { SetStaticSection(ref _bottomLeftSection, value, Orientation.Horizontal); }
        }

        public GridViewSection BottomRightSection
        {
            get { return _bottomRightSection; }
            protected set { SetStaticSection(ref _bottomRightSection, value, Orientation.Horizontal); }
        }

        public GridViewSection ContentSection
        {
            get { return _contentSection; }
            protected set
            {
                ELMEVEX.Utils.Guard.ArgumentNotNull(value, "value");
                SetStaticSection(ref _contentSection, value, Orientation.Horizontal);
            }
        }

        /// <summary>
        /// This sequence sets the order of arranging and painting. The corner sections, which may
        /// be unset, and ContentSection are passed through AsEnumerableWithoutNulls.
        /// </summary>
        public IEnumerable<GridViewSection> Sections
        {
            get
            {
                return ELMEVEX.CollectionHelper.Combine(
                    ColumnHeaderSections,
                    RowHeaderSections,
                    RowSummarySections,
                    ColumnSummarySections,
                    ELMEVEX.CollectionHelper.AsEnumerableWithoutNulls(
                        TopLeftSection,
                        TopRightSection,
                        BottomLeftSection,
                        BottomRightSection,
                        ContentSection));
            }
        }

        public GridViewWindow Window { get { return m_window; } }

        /// <summary>
        /// Assigning the same instance does nothing. ValidateElement rejects a section that already
        /// has a grid before the old section is detached, so a failed assignment leaves the
        /// previous section in place. Header sections receive the given orientation, and every
        /// caller here passes Horizontal. Any change ends in RefreshView.
        /// </summary>
        void SetStaticSection(ref GridViewSection section, GridViewSection value, Orientation orientation)
        {
            if (section != value)
            {
                if (value != null)
                    ValidateElement(value);
                if (section != null)
                    section.GridView = null;

                section = value;
                if (value != null)
                {
                    if (value is GridViewHeaderSection)
                        ((GridViewHeaderSection)value).Orientation = orientation;
                    value.GridView = this;
                }
                OnSectionsChanged();
            }
        }

        /// <summary>
        /// Same ownership handover as SetStaticSection, but without orientation or refresh; it
        /// returns false when the value is unchanged.
        /// </summary>
        protected bool SetElement(ref GridViewElement element, GridViewElement value)
        {
            if (element == value)
                return false;

            if (value != null)
                ValidateElement(value);
            if (element != null)
                element.GridView = null;

            element = value;
            if (element != null)
                element.GridView = this;

            return true;
        }



        /// <summary>
        /// Throws ArgumentException for any element that already has a grid, including this one, so
        /// an element must be detached (GridView set to null) before it is reassigned.
        /// </summary>
        internal void ValidateElement(GridViewElement value)
        {
            if (value.GridView != null)
                throw new ArgumentException();
        }

        internal void OnSectionsChanged() { RefreshView(); }

        /// <summary>
        /// Each strip offset is the sum of its visible section sizes with a 1-pixel border between
        /// them. For example, visible column headers of 20 and 30 give (21 + 31) - 1 = 51. With
        /// none visible the sum is 0, and the resulting -1 is raised to 0. Arrange sizes are
        /// truncated to whole pixels, and Math.Max keeps every width and height at zero or more.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            const int borderSize = 1;

            var topOffset = Math.Max(0, ColumnHeaderSections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var leftOffset = Math.Max(0, RowHeaderSections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var rightOffset = Math.Max(0, RowSummarySections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var bottomOffset = Math.Max(0, ColumnSummarySections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);

            //Permanent elements
            var availableBounds = new Rect(borderSize, borderSize, Math.Max(0, (int)arrangeSize.Width - 2 * borderSize), Math.Max(0, (int)arrangeSize.Height - 2 * borderSize));
            // Content starts after the outer border, the left or top strip, and one more border
            // only when that strip exists. With topOffset 51 the content Y is 1 + 51 + 1 = 53;
            // with no column headers it is 1.
            var contentBounds = new Rect(
                borderSize + leftOffset + (leftOffset > 0 ? borderSize : 0),
                borderSize + topOffset + (topOffset > 0 ? borderSize : 0),
                Math.Max(0, (int)arrangeSize.Width - 2 * borderSize - leftOffset - rightOffset - (leftOffset > 0 ? borderSize : 0) - (rightOffset > 0 ? borderSize : 0)),
                Math.Max(0, (int)arrangeSize.Height - 2 * borderSize - topOffset - bottomOffset - (topOffset > 0 ? borderSize : 0) - (bottomOffset > 0 ? borderSize : 0)));

            ContentSection.Bounds = contentBounds;

            // Corners fill the rectangles where two strips meet outside the content, and get zero
            // width or height when a matching strip is empty.
            if (TopLeftSection != null)
                TopLeftSection.Bounds = new Rect(availableBounds.X, availableBounds.Y, leftOffset, topOffset);
            if (TopRightSection != null)
                TopRightSection.Bounds = new Rect(availableBounds.Right - rightOffset, availableBounds.Y, rightOffset, topOffset);
            if (BottomLeftSection != null)
                BottomLeftSection.Bounds = new Rect(availableBounds.X, availableBounds.Bottom - bottomOffset, leftOffset, bottomOffset);
            if (BottomRightSection != null)
                BottomRightSection.Bounds = new Rect(availableBounds.Right - rightOffset, availableBounds.Bottom - bottomOffset, rightOffset, bottomOffset);

            // Row headers stack left to right. The cursor moves past the previous section plus a
            // border only when that section had width, so hidden sections get zero width and add
            // no gap. With sizes 20 and 30 from X = 1, the second starts at 1 + 20 + 1 = 22 and
            // ends at 52, which is leftOffset 51 plus the outer border.
            var r = new Rect(availableBounds.X, contentBounds.Y, 0d, contentBounds.Height);
            foreach (var item in RowHeaderSections)
            {
                if (r.Width > 0)
                    r.X += r.Width + borderSize;
                r.Width = item.Visible ? item.Size : 0;
                item.Bounds = r;
            }

            // Column headers stack top to bottom the same way, spanning the content width.
            r = new Rect(contentBounds.X, availableBounds.Y, contentBounds.Width, 0);
            foreach (var item in ColumnHeaderSections)
            {
                if (r.Height > 0)
                    r.Y += r.Height + borderSize;
                r.Height = item.Visible ? item.Size : 0;
                item.Bounds = r;
            }

            // Row summaries start at the right edge minus rightOffset, so the last visible one
            // ends at availableBounds.Right.
            r = new Rect(availableBounds.Right - rightOffset, contentBounds.Y, 0d, contentBounds.Height);
            foreach (var item in RowSummarySections)
            {
                if (r.Width > 0)
                    r.X += r.Width + borderSize;
                r.Width = item.Visible ? item.Size : 0;
                item.Bounds = r;
            }

            // Column summaries start at the bottom edge minus bottomOffset and stack downward to
            // availableBounds.Bottom.
            r = new Rect(contentBounds.X, availableBounds.Bottom - bottomOffset, contentBounds.Width, 0);
            foreach (var item in ColumnSummarySections)
            {
                if (r.Height > 0)
                    r.Y += r.Height + borderSize;
                r.Height = item.Visible ? item.Size : 0;
                item.Bounds = r;
            }

            // Sections arrange only after all bounds are set. The window is rebuilt afterwards,
            // and any open tooltip is closed because its placement rectangle came from the
            // previous layout.
            foreach (var section in Sections)
                section.Arrange();

            ArrangeWindow();

            ClearToolTip();

            return base.ArrangeOverride(arrangeSize);
        }

        /// <summary>
        /// Content bounds are truncated to whole pixels. m_window is replaced on every layout pass,
        /// so a GridViewWindow read earlier no longer matches the view.
        /// </summary>
        private void ArrangeWindow()
        {
            PrepareHeaders();

            var width = (int)ContentSection.Bounds.Width;
            var height = (int)ContentSection.Bounds.Height;

            m_window = new GridViewWindow(
                new ListCollectionView<GridViewHeader>(HorizontalScroller.Arrange(width)),
                new ListCollectionView<GridViewHeader>(VerticalScroller.Arrange(height)));
            PrepareContent(m_window);
        }

        /// <summary>
        /// Ignored until the control is loaded. In WPF, InvalidateVisual also forces a new layout
        /// pass, so ArrangeOverride rebuilds the window before OnRender. The invalidation is handed
        /// to ObjectSuspender.ExecuteWhenRelease instead of being called directly.
        /// </summary>
        public void RefreshView()
        {
            if (IsLoaded)
                ObjectSuspender.ExecuteWhenRelease(this, InvalidateVisual);
        }

        /// <summary>
        /// The whole control is first filled with the border color. Each visible section with
        /// non-empty bounds is then filled with the background color inside its own clip, so the
        /// 1-pixel gaps from ArrangeOverride keep the border color and form the grid lines. Begin
        /// and End bracket the cache's use for this frame.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            m_drawingCache.Begin();
            var context = new GridViewDrawingContext(m_window, dc, m_drawingCache, m_style, new Rect(0, 0, ActualWidth, ActualHeight), new Point());

            context.Dc.DrawRectangle(context.Cache.GetSolidBrush(context.GridStyle.GridBorderColor), null, context.Bounds);
            foreach (var section in Sections)
            {
                var bounds = section.Bounds;
                if (!section.Visible || bounds.Width <= 0 || bounds.Height <= 0)
                    continue;

                // Clip pushes a clip and a translation so the section draws from (0, 0); disposing
                // the context pops both before the next section is painted.
                using (var c = context.Clip(bounds))
                {
                    c.Dc.DrawRectangle(context.Cache.GetSolidBrush(context.GridStyle.GridBackgroundColor), null, c.Bounds);
                    section.OnRender(c);
                }
            }

            m_drawingCache.End();
            LastRenderDuration = DateTime.Now - CalculateStart;
        }

        void PrepareContent(GridViewWindow view)
        {
            CalculateStart = DateTime.Now;
            PrepareContentCore(view);
            LastCalculateDuration = DateTime.Now - CalculateStart;
        }

        void ViewStyle_Changed(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Only an unmodified wheel scrolls, and only vertically. A notch with Delta +120 becomes
        /// Scroll(-72). Wheel events with modifiers are left unhandled.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                VerticalScroller.Scroll(-e.Delta * 0.6);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus enables arrow-key scrolling. SubTree capture keeps mouse events going to this
        /// control and its children while a button is held, even outside its bounds, until
        /// OnMouseUp releases it.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Focus();
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Each arrow key scrolls 40 units along one axis and marks the event handled; any other
        /// key returns early and stays unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            var step = 40;
            var horizontalShift = 0;
            var verticalShift = 0;

            if (e.Key == Key.Down)
                verticalShift = step;
            else if (e.Key == Key.Up)
                verticalShift = -step;
            else if (e.Key == Key.Left)
                horizontalShift = -step;
            else if (e.Key == Key.Right)
                horizontalShift = step;
            else
                return;

            if (horizontalShift != 0)
                HorizontalScroller.Scroll(horizontalShift);
            if (verticalShift != 0)
                VerticalScroller.Scroll(verticalShift);

            e.Handled = true;
        }

        /// <summary>
        /// Hidden from the designer and editor; sections add their own elements through
        /// AddChildControl and RemoveChildControl.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public UIElementCollection Children { get { return base.Children; } }

        internal void AddChildControl(UIElement value) { base.Children.Add(value); }

        internal void RemoveChildControl(UIElement value) { base.Children.Remove(value); }
        /// <summary>
        /// Set in ArrangeWindow, then read by OnRender and exposed through Window.
        /// </summary>
        private GridViewWindow m_window;

        public event MouseButtonEventHandler PreviewMouseDoubleClick
        {
            add { AddHandler(PreviewMouseDoubleClickEvent, value); }
            remove { RemoveHandler(PreviewMouseDoubleClickEvent, value); }
        }
        public event MouseButtonEventHandler MouseDoubleClick
        {
            add { AddHandler(MouseDoubleClickEvent, value); }
            remove { RemoveHandler(MouseDoubleClickEvent, value); }
        }

        /// <summary>
        /// The base raises the args on this control; because the event is Direct, only handlers
        /// attached to this control receive it.
        /// </summary>
        protected virtual void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }
        protected virtual void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// Runs for every watched press but acts only when ClickCount is 2. A new args object is
        /// built with its own RoutedEvent: preview presses of either button become
        /// PreviewMouseDoubleClick, and all others become MouseDoubleClick.
        /// </summary>
        private static void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                var server = (GridViewControl)sender;
                var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice);

                if (e.RoutedEvent == System.Windows.UIElement.PreviewMouseLeftButtonDownEvent ||
                    e.RoutedEvent == System.Windows.UIElement.PreviewMouseRightButtonDownEvent)
                {
                    args.RoutedEvent = PreviewMouseDoubleClickEvent;
                    // Source is first set to the press's original source, then the non-public
                    // OverrideSource is invoked by reflection with the press's Source, so the new
                    // args carry both values from the press.
                    args.Source = e.OriginalSource;
                    ELMEVEX.Reflection.Method.Invoke(args, "OverrideSource", true, new object[] { e.Source });
                    server.OnPreviewMouseDoubleClick(args);
                }
                else
                {
                    args.RoutedEvent = MouseDoubleClickEvent;
                    args.Source = e.OriginalSource;
                    ELMEVEX.Reflection.Method.Invoke(args, "OverrideSource", true, new object[] { e.Source });
                    server.OnMouseDoubleClick(args);
                }

                // Handling the double click also marks the underlying press as handled.
                if (args.Handled)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// The timer's Tag holds the time elapsed since the last ShowToolTip; both fields are null
        /// while no tooltip is pending or shown.
        /// </summary>
        System.Windows.Threading.DispatcherTimer m_toolTipTimer;
        System.Windows.Controls.ToolTip m_toolTip;

        /// <summary>
        /// Keyed on the timer: with no timer there is nothing to close. Both fields are reset, so
        /// the next ShowToolTip builds a new timer and a new tooltip.
        /// </summary>
        protected void ClearToolTip()
        {
            if (m_toolTipTimer != null)
            {
                m_toolTip.IsOpen = false;
                m_toolTip = null;
                m_toolTipTimer.Stop();
                m_toolTipTimer = null;
            }
        }

        /// <summary>
        /// While the timer runs and the mouse is still inside the current placement rectangle, the
        /// call is ignored, so moving within one area keeps the same tooltip; otherwise the old one
        /// is closed first. The content is value.ToString(), wrapped within 500 by 500.
        /// </summary>
        protected void ShowToolTip(System.Windows.Rect bounds, object value)
        {
            if (m_toolTipTimer != null && m_toolTipTimer.IsEnabled)
            {
                if (m_toolTip.PlacementRectangle.Contains(Mouse.GetPosition(this)))
                    return;
                ClearToolTip();
            }

            if (m_toolTip == null)
                m_toolTip = new ToolTip();

            m_toolTip.Content = new TextBlock()
            {
                Text = value.ToString(),
                MaxWidth = 500,
                MaxHeight = 500,
                TextWrapping = TextWrapping.Wrap
            };
            m_toolTip.PlacementTarget = this;
            m_toolTip.PlacementRectangle = bounds;

            if (m_toolTipTimer != null)
            {
                m_toolTipTimer.Stop();
            }
            else
            {
                // Each 300 ms tick adds the interval to Tag, which is reset to zero before every
                // start. The first tick opens the tooltip, about 300 ms after the call. A later
                // tick closes it once 6 seconds have accumulated (the 20th tick) or the mouse has
                // left the placement rectangle.
                m_toolTipTimer = new DispatcherTimer();
                m_toolTipTimer.Interval = TimeSpan.FromMilliseconds(300);
                m_toolTipTimer.Tick += (s, e) =>
                {
                    var tick = (TimeSpan)m_toolTipTimer.Tag;
                    tick += m_toolTipTimer.Interval;
                    m_toolTipTimer.Tag = tick;

                    if (!m_toolTip.IsOpen)
                        m_toolTip.IsOpen = true;

                    else if (tick.TotalSeconds >= 6 ||
                        !m_toolTip.PlacementRectangle.Contains(Mouse.GetPosition(this)))
                    {
                        ClearToolTip();
                    }
                };
            }

            m_toolTipTimer.Tag = new TimeSpan(0);
            m_toolTipTimer.Start();
        }
    }

    /// <summary>
    /// Wraps a DrawingContext with the window, cache and style a section needs to paint. Bounds is
    /// the area in the context's own coordinates; RealBounds is the same area moved by the offset
    /// passed at construction.
    /// </summary>
    public class GridViewDrawingContext : IDisposable
    {
        public GridViewWindow Window { get; private set; }
        public DrawingContext Dc { get; private set; }
        public DrawingCache Cache { get; private set; }
        public GridViewStyle GridStyle { get; private set; }
        public Rect Bounds { get; private set; }
        public Rect RealBounds { get; private set; }

        public GridViewDrawingContext(
            GridViewWindow window,
            DrawingContext dc,
            DrawingCache cache,
            GridViewStyle gridStyle,
            Rect bounds,
            Point offset)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(window, "window");
            ELMEVEX.Utils.Guard.ArgumentNotNull(dc, "dc");
            ELMEVEX.Utils.Guard.ArgumentNotNull(cache, "cache");
            ELMEVEX.Utils.Guard.ArgumentNotNull(gridStyle, "gridStyle");

            Window = window;
            Dc = dc;
            Cache = cache;
            GridStyle = gridStyle;
            Bounds = bounds;
            // Offset changes only the local copy, so Bounds keeps the unshifted rectangle.
            bounds.Offset(offset.X, offset.Y);
            RealBounds = bounds;
        }

        /// <summary>
        /// Skips blank text and rectangles under 10 pixels in either dimension. Text is first cut
        /// to a rough capacity of 5 pixels per character and 14 pixels per line, after a 2-pixel
        /// inset on each side. A 104 by 32 rectangle allows (100 / 5) * (28 / 14) = 40 characters.
        /// </summary>
        public void DrawText(
            string text,
            Color color,
            Rect rect,
            AlignmentX horizontalAlignment = AlignmentX.Left,
            AlignmentY verticAlignment = AlignmentY.Top)
        {
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
                return;

            var maxTextLength = (int)((rect.Width - 4) / 5 * ((rect.Height - 4) / 14));
            if (text.Length > maxTextLength)
                text = text.Substring(0, maxTextLength);

            // Width and height passed to the cache are capped at 3579139 before the int
            // conversion.
            var formated = Cache.GetFormattedText(
                text,
                color,
                (int)Math.Min(3579139, rect.Width - 4),
                (int)Math.Min(3579139, rect.Height - 4));

            var x = 0d;
            var y = 0d;

            // Any horizontal alignment other than Left or Center is placed right-aligned;
            // likewise, any vertical alignment other than Top or Center is placed at the bottom.
            if (horizontalAlignment == AlignmentX.Left)
                x = rect.Left;
            else if (horizontalAlignment == AlignmentX.Center)
                x = rect.Left + (rect.Width - formated.Width) / 2;
            else
                x = rect.Left + rect.Width - formated.Width;

            if (verticAlignment == AlignmentY.Top)
                y = rect.Top;
            else if (verticAlignment == AlignmentY.Center)
                y = rect.Top + (rect.Height - formated.Height) / 2;
            else
                y = rect.Top + rect.Height - formated.Height;

            // Text whose computed origin is negative is not drawn. Drawing errors are logged and
            // swallowed, so the rest of the frame still paints.
            if (x >= 0 && y >= 0)
            {
                try
                {
                    Dc.DrawText(formated, new Point(x, y));
                }
                catch (Exception e)
                {
                    ELMEVEX.Diagnostics.Logger.Log(e, true);
                }
            }
        }

        /// <summary>
        /// The point is an anchor: Center shifts the text back by half its width or height, Right
        /// and Bottom by all of it, and Left and Top leave it unchanged. Both size limits are
        /// passed as 0, and no truncation, negative-origin check or error catch is applied.
        /// </summary>
        public void DrawText(
            string text,
            Color color,
            Point point,
            AlignmentX alignment,
            AlignmentY vertiacalAlignment)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;

            var formated = Cache.GetFormattedText(
                text,
                color,
                0,
                0);

            var x = point.X;
            if (alignment == AlignmentX.Center)
                x -= formated.Width / 2;
            else if (alignment == AlignmentX.Right)
                x -= formated.Width;

            var y = point.Y;
            if (vertiacalAlignment == AlignmentY.Center)
                y -= formated.Height / 2;
            else if (vertiacalAlignment == AlignmentY.Bottom)
                y -= formated.Height;

            Dc.DrawText(formated, new Point(x, y));
        }

        /// <summary>
        /// Like the rectangle DrawText with both alignments centered, but without the length cut,
        /// the size cap, the negative-origin check or the error catch.
        /// </summary>
        public void DrawTextCenter(
            string text,
            Color color,
            Rect rect)
        {
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
                return;

            var formated = Cache.GetFormattedText(
                text,
                color,
                (int)(rect.Width - 4),
                (int)(rect.Height - 4));

            var x = rect.Left + (rect.Width - formated.Width) / 2;
            var y = rect.Top + (rect.Height - formated.Height) / 2;

            Dc.DrawText(formated, new Point(x, y));
        }

        /// <summary>
        /// Makes a context for a sub-area without pushing anything on the DrawingContext, so its
        /// Dispose does nothing. Its RealBounds is newBounds shifted by this context's RealBounds
        /// origin.
        /// </summary>
        public GridViewDrawingContext Create(Rect newBounds)
        {
            return new GridViewDrawingContext(Window, Dc, Cache, GridStyle, newBounds, RealBounds.TopLeft);
        }

        /// <summary>
        /// Pushes a clip in the current coordinates and then a translation, so the returned context
        /// draws from (0, 0) with the same size. The caller must dispose it; Dispose pops twice,
        /// undoing the translation and then the clip.
        /// </summary>
        public GridViewDrawingContext Clip(Rect bounds)
        {
            Dc.PushClip(new RectangleGeometry(bounds));
            Dc.PushTransform(new TranslateTransform(bounds.X, bounds.Y));

            var rp = bounds.TopLeft;
            bounds.X = 0;
            bounds.Y = 0;
            return new GridViewDrawingContext(Window, Dc, Cache, GridStyle, bounds, rp) { m_popOnDispose = true };
        }

        /// <summary>
        /// Set only on contexts made by Clip and cleared after popping, so a second Dispose does
        /// not pop the parent's state.
        /// </summary>
        bool m_popOnDispose = false;

        public void Dispose()
        {
            if (m_popOnDispose)
            {
                Dc.Pop();
                Dc.Pop();
                m_popOnDispose = false;
            }
        }
    }
}
