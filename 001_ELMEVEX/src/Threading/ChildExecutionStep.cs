/*
 * Embeds an ExecutionPlan as one step of a parent plan. The child plan is either fixed up front or
 * built by a provider during Execute. Once a child plan exists, Status, Exception and
 * CanTrackProgress come from it. The child plan reports back through CallCompleted and
 * CallProgressChanged, which re-raise its events as this step's own. Before a child plan exists,
 * the step keeps its own status, so a provider failure or an early abort still yields Fail or
 * Aborted and a Completed event.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	internal sealed class ChildExecutionStep : ExecutionStep
	{
		/***********************************************************************/
		// Fields
		/***********************************************************************/
		private readonly Func<CancellationToken, ExecutionPlan> m_childPlanProvider;
		/// <summary>
		/// Set once for a fixed plan. For a provider, Prepare clears it and each Execute builds it
		/// again.
		/// </summary>
		private ExecutionPlan m_childPlan;
		private ExecutionStatus m_status = ExecutionStatus.None;
		private Exception m_exception = null;

		/***********************************************************************/
		// Events
		/***********************************************************************/
		public override event EventHandler Completed;
		public override event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public ChildExecutionStep(string title, Func<CancellationToken, ExecutionPlan> planProvider, ExecutionStepOptions options)
			: base(title, options)
		{
			Guard.ArgumentNotNull(planProvider, nameof(planProvider));

			m_childPlanProvider = planProvider;
		}

		public ChildExecutionStep(string title, Func<ExecutionPlan> planProvider, ExecutionStepOptions options)
			: base(title, options)
		{
			Guard.ArgumentNotNull(planProvider, nameof(planProvider));

			// Adapts the parameterless provider so both provider forms share one field. The token
			// is ignored.
			m_childPlanProvider = (x) => planProvider();
		}

		public ChildExecutionStep(string title, ExecutionPlan plan, ExecutionStepOptions options)
			: base(title, options)
		{
			Guard.ArgumentNotNull(plan, nameof(plan));

			m_childPlan = plan;
			// The ParentStep setter rejects a plan that is in progress or that would become its
			// own ancestor.
			m_childPlan.ParentStep = this;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public override bool IsDynamicChildPlan
		{
			// True whenever a child plan is present. For a provider-based step this holds only
			// after Execute has built one.
			get { return m_childPlan != null; }
		}
		public override ExecutionPlan ChildPlan
		{
			get { return m_childPlan; }
		}
		public override ExecutionStatus Status
		{
			get { return m_childPlan?.Status ?? m_status; }
		}
		public override Exception Exception
		{
			get { return m_childPlan?.Exception ?? m_exception; }
		}
		public override bool CanTrackProgress
		{
			get { return m_childPlan?.CanTrackProgress ?? false; }
		}
		/***********************************************************************/
		// Methods
		/***********************************************************************/

		internal override void Prepare()
		{
			// A provider-based step drops the previous run's plan so that each run builds a fresh
			// one. A fixed plan is prepared in place instead, which resets it and its steps to
			// Pending.
			if (m_childPlanProvider != null)
			{
				m_childPlan = null;
				m_status = ExecutionStatus.Pending;
				m_exception = null;
			}
			else
			{
				m_childPlan.Prepare();
			}
		}

		internal override void Execute(CancellationToken token, Dispatcher dispatcher)
		{
			if (m_childPlan == null)
			{
				try
				{
					this.m_status = ExecutionStatus.Executing;
					var newPlan = m_childPlanProvider(token);
					newPlan.ParentStep = this;
					// Prepared before it is stored, so ExecuteAsChild finds it Pending, which it
					// requires.
					newPlan.Prepare();
					m_childPlan = newPlan;
				}
				catch (Exception ex)
				{
					this.m_exception = ex;
					// A provider failure ends the step here. Completed is raised directly because
					// no child plan exists to raise it.
					this.m_status = (ex is OperationCanceledException ? ExecutionStatus.Aborted : ExecutionStatus.Fail);
					Completed?.Invoke(this, EventArgs.Empty);
					return;
				}
			}

			// The child runs synchronously on this thread. It raises this step's Completed through
			// CallCompleted when it ends.
			m_childPlan.ExecuteAsChild(token, dispatcher);
		}

		internal override void Finish()
		{
			// With a child plan present, Finish is delegated, so the child aborts and completes
			// itself if it was left unfinished.
			if (m_childPlan != null)
				m_childPlan.Finish();
			else if (ExecutionPlan.IsInProgress(this.Status))
			{
				m_status = ExecutionStatus.Aborted;
				Completed?.Invoke(this, EventArgs.Empty);
			}
		}

		public void CallCompleted(ChildExecutionStep ps)
		{
			Completed?.Invoke(this, EventArgs.Empty);
		}

		public void CallProgressChanged(ExecutionStep step, int stepCount, int stepIndex)
		{
			// Forwards each child step start as this step's progress, with the child step as
			// UserState. Index 1 of 4 gives 25 percent.
			ProgressChanged?.Invoke(this, new IterateProgressChangedEventArgs(step, stepCount, stepIndex));
		}
	}
}
