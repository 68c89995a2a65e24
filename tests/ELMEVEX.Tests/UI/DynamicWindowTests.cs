using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.ComponentModel.DataAnnotations;
using ELMEVEX.Core.Resources;
using ELMEVEX.Data;
using ELMEVEX.Forms;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Forms.Controls.Editors;
using ELMEVEX.UI.Forms.Controls.Grids;
using ELMEVEX.UI.Forms.Helpers;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// UIManager.CreateDynamicWindow driven as a caller would: the real window is shown, its
    /// editors are set through their controls and its own OK/Cancel buttons are clicked.
    /// </summary>
    public class DynamicWindowTests
    {
        /// <summary>
        /// The combo lists the values in this order, so SelectedIndex 2 is Third.
        /// </summary>
        public enum Kind { First, Second, Third }

        public class Line
        {
            [UIListColumn(0)] public string Name { get; set; }
            [UIListColumn(1)] public int Count { get; set; }
        }

        /// <summary>A model as callers write them: change notification, a version and validation.</summary>
        public class Order : INotifyPropertyChanged, IObjectVersion, IValidatable
        {
            string m_name = "Alpha";
            int m_quantity = 7;
            decimal m_price = 12.5m;
            bool m_paid = true;
            Kind m_kind = Kind.Second;
            DateTime m_date = new DateTime(2020, 5, 6);
            TimeSpan m_duration = TimeSpan.FromMinutes(90);
            DateTimeRange m_period;

            public event PropertyChangedEventHandler PropertyChanged;

            public int Version { get; private set; }

            /// <summary>
            /// The custom label is shown as "Customer:". NotNullOrEmpty makes an empty name fail
            /// validation.
            /// </summary>
            [UIGroup("General")] [UILabel(CustomText = "Customer")] [NotNullOrEmpty]
            public string Name { get => m_name; set => Set(ref m_name, value, nameof(Name)); }

            [UIGroup("General")] [UINumeric(0, 200)]
            public int Quantity { get => m_quantity; set => Set(ref m_quantity, value, nameof(Quantity)); }

            /// <summary>
            /// Two decimal places make 12.5 show as "12.50".
            /// </summary>
            [UIGroup("General")] [UINumeric(DecimalPlaces = 2)]
            public decimal Price { get => m_price; set => Set(ref m_price, value, nameof(Price)); }

            [UIGroup("General")]
            public bool Paid { get => m_paid; set => Set(ref m_paid, value, nameof(Paid)); }

            [UIGroup("General")]
            public Kind Kind { get => m_kind; set => Set(ref m_kind, value, nameof(Kind)); }

            /// <summary>
            /// With only a getter, this property gets a read-only text editor.
            /// </summary>
            [UIGroup("General")] [UILayout(0)]
            public string Code => "X1";

            [UIGroup("Time")] [UIDateTime(UIDateTimeType.Date)]
            public DateTime Date { get => m_date; set => Set(ref m_date, value, nameof(Date)); }

            [UIGroup("Time")] [UITimeSpan(UITimeSpanType.Positive)]
            public TimeSpan Duration { get => m_duration; set => Set(ref m_duration, value, nameof(Duration)); }

            [UIGroup("Time")]
            public DateTimeRange Period { get => m_period; set => Set(ref m_period, value, nameof(Period)); }

            /// <summary>
            /// This has a getter only and is shown as a grid; the first line is the focused row.
            /// </summary>
            [UIGroup("Lines")] [UIList]
            public List<Line> Lines { get; } = new List<Line> { new Line { Name = "bolt", Count = 3 } };

            public ModelState Validate() => ValidationHelper.ValidateModelProperties(this);

            /// <summary>
            /// This text becomes the window title, "Order Alpha".
            /// </summary>
            public override string ToString() => "Order " + Name;

            /// <summary>
            /// Every set counts a version and raises the event, even when the value is the same.
            /// </summary>
            void Set<T>(ref T field, T value, string name)
            {
                field = value;
                Version++;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// One window on one model, with the commits it made and every exception its event
        /// handlers raised.
        /// </summary>
        public class Address
        {
            public string Street { get; set; } = "Main";
        }

        public class Customer
        {
            public string Name { get; set; } = "Ann";

            /// <summary>
            /// UIView gives Home a nested section of its own, the root's only section.
            /// </summary>
            [UIView]
            public Address Home { get; set; } = new Address();
        }

        /// <summary>
        /// One window on one model, with its commits and every exception its handlers raised.
        /// Dispose fails the test if any handler threw.
        /// </summary>
        sealed class Session : IDisposable
        {
            public readonly Order Model = new Order();
            public readonly List<Order> Commits = new List<Order>();
            public readonly List<Exception> Errors = new List<Exception>();
            public readonly IDynamicWindow Window;

            public Session(object model = null)
            {
                // This is subscribed before the window exists, so errors from its construction are
                // caught as well.
                Application.ThreadException += OnThreadException;
                // A given model gets a window without a commit callback; the Order commits into
                // Commits.
                Window = model != null ? UIManager.CreateDynamicWindow(model) : UIManager.CreateDynamicWindow(Model, Commits.Add);
                // Without an icon, Load takes the entry assembly's, and a test runner has none.
                Window.Icon = System.Drawing.SystemIcons.Application;
            }

            public Form Form => (Form)Window.Target;

            /// <summary>
            /// This finds an editor by its bound member; Single throws on none or on more than one.
            /// </summary>
            public T Editor<T>(string member) => (T)Window.Manager.Root.View.DataBindings.Single(x => x.SourceMember.MemberName == member).Control;

            public IEnumerable<Control> All => Descendants(Form);

            public void Click(string caption)
            {
                Form.Controls.Find("BottomMenuPanel", true).Single().Controls.OfType<Button>().Single(x => x.Text == caption).PerformClick();
                // The click's follow-up messages run before the caller asserts.
                Pump();
            }

            public void Dispose()
            {
                // OK or Cancel may already have disposed the form.
                if (!Form.IsDisposed)
                    Form.Dispose();
                // This unsubscribes before asserting, because a failed assert must not leave a
                // handler on the static event.
                Application.ThreadException -= OnThreadException;
                Assert.Empty(Errors);
            }

            void OnThreadException(object sender, ThreadExceptionEventArgs e) => Errors.Add(e.Exception);

            static IEnumerable<Control> Descendants(Control control) =>
                control.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));
        }

        static void Pump()
        {
            // Several rounds, since handling one message may post another.
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>
        /// Answers the next message box as a user would and returns a getter of the text it
        /// showed. Mono's message box draws its text itself and keeps it in msgbox_text.
        /// </summary>
        static Func<string> Answer(DialogResult answer)
        {
            string text = null;
            // The message box blocks the caller in its own loop, and this timer still ticks there,
            // so it polls until the box exists.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                // The timer is disposed first, so only one box is answered.
                timer.Dispose();
                // If the field is absent, the text just ends after ": ".
                text = box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
                // Setting DialogResult closes the modal box.
                box.DialogResult = answer;
            };
            timer.Start();
            return () => text;
        }

        [Fact]
        public void Window_shows_groups_and_model_values_edits_reach_the_model_and_OK_commits()
        {
            using (var s = new Session())
            {
                string title = null;
                string[] groups = null, labels = null, shown = null;
                // All UI work runs inside ShowDialog's modal loop, through this tick.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (o, e) =>
                {
                    // Disposing first makes the tick run once.
                    timer.Dispose();
                    try
                    {
                        title = s.Form.Text;
                        groups = s.All.OfType<ELMEVEX.Controls.BoxPanel>().Select(x => x.Text).ToArray();
                        labels = s.All.OfType<ELMEVEX.UI.Forms.Controls.Common.SimpleLink>().Select(x => x.Text).ToArray();
                        shown = new[]
                        {
                            s.Editor<TextEditControl>("Name").Text, s.Editor<NumericEditControl>("Quantity").Text,
                            s.Editor<NumericEditControl>("Price").Text, s.Editor<CheckEditControl>("Paid").Checked.ToString(),
                            s.Editor<NullableComboBox>("Kind").Text, s.Editor<DateTimeEditControl>("Date").Value.ToString(),
                            s.Editor<TimeSpanEditControl>("Duration").Value.ToString(),
                            s.Editor<DateTimeRangeEditControl>("Period").Value.Equals(default(DateTimeRange)).ToString(),
                            ((Line)s.Editor<GridControl>("Lines").FocusedRow).Name,
                        };

                        s.Editor<TextEditControl>("Name").Text = "Beta";
                        s.Editor<NumericEditControl>("Quantity").Value = 42;
                        s.Editor<NumericEditControl>("Price").Value = 3.25m;
                        s.Editor<CheckEditControl>("Paid").Checked = false;
                        s.Editor<NullableComboBox>("Kind").SelectedIndex = 2;
                        s.Editor<DateTimeEditControl>("Date").Value = new DateTime(2021, 1, 2);
                        s.Editor<TimeSpanEditControl>("Duration").Value = TimeSpan.FromHours(3);
                        s.Editor<DateTimeRangeEditControl>("Period").Value = new DateTimeRange(new DateTime(2020, 1, 1), new DateTime(2020, 2, 1));
                        Assert.Empty(s.Commits);
                        s.Click(Names.Ok);
                    }
                    catch (Exception ex)
                    {
                        s.Errors.Add(ex);
                        // Disposing the form ends ShowDialog, so a failure cannot hang the test.
                        s.Form.Dispose();
                    }
                };
                timer.Start();

                // ShowDialog returns true only after OK.
                Assert.True(s.Window.ShowDialog());
                Assert.Empty(s.Errors);

                Assert.Equal("Order Alpha", title);
                Assert.Equal(new[] { "General", "Time", "Lines" }, groups);
                Assert.Contains("Customer:", labels);
                // The date is compared through ToString, so it holds in any culture.
                Assert.Equal(new[] { "Alpha", "7", "12.50", "True", "Second", new DateTime(2020, 5, 6).ToString(), "01:30:00", "True", "bolt" }, shown);
                Assert.Equal(new[] { s.Model }, s.Commits);
                Assert.Equal(("Beta", 42, 3.25m, false, Kind.Third), (s.Model.Name, s.Model.Quantity, s.Model.Price, s.Model.Paid, s.Model.Kind));
                Assert.Equal((new DateTime(2021, 1, 2), TimeSpan.FromHours(3), new DateTime(2020, 2, 1)), (s.Model.Date, s.Model.Duration, s.Model.Period.GetInterval().End));
                // After ShowDialog the form is hidden, not disposed.
                Assert.False(s.Form.Visible);
            }
        }

        [Fact]
        public void Cancel_closes_without_asking_and_without_commit_when_nothing_changed()
        {
            using (var s = new Session())
            {
                s.Form.Show();
                Pump();

                // No Answer timer is set, so a question here would block the test.
                s.Click(Names.Cancel);

                Assert.True(s.Form.IsDisposed);
                Assert.False(s.Window.DialogResult);
                Assert.Empty(s.Commits);
            }
        }

        [Theory]
        [InlineData(DialogResult.Cancel)]
        [InlineData(DialogResult.No)]
        [InlineData(DialogResult.Yes)]
        public void Closing_with_unsaved_changes_asks_to_save_first(DialogResult answer)
        {
            using (var s = new Session())
            {
                s.Form.Show();
                Pump();
                s.Editor<TextEditControl>("Name").Text = "Beta";
                // The edit must reach the model before Close, or no change would be seen.
                Pump();

                // The answer must be armed before Close, because the question blocks.
                var asked = Answer(answer);
                s.Form.Close();
                Pump();

                Assert.Equal(Names.Warning + ": " + Questions.NeedSaveOnDataChange, asked());
                // Cancel keeps the window open, No closes it without a commit, and Yes commits and
                // then closes.
                Assert.Equal(answer == DialogResult.Cancel, !s.Form.IsDisposed);
                Assert.Equal(answer == DialogResult.Yes ? new[] { s.Model } : new Order[0], s.Commits);
            }
        }

        [Fact]
        public void An_invalid_value_is_marked_at_its_editor_and_OK_keeps_the_window_open()
        {
            using (var s = new Session())
            {
                s.Form.Show();
                Pump();
                var name = s.Editor<TextEditControl>("Name");
                // An empty name fails NotNullOrEmpty.
                name.Text = "";
                Pump();

                s.Click(Names.Ok);

                Assert.False(s.Form.IsDisposed);
                Assert.Empty(s.Commits);
                // The editor's Tag carries its ModelState.
                var state = Assert.IsType<ModelState>(name.Tag);
                Assert.Equal(DataStateType.Error, state.State);
                Assert.Contains(ExceptionNames.ValueRequiredException, state.GetDescription());

                name.Text = "Gamma";
                Pump();
                s.Click(Names.Ok);

                Assert.True(s.Form.IsDisposed);
                Assert.Equal(new[] { s.Model }, s.Commits);
            }
        }

        [Fact]
        public void A_read_only_property_gets_a_read_only_editor_and_number_editors_a_line_of_height()
        {
            using (var s = new Session())
            {
                s.Form.Show();
                Pump();

                // Mono's NumericUpDown asks for 4 pixels when auto sized in a non-modal window.
                Assert.InRange(s.Editor<NumericEditControl>("Quantity").Height, 18, 30);

                Assert.True(s.Editor<TextEditControl>("Code").ReadOnly);
                Assert.Equal("X1", s.Editor<TextEditControl>("Code").Text);
                Assert.False(s.Editor<TextEditControl>("Name").ReadOnly);
            }
        }

        [Fact]
        public void The_key_handler_finds_the_nested_section_holding_a_control()
        {
            using (var s = new Session(new Customer()))
            {
                s.Form.Show();
                Pump();

                var home = s.Window.Manager.Root.Sections.Single();
                var street = (Control)home.View.DataBindings.Single(x => x.SourceMember.MemberName == "Street").Control;
                Assert.Equal("Main", street.Text);
                // FindSection walks up to the nearest section, so a root editor maps to the root.
                Assert.Same(home, DynamicWindowHelper.FindSection(street));
                Assert.Same(s.Window.Manager.Root, DynamicWindowHelper.FindSection(s.Editor<TextEditControl>("Name")));
            }
        }

        [Fact]
        public void A_string_is_shown_in_a_read_only_multi_line_preview()
        {
            using (var s = new Session("line one\r\nline two"))
            {
                s.Form.Show();
                Pump();

                var text = s.All.OfType<TextAreaEditControl>().Single();
                Assert.Equal("line one\r\nline two", text.Text);
                Assert.True(text.ReadOnly);
                Assert.True(text.Multiline);
                // The text box fills the window's height rather than showing one line.
                Assert.InRange(text.Height, s.Form.ClientSize.Height / 2, s.Form.ClientSize.Height);
                // A string preview offers only OK.
                Assert.Equal(new[] { Names.Ok }, s.Form.Controls.Find("BottomMenuPanel", true).Single().Controls.Cast<Control>().Select(x => x.Text));

                s.Click(Names.Ok);
                Assert.True(s.Form.IsDisposed);
            }
        }

        /// <summary>
        /// A window made without a model shows the model of the view context its caller sets.
        /// </summary>
        [Fact]
        public void A_window_made_empty_shows_the_model_set_later()
        {
            var window = UIManager.CreateDynamicWindow();
            window.Icon = System.Drawing.SystemIcons.Application;
            using (var form = (Form)window.Target)
            {
                // Setting the context after creation fills the view.
                window.Manager.Root.ViewContext = new ELMEVEX.UI.Design.Views.UIViewDataContext(new Customer());
                form.Show();
                Pump();

                Assert.Equal("Ann", ((Control)window.Manager.Root.View.DataBindings.Single(x => x.SourceMember.MemberName == "Name").Control).Text);
                Assert.True(((Control)window.Manager.Root.View.Content).Visible);
            }
        }

        [Fact]
        public void Esc_closes_a_child_window_and_Ctrl_plus_minus_change_the_font_size()
        {
            var defaultFont = Navigator.DefaultFont;
            // ProcessCmdKey is protected, so it is called as a key press would call it.
            var processCmdKey = typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            using (var owner = new Form())
            using (var s = new Session())
            {
                owner.Show();
                s.Form.Show();
                Pump();
                Func<Keys, bool> press = key => (bool)processCmdKey.Invoke(s.Form, new object[] { new Message(), key });
                try
                {
                    var size = s.Form.Font.Size;
                    // Shortcuts and the font delta are static and reach other forms too, so
                    // finally restores them for later tests.
                    DynamicWindowHelper.EnabledFontDeltaShortcuts = true;

                    Assert.True(press(Keys.Control | Keys.Oemplus));
                    Assert.Equal(size + 1, s.Form.Font.Size);
                    Assert.Equal(size + 1, owner.Font.Size);
                    Assert.True(press(Keys.Control | Keys.OemMinus));
                    Assert.Equal(size, s.Form.Font.Size);
                }
                finally
                {
                    DynamicWindowHelper.EnabledFontDeltaShortcuts = false;
                    DynamicWindowHelper.FontDelta = 0;
                    Navigator.DefaultFont = defaultFont;
                }

                // Esc disposes this window and leaves the other form open.
                Assert.True(press(Keys.Escape));
                Pump();
                Assert.True(s.Form.IsDisposed);
                Assert.False(owner.IsDisposed);
            }
        }
    }
}
