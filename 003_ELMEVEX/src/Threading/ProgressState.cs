/*
 * Counts the steps of a process toward MaxSteps and links states into parent and child chains, so
 * nested work can report into an outer step. Steps must be begun and finished in pairs, and a
 * static registry holds every unfinished state, which is used to find an implicit parent and to
 * cancel everything. A state created without a parent attaches itself as the child of a state on
 * the same thread that has an open step and no child. Cancel marks a state and all its ancestors,
 * and CancellationPending reads upward through the parents, so cancelling anywhere stops the whole
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ELMEVEX.Diagnostics;
using ELMEVEX.Forms;

namespace ELMEVEX.Threading
{
	public class ProgressState : IDisposable
	{
		#region Fiedls
		private bool _cancellationPending;
		#endregion

		#region Events
		public event EventHandler OnStepBegin;
		public event EventHandler OnStepFinisthed;
		public event EventHandler OnFinished;

		public event EventHandler OnChildProgressStepBegin;
		public event EventHandler OnChildProgressStepFinished;
		public event EventHandler OnChildProgressFinished;

		public static event EventHandler ProcessCreated;
		#endregion

		#region Statics Fields - Propertys
		/// <summary>
		/// Holds every state from construction until Finish; it is searched for implicit parents
		/// and walked by CancelAll.
		/// </summary>
		private static readonly List<ProgressState> s_instances = new List<ProgressState>();
		private static readonly object s_locker = new object();

		public static int ActiveProcessCount
		{
			get
			{
				lock (m_thisLock)
					return s_instances.Count;
			}
		}
		#endregion

		#region Private fields - Properties
		private static readonly object m_thisLock = new object();
		#endregion

		#region Propertys
		public string CurrentStepTitle { get; private set; }

		public int CurrentStep { get; private set; }

		public int MaxSteps { get; private set; }

		public bool ActiveStep { get; private set; }

		public bool Finished { get; private set; }

		public bool CancellationPending
		{
			get
			{
				if (_cancellationPending)
					return true;

				var parent = ParentProgress;
				if (parent != null)
					return parent.CancellationPending;

				return false;
			}
			private set { _cancellationPending = value; }
		}

		public bool FinishedWithError { get; private set; }

		public string ProcessName { get; private set; }

		public ProgressState ParentProgress { get; private set; }

		public ProgressState ChildProgress { get; private set; }

		public Thread Thread { get; internal set; }

		public bool KillThreadOnCancel { get; set; }

		public List<object> Loggs { get; private set; }
		#endregion

		#region Constructors
		public ProgressState(int maxSteps)
			: this(maxSteps, null, false)
		{
		}

		/// <summary>
		/// A MaxSteps of -1 marks an unknown step count, which BeginStep never grows.
		/// </summary>
		public ProgressState(string processName)
			: this(-1, processName, false)
		{
		}

		public ProgressState(int maxSteps, string processName)
			: this(maxSteps, processName, false)
		{
		}

		public ProgressState(int maxSteps, bool killThreadOnCancel)
			: this(maxSteps, null, killThreadOnCancel)
		{
		}

		public ProgressState(string processName, bool killThreadOnCancel)
			: this(-1, processName, killThreadOnCancel)
		{
		}

		public ProgressState(int maxSteps, string processName, bool killThreadOnCancel)
			: this(maxSteps, processName, killThreadOnCancel, null)
		{
		}

		public ProgressState(int maxSteps, string processName, bool killThreadOnCancel, ProgressState parent)
		{
			// -1 is the lowest allowed value; 0 is accepted and grows as steps begin.
			if (maxSteps < -1)
				throw new ArgumentOutOfRangeException("maxSteps");

			CurrentStep = 0;
			MaxSteps = maxSteps;
			KillThreadOnCancel = killThreadOnCancel;

			Thread = Thread.CurrentThread;
			ProcessName = processName ?? String.Empty;
			Loggs = new List<object>();

			lock (s_locker)
			{
				s_instances.Add(this);

				if (parent != null)
				{
					parent.ChildProgress = this;
					ParentProgress = parent;
				}
				else
				{
					// The first match in registration order wins; the new state is already listed
					// but has no open step, so it never adopts itself.
					foreach (var ps in s_instances)
					{
						if (ps.ActiveStep && ps.ChildProgress == null && ps.Thread.ManagedThreadId == Thread.ManagedThreadId)
						{
							ps.ChildProgress = this;
							ParentProgress = ps;
							break;
						}
					}
				}
			}

			if (ProcessCreated != null)
				ProcessCreated(this, EventArgs.Empty);
		}

		~ProgressState()
		{
			Dispose();
		}
		#endregion

		#region Stepps
		public void Step(string stepTitle, Action step)
		{
			BeginStep(stepTitle);
			try
			{
				step();
			}
			catch (Exception exc)
			{
				throw exc;
			}
			finally
			{
				// The step is finished even when the action throws, so the next BeginStep does not
				// fail.
				FinishStep();
			}
		}

		public ProgressState BeginChildProgressAsStep(int maxSteps, string stepTitle)
		{
			BeginStep(stepTitle);
			// The child inherits KillThreadOnCancel, and finishing or disposing it closes this
			// step through ChildProgressStepFinish, so the caller must not finish the step itself.
			var ps = new ProgressState(maxSteps, null, KillThreadOnCancel, this);
			ps.OnFinished += ChildProgressStepFinish;
			return ps;
		}

		public IDisposable Step()
		{
			return Step(null);
		}

		public IDisposable Step(string stepTitle)
		{
			// The step begins now and finishes when the returned object is disposed, for use in a
			// using block.
			return new ProgressStateStep(this, stepTitle);
		}

		public void SkipStep()
		{
			SkipStep(1);
		}

		public void SkipStep(int count)
		{
			// A count of 0 or less does nothing; each skipped step still raises the begin and
			// finish events and may grow MaxSteps.
			while (--count >= 0)
			{
				BeginStep();
				FinishStep();
			}
		}

		protected void BeginStep()
		{
			BeginStep(null);
		}

		protected void BeginStep(string stepTitle)
		{
			lock (m_thisLock)
			{
				if (ActiveStep)
					throw new Exception("Attempt to begin a new steep before finish the last one.");

				// With a known count, the counter is never allowed past MaxSteps: with MaxSteps 2,
				// a third BeginStep at CurrentStep 2 raises MaxSteps to 3.
				if (CurrentStep == MaxSteps && MaxSteps != -1)
					MaxSteps += 1;

				CurrentStepTitle = stepTitle;
				ActiveStep = true;

				if (OnStepBegin != null)
					OnStepBegin(this, EventArgs.Empty);

				// The parent raises OnChildProgressStepBegin with this child as the sender.
				if (ParentProgress != null)
					ParentProgress.CallParent_ChildProgressStepBegin(this);

				if (!String.IsNullOrEmpty(stepTitle))
					Logger.Log(new LoggerProgressMessage { Message = stepTitle }, true);
			}
		}

		protected void FinishStep()
		{
			lock (m_thisLock)
			{
				if (!ActiveStep)
					throw new Exception("Attempt to finish unstarted steep.");

				CurrentStep++;
				ActiveStep = false;
				// Any child that attached itself during the step is dropped once the step ends.
				ChildProgress = null;

				if (OnStepFinisthed != null)
					OnStepFinisthed(this, EventArgs.Empty);

				if (ParentProgress != null)
					ParentProgress.CallParent_ChildProgressStepFinished(this);

				// The title is read here, before it is cleared below, so the completion log names
				// the step.
				if (!String.IsNullOrEmpty(CurrentStepTitle))
					Logger.Log(new LoggerProgressMessage { Message = "Zakończono: " + CurrentStepTitle + Environment.NewLine }, true);

				CurrentStepTitle = null;
			}
		}
		#endregion

		#region Proccess Management
		public void Finish()
		{
			lock (m_thisLock)
			{
				lock (s_locker)
				{
					Finished = true;
					s_instances.Remove(this);
				}

				// OnFinished runs before the parent link is cut; for a child made by
				// BeginChildProgressAsStep, this is what finishes the parent's step.
				if (OnFinished != null)
					OnFinished(this, EventArgs.Empty);

				if (ParentProgress != null)
				{
					var temp = ParentProgress;
					ParentProgress.ChildProgress = null;
					ParentProgress = null;

					temp.CallParent_ChildProgressFinished(this);
				}
			}
		}

		public void Cancel()
		{
			// This aborts the state's Thread (the one that created it, or the executor's worker),
			// which is not necessarily the current one.
			if (KillThreadOnCancel)
				Thread.Abort();

			CancellationPending = true;

			// Walking up marks every ancestor, so siblings that read CancellationPending through a
			// shared parent stop as well.
			if (ParentProgress != null)
				ParentProgress.Cancel();
		}

		public static void CancelAll()
		{
			lock (s_locker)
			{
				foreach (var ps in s_instances)
					ps.Cancel();
			}
		}
		#endregion

		#region Proccess Probgress Notifications
		private void CallParent_ChildProgressStepBegin(ProgressState caller)
		{
			if (OnChildProgressStepBegin != null)
				OnChildProgressStepBegin(caller, EventArgs.Empty);
		}

		private void CallParent_ChildProgressStepFinished(ProgressState caller)
		{
			if (OnChildProgressStepFinished != null)
				OnChildProgressStepFinished(caller, EventArgs.Empty);
		}

		private void CallParent_ChildProgressFinished(ProgressState caller)
		{
			if (OnChildProgressFinished != null)
				OnChildProgressFinished(caller, EventArgs.Empty);
		}
		#endregion

		#region Progress Events
		private void ChildProgressStepFinish(object sender, EventArgs e)
		{
			FinishStep();
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			if (!Finished)
			{
				// A state left before its last step, for example with 3 of 5 steps done, is
				// recorded as finished with an error.
				FinishedWithError = CurrentStep != MaxSteps;
				Finish();
			}
		}
		#endregion

		#region ProgressStateStep class
		class ProgressStateStep : IDisposable
		{
			public ProgressState Progress { get; }
			public ProgressStateStep(ProgressState progress, string stepTitle)
			{
				Progress = progress;
				progress.BeginStep(stepTitle);
			}

			public void Dispose()
			{
				Progress.FinishStep();
			}
		}
		#endregion
	}

	public class ProgressStateCancelException : Exception
	{
		public ProgressStateCancelException()
		{
		}
	}
}
