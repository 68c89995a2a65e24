using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Settings;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Forms;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// A plain Form used through IWindow, and the service that keeps a window's position, size
    /// and state in settings. Runs under Mono inside Xvfb. Each window gets an icon before it is
    /// shown: without one, Load takes the entry assembly's icon, and the test runner's domain has
    /// no entry assembly.
    /// </summary>
    public class WindowsTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own directory, because xUnit builds a new instance per test and
        /// Dispose deletes it afterwards.
        /// </summary>
        private readonly string m_directory = Path.Combine(Path.GetTempPath(), "elmevex-windows-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_directory))
                Directory.Delete(m_directory, true);
        }

        [Fact]
        public void Proxy_shows_a_plain_form_as_a_window_and_runs_calls_on_its_thread()
        {
            using (var window = new FormWindowProxy(new Form { Text = "Orders" }))
            {
                int loaded = 0, closed = 0, prepared = 0, removed = 0;
                object sender = null;
                EventHandler unwanted = (s, e) => removed++;
                window.Loaded += (s, e) => { loaded++; sender = s; };
                // Adding and then removing a handler checks that removal works, so removed must
                // stay 0.
                window.Loaded += unwanted;
                window.Loaded -= unwanted;
                window.Closed += (s, e) => closed++;
                window.Prepare += (s, e) => prepared++;
                // Position and restore bounds stay unset until the form has been shown.
                Assert.Null(window.Location);
                Assert.Null(window.RestoreBounds);

                window.Location = new System.Windows.Point(50, 60);
                window.Size = new System.Windows.Size(300, 200);
                window.Icon = SystemIcons.Application;
                window.Show();
                // Pumping messages lets Load and the other show events run before the asserts.
                Application.DoEvents();

                Assert.True(window.IsLoaded && window.IsVisible);
                Assert.Equal(1, loaded);
                Assert.Same(window, sender);
                Assert.Equal(0, removed);
                Assert.Equal(1, prepared);
                Assert.Equal("Orders", window.Caption);
                Assert.Equal(new System.Windows.Point(50, 60), window.Location);
                Assert.Equal(new System.Windows.Rect(50, 60, 300, 200), window.RestoreBounds);
                Assert.Equal(42, window.Invoke(new Func<int, int>(x => x * 2), 21));

                window.Icon = SystemIcons.Question;
                Assert.Same(SystemIcons.Question, window.Form.Icon);
                // Icon takes only Icon objects; a path string throws.
                Assert.Throws<NotSupportedException>(() => window.Icon = "icon.ico");

                window.Close();
                Application.DoEvents();
                Assert.Equal(1, closed);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ShowDialog_returns_the_result_the_dialog_was_closed_with(bool accept)
        {
            using (var window = new FormWindowProxy(new Form()))
            using (var timer = new Timer { Interval = 50 })
            {
                window.Icon = SystemIcons.Application;
                // The tick runs inside ShowDialog's modal loop. Setting DialogResult to true gives
                // true, and a plain Close gives false.
                timer.Tick += (s, e) =>
                {
                    // Stopping first keeps the tick from closing the dialog a second time.
                    timer.Stop();
                    if (accept)
                        window.DialogResult = true;
                    else
                        window.Close();
                };
                timer.Start();

                Assert.Equal(accept, window.ShowDialog());
            }
        }

        [Fact]
        public void Window_placed_mostly_off_the_screens_is_centred()
        {
            using (var window = new FormWindowProxy(new Form()))
            {
                window.Icon = SystemIcons.Application;
                window.Size = new System.Windows.Size(300, 200);
                // With a width of 300 at x -250, only 50 pixels could be on screen, and y 5000 is
                // below any screen.
                window.Location = new System.Windows.Point(-250, 5000);
                window.Show();
                Application.DoEvents();

                Assert.Equal(FormStartPosition.CenterScreen, window.Form.StartPosition);
                Assert.True(Screen.PrimaryScreen.WorkingArea.Contains(window.Form.Bounds));
            }
        }

        [Fact]
        public void State_service_saves_position_size_and_state_and_restores_them_on_the_next_window()
        {
            var provider = new LocalSettingsContextProvider(m_directory);
            using (var settings = provider.CreateContext("orders-window"))
            using (var first = new FormWindowProxy(new Form()))
            {
                first.Services.Add(new WindowStateSyncService(settings));
                first.Location = new System.Windows.Point(70, 90);
                first.Size = new System.Windows.Size(320, 240);
                first.Icon = SystemIcons.Application;
                first.Show();
                Application.DoEvents();
                first.Close();
                Application.DoEvents();
            }

            // A fresh context on the same directory proves the values were written out when the
            // first window closed.
            using (var settings = provider.CreateContext("orders-window"))
            {
                // Settings keys are grouped by screen layout, so the test rebuilds the prefix. For
                // example, screens of 1920x1080 and 1280x1024 give
                // "Screens_1920x1080_1280x1024/Window.Location".
                var screens = string.Join("_", Screen.AllScreens.Select(x => x.Bounds.Width + "x" + x.Bounds.Height));
                Assert.Equal("70,90", settings["Screens_" + screens + "/Window.Location"]);
                Assert.Equal("320,240", settings["Screens_" + screens + "/Window.Size"]);
                Assert.Equal("Normal", settings["Screens_" + screens + "/Window.State"]);
                settings["Screens_" + screens + "/Window.State"] = "Maximized";

                using (var next = new FormWindowProxy(new Form()))
                {
                    next.Services.Add(new WindowStateSyncService(settings));

                    // The restored values apply as soon as the service is added, before the window
                    // is shown.
                    Assert.Equal(new System.Windows.Point(70, 90), next.Location);
                    Assert.Equal(new System.Windows.Size(320, 240), next.Size);
                    Assert.Equal(WindowState.Maximized, next.WindowState);
                }

                // A location that cannot be parsed leaves Location null, while the size saved
                // under its own key is still restored.
                settings["Screens_" + screens + "/Window.Location"] = "left";
                using (var broken = new FormWindowProxy(new Form()))
                {
                    broken.Services.Add(new WindowStateSyncService(settings));

                    Assert.Null(broken.Location);
                    Assert.Equal(new System.Windows.Size(320, 240), broken.Size);
                }
            }
        }
    }
}
