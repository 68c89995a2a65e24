/*
 * Declares the source that a resource view reads from. It provides accessor descriptors for tasks,
 * buckets, rows, columns, and row and column summaries, and loaders that return rows and columns
 * as untyped lists. LoadContent takes a ResourceViewDataSourceView, and Reset is declared
 * alongside.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {

  public interface IResourceViewDataSource {

    ResourceViewTaskAccessorDescriptor TaskDescriptor { get; }

    ResourceViewBucketAccessorDescriptor BucketDescriptor { get; }

    ResourceViewRowColumnAccessorDescriptor RowDescriptor { get; }

    ResourceViewRowColumnAccessorDescriptor ColumnDescriptor { get; }

    ResourceViewSummaryAccessorDescriptor RowSummaryDescriptor { get; }

    ResourceViewSummaryAccessorDescriptor ColumnSummaryDescriptor { get; }

    IList<Object> LoadRows();

    IList<Object> LoadColumns();

    void LoadContent(ResourceViewDataSourceView view);

    void Reset();

  }
}
