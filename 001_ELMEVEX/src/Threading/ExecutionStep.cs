/*
 * Abstract base for plan steps. It holds the title and the options that ExecutionPlan reads when
 * scheduling. It also declares the lifecycle the plan drives on every run: Prepare resets the step
 * to Pending, Execute runs it with the token and dispatcher, and Finish aborts a step left
 * unfinished. Implementations report their outcome through Status and Exception and signal
 * Completed, which the plan and BackgroundPlanExecutor rely on.
 */
using System;
using System.Threading;
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	using System.ComponentModel;
	using System.Windows.Threading;

	public abstract class ExecutionStep
	{
		/***********************************************************************/
		// Events
		/***********************************************************************/
		public abstract event EventHandler Completed;
		public abstract event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		protected ExecutionStep(string title, ExecutionStepOptions options)
		{
			// Options must be non-null because the plan reads them for every step. A null title is
			// allowed, and ToString then returns null.
			Guard.ArgumentNotNull(options, nameof(options));

			Title = title;
			Options = options;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public string Title { get; }
		public ExecutionStepOptions Options { get; }
		public abstract bool IsDynamicChildPlan { get; }
		public abstract ExecutionPlan ChildPlan { get; }
		public abstract ExecutionStatus Status { get; }
		public abstract Exception Exception { get; }
		public abstract bool CanTrackProgress { get; }
		internal ExecutionPlan Plan { get; set; }

		/***********************************************************************/
		// Methods
		/***********************************************************************/
		internal abstract void Prepare();
		internal abstract void Execute(CancellationToken token, Dispatcher dispatcher);
		internal abstract void Finish();

		/**************************************************************************/
		// Overrides
		/**************************************************************************/

		public override string ToString()
		{
			return Title;
		}
	}
}
