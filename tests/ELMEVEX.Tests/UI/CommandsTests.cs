using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Data;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// Commands without a window: a controller's methods turned into commands, looked up and run
    /// through the command manager and the command context, and their statuses per view.
    /// </summary>
    public class CommandsTests
    {
        public class Order
        {
            public string Number { get; set; }
            public bool Paid { get; set; }
        }

        /// <summary>
        /// Pay is placed in the navigation menu; the status test expects
        /// UICommandDestination.Navigation for it.
        /// </summary>
        [UINavigationMenu("Pay", "@Cancel")]
        public class OrderController
        {
            public readonly List<string> Log = new List<string>();

            [UIAction(Shortcut = Keys.Control | Keys.P)]
            public void Pay(Order order) { order.Paid = true; Log.Add("Pay " + order.Number); }
            /// <summary>
            /// CanPay supplies Pay's availability. Once paid, a second Execute of Pay does nothing.
            /// </summary>
            public bool CanPay(Order order) { return !order.Paid; }

            /// <summary>
            /// The shortcut given as the string "F5" resolves to Keys.F5.
            /// </summary>
            [UIAction(Shortcut = "F5", Behavior = UIActionBehavior.Apply)]
            public void Reload() { Log.Add("Reload"); }
            // A second qualifying overload; only the first of a name becomes a command.
            public void Reload(Order order) { Log.Add("Reload " + order.Number); }

            public void Delete() { Log.Add("Delete"); }
            /// <summary>
            /// A prompt status makes UICommandContext ask for confirmation before running Delete.
            /// </summary>
            public IUICommandStatus CanDelete() { return UICommandStatus.CreatePromptStatus("Delete the order?"); }

            public void Fail() { throw new InvalidOperationException("Printer offline"); }

            /// <summary>
            /// Still a command, but with Browsable false and no menu destination.
            /// </summary>
            [Browsable(false)]
            public void Close() { Log.Add("Close"); }
            /// <summary>
            /// The reason reaches the message handler as a warning when the command is run through
            /// a context.
            /// </summary>
            public IUICommandStatus CanClose() { return UICommandStatus.CreateUnavailableStatus("Order is open", "Pay it first"); }

            /// <summary>
            /// UIAction makes even a private method a command.
            /// </summary>
            [UIAction]
            private void Archive() { Log.Add("Archive"); }

            // None of these is a command: private without UIAction, a query, a parameter the
            // model cannot fill, a property accessor.
            private void Hidden() { }
            public int Count() { return 0; }
            public void Print(string text) { }
            public string Title { get; set; }
        }

        /// <summary>Context that receives what UICommandContext shows.</summary>
        class Context : IMessageHandler, IExceptionHandler
        {
            public readonly List<string> Shown = new List<string>();

            public void HandleMessage(object context, DataStateType type, string messge, string title) { Shown.Add(type + ": " + messge); }

            public void HandleException(object context, Exception exception) { Shown.Add("Error: " + exception.Message); }
        }

        [Fact]
        public void Controller_methods_become_commands_found_by_name_shortcut_and_type()
        {
            var controller = new OrderController();
            var order = new Order { Number = "A1" };

            var manager = UICommandManagerProvider.GetUICommandManager(controller, typeof(Order));

            // Exactly six commands, one per qualifying name.
            Assert.Equal(new[] { "Archive", "Close", "Delete", "Fail", "Pay", "Reload" }, manager.Commands.Select(x => x.Name).OrderBy(x => x));
            Assert.Equal("Pay", manager[Keys.Control | Keys.P].Single().Name);
            Assert.Equal("Reload", manager[Keys.F5].Single().Name);
            Assert.Equal(new[] { Keys.F5 }, manager.GetCommandShortcuts("Reload"));
            Assert.Equal(6, manager[typeof(IUICommand)].Count());
            Assert.Equal(UIActionBehavior.Apply, manager["Reload"].Behavior);
            Assert.False(manager["Close"].Browsable);

            var uic = (UICommandManager)manager;
            uic.Execute("Pay", order);
            Assert.True(order.Paid);
            // CanPay now returns false, so the repeated Pay below is not run and logs nothing.
            Assert.False(uic.GetCommandStatus("Pay", order).Available);
            uic.Execute("Pay", order);
            uic.Execute("Reload", order);
            uic.Execute("Archive", order);
            Assert.Equal(new[] { "Pay A1", "Reload", "Archive" }, controller.Log);
            // An unknown name yields a hidden status rather than an exception.
            Assert.False(uic.GetCommandStatus("Missing", order).Visible);
        }

        [Fact]
        public void A_controller_with_its_own_manager_replaces_the_method_commands()
        {
            var own = new UICommandManager();
            Assert.Same(own, UICommandManagerProvider.GetUICommandManager(new CustomController { Manager = own }, typeof(Order)));
        }

        class CustomController : ICustomUICommandManagerProvider
        {
            public IUICommandManager Manager;

            public IUICommandManager GetUICommandManager(Type modelType) { return Manager; }

            public void Pay() { }
        }

        [Fact]
        public void Manager_rejects_duplicate_names_and_forgets_shortcuts_of_removed_commands()
        {
            var manager = UICommandManagerProvider.GetDefaultUICommandManager(new OrderController(), typeof(Order));
            var pay = manager["Pay"];

            // Registering a name twice throws, and Keys.None is not a valid shortcut lookup.
            Assert.Throws<ArgumentException>(() => manager.RegisterCommand(pay));
            Assert.Throws<ArgumentException>(() => manager[Keys.None]);

            Assert.True(manager.RemoveCommand(pay));
            Assert.False(manager.RemoveCommand(pay));
            Assert.Null(manager["Pay"]);
            // Removing a command also drops its shortcuts.
            Assert.Empty(manager[Keys.Control | Keys.P]);

            // The repeated F2 is stored once.
            manager.RegisterCommand(pay, Keys.F2, Keys.F2);
            Assert.Equal(new[] { Keys.F2 }, manager.GetCommandShortcuts(pay));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Context_asks_for_confirmation_when_the_status_says_so(bool answerYes)
        {
            var controller = new OrderController();
            var manager = UICommandManagerProvider.GetUICommandManager(controller, typeof(Order));
            var context = new Context();
            string asked = null;

            bool result;
            // A Windows Forms timer ticks on the UI thread, including inside the message box's
            // modal loop.
            using (var timer = new Timer { Interval = 50 })
            {
                // MessageBox.Show has no hook for a caller's answer, so a timer on the UI thread
                // answers the box as a user would, by clicking its button.
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // "&" is stripped because button texts may carry a mnemonic marker.
                        var button = box.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == (answerYes ? "Yes" : "No"));
                        if (button == null)
                            continue;
                        // Stopped before clicking so a later tick cannot answer another box.
                        timer.Stop();
                        asked = box.Text;
                        button.PerformClick();
                    }
                };
                timer.Start();
                result = new UICommandContext(manager["Delete"], new Order(), context).Execute();
            }

            Assert.Equal(answerYes, result);
            Assert.Equal(answerYes ? new[] { "Delete" } : new string[0], controller.Log);
            Assert.Equal(ELMEVEX.Core.Resources.Names.Warning, asked);
            // The confirmation uses a message box, not the context's message handler.
            Assert.Empty(context.Shown);
        }

        [Fact]
        public void Context_shows_why_a_command_is_unavailable_and_the_error_of_a_failed_one()
        {
            var controller = new OrderController();
            var manager = UICommandManagerProvider.GetUICommandManager(controller, typeof(Order));
            var context = new Context();

            Assert.False(new UICommandContext(manager["Close"], new Order(), context).Execute());
            // A false Can method gives the default reason "Method is unavailable."
            Assert.False(new UICommandContext(manager["Pay"], new Order { Paid = true }, context).Execute());
            // The exception goes to the context's HandleException, and Execute returns false.
            Assert.False(new UICommandContext(manager["Fail"], new Order(), context).Execute());
            Assert.True(new UICommandContext(manager["Pay"], new Order { Number = "B2" }, context).Execute());

            Assert.Equal(new[] { "Warning: Order is open", "Warning: Method is unavailable.", "Error: Printer offline" }, context.Shown);
            Assert.Equal(new[] { "Pay B2" }, controller.Log);
        }

        [Fact]
        public void Status_builders_keep_availability_visibility_prompt_and_reason_apart()
        {
            var disabledShown = UICommandStatus.CreateStatus(false, true);
            Assert.False(disabledShown.Available);
            Assert.True(disabledShown.Visible);
            Assert.False(UICommandStatus.CreateStatus(true, false).Visible);
            Assert.False(UICommandStatus.CreateAbsoluteStatus(false).Visible);

            var reason = UICommandStatus.CreateUnavailableHiddenStatus("Locked", "Unlock it").UnavailableReason;
            Assert.Equal("Locked", reason.Reason);
            Assert.Equal("Unlock it", reason.Solution);
            Assert.True(UICommandStatus.CreatePromptStatus("Sure?").Available);
            // An empty prompt text is rejected.
            Assert.Throws<ArgumentException>(() => UICommandStatus.CreatePromptStatus(""));
        }

        [Fact]
        public void Status_manager_caches_statuses_per_view_and_places_commands_by_the_navigation_menu()
        {
            var order = new Order();
            var data = new UIViewDataContext(order, new OrderController());
            data.Initialize(new UIModelDescriptorProvider());
            var statuses = data.State.CommandStatusManager;

            Assert.True(statuses["Pay"].Available);
            Assert.Equal(UICommandDestination.Navigation, statuses.GetCommandDestination("Pay"));
            Assert.Equal(UICommandDestination.ContextMenu, statuses.GetCommandDestination("Delete"));
            Assert.Equal(UICommandDestination.None, statuses.GetCommandDestination("Close"));
            Assert.True(statuses.AnyVisibleInContextMenu);

            order.Paid = true;
            // Statuses are cached per view; the change shows only after Refresh.
            Assert.True(statuses["Pay"].Available);
            statuses.Refresh();
            Assert.False(statuses["Pay"].Available);
            // An unknown command has no status here; the indexer returns null.
            Assert.Null(statuses["Missing"]);
        }
    }
}
