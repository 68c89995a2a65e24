/*
 * Collects everything one scheduler display needs: tasks, links between tasks, per-element work
 * times and graphs, time and interval markers, and time-scale labels. The data source's task
 * descriptor supplies two delegates that read a task object's element and time interval; AddTask
 * calls them once, and AddConnection goes through AddTask for both ends. Each nested internal type
 * holds the values given when it was added, plus settable layout fields such as positions, shifts,
 * Bounds and Visible that other code assigns. The time header, for example, reads IntervalMarkers,
 * TimeScaleSections and TimeScaleLines from the control's View and draws them at those positions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler
{
	#region Types

	/// <summary>
	/// Creates view of the <see cref="SchedulerControl"/> tasks.
	/// </summary>
	public class SchedulerDataSourceView
	{
		#region Internal fields

		/// <summary>
		/// Both are copied from the data source's task descriptor and stay null when the
		/// constructor gets no data source, as Icons does too.
		/// </summary>
		private readonly Func<object, DateTimeInterval> m_intervalDelegate;
		private readonly Func<object, object> m_elementDelegate;

		#endregion

		#region Internal properties

		/// <summary>
		/// Keyed by the caller's own task object, so the duplicate check in AddTask and the lookup
		/// in AddTaskIcon use that object's equality.
		/// </summary>
		internal IDictionary<object, Task> Tasks { get; private set; }
		internal IList<Connection> Connections { get; private set; }
		internal IList<WorkTime> WorkTimes { get; private set; }
		internal IList<ElementGraph> Graphs { get; private set; }
		internal IList<TimeMarker> Markers { get; private set; }
		internal IList<IntervalMarker> IntervalMarkers { get; private set; }
		internal IDictionary<string, BitmapSource> Icons { get; private set; }
		internal IList<TimeScaleSection> TimeScaleSections { get; private set; }
		internal IList<TimeScaleLine> TimeScaleLines { get; private set; }
		internal Double NowPossition { get; set; }

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the elements to display.
		/// </summary>
		/// <value>The elements.</value>
		public IList<object> Elements { get; private set; }

		/// <summary>
		/// Gets the interval to display.
		/// </summary>
		/// <value>The interval.</value>
		public DateTimeInterval Interval { get; private set; }

		/// <summary>
		/// Gets the selected tasks.
		/// </summary>
		/// <value>The selected tasks.</value>
		public IList<object> SelectedTasks { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SchedulerDataSourceView"/> class.
		/// </summary>
		/// <param name="dataSource">The data source.</param>
		/// <param name="elements">The elements.</param>
		/// <param name="interval">The interval.</param>
		/// <param name="selectedTasks">The selected tasks.</param>
		public SchedulerDataSourceView(ISchedulerDataSource dataSource, IEnumerable<object> elements, DateTimeInterval interval, IEnumerable<object> selectedTasks)
		{
			// With a null data source only this block is skipped; every list below is still
			// created, so markers, work times and graphs can still be added.
			if (dataSource != null)
			{
				var descriptor = dataSource.TaskDescriptor;
				m_intervalDelegate = descriptor.IntervalDelegate;
				m_elementDelegate = descriptor.ElementDelegate;
				// The base data source's LoadIcons returns null, so an empty dictionary is put in
				// its place and readers can look up icon names without a null check.
				Icons = dataSource.LoadIcons() ?? new Dictionary<string, BitmapSource>();
			}

			Elements = new ListCollectionView<object>(elements);
			Interval = interval;
			SelectedTasks = new ListCollectionView<object>(selectedTasks);
			Tasks = new Dictionary<object, Task>();
			Connections = new List<Connection>();
			WorkTimes = new List<WorkTime>();
			Graphs = new List<ElementGraph>();
			Markers = new List<TimeMarker>();
			IntervalMarkers = new List<IntervalMarker>();
			TimeScaleSections = new List<TimeScaleSection>();
			TimeScaleLines = new List<TimeScaleLine>();
		}

		#endregion

		#region Methods

		#region Add

		/// <summary>
		/// Adds the task.
		/// </summary>
		/// <param name="task">The task.</param>
		public void AddTask(object task)
		{
			// A task object added a second time is ignored and the first Task is kept, so a
			// changed interval or element on that object is not read again.
			if (Tasks.ContainsKey(task))
			{
				return;
			}
			// The element and interval are read once, here, through the descriptor delegates.
			var t = new Task(task, m_elementDelegate(task), m_intervalDelegate(task));
			Tasks.Add(task, t);
		}

		/// <summary>
		/// Adds the connection.
		/// </summary>
		/// <param name="taskA">The task A.</param>
		/// <param name="taskB">The task B.</param>
		/// <param name="oneWay">if set to <c>true</c> [one way].</param>
		/// <param name="color">The color.</param>
		public void AddConnection(object taskA, object taskB, bool oneWay , Color color)
		{
			// Both ends are registered first, so every connection's task objects have entries in
			// Tasks. The connection itself is not checked for duplicates: adding the same pair
			// twice stores two links.
			AddTask(taskA);
			AddTask(taskB);
			Connections.Add(new Connection(taskA, taskB, oneWay, color));
		}

		/// <summary>
		/// Adds the work time.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="interval">The interval.</param>
		public void AddWorkTime(object element, DateTimeInterval interval)
		{
			// Color stays null in this overload; the element is not checked against Elements,
			// unlike AddGraph.
			WorkTimes.Add(new WorkTime(element, interval));
		}

		/// <summary>
		/// Adds the work time.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="interval">The interval.</param>
		/// <param name="color">The color.</param>
		public void AddWorkTime(object element, DateTimeInterval interval, Color color)
		{
			WorkTimes.Add(new WorkTime(element, interval) { Color = color });
		}

		/// <summary>
		/// Adds the graph.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="graph">The graph.</param>
		public void AddGraph(object element, SchedulerGraph graph)
		{
			Guard.ArgumentNotNull(graph, "graph");
			// Runs after the null check on graph, so a null graph throws even for an unknown
			// element, while a valid graph for an element not in Elements is dropped without
			// notice.
			if (!Elements.Contains(element))
			{
				return;
			}
			Graphs.Add(new ElementGraph { Element = element, Grap = graph });
		}

		/// <summary>
		/// Adds the marker.
		/// </summary>
		/// <param name="dateTime">The date time.</param>
		/// <param name="color">The color.</param>
		public void AddMarker(DateTime dateTime, Color color)
		{
			// The marker gets a null element, so it is not tied to any one element.
			AddMarker(null, dateTime, color);
		}

		/// <summary>
		/// Adds the marker.
		/// </summary>
		/// <param name="dateTime">The date time.</param>
		/// <param name="color">The color.</param>
		/// <param name="element">The element.</param>
		public void AddMarker(object element, DateTime dateTime, Color color)
		{
			Markers.Add(new TimeMarker(element, dateTime, color));
		}

		/// <summary>
		/// Adds the interval marker.
		/// </summary>
		/// <param name="interval">The interval.</param>
		/// <param name="color">The color.</param>
		public void AddIntervalMarker(DateTimeInterval interval, Color color)
		{
			IntervalMarkers.Add(new IntervalMarker(interval, color));
		}

		/// <summary>
		/// Adds the task icon.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="iconName">Name of the icon.</param>
		public void AddTaskIcon(object task, string iconName)
		{
			// Icons attach only to tasks already added through AddTask or AddConnection; for any
			// other object the call does nothing. The same icon name added twice is stored twice.
			var t = Tasks.TryGetValueDefault(task, null);
			if (t == null)
			{
				return;
			}
			t.Icons.Add(iconName);
		}

		#endregion

		#region Sort

		/// <summary>
		/// Sorts the connections by color.
		/// </summary>
		public void SortConnectionsByColor()
		{
			// The default order compares the sum R+G+B. For example, (255,0,0) sums to 255 and
			// sorts before (0,128,128), which sums to 256. Alpha is ignored, and colors with equal
			// sums keep their order because OrderBy is stable.
			SortConnectionsByColor(new DelegateComparer<Color>((x, y) => (x.R + x.G + x.B).CompareTo(y.R + y.G + y.B)));
		}

		/// <summary>
		/// Sorts the connections by color.
		/// </summary>
		/// <param name="comparer">The comparer.</param>
		public void SortConnectionsByColor(IComparer<Color> comparer)
		{
			// The property gets a new sorted list instead of sorting in place, so any reference
			// taken to the old Connections list keeps the old order.
			Connections = Connections.OrderBy(x => x.Color, comparer).ToList();
		}

		#endregion

		#endregion
	}

	#region SchedulerDataSourceView Types

	/// <summary>
	/// Wraps one caller task object together with the element and interval captured by AddTask. Its
	/// positions, shifts, Bounds, flags and connection counts are set by other code.
	/// </summary>
	internal class Task
	{
		#region Properties

		public Object Data { get; private set; }

		public Object Element { get; set; }

		public DateTimeInterval Interval { get; set; }

		public Double StartPosition { get; set; }

		public Double EndPosition { get; set; }

		public Double StartShift { get; set; }

		public Double EndShift { get; set; }

		/// <summary>
		/// True as soon as either connection count is above zero; this class never changes those
		/// counts itself.
		/// </summary>
		public Boolean UseWithConnection
		{
			get { return InputConnectionCount > 0 || OutputConnectionCount > 0; }
		}

		public Boolean Visible { get; set; }

		public Boolean Selected { get; set; }

		public Rect Bounds { get; set; }

		public int InputConnectionCount { get; set; }

		public int OutputConnectionCount { get; set; }

		public IList<string> Icons { get; set; } = new List<string>();

		#endregion

		#region Constructors

		public Task(object data, object element, DateTimeInterval interval)
		{
			Data = data;
			Element = element;
			Interval = interval;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Open-interval overlap, so touching ends do not count. For example, a task at 10..20
		/// intersects 15..25 but not 20..30.
		/// </summary>
		public bool IntersectsWith(Double start, Double end)
		{
			return end > StartPosition && start < EndPosition;
		}

		public bool IntersectsWith(Task task)
		{
			return task.EndPosition > StartPosition && task.StartPosition < EndPosition;
		}

		#endregion
	}

	/// <summary>
	/// One element's work interval. A null Color means the overload without a color was used.
	/// </summary>
	internal class WorkTime
	{
		#region Properties

		public Object Element { get; private set; }

		public DateTimeInterval Interval { get; private set; }

		public Rect Bounds { get; set; }

		public Color? Color { get; set; }

		#endregion

		#region Constructors

		public WorkTime(object element, DateTimeInterval interval)
		{
			Element = element;
			Interval = interval;
		}

		#endregion	
	}

	/// <summary>
	/// Stores the raw task objects passed to AddConnection. StartTask, EndTask, Points and the
	/// connection indexes are left unset here.
	/// </summary>
	internal class Connection
	{
		#region Properties

		public Object StartTaskData { get; private set; }

		public Object EndTaskData { get; private set; }

		public Boolean OneWay { get; private set; }

		public Task StartTask { get; set; }

		public Task EndTask { get; set; }

		public Point[] Points { get; set; }

		public int InputConnectionIndex { get; set; }

		public int OutputConnectionIndex { get; set; }

		public Color Color { get; private set; }

		#endregion

		#region Constructors

		public Connection(object taskA, object taskB, bool oneWay, Color color)
		{
			StartTaskData = taskA;
			EndTaskData = taskB;
			OneWay = oneWay;
			Color = color;
		}

		#endregion
	}

	#region Markers

	/// <summary>
	/// A titled span of the time axis between StartPosition and EndPosition.
	/// </summary>
	internal class TimeScaleSection
	{
		#region Properties

		public DateTime DateTime { get; set; }

		public Double StartPosition { get; set; }

		public Double EndPosition { get; set; }

		public string Title { get; set; }

		#endregion
	}

	internal class TimeScaleLine
	{
		#region Properties

		public DateTime DateTime { get; set; }

		public Double Possition { get; set; }

		public string Title { get; set; }

		#endregion
	}

	#endregion

	internal class ElementGraph
	{
		#region Properties

		public Object Element { get; set; }

		public Boolean Visible { get; set; }

		public SchedulerGraph Grap { get; set; }

		public Double ScaleMinValue { get; set; }

		public Double ScaleMaxValue { get; set; }

		public Double VisibleMinValue { get; set; }

		public Double VisibleMaxValue { get; set; }

		public int StartPointIndex { get; set; }

		public int EndPointIndex { get; set; }

		#endregion
	}

	/// <summary>
	/// Element is null when the marker came from the AddMarker overload without an element.
	/// </summary>
	internal class TimeMarker
	{
		#region Properties

		public Object Element { get; private set; }

		public DateTime DateTime { get; private set; }

		public Color Color { get; private set; }

		public Double DateTimePossition { get; set; }

		public Double StartShift { get; set; }

		public Double EndShift { get; set; }

		public Boolean Visible { get; set; }

		#endregion

		#region Constructors

		public TimeMarker(object element, DateTime dateTime, Color color)
		{
			Element = element;
			DateTime = dateTime;
			Color = color;
		}

		#endregion
	}

	/// <summary>
	/// A colored span of time drawn as a band in the header between its two positions.
	/// </summary>
	internal class IntervalMarker
	{
		#region Properties

		public DateTimeInterval Interval { get; private set; }

		public Color Color { get; private set; }

		public Double StarIntervalPosition { get; set; }

		public Double EndIntervalPosition { get; set; }

		public Boolean Visible { get; set; }

		#endregion

		#region Constructors

		public IntervalMarker(DateTimeInterval interval, Color color)
		{
			Interval = interval;
			Color = color;
		}

		#endregion
	}

	#endregion

	#endregion
}
