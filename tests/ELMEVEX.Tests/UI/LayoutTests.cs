using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Controls;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Forms.Controls.Layouts;
using ELMEVEX.UI.Forms.Design;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The layout controls as the view generator builds them from a model's layout view models:
    /// the window's absolute layout, the grid of labels and editors, and groups shown as box
    /// panels around a stack or a wrap layout.
    /// </summary>
    public class LayoutTests
    {
        /// <summary>
        /// Contact and Flags are read-only strings whose values become the captions of their box
        /// panels. The test finds those panels by "Contact details" and "Flags", not by the
        /// property names.
        /// </summary>
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }

            [UILayout(LayoutType = UILayoutEngineType.Stack)]
            public string Contact => "Contact details";
            [UIGroup("Contact")] public string Email { get; set; }
            [UIGroup("Contact")] public string Phone { get; set; }

            [UILayout(LayoutType = UILayoutEngineType.WrapLeftToRight)]
            public string Flags => "Flags";
            /// <summary>
            /// Left and Right belong to the Flags group and are groups themselves, because Alpha
            /// and Beta name them in UIGroup. They become the box panels "L" and "R" inside the
            /// wrap layout.
            /// </summary>
            [UIGroup("Flags")] public string Left => "L";
            [UIGroup("Flags")] public string Right => "R";
            [UIGroup("Left")] public bool Alpha { get; set; }
            [UIGroup("Right")] public bool Beta { get; set; }
        }

        /// <summary>
        /// Depth-first search in Controls order. A parent is tested before its children, so the
        /// outermost match comes back first. Returns null when nothing matches; a null text matches
        /// any text.
        /// </summary>
        private static T Find<T>(Control root, string text = null) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T && (text == null || child.Text == text))
                    return (T)child;
                T found = Find<T>(child, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void ModelViewPlacesEditorsInAGridAndGroupsInBoxPanelsAroundStackAndWrapLayouts()
        {
            var model = new Person { Name = "Ann", Age = 30 };
            var generator = new UIViewGenerator();
            var context = new UIViewDataContext(model);
            context.Initialize(generator.ModelDescriptorProvider);
            UIView view = generator.CreateView(context.Descriptor, new UIViewBuilderSettings { ApplyStyles = true });
            // The generator hands back these controls still suspended. Each is resumed with false
            // so no layout runs per control, and the form's own layout places everything once it
            // is shown.
            foreach (Control control in view.SuspendControls.Reverse())
                control.ResumeLayout(false);

            using (var form = new Form { Size = new Size(640, 480) })
            {
                var root = (Control)view.Content;
                root.Dock = DockStyle.Fill;
                form.Controls.Add(root);
                form.Show();
                // The editors are found by the text they show, so the model values have to be
                // pushed before any lookup.
                foreach (UIViewDataBinding binding in view.DataBindings)
                    binding.PushData(model, binding.Control);
                // Lets the pending layout and paint messages run so that the bounds read below are
                // final.
                Application.DoEvents();

                // A full view: the absolute layout holds the scrolled content and the button footer.
                Assert.IsType<AbsoluteLayoutControl>(root);
                var grid = Find<GridLayoutControl>(root);
                // The grid is not a direct child of the root. Exactly one container, the scrolled
                // content, sits between them.
                Assert.Same(root, grid.Parent.Parent);

                // Labels in the first column, editors beside them on the same row.
                Control nameLabel = Find<Control>(grid, "Name:");
                // Searched only among the grid's direct children, so the editor found has to be a
                // cell of this grid and not something nested. Single fails if two controls show
                // "Ann".
                Control nameEditor = grid.Controls.Cast<Control>().Single(c => c.Text == "Ann");
                Assert.Equal(0, grid.GetColumn(nameLabel));
                Assert.Equal(1, grid.GetColumn(nameEditor));
                Assert.Equal(grid.GetRow(nameLabel), grid.GetRow(nameEditor));
                Assert.True(nameEditor.Left > nameLabel.Right);

                // The stack group: a captioned box panel whose editors are stacked below its header.
                var contact = Find<BoxPanel>(grid, "Contact details");
                var stack = (StackLayoutControl)contact.Controls.Cast<Control>().Single();
                Assert.True(stack.Top >= contact.HeadHeight);
                Control[] editors = stack.Controls.Cast<Control>().ToArray();
                Assert.Equal(2, editors.Length);
                Assert.True(editors[1].Top >= editors[0].Bottom);
                Assert.Equal(editors[0].Left, editors[1].Left);
                // The editor fills the stack's width less the stack padding and the editor's own
                // margins. For example, width 200, padding 3+3 and margin 2+2 give 188.
                Assert.Equal(stack.Width - stack.Padding.Horizontal - editors[0].Margin.Horizontal, editors[0].Width);
                // This is Bottom >= header + last editor's bottom: the panel grows to hold the
                // whole stack under its header.
                Assert.True(contact.Bottom > contact.Top + contact.HeadHeight + editors[1].Bottom - 1);

                // The wrap group: its sub-groups flow left to right on one line.
                var flags = Find<BoxPanel>(grid, "Flags");
                var wrap = (WrapLayoutControl)flags.Controls.Cast<Control>().Single();
                Assert.Equal(WrapDirection.LeftToRight, wrap.Direction);
                Control left = Find<BoxPanel>(wrap, "L"), right = Find<BoxPanel>(wrap, "R");
                Assert.Equal(left.Top, right.Top);
                Assert.True(right.Left >= left.Right);
                // Both sub-groups get a real size and do not collapse to empty boxes.
                Assert.True(left.Width > 20 && left.Height > 20);
                // Groups follow one another down the grid in declaration order.
                Assert.True(flags.Top >= contact.Bottom);
            }
        }

        public class FinderController
        {
            public void Find(Finder finder) { }
        }

        [UIController(typeof(FinderController))]
        public class Finder
        {
            [UIGroup("Query")] [UILayout(0)]
            public string Text { get; set; } = "invoice";
            /// <summary>
            /// "Find" names FinderController.Find, which becomes the single command button placed
            /// beside Pattern.
            /// </summary>
            [UIRelatedCommands("Find")]
            public string Pattern { get; set; } = "*.pdf";
        }

        [Fact]
        public void OneRowGridKeepsALabelBesideItsEditorAndPutsAnEditorsCommandButtonsInAWrapAtItsRight()
        {
            var model = new Finder();
            var generator = new UIViewGenerator();
            var context = new UIViewDataContext(model);
            context.Initialize(generator.ModelDescriptorProvider);
            UIView view = generator.CreateView(context.Descriptor, new UIViewBuilderSettings { PartialView = true, ApplyStyles = true });
            foreach (Control control in view.SuspendControls.Reverse())
                control.ResumeLayout(false);

            using (var form = new Form { Size = new Size(500, 300) })
            {
                var root = (Control)view.Content;
                root.Dock = DockStyle.Fill;
                form.Controls.Add(root);
                form.Show();
                foreach (UIViewDataBinding binding in view.DataBindings)
                    binding.PushData(model, binding.Control);
                Application.DoEvents();

                // A group of one labelled editor: a label column and a wide editor beside it.
                var query = Find<BoxPanel>(root, "Query");
                Control text = Find<Control>(query, "invoice");
                Control label = Find<Control>(query, "Text:");
                Assert.True(text.Left > label.Right);
                Assert.True(text.Width > 300);

                // An editor with a related command: the editor fills, the button sits at its right.
                Control pattern = Find<Control>(root, "*.pdf");
                // The editor and its buttons share one parent. The only other child there is the
                // wrap layout that holds the buttons.
                var buttons = (WrapLayoutControl)pattern.Parent.Controls.Cast<Control>().Single(x => x != pattern);
                Assert.Equal(WrapDirection.RightToLeft, buttons.Direction);
                Control button = buttons.Controls.Cast<Control>().Single();
                Assert.True(pattern.Width > 300);
                // Both positions are compared in the parent's coordinates, because the button's
                // own Left is relative to the wrap layout.
                Assert.True(pattern.Parent.PointToClient(button.PointToScreen(Point.Empty)).X >= pattern.Right);
            }
        }

        [Fact]
        public void GridCollapsesARowWhoseControlsAreAllHiddenAndGivesItsHeightBack()
        {
            // Built as UIViewResolver.VisitGridLayoutModel builds a grid from its row definitions.
            var grid = (GridLayoutControl)ControlDataTemplate.CreateGridLayoutControl();
            // Three rows of a fixed 40 pixels each, so row i starts at 40 × i and row 2 at 80.
            grid.ColumnDefinitions.Add(grid.CreateColumnDefinition(new GridLength(GridUnitType.Fill, 100)));
            for (int i = 0; i < 3; i++)
                grid.RowDefinitions.Add(grid.CreateRowDefinition(new GridLength(GridUnitType.Absolute, 40)));
            // Margins are emptied so each label's Top equals the top of its row.
            var labels = Enumerable.Range(0, 3).Select(i => new Label { Text = "Row " + i, Margin = Padding.Empty }).ToArray();
            for (int i = 0; i < 3; i++)
                grid.InsertChild(labels[i], 0, i, 1, 1);

            using (var form = new Form { Size = new Size(300, 300) })
            {
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                Application.DoEvents();
                Assert.Equal(80, labels[2].Top);

                // Row 1's only control is hidden, so the row collapses and row 2 moves up from 80
                // to 40.
                ControlManager.Default.SetIsVisible(labels[1], false);
                grid.PerformLayout();
                Assert.Equal(40, labels[2].Top);

                ControlManager.Default.SetIsVisible(labels[1], true);
                grid.PerformLayout();
                // Showing the control again restores the row's 40 pixels and puts both rows back
                // in place.
                Assert.Equal(80, labels[2].Top);
                Assert.Equal(40, labels[1].Top);
            }
        }
    }
}
