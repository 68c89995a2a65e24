/*
 * Declares a scheduler data source with task and element accessor descriptors, an untyped element
 * loader, LoadContent taking a SchedulerDataSourceView, icons keyed by string, and Reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ELMEVEX.UI.WPF.Controls.Scheduler {

  public interface ISchedulerDataSource {

    SchedulerTaskAccessorDescriptor TaskDescriptor { get; }

    SchedulerElementAccessorDescriptor ElementDescriptor { get; }

    IList<Object> LoadElements();

    void LoadContent(SchedulerDataSourceView view);

    IDictionary<String, BitmapSource> LoadIcons();

    void Reset();

  }
}
