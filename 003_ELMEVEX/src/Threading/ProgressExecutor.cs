/*
 * Queues work as single actions, per-element group actions and nested sub-executors, then runs
 * them in order under one ProgressState, either on the calling thread or through
 * MainThreadManager's background worker. Each item with at least one action is one top-level step;
 * groups and sub-executors open a child progress as that step, with one child step per element or
 * per non-empty item. The live state is held in m_ps for the whole run, which blocks a second run
 * and lets CreateCancelToken hand it out. Cancellation is checked before each item and each
 * element, so a running action completes unless KillThreadOnCancel aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Diagnostics;
using ELMEVEX.Forms;
using ELMEVEX.Utils;

namespace ELMEVEX.Threading
{
	public class ProgressExecutorCompletedEventArgs : EventArgs
	{
		public bool Cancelled { get; private set; }

		public Exception Error { get; private set; }

		internal ProgressExecutorCompletedEventArgs(bool cancelled, Exception error)
		{
			Cancelled = cancelled;
			Error = error;
		}
	}

	public class ProgressExecutor
	{
		private abstract class Item
		{
			public abstract int ActionCount { get; }
			public string Title { get; set; }

			public abstract bool IsGroup { get; }

			public abstract void Execute(ProgressState ps);
		}

		private class ItemAction : Item
		{
			public override int ActionCount
			{
				get { return 1; }
			}

			public Action Action { get; set; }

			public override bool IsGroup
			{
				get { return false; }
			}

			public override void Execute(ProgressState ps)
			{
				ps.Step(Title, Action);
			}
		}

		private class ItemGroupAction<T> : Item
		{
			public override int ActionCount
			{
				get { return Collection.Count; }
			}

			public ICollection<T> Collection { get; set; }

			public Action<T> Action { get; set; }

			public Func<T, string> StepTitle { get; set; }

			public bool ThrowAggregateException { get; set; }

			public override bool IsGroup
			{
				get { return true; }
			}

			public override void Execute(ProgressState ps)
			{
				List<Exception> exceptions = null;

				// An empty collection opens no child step, which matches NotEmptyStepCount, since
				// that count skips it.
				if (Collection.Count == 0)
					return;

				// Disposing the child progress finishes it, and its OnFinished handler closes the
				// step it opened here on ps, even when the loop returns early or an action throws.
				using (var batchPs = ps.BeginChildProgressAsStep(Collection.Count, Title))
				{
					foreach (T item in Collection)
					{
						if (ps.CancellationPending)
							return;

						string stepTitle = StepTitle != null ? StepTitle(item) : Title;
						try
						{
							batchPs.Step(stepTitle, () => Action(item));
						}
						catch (Exception ex)
						{
							// With ThrowAggregateException set, the remaining elements still run
							// and all the failures are thrown together after the child progress
							// closes; otherwise the first failure ends the group.
							if (ThrowAggregateException)
							{
								if (exceptions == null)
									exceptions = new List<Exception>();

								exceptions.Add(ex);
							}
							else
							{
								throw;
							}
						}
					}
				}

				if (exceptions != null)
					throw new AggregateException(exceptions);
			}
		}

		private class ItemExecutor : Item
		{
			public override int ActionCount
			{
				get { return Executor.NotEmptyStepCount; }
			}

			public ProgressExecutor Executor { get; set; }

			public override bool IsGroup
			{
				get { return true; }
			}

			public override void Execute(ProgressState ps)
			{
				int stepCount = Executor.NotEmptyStepCount;
				if (stepCount == 0)
					return;

				using (var childPs = ps.BeginChildProgressAsStep(stepCount, Title))
				{
					// Items are read from the sub-executor at run time, so it can still be filled
					// after AddGroup returns it; its empty items return without taking a step.
					foreach (Item exe in Executor.m_items)
					{
						if (ps.CancellationPending)
							return;
						exe.Execute(childPs);
					}
				}
			}
		}

		private readonly List<Item> m_items = new List<Item>();
		private readonly string m_processName;
		private ProgressState m_ps;

		private int NotEmptyStepCount
		{
			// Example: an action, a group of 3 elements and a group of 0 elements give 2, and the
			// group counts once however many elements it has.
			get { return m_items.Count(x => x.ActionCount > 0); }
		}

		public bool IsExecuting
		{
			get { return m_ps != null; }
		}

		public ProgressExecutor()
			: this(null)
		{
		}

		public ProgressExecutor(string processName)
		{
			m_processName = processName;
		}

		public void AddAction(string actionTitle, Action action)
		{
			m_items.Add(new ItemAction
			{
				Title = actionTitle,
				Action = action
			});
		}

		public void AddGroupAction<T>(string actionTitle, ICollection<T> collection, Action<T> 	action)
		{
			AddGroupAction(actionTitle, collection, null, action);
		}

		public void AddGroupAction<T>(string actionTitle, ICollection<T> collection, Func<T, string> stepTitle, Action<T> action)
		{
			AddGroupAction(actionTitle, collection, false, stepTitle, action);
		}

		public void AddGroupAction<T>(string actionTitle, ICollection<T> collection, bool throwAggregateException, Action<T> action)
		{
			// A null collection adds nothing, so it takes no step.
			if (collection != null)
				m_items.Add(new ItemGroupAction<T>
				{
					Title = actionTitle,
					Collection = collection,
					ThrowAggregateException = throwAggregateException,
					StepTitle = null,
					Action = action
				});
		}

		public void AddGroupAction<T>(string actionTitle, ICollection<T> collection, bool throwAggregateException, Func<T, string> stepTitle, Action<T> action)
		{
			if (collection != null)
				m_items.Add(new ItemGroupAction<T>
				{
					Title = actionTitle,
					Collection = collection,
					ThrowAggregateException = throwAggregateException,
					StepTitle = stepTitle,
					Action = action
				});
		}

		public ProgressExecutor AddGroup(string groupTitle)
		{
			// The returned sub-executor is filled by the caller and runs as one step of this
			// executor.
			var executor = new ProgressExecutor(groupTitle);
			m_items.Add(new ItemExecutor
			{
				Title = groupTitle,
				Executor = executor
			});
			return executor;
		}

		public void Execute(IProgressLogger logger = null, bool killThreadOnCancel = false)
		{
			// A run is already in progress, either on this thread or in the background.
			if (m_ps != null)
				throw new InvalidOperationException();

			int stepsCount = NotEmptyStepCount;
			if (stepsCount == 0)
				return;

			try
			{
				// Disposing the state finishes it, and finally clears m_ps even when an action
				// throws, so the executor can be run again.
				using (var ps = m_ps = new ProgressState(stepsCount, m_processName, killThreadOnCancel))
				{
					if (logger != null)
						logger.Log(m_ps);

					ExecuteInner(m_ps);
				}
			}
			finally
			{
				m_ps = null;
			}
		}

		public void ExecuteOnBackground(IProgressLogger logger = null, bool killThreadOnCancel = false, ProgressExecutorCompletedEventHandler executionCompleted = null)
		{
			if (m_ps != null)
				throw new InvalidOperationException();

			// Unlike Execute, this method does not return early on a zero count, so the worker
			// still runs and the completion callback still fires.
			int stepsCount = NotEmptyStepCount;

			// The state is created on the calling thread; the worker takes it over as its Thread
			// before turning KillThreadOnCancel on, so a cancel aborts the worker, not the caller.
			m_ps = new ProgressState(stepsCount, m_processName, false);
			if (logger != null)
				logger.Log(m_ps);

			MainThreadManager.RunAtBackground(delegate(object s, SmartDoWorkEventArgs<object, object> dwe)
			{
				m_ps.Thread = System.Threading.Thread.CurrentThread;
				m_ps.KillThreadOnCancel = killThreadOnCancel;
				using (m_ps)
				{
					ExecuteInner(m_ps);
					// The worker hands its cancel flag back through dwe.Cancel, and the completion
					// delegate forwards bwe.Cancelled and bwe.Error to executionCompleted.
					dwe.Cancel = m_ps.CancellationPending;
				}
			},true, delegate(object s, SmartRunWorkerCompletedEventArgs<object> bwe)
			{
				// m_ps is cleared only here, so IsExecuting stays true until the background run
				// has completed.
				m_ps = null;
				if (executionCompleted != null)
					executionCompleted(this, new ProgressExecutorCompletedEventArgs(bwe.Cancelled, bwe.Error));
			});
		}

		private void ExecuteInner(ProgressState ps)
		{
			foreach (Item item in m_items)
			{
				if (ps.CancellationPending)
					return;

				item.Execute(ps);
			}
		}

		public ProgressCancelToken CreateCancelToken()
		{
			// A token can be made only during a run, because it wraps the live state.
			if (m_ps == null)
				throw new InvalidOperationException();

			return new ProgressCancelToken(m_ps);
		}
	}
}
