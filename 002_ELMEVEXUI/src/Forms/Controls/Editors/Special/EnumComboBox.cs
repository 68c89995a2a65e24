using System;
using System.Linq;
using ELMEVEX.UI.UIUtils;

namespace ELMEVEX.UI.Forms.Controls.Editors.Special
{
		/// <summary>
		/// Combo box that works with enumeration ensuring proper values, caption, sorting, ...
		/// </summary>
		public class EnumComboBox<T> : NiceComboBox
		{
			/// <summary>
			/// Occurs when <see cref="SelectedEnumValue"/> changes.
			/// </summary>
			public event EventHandler SelectedEnumValueChanged;

			/// <summary>
			/// Gets or sets the currently selected enum value.
			/// </summary>
			/// <value>
			/// The selected enum value.
			/// </value>
			public T SelectedEnumValue
			{
				get
				{
					var i = SelectedItem as NamedValue<T>;
					// No selection gives default(T), the zero value, which cannot be told apart
					// from a selected zero member.
					return i != null ? i.Value : default(T);
				}
				set
				{
					foreach (var item in Items.OfType<NamedValue<T>>())
					{
						// Both sides are boxed, so the match is by value. With enum aliases, the
						// first one in display order is selected.
						if (object.Equals(item.Value, value))
						{
							SelectedItem = item;
							return;
						}
					}

					SelectedIndex = -1;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="EnumComboBox{T}"/> class.
			/// </summary>
		public EnumComboBox()
			{
				DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

				// T must be an enum, or Enum.GetValues throws on construction. Items are ordered
				// by display name, not numeric value.
				var values = Enum.GetValues(typeof(T)).Cast<object>().OrderBy(x => UIMemberDescriptor.Create(x).DisplayName);
				foreach (T value in values)
					Items.Add(new NamedValue<T>(value, UIMemberDescriptor.Create(value).DisplayName));
			}

			/// <summary>
			/// Called when the selected index changes. Overrides the <see cref="System.Windows.Forms.ComboBox.OnSelectedIndexChanged"/> method.
			/// </summary>
			/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
			protected override void OnSelectedIndexChanged(EventArgs e)
			{
				// The base runs first, so handlers read the new SelectedEnumValue.
				base.OnSelectedIndexChanged(e);

				if (SelectedEnumValueChanged != null)
					SelectedEnumValueChanged(this, e);
			}
		}
	}
