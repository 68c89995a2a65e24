/*
 * Immutable payload posted to BackgroundPlanExecutor subscribers. Progress is a fraction of the
 * whole plan, so 0.5 means half. CurrentStepTitle is the running step's title, and
 * CurrentStepState is the UserState of that step's own progress event.
 */
using System;

namespace ELMEVEX.Threading
{
	public class BackgroundPlanExecutorProgressEventArgs : EventArgs
	{
		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public BackgroundPlanExecutorProgressEventArgs(double progress, string currentStepTitle)
		{
			// This two-argument form leaves CurrentStepState null.
			Progress = progress;
			CurrentStepTitle = currentStepTitle;
		}

		public BackgroundPlanExecutorProgressEventArgs(double progress, string currentStepTitle, object currentStepState)
		{
			Progress = progress;
			CurrentStepTitle = currentStepTitle;
			CurrentStepState = currentStepState;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public double Progress { get; }
		public string CurrentStepTitle { get; }
		public object CurrentStepState { get; }
	}
}
