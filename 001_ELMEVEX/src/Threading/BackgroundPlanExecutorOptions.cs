/*
 * Settings that BackgroundPlanExecutor reads when a run starts and on each plan progress event.
 * With the defaults, progress is reported and individual steps add their own progress.
 */
namespace ELMEVEX.Threading
{
	public class BackgroundPlanExecutorOptions
	{
		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public bool ReportProgress { get; set; } = true;
		public BackgroundPlanExecutorReportProgressLevel ReportProgressLevel { get; set; } = BackgroundPlanExecutorReportProgressLevel.PlanStep;
	}
}
