/*
 * Builds the settings strip shown in a scheduler's header. It holds a zoom slider tied to the
 * owner's time scroller, a header-size slider tied to its element scroller, an icon that flips the
 * time line orientation and an icon that opens a settings menu. The sliders are synced both ways:
 * slider moves call into the owner, and owner change events write back to the slider with its
 * ValueChanged handler detached, so that write does not call back into the owner. The background
 * follows the owner view style's header color and is refreshed whenever that style changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.Utils;
using WFControls = System.Windows.Forms;
using ELMEVEX.UI.Resources;

namespace ELMEVEX.UI.WPF.Controls.Scheduler {
    internal partial class SchedulerSettingsSection : UserControl {
        #region Konstruktor a inicializace
        private readonly SchedulerControl _owner;

        public SchedulerControl Owner {
            get { return _owner; }
        }

        /// <summary>
        /// Zkonstruuje Header
        /// </summary>
        public SchedulerSettingsSection(SchedulerControl owner) {
            Guard.ArgumentNotNull(owner, "owner");
            _owner = owner;
            this.InitializeComponent();
           
            this.Focusable = false;

            // Textura v reprezentaci času
            I_VerticvalTimeLine.Source = ELMEVEX.UI.WPF.Tools.ImageHelper.CreateBitmapSourceFromBitmap(ELMEVEX.UI.Resources.Icons.orientation_16x16);
            I_Settings.Source = ELMEVEX.UI.WPF.Tools.ImageHelper.CreateBitmapSourceFromBitmap(ELMEVEX.UI.Resources.Icons.settings_16x16);

            // Maps the current scale onto a slider index by picking the zoom step whose Ticks
            // value is nearest to it. With steps of 10, 20 and 40 ticks and a scale of 25, the
            // nearest step is 20, so the slider is set to 1. If ZoomSteps is empty, First throws.
            EventHandler resetScale = (s, e) => {
                var zooms = owner.TimeScroller.ZoomSteps.ToList();
                var zoom = (from x in zooms orderby Math.Abs(x.Ticks - owner.TimeScroller.Scale.Ticks) select x).First();
                // temporarily removing event handler for event
                S_Zoom.ValueChanged -= this.S_Zoom_ValueChanged;
                // The range is set before Value so the new index is not clamped to the previous
                // range.
                S_Zoom.Minimum = 0;
                S_Zoom.Maximum = zooms.Count - 1;
                S_Zoom.Value = zooms.IndexOf(zoom);
                S_Zoom.ValueChanged += this.S_Zoom_ValueChanged;
            };

            // Nastavení měřítka
            S_Zoom.ToolTip = ELMEVEX.UI.Resources.Names.SchedulerControl_Scale + " (CTRL+WHEEL)";
            S_Zoom.FocusVisualStyle = null;
            S_Zoom.Focusable = false;
            owner.TimeScroller.ZoomsChanged += resetScale;
            owner.TimeScroller.ScaleChanged += resetScale;
            resetScale(this, EventArgs.Empty);

            // Nastavení šířky z okna a naopak 
            S_Headers.ToolTip = ELMEVEX.UI.Resources.Names.SchedulerControl_HeaderSize + " (SHIFT+WHEEL)";
            S_Headers.FocusVisualStyle = null;
            // The slider works on a log scale, value = log10((size + 46) / 70). A header size of
            // 24 gives log10(1) = 0, and a size of 654 gives 1. Negative sizes are treated as 0
            // here.
            S_Headers.Value = Math.Log10((Math.Max(owner.ElementScroller.HeaderSize, 0) + 46.0) / 70.0);
            S_Headers.ValueChanged += this.S_Headers_ValueChanged;
            S_Headers.Focusable = false;
            // Header size changes made elsewhere, for example by SHIFT+WHEEL, are written back to
            // the slider with the handler detached.
            owner.ElementScroller.HeaderSizeChanged += (s, e) => {
                S_Headers.ValueChanged -= this.S_Headers_ValueChanged;
                S_Headers.Value = Math.Log10((owner.ElementScroller.HeaderSize + 46)/70);
                S_Headers.ValueChanged += this.S_Headers_ValueChanged;
            };

            // Barvy
            this.RefreshColors();
            Owner.ViewStyle.Changed += (s, e) => {
                this.RefreshColors();
            };
        }

        private void RefreshColors() {
            this.Background = new SolidColorBrush(Owner.ViewStyle.HeaderBackgroundColor);
        }
        #endregion
        #region Události

        private void S_Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // The int cast truncates, so a slider value of 1.7 selects step index 1.
            Owner.TimeScroller.Zoom(Owner.TimeScroller.ZoomSteps.ElementAt((int)e.NewValue));
        }

        private void S_Headers_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // Inverse of the log mapping used when the slider is set: a value of 0 gives 70 - 46 =
            // 24, and a value of 1 gives 700 - 46 = 654.
            Owner.ElementScroller.HeaderSize = Math.Pow(10.0, e.NewValue) * 70.0 - 46.0;
        }

        /// <summary>
        /// Při kliknutí se přepne zobrazení časové osy
        /// </summary>
        private void I_VerticvalTimeLine_MouseDown(object sender, MouseButtonEventArgs e) {
            // Clicking the icon only toggles the owner's flag.
            Owner.VerticalTimeLine = !Owner.VerticalTimeLine;
        }

        /// <summary>
        /// A new WinForms menu is built on every click, so each item's check mark shows the owner's
        /// state at the moment the menu opens.
        /// </summary>
        private void I_Settings_MouseDown(object sender, MouseButtonEventArgs e) {

            WFControls.ContextMenuStrip s = new WFControls.ContextMenuStrip();

            s.Items.Add(ELMEVEX.Core.Resources.Names.Today).Click += (sender2, e2) => {
                Owner.TimeScroller.ScrollTo(DateTime.Now, ELMEVEX.UI.Alignment.Center);
            };

            s.Items.Add(new WFControls.ToolStripSeparator());

            // The cast relies on Items.Add(string) creating a ToolStripMenuItem, which is what a
            // ContextMenuStrip creates by default.
            System.Windows.Forms.ToolStripItem item2 = s.Items.Add(ELMEVEX.UI.Resources.Names.SchedulerControl_ExactDates);
            ((WFControls.ToolStripMenuItem)item2).Checked = Owner.ExactDates;
            item2.Click += (sender2, e2) => {
                Owner.ExactDates = !Owner.ExactDates;
            };

            System.Windows.Forms.ToolStripItem item = s.Items.Add(ELMEVEX.UI.Resources.Names.SchedulerControl_MinimalSize);
            ((System.Windows.Forms.ToolStripMenuItem)item).Checked = Owner.MinimalSize;
            item.Click += (sender2, e2) => {
                Owner.MinimalSize = !Owner.MinimalSize;
            };

            System.Windows.Forms.ToolStripItem item3 = s.Items.Add(ELMEVEX.UI.Resources.Names.SchedulerControl_ShowInnerLines);
            ((System.Windows.Forms.ToolStripMenuItem)item3).Checked = Owner.ShowInnerLines;
            item3.Click += (sender2, e2) => {
                Owner.ShowInnerLines = !Owner.ShowInnerLines;
            };

            // Owner-supplied items are appended after their own separator, and only when the list
            // is set.
            if (Owner.CustomMenuItems != null) {
                s.Items.Add(new System.Windows.Forms.ToolStripSeparator());
                foreach (var it in Owner.CustomMenuItems)
                    s.Items.Add(it);
            }

            // Converts the icon's top-left corner to screen coordinates and opens the menu just
            // below the icon by adding its height.
            var p = I_Settings.PointToScreen(new Point());
            s.Show((int)p.X, (int)(p.Y + I_Settings.Height));
        }
        #endregion
    }
}
