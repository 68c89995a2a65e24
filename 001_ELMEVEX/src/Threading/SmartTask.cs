/*
 * Runs a given delegate as the task body; the second form passes the task itself so the body can
 * read its state.
 */
using System;

namespace ELMEVEX.Threading
{
    public class SmartTask : SmartTaskBase
    {
        private readonly Action<SmartTask> m_action;
        public SmartTask(Action action)
        {
            m_action = (s) => action();
        }
        public SmartTask(Action<SmartTask> action)
        {
            m_action = action;
        }
        protected override void Execute()
        {
            m_action(this);
        }
    }
}
