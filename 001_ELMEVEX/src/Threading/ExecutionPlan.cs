/*
 * Runs an ordered list of steps, either inline or as background tasks, and combines their outcomes
 * into one status and exception. A root plan runs through Execute, which locks SynchRoot and calls
 * Prepare, ExecuteCore and then Finish. A nested plan is prepared by its ChildExecutionStep and
 * run through ExecuteAsChild. Before each step the plan raises ProgressChanged with the step as
 * UserState, and at the end it raises Completed; when nested, both events are also forwarded to
 * the parent step. A failing inline step stops the loop unless its options allow continuing, and
 * background steps are awaited before the final status is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Threading;

namespace ELMEVEX.Threading
{
	public class ExecutionPlan
	{
		/***********************************************************************/
		// Fields
		/***********************************************************************/
		private ChildExecutionStep _parentStep;

		/***********************************************************************/
		// Events
		/***********************************************************************/
		public event EventHandler Completed;
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/***********************************************************************/
		// Constructors
		/***********************************************************************/
		public ExecutionPlan()
		{
			Steps = new ExecutionStepCollection(this);
		}

		public ExecutionPlan(string title)
			: this()
		{
			Title = title;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		internal ChildExecutionStep ParentStep
		{
			get { return _parentStep; }
			set
			{
				lock (this.SynchRoot)
				{
					ThrowInProgress();
					if (value != null)
					{
						// The selector follows ParentStep to each enclosing plan, starting from
						// the new parent's plan. If that chain contains this plan, nesting it
						// would create a cycle.
						var chain = value.Plan.GetRecursive(x => x.ParentStep?.Plan);
						if (chain.Contains(this))
							throw new InvalidOperationException("Try to create recursive plan.");
					}
					_parentStep = value;
				}
			}
		}
		public string Title { get; }
		/// <summary>
		/// Lock object taken by Execute, Prepare, ExecuteAsChild, Finish and the ParentStep setter.
		/// A nested plan takes its own lock while its parent holds the parent's lock.
		/// </summary>
		internal object SynchRoot { get; } = new object();
		public ExecutionStepCollection Steps { get; }
		public ExecutionStatus Status { get; private set; }
		public bool CanTrackProgress
		{
			get
			{
				// A plan with two or more steps always reports true, because its per-step start
				// events alone give progress. With zero or one step, it depends on that step.
				return Steps.Count <= 1 ? Steps.Any(x => x.CanTrackProgress) : true;
			}
		}
		internal bool InProgress
		{
			get { return IsInProgress(this.Status); }
		}
		public Exception Exception { get; private set; }

		/***********************************************************************/
		// Methods
		/***********************************************************************/
		public void Execute()
		{
			Execute(CancellationToken.None);
		}
		public void Execute(CancellationToken token)
		{
			Execute(Dispatcher.CurrentDispatcher, token);
		}
		public void Execute(Dispatcher dispatcher, CancellationToken token)
		{
			lock (this.SynchRoot)
			{
				// A nested plan is run by its parent step, which also prepares it, so running it
				// directly is refused.
				if (ParentStep != null)
					throw new InvalidOperationException("Can not execute a child plan.");
				ThrowInProgress();
				Prepare();
				ExecuteCore(token, dispatcher);
				// After ExecuteCore the status is final, so this call only acts if the plan were
				// still Pending or Executing.
				Finish();
			}
		}
		internal void Prepare()
		{
			lock (SynchRoot)
			{
				Exception = null;
				Status = ExecutionStatus.Pending;
				foreach (var step in Steps)
					step.Prepare();
			}
		}
		internal void ExecuteAsChild(CancellationToken token, Dispatcher dispatcher)
		{
			lock (this.SynchRoot)
			{
				// Requires a prior Prepare. ChildExecutionStep provides it when it builds or
				// resets the child plan.
				if (this.Status != ExecutionStatus.Pending)
					throw new InvalidOperationException();

				ExecuteCore(token, dispatcher);
			}
		}
		private void ExecuteCore(CancellationToken token, Dispatcher dispatcher)
		{
			var status = ExecutionStatus.Success;
			Exception ex = null;

			List<Tuple<ExecutionStep, Task>> backgroundTasks = null;

			try
			{
				this.Status = ExecutionStatus.Executing;
				var stepCount = Steps.Count;

				for (int i = 0; i < Steps.Count; i++)
				{
					var step = Steps[i];
					var options = step.Options;
					var target = options.Dispatcher ?? dispatcher;

					// Cancellation is only checked between steps. A step that is already running
					// must observe the token itself.
					if (token.IsCancellationRequested)
					{
						status = ExecutionStatus.Aborted;
						break;
					}

					Action waitAction = null;
					// Only the background tasks of listed steps that have not finished are waited
					// for. Listed steps that ran inline, or that are already done, add no wait.
					if (options.RequiredAsyncSteps != null && options.RequiredAsyncSteps.Count > 0 && backgroundTasks != null)
					{
						var requiredTasks =
							backgroundTasks
							.Where(x => !IsFinished(x.Item1.Status) && options.RequiredAsyncSteps.Contains(x.Item1))
							.Select(x => x.Item2)
							.ToArray();

						if (requiredTasks.Length > 0)
						{
							// All waits for every required task. Any other mode is satisfied as
							// soon as one task finishes.
							if (options.RequiredAsyncStepsMode == ExecutionStepWaitMode.All)
								waitAction = () => Task.WaitAll(requiredTasks);
							else
								waitAction = () => Task.WaitAny(requiredTasks);
						}
					}

					// Raised before the step starts, so with 4 steps index 0 reports 0 percent and
					// the last step reports 75.
					CallProgressChanged(step, stepCount, i);

					if (options.AsyncEnabled)
					{
						var internalStep = step;
						Action action;
						if (!options.InvokeEnabled)
						{
							action =
								() =>
								{
									// The wait runs inside the task, so the loop keeps scheduling
									// later steps without blocking.
									waitAction?.Invoke();
									internalStep.Execute(token, target);
								};
						}
						else
						{
							action =
								() =>
								{
									waitAction?.Invoke();
									// Sends the step to the target dispatcher and blocks the task
									// until that dispatcher has run it.
									target.BeginInvoke(DispatcherPriority.Normal, new Action(() => internalStep.Execute(token, target))).Wait();
								};
						}
						// The token is not given to the task, so the task always starts and the
						// step itself sees the token.
						var task = Task.Factory.StartNew(action);

						if (backgroundTasks == null)
							backgroundTasks = new List<Tuple<ExecutionStep, Task>>();
						// Stored so that later steps can wait on it and so that the plan waits for
						// it before finishing.
						backgroundTasks.Add(Tuple.Create(step, task));
					}
					else
					{
						// An inline step waits for its required tasks on the plan's own thread.
						waitAction?.Invoke();
						if (!options.InvokeEnabled)
						{
							step.Execute(token, target);
						}
						else
						{
							using (ExecutionContext.SuppressFlow())
							{
								// Runs at Send priority and returns only after the dispatcher has
								// executed the step. Execution context flow is suppressed for the
								// duration of the call.
								target.Invoke(DispatcherPriority.Send, new Action(() => { step.Execute(token, target); }));
							}
						}

						// Unless ContinueOnFail is set, an inline step that did not succeed ends
						// the run. Aborted is kept, any other status becomes Fail, and the step's
						// exception becomes the plan's exception.
						if (step.Status != ExecutionStatus.Success && !options.ContinueOnFail)
						{
							status = (step.Status == ExecutionStatus.Aborted ? ExecutionStatus.Aborted : ExecutionStatus.Fail);
							ex = step.Exception;
							break;
						}
					}
				}

				if (backgroundTasks != null)
				{
					// Every background task is awaited, even after an inline failure or
					// cancellation stopped the loop, so the plan does not complete while a
					// background step is still running.
					Task.WaitAll(backgroundTasks.Select(x => x.Item2).ToArray());

					// Background results only decide the outcome when the inline steps succeeded.
					// The first failing background step, in start order, sets the status.
					if (status == ExecutionStatus.Success)
					{
						foreach (var item in backgroundTasks)
						{
							if (item.Item1.Status != ExecutionStatus.Success && !item.Item1.Options.ContinueOnFail)
							{
								status = (item.Item1.Status == ExecutionStatus.Aborted ? ExecutionStatus.Aborted : ExecutionStatus.Fail);
								ex = item.Item1.Exception;
								break;
							}
						}
					}
				}
			}
			catch (Exception ep)
			{
				// Any exception escaping the loop, such as one from a dispatcher call or a task
				// wait, makes the whole plan Fail.
				status = ExecutionStatus.Fail;
				ex = ep;
			}
			finally
			{
				// Runs whether or not the loop completed, so steps that were never reached move
				// from Pending to Aborted and raise Completed.
				foreach (var step in this.Steps)
					step.Finish();
			}

			this.Exception = ex;
			this.Status = status;

			// Raised on the thread that ran ExecuteCore, after status and exception are set. For a
			// nested plan this also completes the parent step.
			CallCompleted();
		}
		internal void Finish()
		{
			lock (this.SynchRoot)
			{
				if (this.InProgress)
				{
					this.Status = ExecutionStatus.Aborted;
					CallCompleted();
				}
			}
		}
		private void ThrowInProgress()
		{
			if (this.InProgress)
				throw new InvalidOperationException("Execution plan is in progress.");
		}
		internal static bool IsInProgress(ExecutionStatus status)
		{
			// Pending counts as in progress. A prepared plan therefore refuses a new ParentStep,
			// and Finish aborts prepared steps that never ran.
			return status == ExecutionStatus.Pending || status == ExecutionStatus.Executing;
		}
		internal static bool IsFinished(ExecutionStatus status)
		{
			// None, Pending and Executing count as unfinished.
			switch (status)
			{
				case ExecutionStatus.Success:
				case ExecutionStatus.Aborted:
				case ExecutionStatus.Fail:
					return true;
			}
			return false;
		}
		internal void CallCompleted()
		{
			Completed?.Invoke(this, EventArgs.Empty);
			// Passes completion upward so the parent step raises its own Completed.
			ParentStep?.CallCompleted(ParentStep);
		}
		internal void CallProgressChanged(ExecutionStep step, int stepCount, int stepIndex)
		{
			ProgressChanged?.Invoke(this, new IterateProgressChangedEventArgs(step, stepCount, stepIndex));
			ParentStep?.CallProgressChanged(step, stepCount, stepIndex);
		}
	}
}
