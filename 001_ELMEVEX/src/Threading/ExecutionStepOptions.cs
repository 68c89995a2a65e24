/*
 * A settable bag of per-step choices: async running, which async steps to wait on and how,
 * dispatcher invocation, and continuing after failure. New instances hold false, null or the
 * enum's zero value.
 */
using System.Collections.Generic;
using System.Windows.Threading;

namespace ELMEVEX.Threading
{
    public class ExecutionStepOptions
    {
        #region Public Properties

        public bool AsyncEnabled { get; set; }
        public IList<ExecutionStep> RequiredAsyncSteps { get; set; }
        public ExecutionStepWaitMode RequiredAsyncStepsMode { get; set; }
        public bool InvokeEnabled { get; set; }
        public Dispatcher Dispatcher { get; set; }
        public bool ContinueOnFail { get; set; }
        #endregion

        public ExecutionStepOptions()
        {
        }
    }
}
