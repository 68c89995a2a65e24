/*
 * Drives several WinForms controls by finding their named child controls with UserInput.Find and
 * acting on them with simulated clicks or direct property sets. Each test then checks the visible
 * text, the enabled and visible state, button images and the events raised. Every test builds its
 * own controls without showing a form, so no state carries from one test to the next. Where a
 * control updates asynchronously, as the transfer controls do, the test waits with UserInput.Pump
 * until the expected value appears. The abort test runs a separate thread that only the control's
 * abort button can end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.Controls;
using ELMEVEX.IO;
using Xunit;

namespace ELMEVEX.Tests.Controls
{
    public class ControlsTests
    {
        /// <summary>
        /// Display value for the SearchBox: the box shows ToString, so a Country with code "PL"
        /// appears as "Country PL".
        /// </summary>
        class Country
        {
            public string Code;
            public override string ToString() => "Country " + Code;
        }

        /// <summary>
        /// Resolves only the code "PL" to a Country and gives null for any other code. The dialog
        /// always returns null, so no value can come from it.
        /// </summary>
        class CountrySelector : SearchBoxDataSelector
        {
            public override object Search(string code) => code == "PL" ? new Country { Code = code } : null;
            public override object ShowSelectDialog(string filter) => null;
        }

        public enum Shape { Circle, Square }

        /// <summary>
        /// Shape starts as Square, so the RadioButtonGroup test can check that binding alone checks
        /// the square button.
        /// </summary>
        public class Sketch
        {
            public Shape Shape { get; set; } = Shape.Square;
        }

        [Fact]
        public void SearchBoxShowsItsValueAndTheClearButtonEmptiesIt()
        {
            // NullValueText is the text the box shows while Value is null, which is asserted after
            // clearing.
            var box = new SearchBox { DataSelector = new CountrySelector(), NullValueText = "(none)" };
            var text = UserInput.Find<TextBox>(box, "TB_Text");
            int changes = 0;
            // The expected count of 2 is one change for setting the country and one for clearing
            // it.
            box.ValueChanged += (s, e) => changes++;

            box.Value = new Country { Code = "PL" };
            Assert.Equal("Country PL", text.Text);
            Assert.True(UserInput.Find<Control>(box, "P_Clear").Visible);

            // Clearing is triggered by a mouse click on the L_Clear label. The P_Clear panel's
            // visibility tracks whether there is a value to clear.
            UserInput.MouseClick(UserInput.Find<Label>(box, "L_Clear"));

            Assert.Null(box.Value);
            Assert.Equal("(none)", text.Text);
            Assert.False(UserInput.Find<Control>(box, "P_Clear").Visible);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MultiTextBoxAddsBrowsesAndRemovesValuesWithItsButtons()
        {
            var box = new MultiTextBox();
            var text = UserInput.Find<TextBox>(box, "TB_Value");
            var counter = UserInput.Find<Label>(box, "L_SelectedItem");
            var add = UserInput.Find<ImageButton>(box, "B_Add");
            var back = UserInput.Find<ImageButton>(box, "B_Back");
            var next = UserInput.Find<ImageButton>(box, "B_Next");
            var remove = UserInput.Find<ImageButton>(box, "B_Remove");

            // Typing edits the current item and enables Add. Add appends a new empty item and
            // moves to it, giving "2/2", and stays disabled until that item has text.
            text.Text = "first";
            Assert.True(add.Enabled);
            // An enabled ImageButton shows ImageNormal as its background, and a disabled one shows
            // ImageUnable (see the last assert).
            Assert.Same(add.ImageNormal, add.BackgroundImage);
            UserInput.Click(add);
            Assert.Equal("2/2", counter.Text);
            Assert.False(add.Enabled);
            // This fills the second item, so Back shows "first" and Next shows "second" again.
            text.Text = "second";

            Assert.True(back.Enabled);
            UserInput.Click(back);
            Assert.Equal("first", text.Text);
            UserInput.Click(next);
            Assert.Equal("second", text.Text);

            Assert.True(remove.Enabled);
            // Removing the selected second item leaves one item. The selection falls back to
            // "first", and Remove turns disabled because a single item is left.
            UserInput.Click(remove);

            Assert.Equal(new[] { "first" }, box.Items);
            Assert.Equal("first", text.Text);
            Assert.Equal("1/1", counter.Text);
            Assert.False(remove.Enabled);
            Assert.Same(remove.ImageUnable, remove.BackgroundImage);
        }

        [Fact]
        public void MultiTextBoxFillShowsTheFirstValueAndRemovingItShowsTheNext()
        {
            var box = new MultiTextBox();
            // Fill replaces the items and selects the first one, so the text box shows "x".
            box.Items.Fill(new[] { "x", "y", "z" });
            var text = UserInput.Find<TextBox>(box, "TB_Value");
            Assert.Equal("x", text.Text);

            // After removing "x" the selection stays at index 0, which now holds "y". The counter
            // is 1-based: "1/2".
            UserInput.Click(UserInput.Find<ImageButton>(box, "B_Remove"));

            Assert.Equal(0, box.SelectedIndex);
            Assert.Equal("y", text.Text);
            Assert.Equal("1/2", UserInput.Find<Label>(box, "L_SelectedItem").Text);
        }

        [Fact]
        public void MultiTextBoxStaysOnItsItemWhenOthersAreInsertedRemovedOrCleared()
        {
            var box = new MultiTextBox();
            var text = UserInput.Find<TextBox>(box, "TB_Value");
            var counter = UserInput.Find<Label>(box, "L_SelectedItem");
            box.Items.Fill(new[] { "a", "b", "c" });
            // Select(2) chooses "c".
            box.Select(2);

            // Inserting at 0 shifts "c" to index 3, but the selection follows the item. The typed
            // "C" therefore replaces "c", not "b".
            box.Items.Insert(0, "new");
            text.Text = "C";
            Assert.Equal(new[] { "new", "a", "b", "C" }, box.Items);
            // Removing the first item moves the selected item back to index 2, so the counter
            // reads "3/3".
            box.Items.RemoveAt(0);
            Assert.Equal("C", box.SelectedItem);
            Assert.Equal("3/3", counter.Text);

            // The last item can be removed, and a cleared box has nothing left to remove.
            box.Items.Fill(new[] { "x" });
            // Removing the only item empties the list and the text box.
            box.Items.RemoveAt(0);
            Assert.Empty(box.Items);
            Assert.Equal("", text.Text);
            box.Items.Fill(new[] { "x", "y" });
            // After Clear, Remove is disabled and the counter shows "0/0".
            box.Items.Clear();
            Assert.False(UserInput.Find<ImageButton>(box, "B_Remove").Enabled);
            Assert.Equal("0/0", counter.Text);
        }

        [Fact]
        public void MultiTextBoxWithComboKeepsOneValuePerKey()
        {
            // Each item has a key and a value. The combo box chooses the key and the text box
            // edits that key's value.
            var box = new MultiTextBoxWithCombo();
            box.Items.Add("pl", "Polski");
            box.Items.Add("en", "English");
            var text = UserInput.Find<TextBox>(box, "TB_Value");
            int changes = 0;
            box.ValueChanged += (s, e) => changes++;

            // Selecting combo index 1 picks the second key added, "en", and loads its value into
            // the text box.
            UserInput.Find<ComboBox>(box, "CB_SelectedItem").SelectedIndex = 1;
            Assert.Equal("en", box.SelectedKey);
            Assert.Equal("English", text.Text);

            text.Text = "Angielski";
            // Switching keys keeps the edited text under "en" and loads "Polski". Across the combo
            // change, the edit and this switch, ValueChanged is expected exactly once.
            box.Select("pl");

            Assert.Equal("Polski", text.Text);
            Assert.Equal("Angielski", box.Items["en"]);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void MultiTextBoxWithComboRemovingTheSelectedKeyEmptiesTheBox()
        {
            var box = new MultiTextBoxWithCombo();
            box.Items.Add("pl", "Polski");
            box.Select("pl");

            // Removing the selected key leaves no key selected, so the text box is emptied and
            // disabled.
            box.Items.Remove("pl");

            var text = UserInput.Find<TextBox>(box, "TB_Value");
            Assert.Null(box.SelectedKey);
            Assert.Equal("", text.Text);
            Assert.False(text.Enabled);
        }

        [Fact]
        public void CardItemInCheckModeTogglesSelectionOnClick()
        {
            // In Check mode each click toggles Selected and raises SelectChanged. Two clicks
            // therefore end unselected with 2 events.
            var card = new CardItem("c1", "Card", "A description", null) { ItemMode = ItemMode.Check };
            int changes = 0;
            card.SelectChanged += (s, e) => changes++;

            UserInput.Click(card);
            Assert.True(card.Selected);
            UserInput.Click(card);

            Assert.False(card.Selected);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void CardItemInRadioButtonModeUnselectsItsSiblings()
        {
            var parent = new Panel();
            var basic = new CardItem("basic", "Basic") { ItemMode = ItemMode.RadioButton };
            var pro = new CardItem("pro", "Pro") { ItemMode = ItemMode.RadioButton };
            // Both cards share one parent, which is how selecting one can reach its sibling.
            parent.Controls.AddRange(new Control[] { basic, pro });

            // Both MouseClick and Click are sent, as a real mouse click raises both. Selecting
            // "pro" afterwards unselects "basic".
            UserInput.MouseClick(basic);
            UserInput.Click(basic);
            UserInput.MouseClick(pro);
            UserInput.Click(pro);

            Assert.False(basic.Selected);
            Assert.True(pro.Selected);
        }

        [Fact]
        public void CardItemInClickModeIsNeverSelectedByAClick()
        {
            // With no ItemMode set, the card is expected to stay unselected after a click.
            var card = new CardItem("c1", "Card");

            UserInput.Click(card);

            Assert.False(card.Selected);
        }

        [Fact]
        public void ColorPanelDrawsOnlyTheChosenEdgesAndKeepsChildrenInside()
        {
            // A 20x10 panel that draws a border only on its top and left edges.
            var panel = new ColorPanel
            {
                Size = new Size(20, 10),
                BackColor = Color.White,
                BorderColor = Color.Red,
                BorderEdgeStyle = BorderEdgeStyle.Top | BorderEdgeStyle.Left
            };
            var bitmap = new Bitmap(20, 10);

            panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 20, 10));

            // (10,0) lies on the top edge and (0,5) on the left edge, so both are red. (10,9) on
            // the bottom and (19,5) on the right stay white.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(10, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(0, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 9).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(19, 5).ToArgb());
            // The display area starts at (1,1) and is 19x9, that is 20-1 by 10-1. Children sit
            // inside the top and left border lines only.
            Assert.Equal(new Rectangle(1, 1, 19, 9), panel.DisplayRectangle);
        }

        [Fact]
        public void RadioButtonGroupShowsAndWritesTheBoundProperty()
        {
            var sketch = new Sketch();
            var panel = new Panel();
            var circle = new RadioButton();
            var square = new RadioButton();
            panel.Controls.AddRange(new Control[] { circle, square });
            var group = new RadioButtonGroup();
            // The group is bound to the Shape property by name before the buttons are added.
            // Adding them checks the one whose value matches the current Square.
            group.SetObject(sketch, "Shape");
            group.Add(circle, Shape.Circle);
            group.Add(square, Shape.Square);
            Assert.True(square.Checked);
            Assert.False(circle.Checked);

            // Clicking the circle writes Circle back to the bound property and unchecks the
            // square.
            circle.PerformClick();

            Assert.Equal(Shape.Circle, sketch.Shape);
            Assert.False(square.Checked);
        }

        [Fact]
        public void FileTransferStateControlShowsTheTransferAndFollowsItsProgress()
        {
            // The total size is 2048 bytes and Transfer(1024) reports half of it.
            using (var status = new FileTransferStatus("/srv/in/report.pdf", "/tmp/report.pdf", 2048, FileTransferMode.Download))
            {
                var control = new FileTransferStateControl();
                status.Transfer(1024);

                control.State = status;

                // The label shows only the file name, report.pdf, after the expected prefix.
                Assert.Equal("Pobieranie pliku: report.pdf", UserInput.Find<Label>(control, "L_FileName").Text);
                // 1024 and 2048 bytes are shown as "1 KB / 2 KB".
                Assert.Equal("1 KB / 2 KB", UserInput.Find<Label>(control, "L_SizeInfo").Text);
                // The abort button stays hidden here because AllowCancel is not set; the next test
                // sets it and expects the button to be visible.
                Assert.False(UserInput.Find<Button>(control, "B_ProcessAbort").Visible);
                var bar = UserInput.Find<ProgressBar>(control, "PB_Progress");
                // 1024 of 2048 bytes maps to 500 on the bar's scale. The bar updates
                // asynchronously, so the test pumps until it gets there.
                Assert.True(UserInput.Pump(() => bar.Value == 500));
                Assert.EndsWith("/s", UserInput.Find<Label>(control, "L_TransferInfo").Text);
            }
        }

        [Fact]
        public void FileTransferStateControlAbortStopsTheTransferThreadAndDeletesTheFile()
        {
            // A fresh GUID name in the temp folder, so the test's partial file cannot clash with
            // another file.
            string destination = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".part");
            FileTransferStatus status = null;
            var started = new ManualResetEvent(false);
            // The thread writes the partial file, creates the cancellable status and then sleeps
            // forever. Only the control's abort can end it.
            var transfer = new Thread(() =>
            {
                File.WriteAllText(destination, "partial");
                status = new FileTransferStatus("/srv/in/big.bin", destination, 1 << 20, FileTransferMode.Download) { AllowCancel = true };
                started.Set();
                Thread.Sleep(Timeout.Infinite);
            });
            transfer.Start();
            // Waiting here guarantees that status has been assigned before the control is built
            // from it.
            started.WaitOne();
            var control = new FileTransferStateControl { State = status };
            var abort = UserInput.Find<Button>(control, "B_ProcessAbort");
            Assert.True(abort.Visible);

            abort.PerformClick();

            // Joining within 2 seconds shows that the abort ended the sleeping thread.
            Assert.True(transfer.Join(2000));
            // The file may be deleted after the thread ends, so the test pumps until it is gone.
            Assert.True(UserInput.Pump(() => !File.Exists(destination)));
            // status is assigned inside the thread lambda, so it is disposed here rather than in a
            // using block.
            status.Dispose();
        }

        [Fact]
        public void ComboBoxNamedValuesShowTheirNameAndGiveBackTheValue()
        {
            var combo = new ComboBox();
            // AddNamed pairs a value with a display name. The combo shows the name, and
            // GetSelectedItemFromNamedValue gives back the value, here 2.
            combo.Items.AddNamed(1, "One");
            combo.Items.AddNamed(2, "Two");

            combo.SelectedIndex = 1;

            Assert.Equal("Two", combo.GetItemText(combo.SelectedItem));
            Assert.Equal(2, combo.GetSelectedItemFromNamedValue<int>());
        }
    }
}
