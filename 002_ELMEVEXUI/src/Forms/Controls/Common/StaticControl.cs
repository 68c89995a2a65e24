using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Common;
using System.Windows.Forms;
using System;

namespace ELMEVEX.UI.Forms.Controls.Common
{
	public class StaticControl : SimpleLink, IStaticControl
	{
		private object _value;
		private object _linkValue;
		private string _customDisplayText;

		public event EventHandler ValueChanged;

		/// <summary>
		/// Gets or sets the control value.
		/// </summary>
		/// <value>
		/// The control value.
		/// </value>
		public object Value
		{
			get { return _value; }
			set
			{
				// Reference comparison: a new box holding the same value still counts as a change
				// and raises ValueChanged.
				if (_value != value)
				{
					_value = value;
					RefreshPlainText();
					// Link data follows Value only while no explicit LinkValue is set.
					if (_linkValue == null && LinkProvider != null)
						base.LinkValue = LinkProvider.GetLinkData(value);

					if (ValueChanged != null)
						ValueChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the custom value wchich is used to get the link data. If not set, built-in link provider is used.
		/// </summary>
		/// <value>
		/// The link value.
		/// </value>
		public override object LinkValue
		{
			get
			{
				return base.LinkValue;
			}
			set
			{
				if (_linkValue != value)
				{
					// Remembering the explicit value stops later Value changes from overwriting
					// it. Setting null lets Value drive the link again.
					base.LinkValue = _linkValue = value;
				}
			}
		}

		public string CustomDisplayText
		{
			get
			{
				return _customDisplayText;
			}
			set
			{
				if (_customDisplayText != value)
				{
					_customDisplayText = value;
					RefreshPlainText();
				}
			}
		}

		protected override bool UseDisplayProvider { get { return false; } }

		private void RefreshPlainText()
		{
			// Precedence is CustomDisplayText, even an empty one, then DisplayProvider, then the
			// default provider. A null Value with neither gives null.
			PlainText = CustomDisplayText != null ? CustomDisplayText :
				(DisplayProvider != null ? DisplayProvider.GetName(Value) :
				(Value != null ? new UI.Utils.DefaultDisplayProvider().GetName(Value) : null));
		}

		object IControl.Tag
		{
			get { return Tag; }
			set { Tag = value; }
		}
	}
}
