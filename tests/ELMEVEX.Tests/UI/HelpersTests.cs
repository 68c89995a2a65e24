using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Data;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Forms.Controls.Layouts;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.UI.Forms.Helpers;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The WinForms helpers a view uses: its context menu, its state tooltips and the control
    /// manager.
    /// </summary>
    public class HelpersTests
    {
        public class EditController
        {
            public readonly List<string> Done = new List<string>();

            [UIAction(Shortcut = Keys.Control | Keys.C)]
            public void Copy(object model) { Done.Add("Copy"); }

            public void Paste(object model) { Done.Add("Paste"); }
            /// <summary>
            /// Paste is disabled, and its tooltip is the status title and text joined by "\n".
            /// </summary>
            public IUICommandStatus CanPaste() => UICommandStatus.CreateUnavailableStatus("The clipboard is empty", "Copy something first");

            /// <summary>
            /// A group becomes a submenu with a section of its own.
            /// </summary>
            [UIGroup("File")]
            public void Export(object model) { Done.Add("Export"); }
        }

        /// <summary>A command of a named section, as the list and tree commands are.</summary>
        public class SectionCommand : UICommand<object>
        {
            private readonly string m_section;
            public SectionCommand(string name, string section) : base(name) { m_section = section; }
            public override string Section => m_section;
            public override string GetDisplayName(object parameter) => Name;
            public override void Execute(object parameter) { }
        }

        [Fact]
        public void ContextMenuListsCommandsBySectionWithShortcutsAndTellsWhyACommandIsDisabled()
        {
            var controller = new EditController();
            var model = new object();
            var generator = new ContextMenuGenerator();
            generator.Fill(UICommandManagerProvider.GetUICommandManager(controller, typeof(object)), model, null);
            generator.Fill(new IUICommand[] { new SectionCommand("Zoom", "View"), new SectionCommand("Replace", "Edit"), new SectionCommand("Find", "Edit") }, model, null);
            ContextMenuStrip menu = generator.Generate();
            // Generating again keeps one separator between sections.
            Assert.Same(menu, generator.Generate());

            // Each section is set apart; within one, items follow their names; groups become submenus.
            Assert.Equal(new[] { "Copy", "Paste", "-", "File", "-", "Find", "Replace", "-", "Zoom" },
                menu.Items.Cast<ToolStripItem>().Select(x => x is ToolStripSeparator ? "-" : x.Text));
            // OfType drops the separators, so the texts are unique keys.
            var items = menu.Items.OfType<ToolStripMenuItem>().ToDictionary(x => x.Text);
            Assert.Equal(Keys.Control | Keys.C, items["Copy"].ShortcutKeys);
            Assert.True(items["Copy"].Enabled);
            Assert.False(items["Paste"].Enabled);
            Assert.Equal("The clipboard is empty\nCopy something first", items["Paste"].ToolTipText);

            items["Copy"].PerformClick();
            ((ToolStripMenuItem)items["File"].DropDownItems[0]).PerformClick();
            Assert.Equal(new[] { "Copy", "Export" }, controller.Done);
        }

        [Theory]
        [InlineData(DataStateType.Error, ToolTipIcon.Error)]
        [InlineData(DataStateType.Warning, ToolTipIcon.Info)]
        public void StateToolTipTakesItsTitleAndIconFromTheModelStateInTheControlTag(DataStateType state, ToolTipIcon icon)
        {
            // Built as DynamicViewSection builds its tooltip.
            var tip = (ToolTip)Activator.CreateInstance(typeof(ContextMenuGenerator).Assembly.GetType("ELMEVEX.UI.Forms.Helpers.DynamicToolTip"), true);
            using (var form = new Form())
            using (tip)
            {
                var box = new TextBox { Tag = new ModelState(new IDataState[] { new DataState(state, null, "Name", "Wrong name") }) };
                form.Controls.Add(box);
                form.Show();
                tip.Show("Wrong name", box);
                Application.DoEvents();

                // The title is the state's display name; a Warning is shown with the Info icon.
                Assert.Equal(UIMemberDescriptor.Create(state).DisplayName, tip.ToolTipTitle);
                Assert.Equal(icon, tip.ToolTipIcon);
            }
        }

        [Fact]
        public void ControlManagerReadsOwnVisibilityAndEnabledStateSavesFocusAndPutsChildrenBack()
        {
            ControlManager manager = ControlManager.Default;
            using (var form = new Form { Size = new Size(400, 300) })
            {
                var panel = new Panel { Dock = DockStyle.Fill };
                var first = new TextBox { Name = "first", Text = "hello", Location = new Point(10, 10) };
                var second = new TextBox { Name = "second", Location = new Point(10, 40) };
                panel.Controls.AddRange(new Control[] { first, second });
                form.Controls.Add(panel);
                form.Show();
                Application.DoEvents();

                // A control keeps its own state while a hidden or disabled parent hides it from the user.
                panel.Visible = false;
                panel.Enabled = false;
                Assert.True(manager.GetIsVisible(first));
                Assert.False(manager.GetIsVisibleForUser(first));
                Assert.True(manager.GetIsEnabled(first));
                Assert.False(manager.GetIsEnabledForUser(first));
                // This changes the control's own state even while its parent is hidden.
                manager.SetIsVisible(first, false);
                Assert.False(manager.GetIsVisible(first));
                panel.Visible = true;
                panel.Enabled = true;
                manager.SetIsVisible(first, true);

                // Focus and selection come back after focus has moved away.
                first.Focus();
                first.Select(1, 2);
                IViewFocusState state = manager.GetFocusState(form);
                Assert.Same(first, state.Control);
                second.Focus();
                manager.RestoreFocusState(form, state);
                Assert.True(first.Focused);
                Assert.Equal(1, first.SelectionStart);
                Assert.Equal(2, first.SelectionLength);

                // A removed child goes back to its place, in a plain panel and in a grid cell.
                object info = manager.GetChildLayoutInfo(panel, first);
                manager.RemoveChild(panel, first);
                // The control is moved away to show that InsertChild puts its location back.
                first.Location = Point.Empty;
                manager.InsertChild(panel, first, info);
                Assert.Equal(new Point(10, 10), first.Location);
                // First was added first, so index 0 is its old place.
                Assert.Equal(0, panel.Controls.GetChildIndex(first));

                // This builds a 3x3 grid.
                var grid = (GridLayoutControl)ControlDataTemplate.CreateGridLayoutControl();
                for (int i = 0; i < 3; i++)
                {
                    grid.ColumnDefinitions.Add(grid.CreateColumnDefinition(new GridLength(GridUnitType.Fill, 1)));
                    grid.RowDefinitions.Add(grid.CreateRowDefinition(new GridLength(GridUnitType.Auto, 0)));
                }
                var label = new Label();
                // A filler in the first cell gives the grid another child.
                grid.InsertChild(new Label(), 0, 0, 1, 1);
                // This places the label at column 1, row 2, as the last assert reads them back.
                grid.InsertChild(label, 1, 2, 1, 1);
                info = manager.GetChildLayoutInfo(grid, label);
                manager.RemoveChild(grid, label);
                // RemoveChild detaches the control from the grid.
                Assert.Null(label.Parent);
                manager.InsertChild(grid, label, info);
                Assert.Equal(new[] { 1, 2 }, new[] { grid.GetColumn(label), grid.GetRow(label) });
            }
        }
    }
}
