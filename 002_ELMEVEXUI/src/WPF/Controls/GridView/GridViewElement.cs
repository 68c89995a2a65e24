/*
 * Base for parts attached to one GridViewControl, such as sections and scrollers. An element
 * belongs to at most one grid. The GridView setter moves the routed-event handlers recorded with
 * RegisterEvent onto the grid on attach and off it on detach, then calls OnGridViewChangded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewElement
    {
        IList<Tuple<RoutedEvent, Delegate>> m_events;

        public GridViewControl GridView
        {
            get { return _gridView; }
            // Moving directly from one grid to another throws, so detach by setting null first.
            set
            {
                if (_gridView != value)
                {
                    if (_gridView != null && value != null)
                        throw new InvalidOperationException();

                    if (_gridView == null)
                    {
                        if (m_events != null)
                            foreach (var item in m_events)
                                value.AddHandler(item.Item1, item.Item2);
                    }
                    else if (m_events != null)
                    {
                        foreach (var item in m_events)
                            _gridView.RemoveHandler(item.Item1, item.Item2);
                    }

                    var oldGridView = _gridView;
                    _gridView = value;
                    OnGridViewChangded(oldGridView, value);
                }
            }
        }

        /// <summary>
        /// Only records the pair. Handlers are added when the element is next attached, so register
        /// before attaching; they then receive the event for the whole control, not just this
        /// element's area.
        /// </summary>
        protected void RegisterEvent(RoutedEvent routedEvent, Delegate handler)
        {
            if (m_events == null)
                m_events = new List<Tuple<RoutedEvent, Delegate>>();
            m_events.Add(Tuple.Create(routedEvent, handler));
        }

        protected void RegisterMouseDownEvent(MouseButtonEventHandler handler)
        {
            RegisterEvent(UIElement.MouseDownEvent, handler);
        }

        protected void RegisterMouseMoveEvent(MouseEventHandler handler)
        {
            RegisterEvent(UIElement.MouseMoveEvent, handler);
        }

        protected void RegisterMouseUpEvent(MouseButtonEventHandler handler)
        {
            RegisterEvent(UIElement.MouseUpEvent, handler);
        }

        private GridViewControl _gridView;

        protected virtual void OnGridViewChangded(GridViewControl oldControl, GridViewControl newControl) { }

        /// <summary>
        /// Does nothing while the element is detached.
        /// </summary>
        protected void RefreshView()
        {
            var control = GridView;
            if (control != null)
                control.RefreshView();
        }

    }
}
