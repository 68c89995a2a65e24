using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELMEVEX.Controls;
using Xunit;
using Menu = ELMEVEX.Controls.Menu;

namespace ELMEVEX.Tests.Controls
{
    /// <summary>
    /// What a user does to a control: clicks, mouse buttons and wheel, through the control's own
    /// protected raisers; and a message pump for timers and posted completions.
    /// </summary>
    internal static class UserInput
    {
        /// <summary>
        /// Control declares these raisers as protected, so they are reached through reflection on
        /// typeof(Control). Invoke still dispatches virtually, so a control's own override runs.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        public static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Raises only the down and up events at (2,2), in that order. OnClick is not raised here;
        /// use Click for that.
        /// </summary>
        public static void MouseClick(Control control)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
        }

        /// <summary>
        /// Searches all descendants and casts the first match. If no control has the name, the
        /// empty result throws IndexOutOfRangeException.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Keeps the message pump running until done holds or the time runs out. The result is
        /// checked once more, so a condition met on the last pass still counts.
        /// </summary>
        public static bool Pump(Func<bool> done, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }
    }

    public class MenuTests
    {
        [Fact]
        public void MenuSelectsTheClickedItemAndReportsEachChange()
        {
            var menu = new Menu { MenuMode = MenuMode.Select };
            var alpha = menu.Items.Add("a", "Alpha", "first");
            var beta = menu.Items.Add("b", "Beta");
            int changes = 0;
            menu.ItemSelectChanged += (s, e) => changes++;

            // Items stack from 0, so the second item's Top of 50 is the first item's height. Each
            // item is the menu's width less 2.
            Assert.Equal(50, beta.Top);
            Assert.Equal(menu.Width - 2, beta.Width);

            UserInput.Click(beta);
            Assert.Same(beta, menu.SelectedItem);
            // In Select mode the selected item is disabled.
            Assert.False(beta.Enabled);

            menu.SelectItem("a");
            Assert.Same(alpha, menu.SelectedItem);
            Assert.True(alpha.Selected);
            Assert.False(beta.Selected);
            // One change comes from the click and one from SelectItem.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MenuInClickModeKeepsNoSelection()
        {
            var menu = new Menu();
            var item = menu.Items.Add("Alpha");
            int changes = 0;
            menu.ItemSelectChanged += (s, e) => changes++;

            // The default mode keeps no selection, so a click raises no ItemSelectChanged.
            UserInput.Click(item);

            Assert.Null(menu.SelectedItem);
            Assert.False(item.Selected);
            Assert.Equal(0, changes);
        }

        [Fact]
        public void MenuWheelScrollsOnlyWhileItemsOverflow()
        {
            var menu = new Menu();
            var first = menu.Items.Add("1");
            // -120 is one wheel notch down.
            var wheelDown = new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120);

            // One item does not overflow, so the wheel leaves it in place.
            UserInput.Raise(menu, "OnMouseWheel", wheelDown);
            Assert.Equal(0, first.Top);

            for (int i = 2; i <= 6; i++)
                menu.Items.Add(i.ToString());
            UserInput.Raise(menu, "OnMouseWheel", wheelDown);
            // Six items overflow, and one notch scrolls by 12 pixels. The matching notch up brings
            // the first item back to 0.
            Assert.Equal(-12, first.Top);

            UserInput.Raise(menu, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 120));
            Assert.Equal(0, first.Top);
        }

        [Fact]
        public void HorizontalMenuSharesItsWidthAndSelectsTheClickedItem()
        {
            var menu = new HorizontalMenu { Width = 100, MenuMode = MenuMode.Select };
            var a = menu.Items.Add("a", "A");
            var b = menu.Items.Add("b", "B");
            var c = menu.Items.Add("c", "C");
            int changes = 0;
            menu.ItemSelectChanged += (s, e) => changes++;

            // The width is 100 with three items. Each gets 32 after a 1-pixel gap: 1, then
            // 1+32+1=34, then 34+32+1=67.
            Assert.Equal(new[] { 1, 34, 67 }, new[] { a.Left, b.Left, c.Left });
            Assert.Equal(32, c.Width);

            UserInput.Click(c);
            // Selecting A clears C, and each click counts as one change.
            UserInput.Click(a);

            Assert.Same(a, menu.SelectedItem);
            Assert.False(c.Selected);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void HorizontalMenuGivesAHiddenItemsShareToTheOthers()
        {
            var menu = new HorizontalMenu { Width = 100 };
            var a = menu.Items.Add("A");
            var b = menu.Items.Add("B");
            var c = menu.Items.Add("C");

            b.Visible = false;

            // The hidden B gives up its share, so two items split the width: A is 49 wide from 1,
            // C starts at 1+49+1=51 and is 48 wide.
            Assert.Equal(49, a.Width);
            Assert.Equal(51, c.Left);
            Assert.Equal(48, c.Width);
        }
    }
}
