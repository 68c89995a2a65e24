/*
 * Abstract base for the data a resource view shows. A subclass supplies row, column and content
 * data through the abstract load methods, while the base holds six descriptors that say how to
 * read bucket, task, row, column and summary objects. The two shorter constructors chain into the
 * descriptor-taking one, which builds the descriptors from component types and accessor objects,
 * so every path ends in the same null checks and assignments. The descriptors are fixed once
 * construction finishes, and Reset is a virtual hook with no behaviour in this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ELMEVEX.ComponentModel;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView
{
	public abstract class ResourceViewDataSource : IResourceViewDataSource
	{
		public abstract IList<object> LoadRows();
		public abstract IList<object> LoadColumns();

		/// <summary>
		/// Unlike the row and column loaders, this one returns nothing; the subclass fills the view
		/// it is handed.
		/// </summary>
		public abstract void LoadContent(ResourceViewDataSourceView view);

		/// <summary>
		/// Private setters that only the constructor assigns, so a data source keeps the same
		/// descriptors for its whole life.
		/// </summary>
		public ResourceViewTaskAccessorDescriptor TaskDescriptor { get; private set; }
		public ResourceViewBucketAccessorDescriptor BucketDescriptor { get; private set; }
		public ResourceViewRowColumnAccessorDescriptor RowDescriptor { get; private set; }
		public ResourceViewRowColumnAccessorDescriptor ColumnDescriptor { get; private set; }
		public ResourceViewSummaryAccessorDescriptor RowSummaryDescriptor { get; private set; }
		public ResourceViewSummaryAccessorDescriptor ColumnSummaryDescriptor { get; private set; }

		/// <summary>
		/// Row and column component types default to object, so the row, column and summary
		/// descriptors are all built for plain object.
		/// </summary>
		public ResourceViewDataSource(Type bucketComponentType, object bucketRowAccessor, object bucketColumnAccessor, Type taskComponentType, object taskBucketAccessor)
			: this(bucketComponentType, bucketRowAccessor, bucketColumnAccessor, taskComponentType, taskBucketAccessor, typeof(object), typeof(object))
		{
		}

		/// <summary>
		/// Each of the row and column types feeds two descriptors, one for header text and one for
		/// summary text, so a header and its summary share one component type.
		/// </summary>
		public ResourceViewDataSource(Type bucketComponentType, object bucketRowAccessor, object bucketColumnAccessor, Type taskComponentType, object taskBucketAccessor, Type rowComponentType, Type columnCompontentType)
			: this(new ResourceViewBucketAccessorDescriptor(bucketComponentType, bucketRowAccessor, bucketColumnAccessor), new ResourceViewTaskAccessorDescriptor(taskComponentType, taskBucketAccessor), new ResourceViewRowColumnAccessorDescriptor(rowComponentType), new ResourceViewRowColumnAccessorDescriptor(columnCompontentType), new ResourceViewSummaryAccessorDescriptor(rowComponentType), new ResourceViewSummaryAccessorDescriptor(columnCompontentType))
		{
		}

		/// <summary>
		/// All six descriptors are required, and a null argument throws before any property is
		/// assigned.
		/// </summary>
		public ResourceViewDataSource(ResourceViewBucketAccessorDescriptor basketDescriptor, ResourceViewTaskAccessorDescriptor taskDescriptor, ResourceViewRowColumnAccessorDescriptor rowDescriptor, ResourceViewRowColumnAccessorDescriptor columnDescriptor, ResourceViewSummaryAccessorDescriptor rowSummaryDescriptor, ResourceViewSummaryAccessorDescriptor columnSummaryDescriptor)
		{
			Guard.ArgumentNotNull(basketDescriptor, "basketDescriptor");
			Guard.ArgumentNotNull(taskDescriptor, "taskDescriptor");
			Guard.ArgumentNotNull(rowDescriptor, "rowDescriptor");
			Guard.ArgumentNotNull(columnDescriptor, "columnDescriptor");
			Guard.ArgumentNotNull(rowSummaryDescriptor, "rowSummaryDescriptor");
			Guard.ArgumentNotNull(columnSummaryDescriptor, "columnSummaryDescriptor");

			this.BucketDescriptor = basketDescriptor;
			this.TaskDescriptor = taskDescriptor;
			this.RowDescriptor = rowDescriptor;
			this.ColumnDescriptor = columnDescriptor;
			this.RowSummaryDescriptor = rowSummaryDescriptor;
			this.ColumnSummaryDescriptor = columnSummaryDescriptor;
		}

		/// <summary>
		/// Does nothing in this class; a subclass may override it.
		/// </summary>
		public virtual void Reset()
		{
		}
	}
}
