/*
 * Carries a background job's typed input, and lets the job set a typed result and cancel the run.
 */
using System.ComponentModel;

namespace ELMEVEX.Forms
{
    public class SmartDoWorkEventArgs<T, R> : CancelEventArgs
    {
        public T Argument { get; private set; }
        public R Result { get; set; }

        public SmartDoWorkEventArgs(T argument)
        {
            Argument = argument;
        }
    }
}
