using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELMEVEX.UI.Forms.Controls.Editors.Special;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The special combo boxes: several checked items, items with images, and the values of an
    /// enum under their display names.
    /// </summary>
    public class CombosTests
    {
        public class Colour
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        public enum Fruit
        {
            /// <summary>
            /// Display names differ from member names, so sorting by display name gives Banana,
            /// Cherry, Pear.
            /// </summary>
            [Description("Pear")] Apple,
            Banana,
            [Description("Cherry")] Zucchini
        }

        private static T Hosted<T>(Form form, T combo) where T : Control
        {
            form.Controls.Add(combo);
            // The form is shown so the combo has a window handle before items and selections are
            // set.
            form.Show();
            return combo;
        }

        [Fact]
        public void CheckComboChecksSeveralItemsByKeyAndShowsAnyWhenNoneIsChecked()
        {
            using (var form = new Form())
            {
                var combo = Hosted(form, new CheckComboBox { ValueMember = "Id", DisplayMember = "Name" });
                combo.DataSource = new[] { new Colour { Id = 1, Name = "Red" }, new Colour { Id = 2, Name = "Green" }, new Colour { Id = 3, Name = "Blue" } };
                // With nothing checked, the text is EmptyText, which defaults to "Any".
                Assert.Equal("Any", combo.Text);
                Assert.Empty(combo.SelectedKeys);

                int changes = 0;
                combo.SelectedKeysChanged += (s, e) => changes++;
                // Unknown keys are dropped; the text lists the checked items in item order.
                combo.SelectedKeys = new object[] { 3, 1, 9 };
                Assert.Equal(new object[] { 1, 3 }, combo.SelectedKeys);
                Assert.Equal("Red, Blue", combo.Text);
                // One event per assignment, not one per key.
                Assert.Equal(1, changes);

                combo.EmptyText = "All colours";
                // Null clears all checks and is read back as an empty collection.
                combo.SelectedKeys = null;
                Assert.Empty(combo.SelectedKeys);
                Assert.Equal("All colours", combo.Text);
            }
        }

        [Fact]
        public void ImageComboSelectsItemsByKeyAndClearsTheSelectionForAnUnknownKey()
        {
            using (var form = new Form())
            using (var red = new Bitmap(16, 16))
            {
                var combo = Hosted(form, new ImageComboBox());
                combo.Items.Add(new ImageComboBoxItem("r", "Red", red));
                combo.Items.Add(new ImageComboBoxItem("g", "Green", null));
                int changes = 0;
                combo.SelectedKeyChanged += (s, e) => changes++;

                combo.SelectedKey = "g";
                Assert.Equal(1, combo.SelectedIndex);
                Assert.Equal("Green", combo.Text);
                Assert.Equal(1, changes);

                combo.SelectedKey = "x";
                // An unknown key clears the selection: index -1 and SelectedKey null.
                Assert.Equal(-1, combo.SelectedIndex);
                Assert.Null(combo.SelectedKey);

                // Each item is drawn with its image at the left.
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                using (var canvas = new Bitmap(100, 20))
                using (Graphics g = Graphics.FromImage(canvas))
                {
                    // OnDrawItem is protected. It is invoked by reflection to draw item 0, the red
                    // item, onto the canvas.
                    var draw = typeof(ComboBox).GetMethod("OnDrawItem", BindingFlags.Instance | BindingFlags.NonPublic);
                    draw.Invoke(combo, new object[] { new DrawItemEventArgs(g, combo.Font, new Rectangle(0, 0, 100, 20), 0, DrawItemState.None) });
                    // Point (8,8) lies inside the 16x16 image drawn at the left. Point (30,8) lies
                    // past it.
                    Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(8, 8).ToArgb());
                    Assert.NotEqual(Color.Red.ToArgb(), canvas.GetPixel(30, 8).ToArgb());
                }
            }
        }

        [Fact]
        public void EnumComboListsTheDisplayNamesSortedAndSelectsByValue()
        {
            using (var form = new Form())
            {
                var combo = Hosted(form, new EnumComboBox<Fruit>());
                Assert.Equal(new[] { "Banana", "Cherry", "Pear" }, combo.Items.Cast<object>().Select(x => x.ToString()));

                int changes = 0;
                combo.SelectedEnumValueChanged += (s, e) => changes++;
                combo.SelectedEnumValue = Fruit.Apple;
                Assert.Equal("Pear", combo.Text);
                Assert.Equal(1, changes);

                // Index 1 of the sorted list is "Cherry", which is Zucchini.
                combo.SelectedIndex = 1;
                Assert.Equal(Fruit.Zucchini, combo.SelectedEnumValue);
            }
        }
    }
}
