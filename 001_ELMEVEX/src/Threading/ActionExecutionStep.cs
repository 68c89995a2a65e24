/*
 * Wraps one delegate as a plan step. Execute calls ExecuteCore, sets the status to Executing, then
 * to Success, Aborted or Fail, keeps any caught exception and raises Completed. Prepare must run
 * before each execution, because it resets the status to Pending and clears the previous
 * exception. Finish marks a step that is still Pending or Executing as Aborted. ExecuteCore tests
 * the delegate against ten Action shapes to decide how to call it. Delegates that accept a
 * progress callback are handed one of four private raisers, which turn the callback's arguments
 * into ProgressChanged events.
 */
using System;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel;
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	internal class ActionExecutionStep : ExecutionStep
	{
		/***********************************************************************/
		// Fields
		/***********************************************************************/
		private readonly Delegate m_method;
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
		public ActionExecutionStep(string title, Delegate method, ExecutionStepOptions options)
			: base(title, options)
		{
			// Null is rejected here. A delegate of an unsupported type is only caught later, when
			// ExecuteCore throws NotSupportedException, and Execute records that as Fail.
			Guard.ArgumentNotNull(method, nameof(method));

			m_method = method;
		}

		/***********************************************************************/
		// Properties
		/***********************************************************************/
		public override bool IsDynamicChildPlan
		{
			get { return false; }
		}
		public override ExecutionPlan ChildPlan
		{
			get { return null; }
		}
		public override ExecutionStatus Status
		{
			get { return this.m_status; }
		}
		public override Exception Exception
		{
			get { return this.m_exception; }
		}
		public override bool CanTrackProgress
		{
			// Only the two shapes that receive no progress callback report false. Any other
			// delegate reports true, including one that ExecuteCore will reject.
			get { return !(m_method is Action) && !(m_method is Action<CancellationToken>); }
		}

		/***********************************************************************/
		// Methods
		/***********************************************************************/
		internal override void Prepare()
		{
			m_status = ExecutionStatus.Pending;
			m_exception = null;
		}

		internal override void Execute(CancellationToken token, Dispatcher dispatcher)
		{
			try
			{
				this.m_status = ExecutionStatus.Executing;
				ExecuteCore(token);
				this.m_status = ExecutionStatus.Success;
			}
			catch (Exception ex)
			{
				this.m_exception = ex;
				// An OperationCanceledException or a subclass such as TaskCanceledException gives
				// Aborted, and any other exception gives Fail. In both cases the exception is kept
				// for the owning plan to read.
				this.m_status = (ex is OperationCanceledException ? ExecutionStatus.Aborted : ExecutionStatus.Fail);
			}

			// Raised on the thread that ran the step, after the final status has been stored.
			Completed?.Invoke(this, EventArgs.Empty);
		}

		internal override void Finish()
		{
			// Covers a step that was prepared but never reached, for example when the plan stopped
			// early. It moves from Pending to Aborted and still raises Completed, so per-step
			// subscribers get their completion call.
			if (ExecutionPlan.IsInProgress(this.Status))
			{
				m_status = ExecutionStatus.Aborted;
				Completed?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The first branch that matches decides how the delegate is called. A delegate matching
		/// none of the ten shapes throws NotSupportedException. The method is virtual, so a derived
		/// step can change how the delegate is invoked.
		/// </summary>
		internal virtual void ExecuteCore(CancellationToken token)
		{
			if (m_method is Action)
				((Action)m_method)();
			else if (m_method is Action<CancellationToken>)
				((Action<CancellationToken>)m_method)(token);
			else if (m_method is Action<ProgressDelegate>)
				((Action<ProgressDelegate>)m_method)(RaiseProgressChanged);
			else if (m_method is Action<ProgressDelegate, CancellationToken>)
				((Action<ProgressDelegate, CancellationToken>)m_method)(RaiseProgressChanged, token);
			else if (m_method is Action<DataProgressDelegate>)
				((Action<DataProgressDelegate>)m_method)(RaiseDataProgressChanged);
			else if (m_method is Action<DataProgressDelegate, CancellationToken>)
				((Action<DataProgressDelegate, CancellationToken>)m_method)(RaiseDataProgressChanged, token);
			else if (m_method is Action<IterateProgressDelegate>)
				((Action<IterateProgressDelegate>)m_method)(RaiseIterateProgressChanged);
			else if (m_method is Action<IterateProgressDelegate, CancellationToken>)
				((Action<IterateProgressDelegate, CancellationToken>)m_method)(RaiseIterateProgressChanged, token);
			else if (m_method is Action<IterateDataProgressDelegate>)
				((Action<IterateDataProgressDelegate>)m_method)(RaiseDataIterateProgressChanged);
			else if (m_method is Action<IterateDataProgressDelegate, CancellationToken>)
				((Action<IterateDataProgressDelegate, CancellationToken>)m_method)(RaiseDataIterateProgressChanged, token);
			else
				throw new NotSupportedException("Method type is not supported.");
		}

		private void RaiseProgressChanged(double percent)
		{
			// The integer percentage is the truncated double, and the exact double travels as
			// UserState. For example, 42.7 reports ProgressPercentage 42 with UserState 42.7.
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs((int)percent, percent));
		}

		private void RaiseDataProgressChanged(long totalBytes, long processedBytes)
		{
			// DataProgressChangedEventArgs computes the percentage from the two byte counts.
			ProgressChanged?.Invoke(this, new DataProgressChangedEventArgs(totalBytes, processedBytes));
		}

		private void RaiseIterateProgressChanged(object userState, int totalSteps, int currentStep)
		{
			ProgressChanged?.Invoke(this, new IterateProgressChangedEventArgs(userState, totalSteps, currentStep));
		}

		private void RaiseDataIterateProgressChanged(object userState, int totalSteps, int currentStep, long currentStepTotalBytes, long currentStepProcessedBytes)
		{
			ProgressChanged?.Invoke(this, new IterateDataProgressChangedEventArgs(userState, totalSteps, currentStep, currentStepTotalBytes, currentStepProcessedBytes));
		}
	}
}
