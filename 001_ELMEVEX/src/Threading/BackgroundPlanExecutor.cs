/*
 * Runs an ExecutionPlan on a thread-pool task and posts its completion and progress back to the
 * dispatcher of the thread that called Execute. m_dispatcher doubles as the running flag. Execute
 * sets it, and whichever of task completion, Cancel or Dispose clears it first wins, so Completed
 * is posted at most once per run and progress queued after cancellation is dropped. Each
 * plan-level progress event selects the current step. Unless the level is Plan, the executor also
 * subscribes to that step's own events and blends its percentage into the overall figure. State
 * changes are made under lock (this).
 */
using System;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ELMEVEX.Threading
{
	public class BackgroundPlanExecutor : IDisposable
	{
		/***********************************************************************/
		// Fields
		/***********************************************************************/
		private BackgroundPlanExecutorStatus m_status = BackgroundPlanExecutorStatus.None;
		/// <summary>
		/// Non-null only while a run is active. The task, Cancel and Dispose each set it back to
		/// null when they end the run.
		/// </summary>
		private Dispatcher m_dispatcher = null;
		private CancellationTokenSource m_backgroundTaskToken = null;
		/// <summary>
		/// The last plan-level ProgressPercentage, on a 0 to 100 scale. Step progress is added on
		/// top of it.
		/// </summary>
		private int m_lastMainProgress = 0;
		private ExecutionStep m_currentStep = null;
		/// <summary>
		/// The share of the overall 0 to 100 range that one step covers, which is 100 divided by
		/// the plan's step count.
		/// </summary>
		private double m_currentStepJump = 0;

		/***********************************************************************/
		// Events
		/***********************************************************************/
		public event EventHandler Completed;
		public event EventHandler<BackgroundPlanExecutorProgressEventArgs> ProgressChanged;

		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public BackgroundPlanExecutor(ExecutionPlan plan)
		{
			Plan = plan;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public ExecutionPlan Plan { get; }
		public BackgroundPlanExecutorStatus Status
		{
			get { return this.m_status; }
		}
		public BackgroundPlanExecutorOptions Options { get; } = new BackgroundPlanExecutorOptions();

		/***********************************************************************/
		// Methods
		/***********************************************************************/
		public void Execute()
		{
			lock (this)
			{
				// A completed, aborted or never-run executor can be started again. Only a run that
				// is still Executing is refused.
				if (m_status == BackgroundPlanExecutorStatus.Executing)
					throw new InvalidOperationException("Plan is currently executing.");

				// Handlers are attached for each run and detached by Plan_Completed, Cancel or
				// Dispose.
				Plan.Completed += Plan_Completed;
				if (Options.ReportProgress)
					Plan.ProgressChanged += Plan_ProgressChanged;

				m_status = BackgroundPlanExecutorStatus.Executing;
				// Captured on the calling thread, and events are later posted to it. Calling
				// Execute from a UI thread therefore delivers Completed and ProgressChanged on
				// that thread.
				m_dispatcher = Dispatcher.CurrentDispatcher;
				m_backgroundTaskToken = new CancellationTokenSource();

				var token = m_backgroundTaskToken.Token;
				Task.Factory.StartNew(() =>
				{
					// Blocks this task until the plan ends. The token that Cancel cancels lets
					// running steps observe the abort.
					Plan.Execute(m_dispatcher, token);

					lock (this)
					{
						// Null here means Cancel or Dispose has already ended the run, so neither
						// the status nor Completed is touched.
						if (m_dispatcher != null)
						{
							var dispatcher = m_dispatcher;

							m_status = BackgroundPlanExecutorStatus.Completed;
							m_dispatcher = null;

							dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
							{
								Completed?.Invoke(this, EventArgs.Empty);
							}));
						}
					}
				}, token);
			}
		}

		public void Cancel()
		{
			lock (this)
			{
				if (m_status == BackgroundPlanExecutorStatus.None)
					throw new InvalidOperationException("Plan has never been executed.");

				if (m_dispatcher != null)
				{
					m_status = BackgroundPlanExecutorStatus.Aborted;
					m_dispatcher = null;

					DisposeToken();
					DetachedPlanEvents();
				}
			}
		}

		void Plan_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			var step = e.UserState as ExecutionStep;
			// Plan-level events carry the step that is starting as UserState.
			if (step != null && Options.ReportProgressLevel != BackgroundPlanExecutorReportProgressLevel.Plan)
			{
				step.ProgressChanged += Step_ProgressChanged;
				step.Completed += Step_Completed;
			}

			string stepTitle = step?.Title ?? e.UserState?.ToString();
			m_lastMainProgress = e.ProgressPercentage;
			m_currentStep = step;
			// With 4 steps, each step spans 25 points of the overall range.
			m_currentStepJump = 100.0 / Plan.Steps.Count;

			// Multiplying by 100 and dividing by 10000 turns the percentage into a fraction. For
			// step index 2 of 4 the plan reports 50, which gives 0.5.
			ReportProgress(e.ProgressPercentage * 100.0 / 10000.0, stepTitle, null);
		}

		void Step_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// just report progress if it's current step
			if (sender != m_currentStep)
				return;

			var step = (ExecutionStep)sender;

			// Example: a base of 50 with 4 steps (jump 25) and a step progress of 40 gives (5000 +
			// 1000) / 10000 = 0.6.
			double progress = (m_lastMainProgress * 100.0 + e.ProgressPercentage * m_currentStepJump) / 10000.0;
			ReportProgress(progress, step.Title, e.UserState);
		}

		/// <summary>
		/// Detaching on completion keeps a later run from adding a second subscription for the same
		/// step.
		/// </summary>
		void Step_Completed(object sender, EventArgs e)
		{
			((ExecutionStep)sender).ProgressChanged -= Step_ProgressChanged;
			((ExecutionStep)sender).Completed -= Step_Completed;
		}

		void Plan_Completed(object sender, EventArgs e)
		{
			DetachedPlanEvents();
		}

		private void ReportProgress(double progress, string title, object stepState)
		{
			// Read once into a local, so a concurrent Cancel that clears the field cannot make it
			// null between the check and BeginInvoke.
			var dispatcher = m_dispatcher;

			if (dispatcher != null)
			{
				var handler = ProgressChanged;
				if (handler != null)
				{
					var args = new BackgroundPlanExecutorProgressEventArgs(progress, title, stepState);
					dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						// Checked again on the dispatcher thread, so progress queued before Cancel
						// or Dispose is dropped instead of delivered.
						if (m_dispatcher != null)
							handler(this, args);
					}));
				}
			}
		}

		private void DisposeToken()
		{
			if (m_backgroundTaskToken != null)
			{
				// Exceptions from Cancel, such as those thrown by registered callbacks, or from
				// Dispose are swallowed. The field is cleared either way.
				try
				{
					m_backgroundTaskToken.Cancel();
					m_backgroundTaskToken.Dispose();
				}
				catch
				{
				}
				finally
				{
					m_backgroundTaskToken = null;
				}
			}
		}

		private void DetachedPlanEvents()
		{
			Plan.Completed -= Plan_Completed;
			Plan.ProgressChanged -= Plan_ProgressChanged;
		}

		public void Dispose()
		{
			lock (this)
			{
				// Clearing the dispatcher stops the task from posting Completed and makes already
				// queued progress callbacks skip their handler.
				m_dispatcher = null;
				DisposeToken();
				DetachedPlanEvents();
			}
		}

	}
}
