/*
 * Carries the ExecutionStep an event concerns, set once at construction.
 */
using System;

namespace ELMEVEX.Threading
{
    public class ExecutionStepEventArgs : EventArgs
    {
        public ExecutionStep Step { get; }
        public ExecutionStepEventArgs(ExecutionStep step)
        {
            Step = step;
        }
    }
}
