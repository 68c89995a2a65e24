using System;
using System.Windows;
using System.Windows.Media;
using ELMEVEX.UI.WPF.Controls.GridView;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.UI.WPF.Tools;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {
    #region EventArgs

    /// <summary>
    /// Supplies the information of a <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> header's event.
    /// </summary>
    public class ResourceHeaderElementEventArgs : EventArgs {

        /// <summary>
        /// Gets the element corresponding to the header related to the event.
        /// </summary>
        public object Element { get; }

        /// <summary>
        /// Creates a new instance of <see cref="ResourceHeaderElementEventArgs"/> class describing the header corrsponding to the defined element.
        /// </summary>
        public ResourceHeaderElementEventArgs(object element) {
            // Null is rejected in all of these event arguments, so handlers can read the element
            // without checking it.
            ELMEVEX.Utils.Guard.ArgumentNotNull(element, "element");
            this.Element = element;
        }

    }

    /// <summary>
    /// Supplies the information of a <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> header's event.
    /// </summary>
    public class ResourceBucketEventArgs : EventArgs {
        /// <summary>
        /// Gets the element corresponding to the header related to the event.
        /// </summary>
        public object Bucket { get; }

        /// <summary>
        /// Creates a new instance of <see cref="ResourceBucketEventArgs"/> class describing the header corrsponding to the defined element.
        /// </summary>
        public ResourceBucketEventArgs(object bucket) {
            ELMEVEX.Utils.Guard.ArgumentNotNull(bucket, "bucket");
            this.Bucket = bucket;
        }
    }

    /// <summary>
    /// Supplies the information of a <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> task's event.
    /// </summary>
    public class ResourceTaskEventArgs : EventArgs {
        /// <summary>
        /// Gets the element corresponding to the task related to the event.
        /// </summary>
        public object Task { get; }

        /// <summary>
        /// Creates a new instance of <see cref="ResourceTaskEventArgs"/> class describing the task corrsponding to the defined element.
        /// </summary>
        public ResourceTaskEventArgs(object task) {
            ELMEVEX.Utils.Guard.ArgumentNotNull(task, "task");
            this.Task = task;
        }
    }

    /// <summary>
    /// Supplies the information of a <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> task's event.
    /// </summary>
    public class ResourceTaskMovingEventArgs : ResourceTaskEventArgs {
        /// <summary>
        /// Gets the destination of the moved element
        /// </summary>
        /// <value>The Cell containing previous this event.</value>
        public object Bucket { get; set; }

        /// <summary>
        /// When this proeprty is set to <see langword="true"/> by the action performed on throw event, the move of the <see cref="ResourceTaskEventArgs.Task"/> is canceled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="ResourceTaskMovingEventArgs"/> class.
        /// </summary>
        public ResourceTaskMovingEventArgs(object task, object bucket)
            : base(task) {
            ELMEVEX.Utils.Guard.ArgumentNotNull(bucket, "bucket");
            this.Bucket = bucket;
        }
    }

    /// <summary>
    /// Supplies the information of a <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> task's event.
    /// </summary>
    public class ResourceTaskMovedEventArgs : ResourceTaskEventArgs {
        /// <summary>
        /// Gets the destination of the moved element
        /// </summary>
        /// <value>The Cell containing previous this event.</value>
        public object Bucket { get; }

        /// <summary>
        /// Creates a new instance of <see cref="ResourceTaskMovedEventArgs"/> class.
        /// </summary>
        public ResourceTaskMovedEventArgs(object element, object bucket)
            : base(element) {
            ELMEVEX.Utils.Guard.ArgumentNotNull(bucket, "bucket");
            this.Bucket = bucket;
        }
    }

    /// <summary>
    /// Raised for custom drawing. Bounds and Data can be changed by the handler; the context,
    /// background and transform are fixed for the call.
    /// </summary>
    public class ResourceCustomDrawObjectEventArgs : EventArgs {
		public Rect Bounds { get; set; }

		/// <summary>
		/// Draw element in Bounds
		/// </summary>
		public object Data { get; set; }

		/// <summary>
		/// General parameters for drawing
		/// </summary>
        public GridViewDrawingContext Context { get; }

        /// <summary>
        /// Bitmap representing background of the scheduler
        /// (for drawing transparency)
        /// </summary>
        public DrawingBitmap BackgroundBitmap { get; }

		/// <summary>
		/// Transformation of a custom drawing
		/// (e.g. changes of vertical / horizontal orientation
		/// </summary>
		public IOrientationTransform Transform { get; }

        internal ResourceCustomDrawObjectEventArgs(object data, Rect bounds, GridViewDrawingContext context, DrawingBitmap backgroundBitmap, IOrientationTransform transform) {
            Bounds = bounds;
            this.Data = data;
            Context = context;
            BackgroundBitmap = backgroundBitmap;
            Transform = transform;
		}
    }
    #endregion
}
