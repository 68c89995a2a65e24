using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Reflection;

namespace ELMEVEX.UI.Forms.Controls.Editors.Special
{
	/// <summary>
	/// Item for CheckComboBox. Represents a single key and a single checked value.
	/// </summary>
	public class CheckComboBoxItem
	{
		/// <summary>
		/// Gets the item key.
		/// </summary>
		public object Key { get; }

		/// <summary>
		/// Gets the item text.
		/// </summary>
		public string Text { get; }

		/// <summary>
		/// Gets the item image.
		/// </summary>
		public System.Drawing.Image Image { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the item is checked.
		/// </summary>
		public bool Checked { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckComboBoxItem"/> class.
		/// </summary>
		/// <param name="key">The item key.</param>
		/// <param name="text">The item text.</param>
		/// <param name="image">The item image.</param>
		public CheckComboBoxItem(object key, string text, System.Drawing.Image image)
		{
			Key = key;
			Text = text;
			Image = image;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// Special WinForms <see cref="ComboBox"/> control. Supports selection of multiple items.
	/// </summary>
	[DefaultProperty(nameof(SelectedKeys))]
	public class CheckComboBox : ComboBox
	{
		/// <summary>
		/// Raises when the selected keys list changes.
		/// </summary>
		public event EventHandler SelectedKeysChanged;

		/// <summary>
		/// Gets or sets the current selected keys.
		/// </summary>
		public object[] SelectedKeys
		{
			get
			{
				// Keys of checked items, in item order. An empty array means nothing is checked
				// and the "Any" state applies.
				return TypedItems.Where(i => i.Checked).Select(i => i.Key).ToArray();
			}
			set
			{
				var sb = new System.Text.StringBuilder();
				// Null and an empty array both clear every check mark.
				if (value == null || value.Length == 0)
				{
					foreach (var item in TypedItems)
					{
						item.Checked = false;
					}
				}
				else
				{
					foreach (var item in TypedItems)
					{
						// Keys are matched with Equals. Keys with no matching item are dropped, so
						// setting {1, 5} with items 1 and 2 reads back as {1}.
						bool check = value.Any(x => object.Equals(item.Key, x));
						item.Checked = check;
						if (check)
						{
							if (sb.Length > 0)
								sb.Append(", ");
							// Checked texts are joined in item order, e.g. "Red, Blue".
							sb.Append(item.Text);
						}
					}
				}

				// When nothing is checked, the shown text is EmptyText ("Any" by default).
				if (sb.Length == 0)
					sb.Append(EmptyText);

				// Text is overridden as a plain auto-property, so this summary is the string
				// OnDrawItem paints.
				Text = sb.ToString();
				// Raised on every set, even when the keys did not change.
				SelectedKeysChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Entries in Items that are not CheckComboBoxItem are skipped everywhere.
		/// </summary>
		private IEnumerable<CheckComboBoxItem> TypedItems => Items.Cast<object>().Where(i => i is CheckComboBoxItem).Select(i => (CheckComboBoxItem)i);

		/// <summary>
		/// Gets or sets string to represent empty filter. Default value is "Any".
		/// </summary>
		/// <value>
		/// Empty filter text.
		/// </value>
		public string EmptyText { get; set; } = "Any";

		private object _dataSource;

		/// <summary>
		/// Gets or sets the current text.
		/// </summary>
		public override string Text { get; set; }

		/// <summary>
		/// Gets or sets the item value member.
		/// </summary>
		/// <value>
		/// The item value member.
		/// </value>
		public string ValueMember { get; set; }

		/// <summary>
		/// Gets or sets the item display member.
		/// </summary>
		/// <value>
		/// The item display member.
		/// </value>
		public string DisplayMember { get; set; }

		/// <summary>
		/// Sets the combo box data source. Source must be of <see cref="System.Collections.IEnumerable"/> type.
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				// A value that is not enumerable, including null, is ignored, and the previous
				// source and items stay.
				var enu = value as System.Collections.IEnumerable;
				if (enu != null)
				{
					_dataSource = value;
					// Rebuilding the items drops all check marks.
					Items.Clear();
					foreach (object item in enu)
					{
						// ValueMember and DisplayMember are read only here, so set them before
						// DataSource.
						object key = string.IsNullOrEmpty(ValueMember) ? item : Property.GetValue(item, ValueMember, true);
						// Falls back to the item's own ToString when the display member is null.
						string text = string.IsNullOrEmpty(DisplayMember) ? item.ToString() : Property.GetValue(item, DisplayMember, true)?.ToString() ?? item.ToString();
						Items.Add(new CheckComboBoxItem(key, text, null));
					}
					SelectedKeys = null;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckComboBox"/> class.
		/// </summary>
		public CheckComboBox()
		{
			// The native list is shrunk to a height of 1 because OnDropDown shows a
			// ContextMenuStrip instead. Owner drawing lets the summary text be painted.
			DrawMode = DrawMode.OwnerDrawVariable;
			DropDownHeight = 1;
			DropDownStyle = ComboBoxStyle.DropDownList;
			// Starts in the "Any" state with the summary text set.
			SelectedKeys = null;
		}

		/// <summary>
		/// Called when combo box drops down. Overrides the <see cref="ComboBox.OnDropDown"/> method.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnDropDown(EventArgs e)
		{
			base.OnDropDown(e);
			// A new menu is built on every drop-down, as wide as the combo.
			var cms = new ContextMenuStrip() { Width = this.Width };

			var any = new ToolStripMenuItem(EmptyText);
			any.Checked = TypedItems.All(x => !x.Checked);
			// Choosing the empty option clears every selection and closes the menu.
			any.MouseDown += (s, e2) =>
			{
				any.Checked = true;
				SelectedKeys = null;
				cms.Close();
			};

			cms.Items.Add(any);
			cms.Items.Add(new ToolStripSeparator());
			foreach (var item in TypedItems)
			{
				var node = new ToolStripMenuItem(item.Text, item.Image);
				node.CheckOnClick = true;
				node.Checked = item.Checked;
				node.Tag = item.Key;
				node.CheckStateChanged += (s, e2) =>
				{
					// ChangeSelected returns true when nothing is left checked, so the empty
					// option is checked exactly when no item is.
					if (ChangeSelected(node.Tag, node.Checked))
						any.Checked = true;
					else
						any.Checked = false;
				};

				cms.Items.Add(node);
			}

			cms.Closing += (s, e2) =>
			{
				// Item clicks would close the menu. Cancelling them allows several toggles in one
				// opening. Other close reasons still close it.
				if (e2.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
					e2.Cancel = true;
			};
			cms.Show(this, 0, this.Height);
		}

		private bool ChangeSelected(object key, bool add)
		{
			// Starts from the current checked keys. The set ignores duplicates, e.g. {1, 2} minus
			// 2 gives {1} and returns false.
			var keys = new HashSet<object>(SelectedKeys);
			if (add)
				keys.Add(key);
			else
				keys.Remove(key);

			// The setter re-applies checks and text and raises SelectedKeysChanged once per
			// toggle.
			SelectedKeys = keys.ToArray();
			return keys.Count == 0;
		}

		/// <summary>
		/// Called when some item is being drawn. Overrides the <see cref="ComboBox.OnDrawItem"/> method.
		/// </summary>
		/// <param name="e">The <see cref="DrawItemEventArgs"/> instance containing the event data.</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();
			using (var brush = new System.Drawing.SolidBrush(e.ForeColor))
			{
				// Every index, including the edit portion, is painted with the summary Text rather
				// than the item's own text.
				e.Graphics.DrawString(Text, e.Font, brush, e.Bounds.Left, e.Bounds.Top + 2);
			}

			base.OnDrawItem(e);
		}
	}
}
