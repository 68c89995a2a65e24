/*
 * Holds the ordered steps of an ExecutionPlan and turns delegates, per-item loops and nested plans
 * into steps through typed Add overloads. Every delegate form ends in AddAction, which wraps it in
 * an ActionExecutionStep; the collection forms first build a wrapper that walks the items, checks
 * the token and reports progress for each. Plan forms wrap a fixed plan or a plan factory in a
 * ChildExecutionStep. The base collection ties each step to its owner plan, and the collection
 * reports itself read-only while the plan is in progress.
 */
using System;
using System.Collections.Generic;

using ELMEVEX.Collections.ObjectModel;
using System.Threading;

namespace ELMEVEX.Threading
{
    public class ExecutionStepCollection : OwnerListCollection<ExecutionPlan, ExecutionStep>
    {
        #region Publid Properties

        public override bool IsReadOnly => Owner.InProgress;
        #endregion

        #region Ctor
        /// <summary>
        /// The two lambdas give the base collection read and write access to each step's Plan.
        /// </summary>
        internal ExecutionStepCollection(ExecutionPlan owner)
            : base(owner, x => x.Plan, (x, v) => x.Plan = v)
        {
        }

        #endregion

        #region Add Simple Methods
        /// <summary>
        /// All ten overloads hand the delegate to AddAction as an untyped Delegate; the overload
        /// chosen only fixes which delegate type a lambda argument becomes.
        /// </summary>
        public ExecutionStep Add(string title, Action action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<CancellationToken> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<ProgressDelegate> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<ProgressDelegate, CancellationToken> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<DataProgressDelegate> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<DataProgressDelegate, CancellationToken> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<IterateProgressDelegate> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<IterateProgressDelegate, CancellationToken> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<IterateDataProgressDelegate> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        public ExecutionStep Add(string title, Action<IterateDataProgressDelegate, CancellationToken> action, ExecutionStepOptions options = null)
        {
            return AddAction(title, action, options);
        }
        #endregion

        private ExecutionStep AddAction(string title, Delegate method, ExecutionStepOptions options)
        {
            // Null options are replaced by a fresh object, so steps never share default options.
            var step = new ActionExecutionStep(title, method, options ?? new ExecutionStepOptions());
            Add(step);
            return step;
        }

        #region Add Enum Methods
        public ExecutionStep Add<T>(string title, ICollection<T> collection, Action<T> action, Func<T, object> userStateDelegate = null, ExecutionStepOptions options = null)
        {
            // Adapts the action to the cancellable form, ignoring the token.
            return Add(title, collection, (T x, CancellationToken token) => action(x), userStateDelegate, options);
        }
        public ExecutionStep Add<T>(string title, ICollection<T> collection, Action<T, CancellationToken> action, Func<T, object> userStateDelegate = null, ExecutionStepOptions options = null)
        {
            // The wrapper reads Count once, checks cancellation before each item, and reports
            // progress before running it: for 3 items it reports indices 0, 1 and 2 with a total
            // of 3.
            var wrapper = new Action<IterateProgressDelegate, CancellationToken>((progressDelagate, token) =>
            {
                var index = 0;
                var total = collection.Count;
                foreach (var item in collection)
                {
                    token.ThrowIfCancellationRequested();
                    // Without a userStateDelegate, the item itself is reported as the user state.
                    var userState = userStateDelegate != null ? userStateDelegate(item) : item;
                    progressDelagate(userState, total, index);

                    action(item, token);
                    index++;
                }
            });
            return AddAction(title, wrapper, options);
        }
        public ExecutionStep Add<T>(string title, ICollection<T> collection, Action<T, DataProgressDelegate> action, Func<T, object> userStateDelegate = null, ExecutionStepOptions options = null)
        {
            // Uses the same kind of adapter as above, dropping the token.
            return Add(title, collection, (x, del, token) => action(x, del), userStateDelegate, options);
        }
        public ExecutionStep Add<T>(string title, ICollection<T> collection, Action<T, DataProgressDelegate, CancellationToken> action, Func<T, object> userStateDelegate = null, ExecutionStepOptions options = null)
        {
            var wrapper = new Action<IterateDataProgressDelegate, CancellationToken>((progressDelagate, token) =>
            {
                var index = 0;
                var total = collection.Count;
                foreach (var item in collection)
                {
                    token.ThrowIfCancellationRequested();
                    var userState = userStateDelegate != null ? userStateDelegate(item) : item;
                    // del captures the shared index, which grows only after action returns, so
                    // calls made after that report the next item's index.
                    DataProgressDelegate del = (totalBytes, processedBytes) => progressDelagate(userState, total, index, totalBytes, processedBytes);
                    action(item, del, token);
                    index++;
                }
            });
            return AddAction(title, wrapper, options);
        }
        #endregion

        #region Add Plan Methods
        /// <summary>
        /// A fixed plan is attached as a child step.
        /// </summary>
        public ExecutionStep Add(string title, ExecutionPlan plan, ExecutionStepOptions options = null)
        {
            var step = new ChildExecutionStep(title, plan, options ?? new ExecutionStepOptions());
            Add(step);
            return step;
        }
        /// <summary>
        /// Only the factory is stored here; no plan is built when the step is added.
        /// </summary>
        public ExecutionStep AddDynamic(string title, Func<ExecutionPlan> planProvider, ExecutionStepOptions options = null)
        {
            var step = new ChildExecutionStep(title, planProvider, options ?? new ExecutionStepOptions());
            Add(step);
            return step;
        }
        public ExecutionStep AddDynamic(string title, Func<CancellationToken, ExecutionPlan> planProvider, ExecutionStepOptions options = null)
        {
            var step = new ChildExecutionStep(title, planProvider, options ?? new ExecutionStepOptions());
            Add(step);
            return step;
        }
        #endregion
    }
}
