/*
 * Holds the per-item state that a resource view lays out. A Bucket is a cell placed at a row and
 * column, and each Task records the bucket its item belongs to. ResourceViewDataSourceView reads
 * the row, column and task-bucket lookup delegates from the data source's descriptors once, when
 * it is constructed. AddBucket and AddTask then use those delegates to turn each added item into a
 * Bucket or Task, stored in dictionaries keyed by the item itself.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.WPF.Tools;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {
    /// <summary>
    /// Layout and selection state for one task item. Bucket holds whatever the task descriptor's
    /// bucket delegate returned for the item, not a Bucket instance built here.
    /// </summary>
    internal class Task {
        public object Data { get; }
        public object Bucket { get; set; }
        public bool UseWithConnection { get; set; }
        public bool Visible { get; set; }
        public bool Selected { get; set; }
        public Rect Bounds { get; set; }

        public Task(object data, object bucket) {
            this.Data = data;
            this.Bucket = bucket;
        }
    }

    /// <summary>
    /// Row and Column are resolved once, when the bucket is added, and are not recomputed if the
    /// underlying item changes later.
    /// </summary>
    internal class Bucket {
        public object Data { get; }
        public object Row { get; }
        public object Column { get; }
        public IList<Task> Tasks { get; } = new List<Task>();
        public bool Visible { get; set; }
        public Rect Bounds { get; private set; }
        private Rect _bounds = Rect.Empty;
        public Rect HeaderBounds { get; private set; } = Rect.Empty;
        public Rect ContentBounds { get; private set; } = Rect.Empty;

        public Bucket(object data, object row, object column) {
            Data = data;
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Splits the bounds into a header strip of headerSize on the chosen side and the remaining
        /// content area. For example, bounds (0,0,100,50) with headerSize 20 and Left alignment
        /// give header (0,0,20,50) and content (20,0,80,50). With Top alignment they give header
        /// (0,0,100,20) and content (0,20,100,30).
        /// </summary>
        public void SetBounds(Rect bounds, int headerSize, ResourceViewBucketHeaderAlignment bucketHeaderAlignment) {
            Bounds = bounds;
            switch (bucketHeaderAlignment) {
                case ResourceViewBucketHeaderAlignment.Left:
                    HeaderBounds = new Rect(Bounds.TopLeft, new Size(headerSize, Bounds.Height));
                    
                    ContentBounds = new Rect(HeaderBounds.TopRight, Bounds.BottomRight);
                    break;
                case ResourceViewBucketHeaderAlignment.Top:
                    HeaderBounds = new Rect(Bounds.TopLeft, new Size(Bounds.Width, headerSize));
                    ContentBounds = new Rect(HeaderBounds.BottomLeft, Bounds.BottomRight);
                    break;
                case ResourceViewBucketHeaderAlignment.Right:
                    // The content is sized first and the header takes the rest up to the right
                    // edge. A headerSize larger than the width makes a negative Size, which WPF
                    // rejects with an exception, and the Bottom case does the same with height.
                    ContentBounds = new Rect(Bounds.TopLeft, new Size(Bounds.Width - headerSize, Bounds.Height));
                    HeaderBounds = new Rect(ContentBounds.TopRight, Bounds.BottomRight);
                    break;
                case ResourceViewBucketHeaderAlignment.Bottom:
                    ContentBounds = new Rect(Bounds.TopLeft, new Size(Bounds.Width, Bounds.Height - headerSize));
                    HeaderBounds = new Rect(ContentBounds.BottomLeft, Bounds.BottomRight);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public class ResourceViewDataSourceView {
        private readonly Func<object, object> m_rowDelegate;
        private readonly Func<object, object> m_columnDelegate;
        private readonly Func<object, object> m_BucketDelegate;
        public IList<object> Rows { get; }
        public IList<object> Columns { get; }
        public IList<object> SelectedTasks { get; }
        /// <summary>
        /// Keyed by the caller's data objects, so lookups rely on those objects' own Equals and
        /// GetHashCode.
        /// </summary>
        internal IDictionary<object, Bucket> Buckets { get; }
        internal IDictionary<object, Task> Tasks { get; }

        public ResourceViewDataSourceView(IResourceViewDataSource dataSource, IEnumerable<object> rows, IEnumerable<object> columns, IEnumerable<object> selectedTasks) {
            // Without a data source, all three lookup delegates stay null.
            if (dataSource != null) {
                var d = dataSource.BucketDescriptor;
                m_rowDelegate = d.RowDelegate;
                m_columnDelegate = d.ColumnDelegate;

                var sd = dataSource.TaskDescriptor;
                m_BucketDelegate = sd.BucketDelegate;
            }

            Rows = new ListCollectionView<object>(rows);
            Columns = new ListCollectionView<object>(columns);
            SelectedTasks = new ListCollectionView<object>(selectedTasks);
            Buckets = new Dictionary<object, Bucket>();
            Tasks = new Dictionary<object, Task>();
        }

        public void AddBucket(object Bucket) {
            // An item already present is skipped, so adding it again keeps the first Bucket and
            // the row and column computed then.
            if (!Buckets.ContainsKey(Bucket)) {
                Buckets.Add(Bucket, new Bucket(Bucket, m_rowDelegate(Bucket), m_columnDelegate(Bucket)));
            }
        }

        /// <summary>
        /// The parameter hides the Buckets property inside this method, but AddBucket still writes
        /// to the property.
        /// </summary>
        public void AddBuckets(List<object> Buckets) {
            foreach (var b in Buckets) {
                AddBucket(b);
            }
        }

        public void AddTask(object task) {
            // A task already present is skipped, and its bucket is not re-evaluated.
            if (!Tasks.ContainsKey(task)) {
                Tasks.Add(task, new Task(task, m_BucketDelegate(task)));
            }
        }

        public void AddTasks(List<object> tasks) {
            foreach (var b in tasks) {
                AddTask(b);
            }
        }
    }
}
