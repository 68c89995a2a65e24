using System;
using System.Collections.Generic;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.Scheduler
{
	/// <summary>
	/// Base class for all <see cref="SchedulerControl"/> data sources. It specifies accessors for element accessor and time accessor.
	/// </summary>
	public abstract class SchedulerDataSource : ISchedulerDataSource
	{
		#region Descriptors

		/// <summary>
		/// Gets the task accessor descriptor.
		/// </summary>
		/// <value>The task accessor descriptor.</value>
		public SchedulerTaskAccessorDescriptor TaskDescriptor { get; private set; }

		/// <summary>
		/// Gets the element accessor descriptor.
		/// </summary>
		/// <value>The element accessor descriptor.</value>
		public SchedulerElementAccessorDescriptor ElementDescriptor { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SchedulerDataSource"/> class.
		/// </summary>
		/// <param name="componentType">Type of the component.</param>
		/// <param name="intervalAccessor">The event time accessor.</param>
		/// <param name="elementAccessor">The element accessor.</param>
		public SchedulerDataSource(Type componentType, object intervalAccessor, object elementAccessor) : this(new SchedulerTaskAccessorDescriptor(componentType, intervalAccessor, elementAccessor), new SchedulerElementAccessorDescriptor())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SchedulerDataSource"/> class.
		/// </summary>
		/// <param name="taskDescriptor">The element accessor descriptor.</param>
		/// <param name="elementDescriptor">The element descriptor.</param>
		public SchedulerDataSource(SchedulerTaskAccessorDescriptor taskDescriptor, SchedulerElementAccessorDescriptor elementDescriptor)
		{
			// Both descriptors are required, so TaskDescriptor and ElementDescriptor are never
			// null once constructed.
			Guard.ArgumentNotNull(taskDescriptor, "taskDescriptor");
			Guard.ArgumentNotNull(elementDescriptor, "elementDescriptor");

			// The descriptors are set only here; later code can read them without null checks.
			TaskDescriptor = taskDescriptor;
			ElementDescriptor = elementDescriptor;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the elements.
		/// </summary>
		/// <returns>Result list of elements.</returns>
		public abstract IList<object> LoadElements();

		/// <summary>
		/// Loads the events of the view.
		/// </summary>
		/// <param name="view">The <see cref="SchedulerDataSourceView"/>.</param>
		public abstract void LoadContent(SchedulerDataSourceView view);

		/// <summary>
		/// Load events icons.
		/// </summary>
		/// <returns>The collection of <seealso cref="System.Windows.Media.Imaging.BitmapSource"/> icons.</returns>
		public virtual IDictionary<string, System.Windows.Media.Imaging.BitmapSource> LoadIcons()
		{
			// A null result is allowed; SchedulerDataSourceView replaces it with an empty
			// dictionary.
			return null;
		}

		/// <summary>
		/// Resets data in data source.
		/// </summary>
		public virtual void Reset()
		{
		}

		#endregion
	}
}
