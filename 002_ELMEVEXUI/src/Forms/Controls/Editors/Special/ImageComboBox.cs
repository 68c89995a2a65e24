using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using static System.Windows.Forms.Control;

namespace ELMEVEX.UI.Forms.Controls.Editors.Special
{
	/// <summary>
	/// Item for ImageComboBox.
	/// </summary>
	public class ImageComboBoxItem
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
		/// Initializes a new instance of the <see cref="ImageComboBoxItem"/> class.
		/// </summary>
		/// <param name="key">The item key.</param>
		/// <param name="text">The item text.</param>
		/// <param name="image">The item image.</param>
		public ImageComboBoxItem(object key, string text, System.Drawing.Image image)
		{
			Key = key;
			Text = text;
			Image = image;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// Special WinForms <see cref="ComboBox"/> control. Supports item images.
	/// </summary>
	[DefaultProperty(nameof(SelectedKey))]
	public class ImageComboBox : ComboBox
	{
		/// <summary>
		/// Raises when <see cref="SelectedKey"/> value gets changed.
		/// </summary>
		public event EventHandler SelectedKeyChanged;

		/// <summary>
		/// Gets or sets the currentl selected key.
		/// </summary>
		/// <value>
		/// The currently selected key value.
		/// </value>
		public object SelectedKey
		{
			get
			{
				// Gives null when nothing is selected or the selection is not an
				// ImageComboBoxItem.
				if (SelectedItem is ImageComboBoxItem)
					return ((ImageComboBoxItem)SelectedItem).Key;

				return null;
			}
			set
			{
				// The first item whose key matches by object.Equals wins. A null value matches an
				// item with a null key.
				foreach (var item in Items)
				{
					if (item is ImageComboBoxItem && object.Equals(((ImageComboBoxItem)item).Key, value))
					{
						SelectedItem = item;
						return;
					}
				}

				// An unmatched key clears the selection.
				SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageComboBox"/> class.
		/// </summary>
		public ImageComboBox()
		{
			// Fixed owner drawing gives every item the same height.
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Called when some item is being drawn. Overrides the <see cref="ComboBox.OnDrawItem"/> method.
		/// </summary>
		/// <param name="e">The <see cref="DrawItemEventArgs"/> instance containing the event data.</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();

			// Index -1 is drawn when nothing is selected; only the background and focus are
			// painted then.
			if (e.Index >= 0)
			{
				System.Drawing.Image image = null;
				string text = null;
				var item = Items[e.Index] as ImageComboBoxItem;
				if (item != null)
				{
					image = item.Image;
					text = item.Text;
				}
				else
				{
					// Plain objects in Items are drawn by their ToString, without an image.
					text = Items[e.Index]?.ToString();
				}

				if (image != null)
					e.Graphics.DrawImage(image, e.Bounds.Left, e.Bounds.Top);

				if (!string.IsNullOrWhiteSpace(text))
				{
					using (var brush = new System.Drawing.SolidBrush(e.ForeColor))
					{
						// Text starts after the image, e.g. a 16-pixel-wide image shifts it 16
						// pixels right.
						e.Graphics.DrawString(text, e.Font, brush, e.Bounds.Left + (image != null ? image.Width : 0), e.Bounds.Top + 2);
					}
				}
			}

			base.OnDrawItem(e);
		}

		/// <summary>
		/// Called when the selected index changes. Overrides the <see cref="ComboBox.OnSelectedIndexChanged"/> method.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// The base runs first, so handlers reading SelectedKey see the new selection.
			base.OnSelectedIndexChanged(e);

			if (SelectedKeyChanged != null)
				SelectedKeyChanged(this, e);
		}
	}
}
