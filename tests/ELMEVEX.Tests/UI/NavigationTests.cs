using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Forms.Controls;
using ELMEVEX.UI.Forms.Controls.Editors;
using ELMEVEX.UI.Forms.Controls.Grids;
using ELMEVEX.UI.Forms.Controls.Navigation;
using ELMEVEX.UI.Forms.Controls.TreeDesigner;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The navigation controls: the crumb bar, the object browser built on it, and the tree
    /// designer with its keyboard and in-place editors.
    /// </summary>
    public class NavigationTests
    {
        /// <summary>Runs a protected input handler of a control, as the window's message loop does.</summary>
        private static void Raise(Control control, string handler, EventArgs args)
        {
            // DeclaredOnly sees only the methods one type declares itself, so the walk starts at
            // the runtime type and moves up. The most derived declaration is the one invoked. If
            // no type in the chain declares the handler, MissingMethodException is thrown.
            for (Type type = control.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { args.GetType() }, null);
                if (method != null)
                {
                    method.Invoke(control, new object[] { args });
                    return;
                }
            }
            throw new MissingMethodException(handler);
        }

        private static bool Key(Control control, Keys key)
        {
            // The base method is called through reflection, so any override runs. The result is
            // true when the control handled the key.
            return (bool)typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { key });
        }

        private static void Click(Control control, int x)
        {
            // A single left click at the given x, halfway down the control.
            Raise(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, control.Height / 2, 0));
        }

        /// <summary>Clicks across the whole bar and lists the crumbs hit, left to right, with the pixels each covers.</summary>
        private static List<KeyValuePair<string, int>> Crumbs(CrumbBar bar)
        {
            // Consecutive pixels that navigate to the same crumb are merged into one entry with a
            // pixel count. If the same crumb is hit again after another one, it shows up as a
            // second entry.
            var hits = new List<KeyValuePair<string, int>>();
            EventHandler<EventArgs<CrumbBarItem>> record = (s, e) =>
            {
                if (hits.Count > 0 && hits[hits.Count - 1].Key == e.Value.Text)
                    hits[hits.Count - 1] = new KeyValuePair<string, int>(e.Value.Text, hits[hits.Count - 1].Value + 1);
                else
                    hits.Add(new KeyValuePair<string, int>(e.Value.Text, 1));
            };
            bar.Navigate += record;
            for (int x = 0; x < bar.Width; x++)
                Click(bar, x);
            // The recorder is removed so that these sweep clicks never count toward later
            // handlers.
            bar.Navigate -= record;
            return hits;
        }

        [Fact]
        public void CrumbBarShowsItsItemsDropsTheOldestWhenNarrowAndNavigatesOnClick()
        {
            using (var form = new Form { Size = new Size(700, 100) })
            {
                var bar = new CrumbBar { Width = 600, Height = 24 };
                form.Controls.Add(bar);
                form.Show();
                string[] path = { "Computer", "Local disk (C:)", "Program Files", "Reports" };
                // Tag holds the crumb's text, so navigation can be checked through the Tag it
                // reports.
                bar.Items.Reset(path.Select(x => new CrumbBarItem(x) { Tag = x }));

                List<KeyValuePair<string, int>> wide = Crumbs(bar);
                Assert.Equal(path, wide.Select(x => x.Key));

                var navigated = new List<object>();
                bar.Navigate += (s, e) => navigated.Add(e.Value.Tag);
                Click(bar, 2);
                // The first three widths are summed to land 2 pixels into the fourth crumb. With
                // widths 70, 110 and 90, the click is at 272 and hits "Reports".
                Click(bar, wide.Take(3).Sum(x => x.Value) + 2);
                Assert.Equal(new object[] { "Computer", "Reports" }, navigated);

                // Too narrow for all: the newest crumbs stay, the next older one shrinks to its
                // arrow and the rest are dropped.
                bar.Width = 170;
                List<KeyValuePair<string, int>> narrow = Crumbs(bar);
                Assert.Equal("Reports", narrow.Last().Key);
                Assert.DoesNotContain(narrow, x => x.Key == "Computer");
                // The first entry is the crumb shrunk to its arrow, and it covers 15 pixels.
                Assert.Equal(15, narrow.First().Value);
                Assert.True(narrow.Count < path.Length);
            }
        }

        public class Address
        {
            public string City { get; set; } = "Oslo";
            public override string ToString() => "in " + City;
        }

        public class Customer
        {
            public string Name { get; set; } = "Ann";
            public Address Home { get; set; } = new Address();
        }

        [Fact]
        public void BrowserListsChildNodesDrillsDownOnDoubleClickAndGoesBackThroughTheCrumbs()
        {
            using (var form = new Form { Size = new Size(500, 400) })
            {
                var browser = new BrowserControl { Dock = DockStyle.Fill, DataSource = new ObjectNode(new Customer()) };
                form.Controls.Add(browser);
                form.Show();
                Application.DoEvents();
                var grid = (GridControl)browser.Controls.Find("G_Grid", true).Single();
                var crumbs = (CrumbBar)browser.Controls.Find("CB_Navigator", true).Single();
                Func<string> cell = () => string.Join("; ", grid.DGV.Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))));

                // There is one row per property: its name, its value as ToString shows it, and its
                // type name. Home comes before Name, the reverse of declaration order.
                Assert.Equal("Home in Oslo Address; Name Ann String", cell());
                Assert.Equal(new[] { "Customer" }, crumbs.Items.Select(x => x.Text));

                // The current cell and the event both point at row 0.
                grid.DGV.CurrentCell = grid.DGV.Rows[0].Cells[0];
                Raise(grid.DGV, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));
                Assert.Equal("City Oslo String", cell());
                Assert.Equal(new[] { "Customer", "Home" }, crumbs.Items.Select(x => x.Text));
                Assert.Equal("Home", browser.SelectedItem.Name);

                // A leaf has no children to open.
                grid.DGV.CurrentCell = grid.DGV.Rows[0].Cells[0];
                // City is a string and has no children, so the selection stays on Home.
                Raise(grid.DGV, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));
                Assert.Equal("Home", browser.SelectedItem.Name);

                // Three pixels in falls on the first crumb, which returns to the root object and
                // its two rows.
                Click(crumbs, 3);
                Assert.Same(browser.DataSource, browser.SelectedItem);
                Assert.Equal(2, grid.DGV.Rows.Count);
            }
        }

        public class Condition
        {
            public string Field { get; set; } = "Price";
            public int Limit { get; set; } = 10;
        }

        /// <summary>
        /// Each node gets one content line with the items in the order given.
        /// </summary>
        private static TreeDesignerNode Node(params TreeDesignerNodeLineItem[] items)
        {
            var node = new TreeDesignerNode();
            var line = new TreeDesignerNodeLine();
            node.ContentLines.Add(line);
            foreach (var item in items)
                line.Add(item);
            return node;
        }

        [Fact]
        public void TreeDesignerShowsNodesMovesBetweenEditableItemsAndEditsThemInPlace()
        {
            var condition = new Condition();
            using (var form = new Form { Size = new Size(500, 300) })
            {
                var designer = new TreeDesignerControl { Dock = DockStyle.Fill };
                form.Controls.Add(designer);
                var root = Node(new TreeDesignerNodeLineItemText("All of"));
                var field = new TreeDesignerNodeLineItemDynamicEditor { DataSource = condition, DataMember = "Field" };
                var limit = new TreeDesignerNodeLineItemDynamicEditor { DataSource = condition, DataMember = "Limit" };
                root.Nodes.Add(Node(new TreeDesignerNodeLineItemText("where"), field, new TreeDesignerNodeLineItemText("<"), limit));
                designer.Surface.Nodes.Add(root);
                form.Show();
                Application.DoEvents();

                // The first editable item is selected; plain texts are skipped by the arrow keys,
                // and Tab wraps around.
                Assert.Same(field, designer.Surface.SelectedItem);
                // True means the designer handled the key. Right skips the "<" text and goes from
                // field to limit.
                Assert.True(Key(designer, Keys.Right));
                Assert.Same(limit, designer.Surface.SelectedItem);
                // At the last editable item Right stays put, while Tab wraps around to the first.
                Key(designer, Keys.Right);
                Assert.Same(limit, designer.Surface.SelectedItem);
                Key(designer, Keys.Tab);
                Assert.Same(field, designer.Surface.SelectedItem);

                // Enter opens the data template's editor over the item; it edits the model, and
                // Escape closes it.
                Key(designer, Keys.Tab);
                // Enter arrives through OnKeyDown, not through the dialog-key path used for the
                // arrows.
                Raise(designer, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Application.DoEvents();
                // The in-place editor is the designer's only child control while it is open.
                var editor = Assert.IsType<NumericEditControl>(designer.Controls.Cast<Control>().Single());
                Assert.Same(limit, designer.Surface.EditItem);
                // Setting Value writes to the model right away; Escape does not undo it.
                editor.Value = 25;
                Assert.Equal(25, condition.Limit);
                Assert.Equal("25", limit.ToString());
                Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                Assert.Null(designer.Surface.EditItem);
                Assert.Empty(designer.Controls);
                Assert.True(editor.IsDisposed);

                // A node added or removed is laid out at once.
                int height = designer.AutoScrollMinSize.Height;
                var extra = Node(new TreeDesignerNodeLineItemText("any of"));
                root.Nodes.Add(extra);
                // One single-line node adds 21 pixels. Adding and removing change the scroll size
                // with no PerformLayout or DoEvents call.
                Assert.Equal(height + 21, designer.AutoScrollMinSize.Height);
                root.Nodes.Remove(extra);
                Assert.Equal(height, designer.AutoScrollMinSize.Height);
            }
        }
    }
}
