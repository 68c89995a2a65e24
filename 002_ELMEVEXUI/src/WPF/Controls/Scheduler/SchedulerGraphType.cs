/*
 * Lists the three graph drawing kinds: line, step, and step with fill.
 */
namespace ELMEVEX.UI.WPF.Controls.Scheduler {

  public enum SchedulerGraphType {

    Line,

    Step,

    StepWithFill

  }
}
