/*
 * Drives the Navigator window through its own buttons, menu items and keys. A controller supplies
 * a home page, and small Page subclasses add OK/Cancel or Run buttons. Static helpers find
 * controls by name, read the status bar, press command keys and read the error tooltip through
 * reflection, and pump messages until a condition holds. The tests cover navigation history, menu
 * merging, dialog results, progress from background threads and its abort, logged user messages,
 * exception display and validation marks. Each test opens its own window with Open, and most
 * dispose it with using.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.Core.Resources;
using ELMEVEX.Data;
using ELMEVEX.Diagnostics;
using ELMEVEX.Forms;
using ELMEVEX.Threading;
using ELMEVEX.UI;
using ELMEVEX.User;
using Xunit;

namespace ELMEVEX.Tests.Forms
{
    /// <summary>
    /// The Navigator driven as a program would: a Controller subclass, Page subclasses, clicks on
    /// the window's own buttons and menu items. Runs under Mono inside Xvfb.
    /// </summary>
    public class NavigatorTests
    {
        /// <summary>
        /// Gives the window its title and a "File" menu item, which comes before each page's own
        /// items. GetHomePage supplies the first page, and OnControllerClosed sets Closed when the
        /// window closes.
        /// </summary>
        class AppController : Controller
        {
            public bool Closed;

            public AppController()
            {
                Title = "App";
                Menu.Items.Add("File");
            }

            protected override Page GetHomePage() { return new HomePage(); }

            protected override void OnControllerClosed() { Closed = true; }
        }

        class HomePage : Page
        {
            public HomePage()
            {
                Title = "Home";
                Menu.Items.Add("Open details", (s, e) => Navigator.Navigate<DetailsPage>(), null, null, Keys.Control | Keys.I);
            }
        }

        /// <summary>
        /// Counts calls to Apply and still returns the base result, so OK proceeds as normal.
        /// </summary>
        class DetailsPage : Page
        {
            public int ApplyCount;

            public DetailsPage()
            {
                Title = "Details";
                // Adds the OK and Cancel bottom buttons, which the tests find by their Names.Ok
                // and Names.Cancel texts.
                InitalizeOkCancelBottomMenu();
            }

            protected override bool Apply()
            {
                ApplyCount++;
                return base.Apply();
            }
        }

        /// <summary>A page whose "Run" button runs an action the way page code reports errors.</summary>
        class WorkPage : Page
        {
            /// <summary>
            /// Set by each test. If it is unset, Run throws inside the try block and the error goes
            /// to HandleException like any other.
            /// </summary>
            public Action Work;

            public WorkPage()
            {
                Title = "Work";
                BottomMenu.Items.Add("Run", (s, e) =>
                {
                    try { Work(); }
                    catch (Exception ex) { HandleException(this, ex); }
                });
            }
        }

        /// <summary>
        /// An empty Name gives one error state for the "Name" property. Any other value gives
        /// ModelState.Empty.
        /// </summary>
        class Person : IValidatable
        {
            public string Name { get; set; }

            public ModelState Validate()
            {
                return string.IsNullOrEmpty(Name)
                    ? new ModelState(new IDataState[] { new DataState(DataStateType.Error, this, "Name", "Name is required") })
                    : ModelState.Empty;
            }
        }

        class PersonPage : Page
        {
            public readonly Person Person = new Person();
            public readonly TextBox NameBox = new TextBox();

            public PersonPage()
            {
                Controls.Add(NameBox);
                // OnPropertyChanged writes Text to Name at once, so a typed name is in the model
                // before OK is pressed.
                NameBox.DataBindings.Add("Text", Person, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
                InitalizeOkCancelBottomMenu();
            }

            protected override bool Apply()
            {
                // The && means base.Apply runs only when CheckModels passes. A failed check keeps
                // the page open with Applied false.
                return Navigator.CheckModels(Person) && base.Apply();
            }
        }

        static Navigator Open()
        {
            var nav = new Navigator { Controller = new AppController() };
            nav.Show();
            // Lets the window process pending messages so the home page is in place before the
            // asserts run.
            Application.DoEvents();
            return nav;
        }

        /// <summary>Finds a child of the window by name (Mono's Controls.Find fails on unnamed controls).</summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // Depth-first search. A control with the right name but the wrong type is neither
                // returned nor searched further.
                var found = c.Name == name ? c as T : Find<T>(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static Button BottomButton(Navigator nav, string text)
        {
            // Single throws if no bottom button, or more than one, has that text.
            return Find<Control>(nav, "CP_BottomMenu").Controls.OfType<Button>().Single(b => b.Text == text);
        }

        static string Status(Navigator nav)
        {
            // Gives null while the status panel is hidden, so tests can assert that no status is
            // showing.
            return Find<Control>(nav, "P_Status").Visible ? Find<Label>(nav, "L_Status").Text : null;
        }

        /// <summary>Presses a key on the window, as its form's command-key handling sees a key-down message.</summary>
        static bool Press(Navigator nav, Keys keys)
        {
            var processCmdKey = typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            // The message carries only the key code without modifiers. The full keys, including
            // modifiers, are passed as the keyData argument, and the result says whether the form
            // handled the key.
            var keyDown = Message.Create(nav.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero);
            return (bool)processCmdKey.Invoke(nav, new object[] { keyDown, keys });
        }

        /// <summary>The error tooltip the window shows on a control (empty when there is none).</summary>
        static string ErrorTip(Navigator nav, Control ctrl)
        {
            // TT_Error is a private field, read by reflection. GetToolTip returns an empty string
            // for a control with no error.
            var tip = (ToolTip)typeof(Navigator).GetField("TT_Error", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(nav);
            return tip.GetToolTip(ctrl);
        }

        /// <summary>
        /// Polls the condition, pumping messages and sleeping 10 ms between checks. It fails after
        /// 10 seconds.
        /// </summary>
        static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void Controller_opens_its_home_page_with_title_and_merged_menu()
        {
            using (var nav = Open())
            {
                Assert.IsType<HomePage>(nav.CurrentPage);
                Assert.Equal("Home", nav.Text);
                // The page's "Open details" item follows the controller's "File" item in the
                // window's menu.
                Assert.Equal(new[] { "File", "Open details" }, nav.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.False(nav.CanNavigateBack);
            }
        }

        [Fact]
        public void Menu_item_navigates_to_second_page_and_Back_returns()
        {
            using (var nav = Open())
            {
                // Moving to DetailsPage replaces the home page's menu items, which leaves only
                // "File".
                nav.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Open details").PerformClick();
                var details = Assert.IsType<DetailsPage>(nav.CurrentPage);
                Assert.Equal("Details", nav.Text);
                Assert.Equal(new[] { "File" }, nav.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));

                Find<Button>(nav, "B_Back").PerformClick();

                Assert.IsType<HomePage>(nav.CurrentPage);
                Assert.False(nav.CanNavigateBack);
                // Navigating to DetailsPage again returns the same instance as before.
                Assert.Same(details, nav.Navigate<DetailsPage>());

                Find<Button>(nav, "B_Back").PerformClick();
                // Press returns true because the window handled Ctrl+I, and the shortcut opens the
                // details page.
                Assert.True(Press(nav, Keys.Control | Keys.I));
                Assert.IsType<DetailsPage>(nav.CurrentPage);
            }
        }

        [Fact]
        public void Back_without_history_closes_the_window()
        {
            // Not in a using block, because closing the last page disposes the window itself.
            var nav = Open();
            var controller = (AppController)nav.Controller;

            // The only page has no history to go back to, so closing it closes the window and runs
            // OnControllerClosed.
            nav.CurrentPage.Close();

            Assert.True(nav.IsDisposed);
            Assert.True(controller.Closed);
        }

        [Fact]
        public void Ok_applies_and_closes_the_page()
        {
            using (var nav = Open())
            {
                var details = nav.Navigate<DetailsPage>();

                BottomButton(nav, Names.Ok).PerformClick();

                // OK applied the page exactly once, recorded Ok as the close action and returned
                // to the home page.
                Assert.Equal(1, details.ApplyCount);
                Assert.Equal(PageCloseAction.Ok, details.CloseAction);
                Assert.IsType<HomePage>(nav.CurrentPage);
            }
        }

        [Fact]
        public void Cancel_closes_the_page_without_applying()
        {
            using (var nav = Open())
            {
                var details = nav.Navigate<DetailsPage>();

                BottomButton(nav, Names.Cancel).PerformClick();

                Assert.Equal(0, details.ApplyCount);
                Assert.Equal(PageCloseAction.Cancel, details.CloseAction);
                Assert.IsType<HomePage>(nav.CurrentPage);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ShowDialog_returns_whether_the_page_was_applied(bool pressOk)
        {
            // ShowDialog blocks until the page closes. The handler therefore queues the button
            // press with BeginInvoke, and it runs once the dialog is processing messages.
            EventHandler opened = (s, e) =>
            {
                var nav = (Navigator)s;
                nav.BeginInvoke(new Action(() => BottomButton(nav, pressOk ? Names.Ok : Names.Cancel).PerformClick()));
            };
            Navigator.NavigatorOpened += opened;
            try
            {
                Assert.Equal(pressOk, new DetailsPage().ShowDialog());
            }
            finally
            {
                // The event is static, so it is removed in finally to keep it from firing in other
                // tests.
                Navigator.NavigatorOpened -= opened;
            }
        }

        [Fact]
        public void Progress_of_a_running_process_shows_in_the_status_bar_and_can_be_aborted()
        {
            using (var nav = Open())
            {
                ProgressState progress = null;
                var done = new ManualResetEvent(false);
                var rolledBack = new ManualResetEvent(false);
                // Work only starts a thread and returns at once, so the Run click is not blocked
                // while the process runs.
                var page = nav.Navigate(new WorkPage
                {
                    Work = () => new Thread(() =>
                    {
                        // The first step loops until a cancel is requested. The second step waits
                        // on rolledBack, which the test releases after checking the waiting text.
                        using (var ps = progress = new ProgressState(10, "Import"))
                        {
                            using (ps.Step("Reading rows"))
                                while (!ps.CancellationPending)
                                    Thread.Sleep(10);
                            using (ps.Step("Rolling back"))
                                rolledBack.WaitOne();
                        }
                        done.Set();
                    }).Start()
                });

                BottomButton(nav, "Run").PerformClick();
                PumpUntil(() => Status(nav) == "Reading rows");
                Assert.True(Find<Control>(nav, "P_Progress").Visible);
                // While the process runs, the status shows the current step, the progress panel is
                // visible and the page container is disabled.
                Assert.False(Find<Control>(nav, "CP_PageContainer").Enabled);

                Find<Button>(nav, "B_ProcessAbort").PerformClick();
                // A step begun while the cancel is pending shows the waiting text over a marquee.
                PumpUntil(() => progress.CurrentStep == 1 && Status(nav) != "Reading rows");
                Assert.Equal("Oczekiwanie na przerwanie operacji", Status(nav));
                Assert.Equal(ProgressBarStyle.Marquee, Find<ProgressBar>(nav, "PB_Progress").Style);
                rolledBack.Set();
                // After the thread finishes, the status is hidden, the page container is enabled
                // again and the same page is still shown.
                PumpUntil(() => done.WaitOne(0) && Status(nav) == null);

                Assert.True(progress.CancellationPending);
                Assert.True(Find<Control>(nav, "CP_PageContainer").Enabled);
                Assert.Same(page, nav.CurrentPage);
            }
        }

        [Fact]
        public void User_message_during_a_process_opens_the_log_viewer_and_keeps_the_progress()
        {
            using (var nav = Open())
            {
                // This WorkPage has no Work, because the process is started directly on a thread
                // below.
                var page = nav.Navigate(new WorkPage());
                var release = new ManualResetEvent(false);
                var done = new ManualResetEvent(false);
                new Thread(() =>
                {
                    using (var ps = new ProgressState(1, "Import"))
                    using (ps.Step("Reading rows"))
                    {
                        // A user message logged during a step opens the log viewer. The status
                        // keeps showing the step, and the message text is formatted with 7.
                        Logger.Log(LoggerUserMessage.CreateMessage("Row {0} skipped", 7));
                        release.WaitOne();
                    }
                    done.Set();
                }).Start();

                PumpUntil(() => nav.CurrentPage is LogViewerPage);
                Assert.Equal("Reading rows", Status(nav));
                Assert.Contains("Row 7 skipped", nav.CurrentPage.Controls.OfType<RichTextBox>().Single().Text);

                release.Set();
                // After the process ends, the window returns to the page that was open before the
                // log viewer.
                PumpUntil(() => done.WaitOne(0) && nav.CurrentPage == page);
                Assert.Null(Status(nav));
            }
        }

        [Fact]
        public void User_message_outside_a_process_shows_in_the_status_bar()
        {
            using (var nav = Open())
            {
                // Outside a process, the formatted message appears in the status bar.
                Logger.Log(LoggerUserMessage.CreateMessage("Saved {0} rows", 3));

                Assert.Equal("Saved 3 rows", Status(nav));
            }
        }

        [Fact]
        public void User_exception_of_a_page_action_shows_as_status_message()
        {
            using (var nav = Open())
            {
                // A UserException shows only its message in the status, and the page stays open.
                var page = nav.Navigate(new WorkPage { Work = () => { throw new UserException("Disk is full"); } });

                BottomButton(nav, "Run").PerformClick();

                Assert.Equal("Disk is full", Status(nav));
                Assert.Same(page, nav.CurrentPage);
            }
        }

        [Fact]
        public void Unexpected_exception_of_a_page_action_opens_the_error_page_which_closes_back()
        {
            using (var nav = Open())
            {
                var page = nav.Navigate(new WorkPage
                {
                    Work = () => { throw new InvalidOperationException("Import failed", new TimeoutException("no answer")); }
                });

                BottomButton(nav, "Run").PerformClick();

                Assert.IsType<ErrorPage>(nav.CurrentPage);
                // The error page's text includes the inner exception's message, "no answer". Its
                // Close button returns to the page.
                Assert.Contains("no answer", nav.CurrentPage.Controls.OfType<TextBox>().Single().Text);

                BottomButton(nav, Names.Close).PerformClick();
                Assert.Same(page, nav.CurrentPage);
            }
        }

        [Fact]
        public void Cancelled_process_exception_is_not_shown()
        {
            using (var nav = Open())
            {
                // A cancel exception leaves no status and no navigation.
                var page = nav.Navigate(new WorkPage { Work = () => { throw new ProgressStateCancelException(); } });

                BottomButton(nav, "Run").PerformClick();

                Assert.Null(Status(nav));
                Assert.Same(page, nav.CurrentPage);
            }
        }

        [Fact]
        public void Validation_error_marks_the_bound_control_and_keeps_the_page_open()
        {
            using (var nav = Open())
            {
                var page = nav.Navigate(new PersonPage());

                // With an empty name, OK fails validation. The page stays open, unapplied, and the
                // bound box gets the error fill color and tooltip, with a status message.
                BottomButton(nav, Names.Ok).PerformClick();

                Assert.Same(page, nav.CurrentPage);
                Assert.False(page.Applied);
                Assert.Equal(ModelStateStyles.ErrorFillColor, page.NameBox.BackColor);
                Assert.Equal("Name is required", ErrorTip(nav, page.NameBox));
                Assert.NotNull(Status(nav));

                // Typing a valid name and pressing OK clears the mark and tooltip and returns to
                // the home page.
                page.NameBox.Text = "Ann";
                BottomButton(nav, Names.Ok).PerformClick();

                Assert.True(page.Applied);
                Assert.NotEqual(ModelStateStyles.ErrorFillColor, page.NameBox.BackColor);
                Assert.Equal("", ErrorTip(nav, page.NameBox));
                Assert.IsType<HomePage>(nav.CurrentPage);
            }
        }

        [Fact]
        public void Validation_error_without_a_bound_control_shows_its_message_in_the_status_bar()
        {
            using (var nav = Open())
            {
                // No control is bound to "Age", so the error message can only go to the status
                // bar.
                nav.HandleDataError(new DataState(DataStateType.Error, new Person(), "Age", "Age is required"));

                Assert.Equal("Age is required", Status(nav));
            }
        }
    }
}
