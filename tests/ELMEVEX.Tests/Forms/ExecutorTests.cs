using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ELMEVEX.Diagnostics;
using ELMEVEX.Forms;
using ELMEVEX.IO;
using ELMEVEX.Tests.Controls;
using ELMEVEX.Threading;
using ELMEVEX.User;
using ELMEVEX.Win32;
using Microsoft.Win32;
using Xunit;

namespace ELMEVEX.Tests.Forms
{
    /// <summary>
    /// The non-UI helpers of the WinForms part: progress executor and state, main-thread manager,
    /// file manager and registry data.
    /// </summary>
    public class ExecutorTests
    {
        /// <summary>A progress logger as a program writes one: it follows the state's steps.</summary>
        class StepLog : IProgressLogger
        {
            /// <summary>
            /// Set when Log is called and read after Execute has finished.
            /// </summary>
            public ProgressState State;
            public readonly List<string> Titles = new List<string>();

            public void Log(ProgressState state)
            {
                State = state;
                // Top-level step titles are logged as they are. Child steps get two leading
                // spaces, as the expected list at 685 shows.
                state.OnStepBegin += (s, e) => Titles.Add(((ProgressState)s).CurrentStepTitle);
                state.OnChildProgressStepBegin += (s, e) => Titles.Add("  " + ((ProgressState)s).CurrentStepTitle);
            }
        }

        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public bool Enabled { get; set; }
        }

        static string NewTempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "elmevex-" + Guid.NewGuid())).FullName;
        }

        /// <summary>Answers one request on a free loopback port with content sent in chunks.</summary>
        static HttpListener ServeChunked(byte[] content)
        {
            // Port 0 lets the system choose a free port. The probe is stopped so HttpListener can
            // take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            // HttpListener prefixes must end with "/".
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Only one BeginGetContext is made, so exactly one request is answered.
            server.BeginGetContext(r =>
            {
                var response = server.EndGetContext(r).Response;
                // With chunked sending no Content-Length is sent, so the client cannot learn the
                // size.
                response.SendChunked = true;
                response.OutputStream.Write(content, 0, content.Length);
                response.Close();
            }, null);
            return server;
        }

        [Fact]
        public void ExecuteRunsActionsAndGroupsAsStepsOfOneProcess()
        {
            var ran = new List<string>();
            var executor = new ProgressExecutor("Import");
            executor.AddAction("first", () => ran.Add("first"));
            // A group action is one step, and each item is a child step titled by the selector.
            executor.AddGroupAction("files", new[] { "a", "b" }, x => "file " + x, x => ran.Add(x));
            executor.AddGroup("group").AddAction("inner", () => ran.Add("inner"));
            // An empty group adds no step. That leaves three top-level steps: first, files and
            // group, which is why CurrentStep is 3.
            executor.AddGroupAction("empty", new string[0], x => ran.Add(x));
            var log = new StepLog();

            executor.Execute(log);

            Assert.Equal(new[] { "first", "a", "b", "inner" }, ran);
            Assert.Equal(new[] { "first", "files", "  file a", "  file b", "group", "  inner" }, log.Titles);
            Assert.Equal("Import", log.State.ProcessName);
            Assert.Equal(3, log.State.CurrentStep);
            Assert.True(log.State.Finished);
            Assert.False(log.State.FinishedWithError);
        }

        [Fact]
        public void CancelTokenStopsTheRemainingSteps()
        {
            var ran = new List<string>();
            var executor = new ProgressExecutor();
            // The step cancels from inside. "two" never runs, and the state ends with
            // CancellationPending and FinishedWithError set.
            executor.AddAction("one", () => { ran.Add("one"); executor.CreateCancelToken().Cancel(); });
            executor.AddAction("two", () => ran.Add("two"));
            var log = new StepLog();

            executor.Execute(log);

            Assert.Equal(new[] { "one" }, ran);
            Assert.True(log.State.CancellationPending);
            Assert.True(log.State.FinishedWithError);
            Assert.False(executor.IsExecuting);
        }

        [Fact]
        public void ExecuteOnBackgroundRunsOffTheCallerAndReportsACancelFromItsToken()
        {
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);
            int workerThread = -1;
            var ran = new List<int>();
            var executor = new ProgressExecutor();
            // The gate holds the first step until the cancel is requested, so the group items
            // never run.
            executor.AddAction("wait", () => { workerThread = Thread.CurrentThread.ManagedThreadId; started.Set(); gate.WaitOne(); });
            executor.AddGroupAction("items", new[] { 1, 2 }, i => ran.Add(i));
            ProgressExecutorCompletedEventArgs done = null;

            executor.ExecuteOnBackground(null, false, (s, e) => done = e);
            Assert.True(started.WaitOne(5000));
            executor.CreateCancelToken().Cancel();
            gate.Set();

            // Pump runs this thread's message loop until the completion callback has set done.
            Assert.True(UserInput.Pump(() => done != null));
            // A cancel is reported as Cancelled, with no Error.
            Assert.True(done.Cancelled);
            Assert.Null(done.Error);
            Assert.Empty(ran);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThread);
            Assert.False(executor.IsExecuting);
        }

        /// <summary>
        /// With killThreadOnCancel, a cancel kills the worker in its step; the thread that started
        /// the run (a window's UI thread, in a program) is left alone.
        /// </summary>
        [Fact]
        public void ExecuteOnBackgroundKillsTheWorkerAndNotTheCallerOnCancel()
        {
            var started = new ManualResetEvent(false);
            bool finished = false, callerAborted = false;
            var executor = new ProgressExecutor();
            // The step sleeps without checking for a cancel; only killing the worker keeps
            // finished false.
            executor.AddAction("long", () => { started.Set(); Thread.Sleep(1000); finished = true; });
            // The run is started from a thread of its own. An abort aimed at the starting thread
            // would hit that thread, not the test runner, and would be caught and recorded.
            var caller = new Thread(() =>
            {
                try
                {
                    executor.ExecuteOnBackground(null, true);
                    // The caller stays alive through the cancel, so an abort sent to it would
                    // arrive inside the try.
                    Thread.Sleep(2000);
                }
                catch (ThreadAbortException)
                {
                    callerAborted = true;
                    Thread.ResetAbort();
                }
            });
            caller.Start();
            Assert.True(started.WaitOne(5000));

            executor.CreateCancelToken().Cancel();

            Assert.True(caller.Join(5000));
            Assert.False(callerAborted);
            Assert.False(finished);
        }

        [Fact]
        public void ExecuteOnBackgroundHandsAFailingStepToTheCompletion()
        {
            var executor = new ProgressExecutor();
            executor.AddAction("fail", () => throw new InvalidOperationException("boom"));
            ProgressExecutorCompletedEventArgs done = null;

            executor.ExecuteOnBackground(null, false, (s, e) => done = e);

            Assert.True(UserInput.Pump(() => done != null));
            // Error is the thrown exception itself, not a wrapper.
            Assert.Equal("boom", Assert.IsType<InvalidOperationException>(done.Error).Message);
            Assert.False(done.Cancelled);
        }

        [Fact]
        public void GroupWithAggregateExceptionRunsEveryItemBeforeThrowing()
        {
            var ran = new List<int>();
            var executor = new ProgressExecutor();
            // With aggregation on, items 1 and 2 throw but 3 still runs. The two failures come out
            // as one AggregateException.
            executor.AddGroupAction("items", new[] { 1, 2, 3 }, true, i => { ran.Add(i); if (i < 3) throw new ArgumentException(); });

            var error = Assert.Throws<AggregateException>(() => executor.Execute());

            Assert.Equal(new[] { 1, 2, 3 }, ran);
            Assert.Equal(2, error.InnerExceptions.Count);
        }

        [Fact]
        public void ProgressStateCreatedInsideAStepNestsUnderItAndPassesCancelUp()
        {
            using (var outer = new ProgressState(1, "outer"))
            {
                ProgressState inner = null;
                outer.Step("work", () =>
                {
                    // A state created while the outer one is in a step becomes its child.
                    // Disposing it clears outer.ChildProgress again (813).
                    using (inner = new ProgressState(2))
                    {
                        inner.Step("part", () => { });
                        Assert.Same(outer, inner.ParentProgress);
                        // Cancelling the child also sets CancellationPending on the parent.
                        inner.Cancel();
                    }
                });

                Assert.True(outer.CancellationPending);
                Assert.True(inner.FinishedWithError);
                Assert.Null(outer.ChildProgress);
                Assert.Equal(1, outer.CurrentStep);
            }
        }

        [Fact]
        public void RunAfterRunsTheActionOnceOnTheCallingThread()
        {
            int runs = 0, thread = -1;
            string argument = null;

            // RunAfter does not run the action during the call, so runs is still 0 right after it.
            MainThreadManager.RunAfter(10, () => { runs++; thread = Thread.CurrentThread.ManagedThreadId; });
            MainThreadManager.RunAfter(10, x => argument = x, "arg");
            Assert.Equal(0, runs);

            Assert.True(UserInput.Pump(() => runs == 1 && argument != null));
            // Pumping for another 100 ms shows that the action does not run a second time.
            UserInput.Pump(() => false, 100);
            Assert.Equal(1, runs);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.Equal("arg", argument);
        }

        [Fact]
        public void RunAtBackgroundHandsTheArgumentToTheWorkerAndItsResultBack()
        {
            int workerThread = -1;
            SmartRunWorkerCompletedEventArgs<int> done = null;

            // A UserException logged on the worker ends up in the completion's UserExceptions; it
            // is neither thrown nor set as Error.
            MainThreadManager.RunAtBackgroundT<string, int>("abc",
                (s, e) => { workerThread = Thread.CurrentThread.ManagedThreadId; e.Result = e.Argument.Length; Logger.Log(new UserException("Row 7 skipped")); },
                (s, e) => done = e);

            Assert.True(UserInput.Pump(() => done != null));
            Assert.Equal(3, done.Result);
            Assert.Null(done.Error);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThread);
            Assert.Equal("Row 7 skipped", Assert.Single(done.UserExceptions).Message);
        }

        [Fact]
        public void SplitFileWritesNumberedPartsOfTheGivenSize()
        {
            string file = Path.Combine(NewTempDirectory(), "data.bin");
            // 2500 bytes, with (byte)i wrapping at 256.
            byte[] content = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(file, content);

            // Parts of 1000 bytes give 1000, 1000 and 500. They are numbered with three digits
            // from .001.
            var parts = FileManager.SplitFile(file, 1000).ToList();

            Assert.Equal(new[] { file + ".001", file + ".002", file + ".003" }, parts);
            Assert.Equal(new long[] { 1000, 1000, 500 }, parts.Select(p => new FileInfo(p).Length));
            Assert.Equal(content, parts.SelectMany(File.ReadAllBytes));
        }

        [Fact]
        public void DownloadFileCopiesTheSourceAndReportsTheTransfer()
        {
            string directory = NewTempDirectory();
            string source = Path.Combine(directory, "source.txt"), destination = Path.Combine(directory, "copy.txt");
            File.WriteAllText(source, new string('x', 10000));
            // -2 differs from -1, the unknown size, and from any real size, so the test can tell
            // that no transfer was seen.
            long size = -2;
            // BeginTransfer is static and other transfers may raise it, so only this destination
            // is counted.
            EventHandler begin = (s, e) => { if (((FileTransferStatus)s).Destination == destination) size = ((FileTransferStatus)s).Size; };
            FileTransferStatus.BeginTransfer += begin;
            try
            {
                FileManager.DownloadFile(source, destination);
                // For a local file the size is its length.
                Assert.Equal(10000, size);

                // Served in chunks over loopback HTTP, with no Content-Length: the size is unknown.
                using (var server = ServeChunked(File.ReadAllBytes(source)))
                    FileManager.DownloadFile(server.Prefixes.Single() + "source.txt", destination);
            }
            finally
            {
                // The handler is removed so it does not outlive the test.
                FileTransferStatus.BeginTransfer -= begin;
            }

            Assert.Equal(File.ReadAllText(source), File.ReadAllText(destination));
            Assert.Equal(-1, size);
            // A finished transfer is removed from ActiveStatuses.
            Assert.DoesNotContain(FileTransferStatus.ActiveStatuses, x => x.Destination == destination);
        }

        [Fact]
        public void RegistryDataSavesAndLoadsAnObjectsProperties()
        {
            // A fresh subkey for each run.
            string subKey = @"Software\ELMEVEX.Tests\" + Guid.NewGuid();
            var data = new RegistryData(@"HKEY_CURRENT_USER\" + subKey);
            try
            {
                data.SaveObject(new Settings { Name = "north", Count = 7, Enabled = true });

                var loaded = (Settings)data.LoadObject(typeof(Settings));

                Assert.Equal("north", loaded.Name);
                Assert.Equal(7, loaded.Count);
                Assert.True(loaded.Enabled);
                // A true bool is stored as "1".
                Assert.Equal("1", data.Load("Enabled"));
                // One value is written per property, named after the property.
                Assert.Equal(new[] { "Count", "Enabled", "Name" }, data.GetValueNames().OrderBy(x => x));

                data.Clear();
                Assert.Empty(data.GetValueNames());
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw when the key is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(subKey, false);
            }
        }

        [Fact]
        public void RegistryDataGivesTheDefaultForAMissingValue()
        {
            // This key is never created; every load falls back to its default.
            var data = new RegistryData(@"HKEY_CURRENT_USER\Software\ELMEVEX.Tests\" + Guid.NewGuid());

            Assert.Equal("fallback", data.Load("Missing", "fallback"));
            Assert.True(data.LoadAsBool("Missing", true));
        }
    }
}
