using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.Core.Resources;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Forms.Controls.Common;
using ELMEVEX.UI.Forms.Controls.Grids;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// UIManager.CreateDynamicWindow(model, controller) driven as a caller would: the
    /// controller's methods run from the window's navigation menu, context menu and shortcuts,
    /// and the list grid's own buttons edit the model's list.
    /// </summary>
    public class ControllerWindowTests
    {
        public class Line
        {
            [UIListColumn(0)] public string Name { get; set; }
        }

        public class Order : INotifyPropertyChanged
        {
            string m_name = "Alpha";
            int m_quantity = 1;

            public event PropertyChangedEventHandler PropertyChanged;

            [UILabel(Link = "user://ann")]
            public string Name { get => m_name; set { m_name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); } }

            public int Quantity { get => m_quantity; set { m_quantity = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Quantity))); } }

            [UIList]
            public List<Line> Lines { get; } = new List<Line> { new Line { Name = "a" }, new Line { Name = "b" } };
        }

        /// <summary>
        /// Double sits in the navigation menu until the quantity reaches 4; Rename goes to the
        /// context menu and needs a doubled quantity.
        /// </summary>
        [UINavigationMenu("Double", "@Ok", "@Cancel")]
        public class OrderController : IDynamicController, ILinkResolver
        {
            public readonly List<string> Log = new List<string>();
            public bool RefuseAccept;

            public void Double(Order order) { order.Quantity *= 2; Log.Add("Double"); }

            public bool CanDouble(Order order) => order.Quantity < 4;

            [UIAction(Shortcut = Keys.F6)]
            public void Rename(Order order) { order.Name = "Renamed"; Log.Add("Rename"); }

            public IUICommandStatus CanRename(Order order) =>
                order.Quantity > 1 ? UICommandStatus.AvailableStatus : UICommandStatus.CreateUnavailableStatus("Double it first");

            // Implemented explicitly, as UIManager's own controller does: public methods would
            // become commands too.
            void IDynamicController.OnAccept(object model)
            {
                if (RefuseAccept)
                    throw new OperationCanceledException();
                Log.Add("Accept " + ((Order)model).Name);
            }

            void IDynamicController.OnClosing(object model) { Log.Add("Closing"); }

            Action ILinkResolver.Resolve(object linkData) => () => Log.Add("Link " + linkData);
        }

        /// <summary>
        /// One shown window on one model and controller, with every exception its handlers raised
        /// and every message box nobody expected.
        /// </summary>
        sealed class Session : IDisposable
        {
            public readonly Order Model = new Order();
            public readonly OrderController Controller = new OrderController();
            public readonly List<Exception> Errors = new List<Exception>();
            public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
            public readonly IDynamicWindow Window;
            readonly Timer m_boxes = new Timer { Interval = 50 };

            public Session()
            {
                Application.ThreadException += OnThreadException;
                m_boxes.Tick += AnswerBoxes;
                m_boxes.Start();
                Window = UIManager.CreateDynamicWindow(Model, Controller);
                // Without an icon, Load takes the entry assembly's, and a test runner has none.
                // Navigator.DefaultIcon is null under Mono (ImageHelper.CreateIcon calls user32).
                Window.Icon = System.Drawing.SystemIcons.Application;
                Form.Show();
                Pump();
            }

            public Form Form => (Form)Window.Target;

            public Control Editor(string member) => (Control)Window.Manager.Root.View.DataBindings.First(x => x.SourceMember.MemberName == member).Control;

            public Button NavigationButton(string text) =>
                Form.Controls.Find("BottomMenuPanel", true).Single().Controls.OfType<Button>().Single(x => x.Text == text);

            /// <summary>
            /// The menu the Functions button and a right click open. A shown drop-down cannot be
            /// reached from the window, so the menu is taken from the root section that builds it.
            /// </summary>
            public ToolStripItemCollection ContextMenu() =>
                ((ContextMenuStrip)typeof(DynamicViewSection).GetMethod("CreateContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Window.Manager.Root, null)).Items;

            public ToolStripMenuItem MenuItem(string text) => ContextMenu().OfType<ToolStripMenuItem>().Single(x => x.Text == text);

            public void Dispose()
            {
                m_boxes.Dispose();
                if (!Form.IsDisposed)
                    Form.Dispose();
                Application.ThreadException -= OnThreadException;
                Assert.Empty(Errors);
            }

            /// <summary>
            /// Answers a message box as a user would, with the next queued answer; a box nobody
            /// expected (an error shown by the window) is recorded and closed. Mono's message box
            /// keeps its text in msgbox_text.
            /// </summary>
            void AnswerBoxes(object sender, EventArgs e)
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                if (Answers.Count == 0)
                    Errors.Add(new Exception("Unexpected message: " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box)));
                box.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.Cancel;
            }

            void OnThreadException(object sender, ThreadExceptionEventArgs e) => Errors.Add(e.Exception);
        }

        static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

        [Fact]
        public void Controller_commands_run_from_the_navigation_and_context_menus_and_OK_calls_OnAccept()
        {
            using (var s = new Session())
            {
                s.NavigationButton("Double").PerformClick();
                Pump();

                Assert.Equal(2, s.Model.Quantity);
                Assert.Equal("2", s.Editor(nameof(Order.Quantity)).Text);

                // Double is in the navigation menu, so the context menu holds the rest.
                Assert.Equal(new[] { "Rename" }, s.ContextMenu().Cast<ToolStripItem>().Select(x => x.Text));
                var rename = s.MenuItem("Rename");
                Assert.True(rename.Enabled);
                Assert.Equal(Keys.F6, rename.ShortcutKeys);
                rename.PerformClick();
                Pump();

                Assert.Equal("Renamed", s.Model.Name);
                Assert.Equal("Renamed", s.Editor(nameof(Order.Name)).Text);

                s.NavigationButton(Names.Ok).PerformClick();
                Pump();

                Assert.Equal(new[] { "Double", "Rename", "Accept Renamed", "Closing" }, s.Controller.Log);
                Assert.True(s.Form.IsDisposed);
            }
        }

        [Fact]
        public void A_disabled_command_is_greyed_with_its_reason_does_not_run_and_follows_the_model()
        {
            using (var s = new Session())
            {
                var rename = s.MenuItem("Rename");
                Assert.False(rename.Enabled);
                Assert.Equal("Double it first", rename.ToolTipText);
                rename.PerformClick();
                Pump();
                Assert.Equal("Alpha", s.Model.Name);

                var doubling = s.NavigationButton("Double");
                doubling.PerformClick();
                Pump();
                doubling.PerformClick();
                Pump();
                Assert.Equal(4, s.Model.Quantity);
                Assert.False(doubling.Enabled);
                doubling.PerformClick();
                Pump();

                Assert.Equal(4, s.Model.Quantity);
                Assert.Equal(new[] { "Double", "Double" }, s.Controller.Log);
                Assert.True(s.MenuItem("Rename").Enabled);
            }
        }

        /// <summary>
        /// A click on a label's link reaches the controller as the window's link resolver.
        /// </summary>
        [Fact]
        public void A_label_link_click_reaches_the_controller()
        {
            using (var s = new Session())
            {
                var label = Descendants(s.Form).OfType<SimpleLink>().Single(x => Equals(x.LinkValue, "user://ann"));
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0], MouseButtons.Left) });
                Pump();

                Assert.Equal(new[] { "Link user://ann" }, s.Controller.Log);
            }
        }

        [Fact]
        public void A_controller_that_cancels_OnAccept_keeps_the_window_open()
        {
            using (var s = new Session())
            {
                s.Controller.RefuseAccept = true;
                s.NavigationButton(Names.Ok).PerformClick();
                Pump();

                Assert.False(s.Form.IsDisposed);
                Assert.Empty(s.Controller.Log);

                s.Controller.RefuseAccept = false;
                s.NavigationButton(Names.Ok).PerformClick();
                Pump();
                Assert.True(s.Form.IsDisposed);
            }
        }

        [Fact]
        public void The_list_grid_buttons_move_add_and_remove_items_of_the_model_list()
        {
            using (var s = new Session())
            {
                var grid = (GridControl)s.Editor(nameof(Order.Lines));
                var rows = (DataGridView)grid.Controls[0];
                Func<string, ButtonControl> button = name => Descendants(grid.Parent).OfType<ButtonControl>().Single(x => x.Command.GetType().Name == name);
                Func<string> shown = () => string.Join(",", rows.Rows.Cast<DataGridViewRow>().Where(x => !x.IsNewRow).Select(x => x.Cells[0].Value));
                Func<string> model = () => string.Join(",", s.Model.Lines.Select(x => x.Name));
                var a = s.Model.Lines[0];

                // The first row is focused: it cannot move up.
                Assert.Same(a, grid.FocusedRow);
                Assert.False(button("GridControlMoveUpCommand").Enabled);

                button("GridControlMoveDownCommand").PerformClick();
                Pump();
                Assert.Equal("b,a", model());
                Assert.Equal("b,a", shown());
                Assert.Same(a, grid.FocusedRow);
                Assert.False(button("GridControlMoveDownCommand").Enabled);

                button("GridControlMoveUpCommand").PerformClick();
                Pump();
                Assert.Equal("a,b", model());
                Assert.Equal("a,b", shown());

                button("GridControlAddCommand").PerformClick();
                Pump();
                Assert.Equal(3, s.Model.Lines.Count);
                Assert.Same(s.Model.Lines[2], grid.FocusedRow);
                Assert.Equal("a,b,", shown());

                // Remove asks first: No keeps the row, Yes removes it.
                s.Answers.Enqueue(DialogResult.No);
                button("GridControlRemoveCommand").PerformClick();
                Pump();
                Assert.Equal(3, s.Model.Lines.Count);
                Assert.Empty(s.Answers);

                grid.FocusedRow = a;
                s.Answers.Enqueue(DialogResult.Yes);
                button("GridControlRemoveCommand").PerformClick();
                Pump();
                Assert.Equal("b,", model());
                // The rows follow the plain list as soon as the command has run.
                Assert.Equal("b,", shown());
            }
        }
    }
}
