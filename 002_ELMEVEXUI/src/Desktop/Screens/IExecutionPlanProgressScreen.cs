/*
 * Declares a disposable dialog for an ExecutionPlan with a cancel toggle, where ShowDialog returns
 * a Boolean.
 */
using System;
using ELMEVEX.Threading;

namespace ELMEVEX.UI.Desktop.Screens {

  public interface IExecutionPlanProgressScreen: IDisposable {

    Boolean AllowCancel { get; set; }

    ExecutionPlan Plan { get; set; }

    bool ShowDialog();

  }

}
