/*
 * Tests that ControlDataTemplate and DynamicView build the editor a model property's type calls
 * for, and that the editor and the model pass values to each other in both directions. Each test
 * puts its controls on a Form that is shown, so bindings and layout run as they do in the program.
 * Tests that edit through the UI call Application.DoEvents so that posted work runs before the
 * assertions. EditorModel has one property per editor kind, and BuiltView finds the generated
 * editor by the name TypeName_Member. The last tests cover the container controls: tab panels, a
 * frame and a scroll view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Forms;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Forms.Controls.Editors;
using ELMEVEX.UI.Forms.Controls.Grids;
using ELMEVEX.UI.Forms.Controls.Panels;
using ELMEVEX.UI.Forms.Controls.Views;
using ELMEVEX.UI.Forms.Design;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    public class ControlTemplateTests
    {
        /// <summary>
        /// Three values whose names the enum test reads back as combo text.
        /// </summary>
        public enum Shade { Pastel, Dark, Light }

        /// <summary>
        /// Items for the grid and object-browser tests. The column Order puts Name first and Qty
        /// second, which the grid test checks as { "b", 2 }. ToString gives "Row apple", which the
        /// browser shows as "{Row apple}".
        /// </summary>
        public class Row
        {
            [UIListColumn(Order = 0)]
            public string Name { get; set; }
            [UIListColumn(Order = 1)]
            public int Qty { get; set; }
            public override string ToString() => "Row " + Name;
        }

        /// <summary>
        /// A model with one property per editor kind; it reports its changes like the program's models.
        /// </summary>
        public class EditorModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Keyed by property name, taken from CallerMemberName. A property that was never set
            /// reads as default(T), so Count reads 0 and Limit reads null.
            /// </summary>
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The stored object is cast to T. Each property's getter and setter pass the same name
            /// and type, so the cast matches what Set stored.
            /// </summary>
            private T Get<T>([CallerMemberName] string name = null) => _values.TryGetValue(name, out var v) ? (T)v : default(T);

            /// <summary>
            /// Stores the value first, then raises PropertyChanged, so handlers read the new value.
            /// The event is raised on every set, even when the value is unchanged.
            /// </summary>
            private void Set(object value, [CallerMemberName] string name = null)
            {
                _values[name] = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }

            // Mono's WinForms binding hears only <Name>Changed events, not INotifyPropertyChanged.
            public event EventHandler FlagChanged;
            /// <summary>
            /// Raises PropertyChanged through Set, then FlagChanged, both after the value is
            /// stored.
            /// </summary>
            public bool Flag { get => Get<bool>(); set { Set(value); FlagChanged?.Invoke(this, EventArgs.Empty); } }
            public bool? Maybe { get => Get<bool?>(); set => Set(value); }
            public int Count { get => Get<int>(); set => Set(value); }
            public int? Limit { get => Get<int?>(); set => Set(value); }
            public Shade Shade { get => Get<Shade>(); set => Set(value); }
            public Shade? OptionalShade { get => Get<Shade?>(); set => Set(value); }
            public string BodyHtml { get => Get<string>(); set => Set(value); }
            public Image Picture { get => Get<Image>(); set => Set(value); }
            /// <summary>
            /// Asks for ObjectBrowserControl as the editor of this object-typed value.
            /// </summary>
            [UIEditor(typeof(ObjectBrowserControl))]
            public object Browsed { get => Get<object>(); set => Set(value); }
            /// <summary>
            /// FocusedRowProperty names Current, so the grid's current row is tied to Current; the
            /// grid test checks this in both directions.
            /// </summary>
            [UIList(FocusedRowProperty = nameof(Current), ShowMenu = false, ReadOnly = true)]
            public List<Row> Rows { get => Get<List<Row>>(); set => Set(value); }
            [Browsable(false)]
            public Row Current { get => Get<Row>(); set => Set(value); }
        }

        /// <summary>
        /// Shows a model in a DynamicView on a form, as the program does; the view's controls are
        /// named after the model type and member.
        /// </summary>
        public sealed class BuiltView : IDisposable
        {
            public readonly object Model;
            public readonly Form Form = new Form { Size = new Size(640, 720) };

            public BuiltView(object model)
            {
                Model = model;
#pragma warning disable 618
                // Warning 618 is the obsolete-member warning, turned off only around this
                // construction.
                Form.Controls.Add(new DynamicView { Dock = DockStyle.Fill, DataContext = model });
#pragma warning restore 618
                // Shows the form, then pumps pending messages, before any test looks up its
                // controls.
                Form.Show();
                Application.DoEvents();
            }

            public T Control<T>(string modelMember) where T : Control
            {
                // Find searches child controls at every depth for a name such as
                // "EditorModel_Picture". Single throws when no control or more than one control
                // has that name.
                return (T)Form.Controls.Find(Model.GetType().Name + "_" + modelMember, true).Single();
            }

            /// <summary>
            /// Runs a user's edit and lets the controls that report through BeginInvoke do so.
            /// </summary>
            public void Edit(Action edit)
            {
                edit();
                Application.DoEvents();
            }

            /// <summary>
            /// Disposing the form also disposes the view and the editors it holds.
            /// </summary>
            public void Dispose() => Form.Dispose();
        }

        /// <summary>
        /// Casting through object lets T be an interface or any other type the compiler cannot
        /// relate to Control. It throws InvalidCastException when the control is not a T, and
        /// returns the same instance it added.
        /// </summary>
        private static T Hosted<T>(Form form, Control control)
        {
            form.Controls.Add(control);
            form.Show();
            return (T)(object)control;
        }

        [Fact]
        public void CreateControlBindsABoolToACheckEditBothWays()
        {
            var model = new EditorModel();
            using (var form = new Form())
            {
                // The cast succeeds only if CreateControl chose a CheckEditControl for the bool
                // property.
                var box = Hosted<CheckEditControl>(form, ControlDataTemplate.CreateControl(model, nameof(model.Flag)));

                // Editor to model.
                box.Checked = true;
                Assert.True(model.Flag);

                // Model to editor, carried by FlagChanged.
                model.Flag = false;
                Assert.False(box.Checked);
            }
        }

        [Fact]
        public void CreateControlBindsAnIntToANumericEditThatWritesTheModel()
        {
            // The model-to-editor direction converts int to decimal?, which Mono's Binding cannot.
            var model = new EditorModel();
            using (var form = new Form())
            {
                var box = Hosted<NumericEditControl>(form, ControlDataTemplate.CreateControl(model, nameof(model.Count)));
                // The editor's range covers the whole int range of Count.
                Assert.Equal(int.MaxValue, box.Maximum);

                box.Value = 42;
                Assert.Equal(42, model.Count);
                // A negative value checks that the lower end also reaches the model.
                box.Value = -42;
                Assert.Equal(-42, model.Count);
            }
        }

        [Fact]
        public void ImagePropertyGetsAnImageEditThatShowsAndClearsIt()
        {
            var picture = new Bitmap(8, 8);
            using (var view = new BuiltView(new EditorModel { Picture = picture }))
            {
                var editor = view.Control<ImageEditControl>(nameof(EditorModel.Picture));
                // The editor holds the model's own Bitmap instance, not a copy.
                Assert.Same(picture, editor.Image);

                // The context menu's "Clear" item.
                view.Edit(() => editor.ContextMenuStrip.Items[1].PerformClick());
                // Clearing the editor writes null back to the model.
                Assert.Null(((EditorModel)view.Model).Picture);
            }
        }

        [Fact]
        public void EnumPropertyGetsAComboThatFollowsTheModelAndWritesTheChoice()
        {
            var model = new EditorModel { Shade = Shade.Light };
            using (var view = new BuiltView(model))
            {
                var combo = view.Control<NullableComboBox>(nameof(model.Shade));
                // The combo shows the enum value's name as its text.
                Assert.Equal("Light", combo.Text);

                // FindStringExact returns the index of the "Pastel" item; selecting that index
                // writes Shade.Pastel to the model.
                view.Edit(() => combo.SelectedIndex = combo.FindStringExact("Pastel"));
                Assert.Equal(Shade.Pastel, model.Shade);

                // Shade has no ShadeChanged event, so this update can reach the combo only through
                // PropertyChanged.
                model.Shade = Shade.Dark;
                Assert.Equal("Dark", combo.Text);
            }
        }

        [Fact]
        public void HtmlStringGetsACodeEditorBoundBothWays()
        {
            var model = new EditorModel { BodyHtml = "<b>x</b>" };
            using (var view = new BuiltView(model))
            {
                var code = view.Control<CodeTextBox>(nameof(model.BodyHtml));
                // The code editor for this string property is set to html syntax.
                Assert.Equal("html", code.CodeSyntax);
                Assert.Equal("<b>x</b>", code.Text);

                view.Edit(() => code.Text = "<i>y</i>");
                Assert.Equal("<i>y</i>", model.BodyHtml);
            }
        }

        [Fact]
        public void ObjectBrowserEditorShowsTheValueAndItsMembers()
        {
            var model = new EditorModel { Browsed = new Row { Name = "apple", Qty = 2 } };
            using (var view = new BuiltView(model))
            {
                var browser = view.Control<ObjectBrowserControl>(nameof(model.Browsed));
                // The browser holds the model's own object as its Value.
                Assert.Same(model.Browsed, browser.Value);

                TreeNode root = browser.Nodes.Cast<TreeNode>().Single();
                // The single root node's text wraps the value's ToString result in braces.
                Assert.Contains("{Row apple}", root.Text);
                // Each child node shows one member: strings are quoted, numbers are not.
                var members = root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
                Assert.Contains("Name = \"apple\"", members);
                Assert.Contains("Qty = 2", members);
            }
        }

        [Fact]
        public void ListPropertyGetsAGridShowingTheRowsWithTheFocusedRowBoundBothWays()
        {
            var rows = new List<Row> { new Row { Name = "a", Qty = 1 }, new Row { Name = "b", Qty = 2 } };
            var model = new EditorModel { Rows = rows };
            using (var view = new BuiltView(model))
            {
                var grid = view.Control<GridControl>(nameof(model.Rows));
                // The grid's rows are bound to the model's own Row objects, in list order.
                Assert.Equal(rows, grid.DGV.Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem));
                // The second row's cells follow the UIListColumn order: Name, then Qty.
                Assert.Equal(new object[] { "b", 2 }, grid.DGV.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));

                // Moving the current cell to row 1 sets the model's Current to rows[1].
                view.Edit(() => grid.DGV.CurrentCell = grid.DGV.Rows[1].Cells[0]);
                Assert.Same(rows[1], model.Current);

                // Setting Current from the model moves the grid's current cell back to row 0.
                model.Current = rows[0];
                Assert.Equal(0, grid.DGV.CurrentCell.RowIndex);

                // Selected cells of two rows count as two selected rows.
                grid.MainView.SelectMode = ELMEVEX.UI.Desktop.Controls.Grids.GridControlSelectMode.ManyCells;
                // The two selected cells lie in different columns as well as different rows.
                grid.DGV.Rows[0].Cells[0].Selected = true;
                grid.DGV.Rows[1].Cells[1].Selected = true;
                Assert.Equal(2, grid.MainView.SelectedRowsCount);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TabbedControlsAddActivateAndHidePages(bool navigation)
        {
            // navigation chooses between ViewTabPanel and TabPanel. Both must be TabControls,
            // since the test hosts them as one.
            ITabbedControl tabs = navigation ? ControlDataTemplate.CreateNavTabbedControl() : ControlDataTemplate.CreateTabbedControl();
            Assert.IsType(navigation ? typeof(ViewTabPanel) : typeof(TabPanel), tabs);
            using (var form = new Form())
            {
                Hosted<TabControl>(form, (Control)tabs);
                var contents = new[] { new TextBox(), new TextBox() };
                foreach (var content in contents)
                {
                    ITabbedPage page = tabs.CreatePage();
                    // Pages.Count is read before the Add, so the captions come out as "Page 0" and
                    // "Page 1".
                    page.Caption = "Page " + tabs.Pages.Count;
                    page.Content = content;
                    tabs.Pages.Add(page);
                }
                var tabControl = (TabControl)tabs;
                Assert.Equal(new[] { "Page 0", "Page 1" }, tabControl.TabPages.Cast<TabPage>().Select(p => p.Text));
                // The content's Parent is the page object itself, so each ITabbedPage is also the
                // TabPage that holds its content.
                Assert.Same(tabs.Pages[1], contents[1].Parent);

                int changes = 0;
                ((ITabbedControlEvents)tabs).ActivePageChanged += (s, e) => changes++;
                // Activating a page selects its tab and raises ActivePageChanged exactly once.
                tabs.ActivePage = tabs.Pages[1];
                Assert.Same(tabs.Pages[1], tabControl.SelectedTab);
                Assert.Equal(1, changes);

                // A page whose read access is denied is hidden through the control manager.
                ControlManager.Default.SetIsVisible(tabs.Pages[0], false);
                // The hidden page leaves the TabControl's tabs but stays in Pages, so the counts
                // are 1 and 2.
                Assert.Single(tabControl.TabPages);
                Assert.Equal(2, tabs.Pages.Count);
            }
        }

        [Fact]
        public void FrameHoldsAListBesideItsDetailViewInsideItsBorder()
        {
            IFrameControl frame = ControlDataTemplate.CreateFrameControl();
            using (var form = new Form { Size = new Size(600, 400) })
            {
                // Built as UIViewResolver.CreateListControl does for a list with details.
                frame.Layout.MinHeight = 140;
                // The Fill panel is added before the Left panel because WinForms docks the
                // later-added control first. The list therefore takes the left 200 pixels and the
                // detail fills what remains.
                var detail = new Panel { Dock = DockStyle.Fill };
                var list = new Panel { Width = 200, Dock = DockStyle.Left };
                ((Control)frame).Controls.Add(detail);
                ((Control)frame).Controls.Add(list);
                frame.Layout.Height = 250;
                ((Control)frame).Dock = DockStyle.Top;
                Hosted<Control>(form, (Control)frame);
                Application.DoEvents();

                var control = (Control)frame;
                Assert.Equal(250, control.Height);
                Assert.Equal(140, control.MinimumSize.Height);
                // Positive offsets and a detail that ends short of the right and bottom edges show
                // the frame's border taking space on every side.
                Assert.True(list.Left > 0 && list.Top > 0, "the list starts inside the border");
                Assert.Equal(list.Right, detail.Left);
                Assert.True(detail.Right < control.Width && detail.Bottom < control.Height, "the detail view ends inside the border");
            }
        }

        [Fact]
        public void ScrollViewHostsOneContentAndScrollsBelowItsMinimumSize()
        {
            var scroll = ControlDataTemplate.CreateScrollViewControl();
            using (var form = new Form { ClientSize = new Size(200, 150) })
            {
                var panel = Hosted<ScrollViewControl>(form, (Control)scroll);
                panel.Dock = DockStyle.Fill;
                // The 400 by 300 minimum is larger than the 200 by 150 client area, so both scroll
                // bars must appear.
                scroll.AutoScrollMinWidth = 400;
                scroll.AutoScrollMinHeight = 300;
                var first = new Label();
                var second = new Label();
                scroll.Content = first;
                // Setting Content a second time replaces the first label, so the panel holds only
                // the second one.
                scroll.Content = second;
                Application.DoEvents();

                Assert.Equal(new Size(400, 300), panel.AutoScrollMinSize);
                Assert.Equal(new Control[] { second }, panel.Controls.Cast<Control>());
                Assert.True(panel.HorizontalScroll.Visible && panel.VerticalScroll.Visible);
            }
        }
    }
}
