namespace ELMEVEX.Threading
{
    /// <summary>
    /// Defined levels of progress of background plan execution
    /// </summary>
    public enum BackgroundPlanExecutorReportProgressLevel: int
    {
        /// <summary>
        /// Progress may be reported for the whole plan or for each step.
        /// </summary>
        Plan,
        PlanStep
    }

    /// <summary>
    /// Status of plan which was passed to background execution
    /// </summary>
    public enum BackgroundPlanExecutorStatus: int
    {
        /// <summary>
        /// None means the plan has not started.
        /// </summary>
        None,
        Executing,
        Completed,
        Aborted
    }

}
