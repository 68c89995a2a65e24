using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Threading;
using ELMEVEX.Threading;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class ThreadingTests
    {
        [Fact]
        public void ExecutionPlanRunsStepsInOrderReportingProgress()
        {
            var plan = new ExecutionPlan("plan");
            var log = new List<string>();
            ExecutionStep first = plan.Steps.Add("first", () => log.Add("first"));
            ExecutionStep second = plan.Steps.Add("second", (CancellationToken token) => log.Add("second"));
            var progress = new List<Tuple<int, object>>();
            // Progress is reported as each step starts, with the share of steps already done as a
            // percentage: 0 for the first of two steps and 50 for the second. The step itself is
            // passed as UserState.
            plan.ProgressChanged += (s, e) => progress.Add(Tuple.Create(e.ProgressPercentage, e.UserState));
            int completed = 0;
            plan.Completed += (s, e) => completed++;

            plan.Execute();

            Assert.Equal(new[] { "first", "second" }, log);
            Assert.Equal(ExecutionStatus.Success, plan.Status);
            Assert.Equal(ExecutionStatus.Success, second.Status);
            Assert.Equal(new[] { Tuple.Create(0, (object)first), Tuple.Create(50, (object)second) }, progress);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void FailingStepFailsThePlanAndAbortsTheRest()
        {
            var plan = new ExecutionPlan();
            var error = new InvalidOperationException("boom");
            // plan.Exception and failing.Exception are the thrown instance itself, not a wrapper.
            ExecutionStep failing = plan.Steps.Add("failing", () => { throw error; });
            ExecutionStep skipped = plan.Steps.Add("skipped", () => { });

            plan.Execute();

            Assert.Equal(ExecutionStatus.Fail, plan.Status);
            Assert.Same(error, plan.Exception);
            Assert.Same(error, failing.Exception);
            Assert.Equal(ExecutionStatus.Aborted, skipped.Status);
        }

        [Fact]
        public void ContinueOnFailAndBackgroundStepsStillRun()
        {
            var plan = new ExecutionPlan();
            int done = 0;
            // ContinueOnFail lets the plan go on past this failure and still end in Success.
            plan.Steps.Add("failing", () => { throw new Exception(); }, new ExecutionStepOptions { ContinueOnFail = true });
            // An async step runs on another thread, hence the Interlocked counter.
            ExecutionStep background = plan.Steps.Add("background", () => Interlocked.Increment(ref done), new ExecutionStepOptions { AsyncEnabled = true });
            // RequiredAsyncSteps makes "after" wait for the background step. done is 2 once
            // Execute returns.
            plan.Steps.Add("after", () => Interlocked.Increment(ref done), new ExecutionStepOptions { RequiredAsyncSteps = new[] { background } });

            plan.Execute();

            Assert.Equal(ExecutionStatus.Success, plan.Status);
            Assert.Equal(2, done);
        }

        [Fact]
        public void StepsCannotBeChangedWhileThePlanRunsAndCancelAborts()
        {
            var plan = new ExecutionPlan();
            // A step that adds to Steps during the run gets a ReadOnlyException. That exception
            // fails the plan, and the step is not added.
            plan.Steps.Add("adds a step", () => plan.Steps.Add("late", () => { }));

            plan.Execute();

            Assert.Equal(ExecutionStatus.Fail, plan.Status);
            Assert.IsType<ReadOnlyException>(plan.Exception);
            Assert.Single(plan.Steps);

            using (var cancel = new CancellationTokenSource())
            {
                // The token is cancelled before Execute, so no step runs and the plan ends
                // Aborted. The same plan is run again after its failed run.
                cancel.Cancel();
                plan.Execute(cancel.Token);
            }
            Assert.Equal(ExecutionStatus.Aborted, plan.Status);
        }

        /// <summary>
        /// The executor runs the plan in the background and raises progress and Completed on the
        /// dispatcher of the thread that called Execute.
        /// </summary>
        [Fact]
        public void BackgroundPlanExecutorReportsStepsAndCompletesOnTheDispatcher()
        {
            // Reports still queued when the plan ends are dropped, so each step waits until its
            // report has reached the test's thread.
            var reported = new SemaphoreSlim(0);
            var plan = new ExecutionPlan();
            // Each wait is capped at 5 s so a lost report cannot hang the plan.
            plan.Steps.Add("first", () => reported.Wait(5000));
            plan.Steps.Add("second", () => reported.Wait(5000));
            var executor = new BackgroundPlanExecutor(plan);
            var progress = new List<Tuple<double, string>>();
            var frame = new DispatcherFrame();
            executor.ProgressChanged += (s, e) =>
            {
                progress.Add(Tuple.Create(e.Progress, e.CurrentStepTitle));
                reported.Release();
            };
            int completed = 0;
            executor.Completed += (s, e) =>
            {
                completed++;
                frame.Continue = false;
            };
            // The dispatcher is taken here because the timer callback runs on a pool thread, where
            // CurrentDispatcher would be a different one.
            var dispatcher = Dispatcher.CurrentDispatcher;
            // Ends the frame after a few seconds if Completed never comes.
            using (new Timer(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)), null, 5000, Timeout.Infinite))
            {
                executor.Execute();
                // PushFrame runs this thread's dispatcher loop, which delivers the executor's
                // events, until Completed or the timer clears frame.Continue.
                Dispatcher.PushFrame(frame);
            }

            Assert.Null(plan.Exception);
            Assert.Equal(ExecutionStatus.Success, plan.Status);
            Assert.Equal(BackgroundPlanExecutorStatus.Completed, executor.Status);
            // The executor reports progress as a fraction from 0 to 1, where the plan itself uses
            // a percentage.
            Assert.Equal(new[] { Tuple.Create(0.0, "first"), Tuple.Create(0.5, "second") }, progress);
            Assert.Equal(1, completed);
        }

        /// <summary>
        /// Stop(true) and Dispose return once a body that polls IsWaitingToStop has ended.
        /// </summary>
        [Fact]
        public void SmartTaskStopAndDisposeWaitForABodyThatPollsForTheStop()
        {
            var running = new ManualResetEventSlim();
            var task = new SmartTask(t =>
            {
                running.Set();
                while (!t.IsWaitingToStop)
                    Thread.Sleep(10);
            });
            int stopped = 0;
            task.Stopped += (s, e) => stopped++;

            // The same task runs twice: it is restarted after Stop(true) and then ended by
            // Dispose.
            foreach (Action stop in new Action[] { () => task.Stop(true), task.Dispose })
            {
                // The event is reset so the wait sees the new run start and not the previous one.
                running.Reset();
                task.Start();
                Assert.True(running.Wait(5000));
                // The stop runs on its own background thread, so a stop that never returns fails
                // the Join and the process can still exit.
                var caller = new Thread(() => stop()) { IsBackground = true };
                caller.Start();
                Assert.True(caller.Join(5000), "the stop did not return");
                Assert.False(task.IsRunning);
            }
            // Stopped is raised once per run, including the run ended by Dispose.
            Assert.Equal(2, stopped);
            Assert.True(task.Disposed);
        }
    }
}
