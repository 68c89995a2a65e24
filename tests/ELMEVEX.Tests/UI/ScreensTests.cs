using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.Data;
using ELMEVEX.Forms;
using ELMEVEX.Threading;
using ELMEVEX.UI;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls.Widgets;
using ELMEVEX.UI.Desktop.Screens;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Forms.Controls.Common;
using ELMEVEX.UI.Forms.Controls.Editors;
using ELMEVEX.UI.Forms.Controls.Views;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.UI.Forms.Screens;
using ELMEVEX.UI.Utils;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// UIManager's progress, loading, exception and message entry points and the wait screen,
    /// driven as a user would: modal windows are read and clicked from a timer.
    /// </summary>
    public class ScreensTests
    {
        /// <summary>Records what reaches it as an exception or message handler.</summary>
        class Handler : IExceptionHandler, IMessageHandler
        {
            public readonly List<Exception> Exceptions = new List<Exception>();
            public readonly List<string> Messages = new List<string>();

            public void HandleException(object context, Exception exception) { Exceptions.Add(exception); }
            /// <summary>
            /// Only the type and the message are kept, and the title is dropped. An Error message
            /// "shown" is stored as "Error: shown".
            /// </summary>
            public void HandleMessage(object context, DataStateType type, string messge, string title) { Messages.Add(type + ": " + messge); }
        }

        /// <summary>
        /// A control that is itself an exception handler. An exception whose context is one of its
        /// child controls reaches it through the parent chain.
        /// </summary>
        class HandlerPanel : Panel, IExceptionHandler
        {
            public readonly Handler Handler = new Handler();
            public void HandleException(object context, Exception exception) { Handler.HandleException(context, exception); }
        }

        /// <summary>A handler as a program would subclass it: browsers on, and an extra link.</summary>
        class BrowsingHandler : DetailedExceptionHandler
        {
            public int LinkClicks;
            /// <summary>
            /// Turned on regardless of a debugger; the base handler shows browsers only when one is
            /// attached.
            /// </summary>
            protected override bool ShowObjectBrowsers { get { return true; } }

            /// <summary>
            /// Returning true shows the link with this text. Each click on it adds one to
            /// LinkClicks.
            /// </summary>
            public override bool CreateExceptionLink(Exception exception, out string linkText, out EventHandler linkAction)
            {
                linkText = "Report";
                linkAction = (s, e) => LinkClicks++;
                return true;
            }
        }

        class AppController : Controller
        {
            /// <summary>
            /// Just enough of a controller for a Navigator to be created and shown.
            /// </summary>
            protected override Page GetHomePage() { return new Page(); }
        }

        public class Person
        {
            public string Name { get; set; }
            public override string ToString() { return "Person"; }
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var inner in All(child))
                    yield return inner;
            }
        }

        static T Named<T>(Control parent, string name) where T : Control
        {
            // Returns the first control with that name in depth-first order, or null if there is
            // none.
            return All(parent).OfType<T>().FirstOrDefault(x => x.Name == name);
        }

        static Form Open(Func<Form, bool> match)
        {
            // OpenForms lists forms in the order they opened, so the last visible match is the
            // newest window. Hidden forms are skipped.
            return Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && match(x));
        }

        /// <summary>
        /// Runs tick every 50 ms while the modal call under test runs. A tick must not open a modal
        /// window itself (post it with BeginInvoke). After 10 s every open form is closed, so a
        /// failing test ends instead of hanging.
        /// </summary>
        static IDisposable Drive(Action tick)
        {
            var watch = Stopwatch.StartNew();
            // A Windows Forms timer ticks on this thread's message loop, and that includes the
            // loop of a modal window. So the ticks keep running while the call under test blocks.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // After 10 seconds every tick closes all open forms, which also breaks nested
                // modal loops one at a time.
                if (watch.ElapsedMilliseconds < 10000)
                    tick();
                else
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                        form.Close();
            };
            timer.Start();
            // Disposing the returned timer stops the ticks.
            return timer;
        }

        /// <summary>
        /// A test runner has no entry assembly, and under Mono Navigator.DefaultIcon is null
        /// (user32), so a dynamic window would look for the entry assembly's icon on Load. A program
        /// icon is set for the test, as a program would.
        /// </summary>
        sealed class ProgramIcon : IDisposable
        {
            /// <summary>
            /// Read once at construction; Dispose puts back exactly this value, even if it was
            /// null.
            /// </summary>
            readonly Icon m_old = Navigator.DefaultIcon;

            /// <summary>
            /// An icon that is already set is kept. The system icon is used only when none is set.
            /// </summary>
            public ProgramIcon() { Navigator.DefaultIcon = m_old ?? SystemIcons.Application; }
            public void Dispose() { Navigator.DefaultIcon = m_old; }
        }

        /// <summary>
        /// Posts to the test thread's own message loop, as WindowsFormsSynchronizationContext does
        /// on .NET. Mono's posts through one static control of the thread that first made one,
        /// which need not be the thread that xunit runs this test on; with AutoInstall off, the
        /// modal loop keeps this context instead of putting Mono's back.
        /// </summary>
        sealed class ThreadContext : SynchronizationContext, IDisposable
        {
            readonly SynchronizationContext m_old = Current;
            readonly Control m_control;

            public ThreadContext()
            {
                // Switched off before the control is created, so neither creating it nor a later
                // modal loop replaces this context.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                m_control = new Control();
                // BeginInvoke needs a handle. Creating the handle here ties every Post to this
                // thread's message loop.
                m_control.CreateControl();
                SetSynchronizationContext(this);
            }

            /// <summary>
            /// Send is not overridden and runs the callback directly on the caller's thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => m_control.BeginInvoke(d, state);

            public void Dispose()
            {
                // Undone in the reverse order of the constructor.
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SetSynchronizationContext(m_old);
                m_control.Dispose();
            }
        }

        /// <summary>
        /// Runs show, driven by tick, on its own UI thread with a program icon set, so a window
        /// that never returns fails the test instead of holding the run.
        /// </summary>
        static void ShowModal(Action tick, Action show)
        {
            Exception error = null;
            // A background thread, so that a window which never returns does not keep the test
            // process alive.
            var thread = new Thread(() =>
            {
                try
                {
                    // The icon and the timer are set up on the new thread, because the timer ticks
                    // only on the loop of the thread that creates it.
                    using (new ProgramIcon())
                    using (Drive(tick))
                        show();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }) { IsBackground = true };
            // Windows Forms windows need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Thirty seconds is well past Drive's ten-second close-all. If this still times out,
            // the thread is left running in the background.
            Assert.True(thread.Join(30000), "The window did not return.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Runs the message loop for the given time so that timers, posts and closes get handled.
        /// The 5 ms sleep keeps the loop from spinning.
        /// </summary>
        static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Both exceptions are really thrown so they carry stack traces. The outer one wraps the
        /// inner, whose parameter name is "id".
        /// </summary>
        static Exception Thrown()
        {
            try
            {
                try { throw new ArgumentException("inner problem", "id"); }
                catch (Exception inner) { throw new InvalidOperationException("Could not save the record.", inner); }
            }
            catch (Exception outer) { return outer; }
        }

        [Fact]
        public void ProgressWindowShowsEachStepsTitleAndProgressAndReturnsTrueWhenThePlanCompletes()
        {
            // Each step waits until the window shows its title and the bar its share of the plan.
            var expected = new Dictionary<string, int> { { "Reading", 2500 }, { "Writing", 5000 } };
            var seen = expected.Keys.ToDictionary(x => x, x => new ManualResetEvent(false));
            var plan = new ExecutionPlan("Import");
            // Each step waits up to 5 s for the tick to see it. If it is never seen, the step
            // still ends, and the check on seen fails afterwards.
            plan.Steps.Add("Reading", (ProgressDelegate progress) => { progress(50); seen["Reading"].WaitOne(5000); });
            plan.Steps.Add("Writing", () => seen["Writing"].WaitOne(5000));
            bool cancelShown = false;
            bool result;

            using (Drive(() =>
            {
                var screen = Open(x => x is ProgressScreen);
                if (screen == null)
                    return;
                var title = Named<Label>(screen, "L_StepTitle").Text;
                var bar = All(screen).OfType<IProgressBarControl>().Single();
                // The step is released only when both the title and the bar position match.
                if (expected.ContainsKey(title) && bar.Position == expected[title])
                    seen[title].Set();
                // With |=, a Cancel button visible on any tick counts.
                cancelShown |= Named<Button>(screen, "B_Cancel").Visible;
            }))
            {
                result = UIManager.ShowProgressWindow(plan);
            }

            Assert.True(result);
            // WaitOne(0) tests the event without waiting.
            Assert.All(seen.Values, x => Assert.True(x.WaitOne(0)));
            Assert.False(cancelShown);
            Assert.Null(Open(x => x is ProgressScreen));
        }

        [Fact]
        public void CancelStopsACancellableActionAndTheWindowReturnsFalse()
        {
            bool cancelled = false;
            bool result;

            using (Drive(() =>
            {
                var screen = Open(x => x is ProgressScreen);
                var cancel = screen == null ? null : Named<Button>(screen, "B_Cancel");
                // Clicks only once Cancel is visible and enabled, and tries again on each tick
                // until the window is gone.
                if (cancel != null && cancel.Visible && cancel.Enabled)
                    cancel.PerformClick();
            }))
            {
                result = UIManager.ShowProgressWindow("Long", (CancellationToken token) =>
                {
                    // True when cancellation is signalled within 5 s.
                    cancelled = token.WaitHandle.WaitOne(5000);
                    // Ending the action cancelled is what makes the window return false.
                    token.ThrowIfCancellationRequested();
                });
            }

            Assert.True(cancelled);
            Assert.False(result);
        }

        [Fact]
        public void AFailingStepEndsTheWindowWithFalseAndTheErrorStaysOnThePlan()
        {
            var error = new InvalidOperationException("boom");
            var plan = new ExecutionPlan("Save");
            plan.Steps.Add("first", () => { });
            plan.Steps.Add("fails", () => { throw error; });
            bool marquee = false, cancelShown = false;

            // The empty tick only keeps the ten-second close as a guard.
            using (Drive(() => { }))
                Assert.False(UIManager.ShowProgressWindow(plan, true));
            Assert.Equal(ExecutionStatus.Fail, plan.Status);
            Assert.Same(error, plan.Exception);

            // A single step without progress gets a marquee bar and, without a token, no Cancel.
            var shown = new ManualResetEvent(false);
            using (Drive(() =>
            {
                var screen = Open(x => x is ProgressScreen);
                if (screen == null)
                    return;
                marquee = All(screen).OfType<IMarqueeProgressBarControl>().Any() && !All(screen).OfType<IProgressBarControl>().Any();
                cancelShown = Named<Button>(screen, "B_Cancel").Visible;
                shown.Set();
            }))
            {
                // The action waits until the tick has inspected the window, so the check cannot
                // race the window closing.
                Assert.False(UIManager.ShowProgressWindow("Save", () => { shown.WaitOne(5000); throw error; }));
            }
            Assert.True(marquee);
            Assert.False(cancelShown);
            // A null plan throws before any window opens.
            Assert.Throws<ArgumentNullException>(() => UIManager.ShowProgressWindow((ExecutionPlan)null));
        }

        [Fact]
        public void LoadingWindowRunsTheExecutorAndCallsOnCompleted()
        {
            var spinning = new ManualResetEvent(false);
            var executor = new ProgressExecutor("Load");
            executor.AddAction("load", () => spinning.WaitOne(5000));
            ProgressExecutorCompletedEventArgs done = null;

            // ThreadContext brings the completion back to this thread, as a program's message loop does.
            using (new ThreadContext())
            using (Drive(() =>
            {
                // The loading window is recognized by a LoadingControl among its direct children.
                var window = Open(x => x.Controls.OfType<LoadingControl>().Any());
                if (window != null && window.Controls.OfType<LoadingControl>().Single().Loading)
                    spinning.Set();
            }))
            {
                UIManager.ShowProgressWindow(executor, (s, e) => done = e);
            }

            Assert.True(spinning.WaitOne(0));
            Assert.NotNull(done);
            Assert.Null(done.Error);
            Assert.Null(Open(x => x.Controls.OfType<LoadingControl>().Any()));

            // An executor with no steps completes at once, as a finished run does.
            done = null;
            using (new ThreadContext())
            using (Drive(() => { }))
                UIManager.ShowProgressWindow(new ProgressExecutor("Empty"), (s, e) => done = e);
            Assert.NotNull(done);
            Assert.False(done.Cancelled);
        }

        [Fact]
        public void ExecutorErrorIsRethrownWithoutAContextAndGoesToTheContextOtherwise()
        {
            var error = new InvalidOperationException("boom");
            var executor = new ProgressExecutor();
            executor.AddAction("fails", () => { throw error; });
            bool completed = false;

            using (new ThreadContext())
            using (Drive(() => { }))
                Assert.Same(error, Assert.Throws<InvalidOperationException>(() => UIManager.ShowProgressWindow(executor, (s, e) => completed = true)));
            Assert.False(completed);

            var context = new Handler();
            ProgressExecutorCompletedEventArgs done = null;
            using (new ThreadContext())
            using (Drive(() => { }))
                UIManager.ShowProgressWindow(context, executor, (s, e) => done = e);
            Assert.Same(error, context.Exceptions.Single());
            Assert.Same(error, done.Error);
        }

        [Fact]
        public void ShowExceptionShowsTheMessageAndTheDetailsWindowWithReportAndCommands()
        {
            var error = Thrown();
            string message = null;
            // Starts as true, so the asserts that expect false prove the value was actually read.
            bool linkShown = true;
            string[] captions = null, texts = null, buttons = null;
            bool browsersShown = true;
            // The default handler is process-wide. It is swapped for this test and put back in
            // finally.
            var old = UserMessageHelper.DefaultExceptionHandler;
            UserMessageHelper.DefaultExceptionHandler = new DetailedExceptionHandler();
            try
            {
                ShowModal(() =>
                {
                    var details = Open(x => x is IDynamicViewContainer);
                    // The null check on captions makes the details window be read only once.
                    if (details != null && captions == null)
                    {
                        var pages = All(details).OfType<TabControl>().SelectMany(x => x.TabPages.Cast<TabPage>()).ToList();
                        captions = pages.Select(x => x.Text).ToArray();
                        texts = All(details).OfType<TextAreaEditControl>().Select(x => x.Text).ToArray();
                        buttons = All(details).OfType<ButtonControl>().Where(x => x.Visible).Select(x => x.Text).ToArray();
                        browsersShown = pages.Any(x => All(x).OfType<ObjectBrowserControl>().Any());
                        details.Close();
                    }
                    // Matched by type name only.
                    var box = Open(x => x.GetType().Name == "ExceptionBox");
                    if (box != null && message == null)
                    {
                        message = Named<Label>(box, "L_Message").Text;
                        linkShown = Named<LinkLabel>(box, "LL_Link").Visible;
                        var link = Named<LinkLabel>(box, "LL_Details");
                        if (link.Visible)
                            box.BeginInvoke(new Action(() => Click(link)));
                    }
                }, () => UIManager.ShowException(new { Order = 7 }, error));
            }
            finally
            {
                UserMessageHelper.DefaultExceptionHandler = old;
            }

            Assert.Equal("Could not save the record.", message);
            Assert.False(linkShown);
            Assert.Contains("General Information", captions);
            Assert.Contains("Stack Trace", captions);
            Assert.Contains("System Information", captions);
            // Browsers only with a debugger attached.
            Assert.False(browsersShown);
            Assert.Contains(texts, x => x.StartsWith("inner problem") && x.Contains("Could not save the record."));
            // Innermost first, numbered from the outermost, with the exception's own properties.
            var report = texts.Single(x => x.StartsWith("1. System.ArgumentException: inner problem"));
            Assert.Contains("   ParamName: id", report);
            // The outer exception is listed after the inner one's properties, which keeps the
            // innermost first.
            Assert.True(report.IndexOf("0. System.InvalidOperationException: Could not save the record.") > report.IndexOf("ParamName"));
            Assert.Contains("Save to file", buttons);
            Assert.Contains("Copy to Clipboard", buttons);
            Assert.Null(Open(x => x.GetType().Name == "ExceptionBox"));
        }

        static void Click(LinkLabel link)
        {
            // Calls the protected handler with the first link, as a click on that link does.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        [Fact]
        public void ASubclassShowsTheExceptionAndContextBrowsersAndItsOwnLink()
        {
            var error = Thrown();
            var context = new { Order = 7 };
            var handler = new BrowsingHandler();
            object[] browsed = null;
            bool opened = false;
            string linkText = null;

            ShowModal(() =>
            {
                var details = Open(x => x is IDynamicViewContainer);
                if (details != null && browsed == null)
                {
                    browsed = All(details).OfType<ObjectBrowserControl>().Select(x => x.Value).ToArray();
                    details.Close();
                }
                var box = Open(x => x.GetType().Name == "ExceptionBox");
                // The flag makes the details link be clicked only once.
                if (box != null && !opened)
                {
                    opened = true;
                    var link = Named<LinkLabel>(box, "LL_Details");
                    box.BeginInvoke(new Action(() => Click(link)));
                }
            }, () => handler.HandleException(context, error));

            // The program's link: shown with its text, runs its action and closes the box.
            ShowModal(() =>
            {
                var box = Open(x => x.GetType().Name == "ExceptionBox");
                var link = box == null ? null : Named<LinkLabel>(box, "LL_Link");
                if (link != null && link.Visible && linkText == null)
                {
                    linkText = link.Text;
                    // Clicked directly: the program's action opens no modal window, and the click
                    // closes the box.
                    Click(link);
                }
            }, () => handler.HandleException(context, error));
            // The browsers show the exception first, then the context.
            Assert.Equal(new object[] { error, context }, browsed);
            Assert.Equal("Report", linkText);
            Assert.Equal(1, handler.LinkClicks);
        }

        [Fact]
        public void ShowExceptionGoesToTheContextItsParentTheResolverOrTheDefault()
        {
            var old = UserMessageHelper.DefaultExceptionHandler;
            var fallback = new Handler();
            var resolved = new Handler();
            var panel = new HandlerPanel();
            var child = new Button();
            panel.Controls.Add(child);
            var resolvable = new object();
            // The resolver answers only for its own object. Every other context falls through to
            // the default handler.
            ExceptionHandlerContextResolveEventHandler resolve = e =>
            {
                if (e.Context == resolvable)
                    e.ExceptionHandler = resolved;
            };
            UserMessageHelper.DefaultExceptionHandler = fallback;
            UserMessageHelper.ExceptionHandlerContextResolve += resolve;
            try
            {
                var direct = new Handler();
                UIManager.ShowException(direct, new Exception("direct"));
                UIManager.ShowException(child, new Exception("parent"));
                UIManager.ShowException(resolvable, new Exception("resolved"));
                UIManager.ShowException(new object(), new Exception("unknown"));
                UIManager.ShowException(null, new Exception("none"));

                Assert.Equal("direct", direct.Exceptions.Single().Message);
                Assert.Equal("parent", panel.Handler.Exceptions.Single().Message);
                Assert.Equal("resolved", resolved.Exceptions.Single().Message);
                // Both unknown and null contexts reach the default, in the order they were shown.
                Assert.Equal(new[] { "unknown", "none" }, fallback.Exceptions.Select(x => x.Message));
            }
            finally
            {
                UserMessageHelper.ExceptionHandlerContextResolve -= resolve;
                UserMessageHelper.DefaultExceptionHandler = old;
                panel.Dispose();
            }
        }

        [Fact]
        public void ShowMessageIsShownInTheViewOfItsContextOrByTheDefaultHandler()
        {
            var old = UserMessageHelper.DefaultMessageHandler;
            var fallback = new Handler();
            UserMessageHelper.DefaultMessageHandler = fallback;
            var person = new Person { Name = "Ann" };
            // The dynamic window needs a program icon when it loads.
            var icon = new ProgramIcon();
            var window = UIManager.CreateDynamicWindow(person);
            var navigator = new Navigator { Controller = new AppController() };
            try
            {
                window.Show();
                // Lets the window load and lay out before its status control is looked up.
                Pump(100);
                var status = Named<Control>(Open(x => x is IDynamicViewContainer), "Status");
                Assert.False(status.Visible);

                // The model of an open dynamic window finds that window's view.
                UIManager.ShowMessage(person, DataStateType.Warning, " Saved ", "Order");
                Assert.True(status.Visible);
                Assert.Equal("Order" + Environment.NewLine + "Saved", status.Text);
                // With the window's manager as the context and no title, the status shows the
                // message alone.
                UIManager.ShowMessage(window.Manager, DataStateType.Information, "Direct", null, true);
                Assert.Equal("Direct", status.Text);

                // A control inside the Navigator shows it in the Navigator's status.
                navigator.Show();
                var button = new Button();
                navigator.Controls.Add(button);
                UIManager.ShowMessage(button, DataStateType.Error, "Failed", "Title");
                Assert.Equal("Failed", navigator.State.Text);

                // With the last argument true, a message whose context has no view is dropped.
                // Without it, the message goes to the default handler, as the next call shows.
                UIManager.ShowMessage(new object(), DataStateType.Error, "dropped", "Title", true);
                UIManager.ShowMessage(new object(), DataStateType.Error, "shown", "Title");
                Assert.Equal(new[] { "Error: shown" }, fallback.Messages);
            }
            finally
            {
                UserMessageHelper.DefaultMessageHandler = old;
                icon.Dispose();
                window.Close();
                navigator.Close();
                window.Dispose();
                // Lets the closes and disposes be handled before the next test.
                Pump(50);
            }
        }

        [Fact]
        public void WaitScreenCoversTheFormWhileWorkRunsAndIsGoneAfter()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(400, 300) })
            {
                form.Show();
                var screen = ControlDataTemplate.CreateWaitScreen();
                var overlay = (Form)screen;
                screen.Target = form;
                screen.Show();
                // Hidden at 150 ms and visible by 750 ms: the screen appears only after a delay.
                Pump(150);
                Assert.False(overlay.Visible);

                Pump(600);
                Assert.True(overlay.Visible);
                Assert.Same(form, overlay.Owner);
                // Placed at the screen position of the form's client origin, with the form's full
                // size.
                Assert.Equal(form.PointToScreen(Point.Empty), overlay.Location);
                Assert.Equal(form.Size, overlay.Size);
                Assert.True(overlay.Opacity > 0);

                screen.Close();
                screen.Dispose();
                Pump(50);
                Assert.False(Application.OpenForms.Cast<Form>().Contains(overlay));

                // Work shorter than the delay never shows it; a closed target takes it along.
                var brief = ControlDataTemplate.CreateWaitScreen();
                brief.Target = form;
                brief.Show();
                // Closed before the delay runs out, so it is never shown.
                brief.Close();
                Pump(400);
                Assert.False(((Form)brief).Visible);
                brief.Dispose();

                var last = ControlDataTemplate.CreateWaitScreen();
                last.Target = form;
                last.Show();
                Pump(600);
                form.Close();
                Pump(50);
                // Closing the target disposes a wait screen that is still open.
                Assert.True(((Form)last).IsDisposed);
            }
        }

        [Fact]
        public void FullExceptionMessageJoinsTheChainOfInnerExceptions()
        {
            var chain = new Exception("outer", new InvalidOperationException("middle", new ArgumentException("inner")));

            Assert.Equal("outer" + Environment.NewLine + "middle" + Environment.NewLine + "inner", UserMessageHelper.GetFullExceptionMessage(chain));
            Assert.Equal("single", UserMessageHelper.GetFullExceptionMessage(new Exception("single")));
            // A null exception gives null rather than an empty string.
            Assert.Null(UserMessageHelper.GetFullExceptionMessage(null));
        }
    }
}
