/*
 * A settings strip for a resource view control. Two sliders map each scroller's header size onto a
 * 0–1 range, one icon toggles row orientation, and another icon opens a WinForms context menu of
 * display toggles plus any custom items the owner supplies. The constructor subscribes to the
 * owner's scrollers and view style, so slider positions and background follow changes made
 * elsewhere, such as wheel zooming. Each slider syncs both ways: its handler writes HeaderSize,
 * and the scroller's HeaderSizeChanged event writes the slider back with that handler detached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ELMEVEX.UI.Resources;
using ELMEVEX.UI.WPF.Tools;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView
{
	/// <summary>
	/// Interaction logic for ResourceViewSettingsSection.xaml
	/// </summary>
	internal partial class ResourceViewSettingsSection : UserControl
	{
		/// <summary>
		/// The control whose scrollers, style and flags this strip reads and toggles; it is
		/// required to be non-null and is set once.
		/// </summary>
		ResourceViewControl m_owner;

		public ResourceViewSettingsSection(ResourceViewControl owner)
		{
			Guard.ArgumentNotNull(owner, "owner");

			m_owner = owner;
			InitializeComponent();

			// Keeps the strip itself, and each slider below, from receiving keyboard focus.
			this.Focusable = false;

			I_VerticalRow.Source = ImageHelper.CreateBitmapSourceFromBitmap(Icons.orientation_16x16);
			I_Settings.Source = ImageHelper.CreateBitmapSourceFromBitmap(Icons.settings_16x16);

			S_Rows.ToolTip = Names.SchedulerControl_Scale + " (CTRL+WHEEL)";
			S_Rows.FocusVisualStyle = null;
			// Normalises header size to 0–1: with min 30, max 1500 and size 177, the slider starts
			// at (177-30)/(1500-30) = 0.1.
			S_Rows.Value = (m_owner.RowScroller.HeaderSize - m_owner.RowScroller.MinimumHeaderSize) / (m_owner.RowScroller.MaximumHeaderSize - m_owner.RowScroller.MinimumHeaderSize);
			S_Rows.ValueChanged += S_Rows_ValueChanged;
			S_Rows.Focusable = false;
			owner.RowScroller.HeaderSizeChanged += (s, e) =>
				{
					// The handler is detached while Value is set, so an outside size change is
					// mirrored without the slider writing an int-truncated size back to the
					// scroller.
					S_Rows.ValueChanged -= S_Rows_ValueChanged;
					S_Rows.Value = (m_owner.RowScroller.HeaderSize - m_owner.RowScroller.MinimumHeaderSize) / (m_owner.RowScroller.MaximumHeaderSize - m_owner.RowScroller.MinimumHeaderSize);
					S_Rows.ValueChanged += S_Rows_ValueChanged;
				};

			S_Columns.ToolTip = Names.SchedulerControl_HeaderSize + " (SHIFT+WHEEL)";
			S_Columns.FocusVisualStyle = null;
			S_Columns.Value = (m_owner.ColumnScroller.HeaderSize - m_owner.ColumnScroller.MinimumHeaderSize) / (m_owner.ColumnScroller.MaximumHeaderSize - m_owner.ColumnScroller.MinimumHeaderSize);
			S_Columns.ValueChanged += S_Columns_ValueChanged;
			S_Columns.Focusable = false;
			owner.ColumnScroller.HeaderSizeChanged += (s, e) =>
				{
					// Same detach, set and reattach as for rows, keeping the column slider in step
					// with the column scroller.
					S_Columns.ValueChanged -= S_Columns_ValueChanged;
					S_Columns.Value = (m_owner.ColumnScroller.HeaderSize - m_owner.ColumnScroller.MinimumHeaderSize) / (m_owner.ColumnScroller.MaximumHeaderSize - m_owner.ColumnScroller.MinimumHeaderSize);
					S_Columns.ValueChanged += S_Columns_ValueChanged;
				};

			RefreshColors();
			// The background is recomputed on every view style change, not only at construction.
			m_owner.ViewStyle.Changed += (s, e) => RefreshColors();
		}

		private void RefreshColors()
		{
			this.Background = new SolidColorBrush(m_owner.ViewStyle.HeaderBackgroundColor);
		}

		void S_Rows_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// The inverse of the normalisation, truncated to int: value 0.5 with min 30 and max
			// 1500 gives (int)(1470*0.5+30) = 765, and HeaderSize then clamps the result to the
			// scroller's range.
			m_owner.RowScroller.HeaderSize = (int)((m_owner.RowScroller.MaximumHeaderSize - m_owner.RowScroller.MinimumHeaderSize) * e.NewValue + m_owner.RowScroller.MinimumHeaderSize);
		}

		void S_Columns_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			m_owner.ColumnScroller.HeaderSize = (int)((m_owner.ColumnScroller.MaximumHeaderSize - m_owner.ColumnScroller.MinimumHeaderSize) * e.NewValue + m_owner.ColumnScroller.MinimumHeaderSize);
		}

		private void I_VerticalRow_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Any mouse button press on the icon flips the owner's row orientation.
			m_owner.VerticalRow = !m_owner.VerticalRow;
		}

		private void I_Settings_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// A new menu is built on each click, so its check marks are read from the owner's
			// flags at that moment.
			var menu = new System.Windows.Forms.ContextMenuStrip();

			// Each item starts checked from the owner's current flag and inverts that flag when
			// clicked; the cast assumes Items.Add(string) returns a ToolStripMenuItem.
			var columnSummaryItem = menu.Items.Add(Names.ResourceView_IsColumnSummaryVisible); (columnSummaryItem as System.Windows.Forms.ToolStripMenuItem).Checked = m_owner.IsColumnSummaryVisible; columnSummaryItem.Click += (s, e2) => { m_owner.IsColumnSummaryVisible = !m_owner.IsColumnSummaryVisible; };
			var rowSummaryItem = menu.Items.Add(Names.ResourceView_IsRowSummaryVisible); (rowSummaryItem as System.Windows.Forms.ToolStripMenuItem).Checked = m_owner.IsRowSummaryVisible; rowSummaryItem.Click += (s, e2) => { m_owner.IsRowSummaryVisible = !m_owner.IsRowSummaryVisible; };
			var bucketHeaderItem = menu.Items.Add(Names.ResourceView_IsBucketHeaderVisible); (bucketHeaderItem as System.Windows.Forms.ToolStripMenuItem).Checked = m_owner.IsBucketHeaderVisible; bucketHeaderItem.Click += (s, e2) => { m_owner.IsBucketHeaderVisible = !m_owner.IsBucketHeaderVisible; };
			var verticalContentItem = menu.Items.Add(Names.ResourceView_VerticalBucketContent); (verticalContentItem as System.Windows.Forms.ToolStripMenuItem).Checked = m_owner.VerticalBucketContent; verticalContentItem.Click += (s, e2) => { m_owner.VerticalBucketContent = !m_owner.VerticalBucketContent; };
			var contentFilledItem = menu.Items.Add(Names.ResourceView_BucketContentFilled); (contentFilledItem as System.Windows.Forms.ToolStripMenuItem).Checked = m_owner.IsBucketContentFilled; contentFilledItem.Click += (s, e2) => { m_owner.IsBucketContentFilled = !m_owner.IsBucketContentFilled; };

			// The separator and custom items are appended only when the owner's list is non-null;
			// an empty list still adds the separator.
			if (m_owner.CustomMenuItems != null)
			{
				menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
				foreach (var item in m_owner.CustomMenuItems)
				{
					menu.Items.Add(item);
				}
			}

			// Opens the menu just below the icon: at the icon's top-left screen point, shifted
			// down by the icon's height.
			var position = I_Settings.PointToScreen(new Point());
			menu.Show((int)position.X, (int)(position.Y + I_Settings.Height));
		}
	}
}
