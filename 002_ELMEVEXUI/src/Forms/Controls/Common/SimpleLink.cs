/*
 * A WinForms link label that shows display text and makes it clickable when a link value is
 * present. Setting PlainText formats the text through the optional display provider and suffix,
 * then recomputes the link area. Setting LinkValue recomputes only the link area. The link covers
 * the text minus the suffix, and padding depends on whether a link and a border are shown. Only
 * left-button clicks are raised through this class's own LinkClicked.
 */
namespace ELMEVEX.UI.Forms.Controls.Common
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using ELMEVEX.Reflection;
	using ELMEVEX.UI.Forms.Helpers;

	/// <summary>
	/// Simple link
	/// </summary>
	public class SimpleLink : System.Windows.Forms.LinkLabel, UI.Desktop.Controls.Common.ILabelControl
	{
		private string _plainText;
		private object _linkValue;
		/// <summary>
		/// Created on first access through IControl.Layout.
		/// </summary>
		private UI.Desktop.Controls.IControlLayout _layout;
		private bool _showBorder;
		/// <summary>
		/// Keeps the color object exactly as assigned; the setter compares it by reference.
		/// </summary>
		private object _color;

		/// <exclude/>
		public event EventHandler PlainTextChanged;

		/// <exclude/>
		UI.Desktop.Controls.IControlLayout UI.Desktop.Controls.IControl.Layout
		{
			get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
		}

		/// <exclude/>
		protected virtual bool UseDisplayProvider
		{
			// Subclasses can return false so PlainText is shown without going through
			// DisplayProvider.
			get { return true; }
		}

		/// <summary>
		/// Display provider
		/// </summary>
		public IDisplayProvider DisplayProvider { get; set; }

		/// <summary>
		/// Link provider
		/// </summary>
		public ILinkProvider LinkProvider { get; set; }

		/// <summary>
		/// Text

		/// </summary>
		public string PlainText
		{
			get
			{
				return _plainText;
			}
			set
			{
				// Strings compare by value, so assigning equal text neither refreshes nor raises
				// the event.
				if (_plainText != value)
				{
					_plainText = value;
					// The text is refreshed before the event fires, so handlers see the updated
					// Text.
					RefreshText(value);
					if (PlainTextChanged != null) PlainTextChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <exclude/>
		public event EventHandler LinkValueChanged;

		/// <summary>
		/// Link value

		/// </summary>
		public virtual object LinkValue
		{
			get
			{
				return _linkValue;
			}
			set
			{
				// The static Equals handles nulls and value equality, so re-assigning an equal
				// boxed value does nothing.
				if (!Equals(_linkValue, value))
				{
					_linkValue = value;
					RefreshLink(value);
					if (LinkValueChanged != null) LinkValueChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <exclude/>
		public override Color ForeColor
		{
			get
			{
				// While a link exists, the reported ForeColor is the link color.
				return (Links.Count != 0) ? LinkColor : base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		/// <exclude/>
		public override bool AutoSize
		{
			get
			{
				// While the border is shown, AutoSize reads false and any value written is stored
				// as false.
				return !ShowBorder && base.AutoSize;
			}
			set
			{
				base.AutoSize = (ShowBorder ? false : value);
			}
		}

		/// <summary>
		/// Horizontal alignment
		/// </summary>
		public UI.HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return WinFormsTypesConverter.ToHorizontalAlignment(TextAlign);
			}
			set
			{
				// Combines the new horizontal value with the current vertical one, because both
				// live in TextAlign.
				TextAlign = WinFormsTypesConverter.ToContentAlignment(value, VerticalAlignment);
			}
		}

		/// <summary>
		/// Vertical alignment
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return WinFormsTypesConverter.ToVerticalAlignment(TextAlign);
			}
			set
			{
				TextAlign = WinFormsTypesConverter.ToContentAlignment(HorizontalAlignment, value);
			}
		}

		/// <summary>
		/// Show border

		/// </summary>
		public bool ShowBorder
		{
			get
			{
				return _showBorder;
			}
			set
			{
				_showBorder = value;
				// Color.Empty brings back the inherited back color.
				BackColor = value ? Color.WhiteSmoke : Color.Empty;
			}
		}

		/// <summary>
		/// Suffix
		/// </summary>
		public string Suffix { get; set; }

		/// <summary>
		/// Colors
		/// </summary>
		object UI.Desktop.Controls.Common.ILabelControl.Color
		{
			get { return _color; }
			set
			{
				if (_color != value)
				{
					// A value that cannot be resolved gives null, which SetColor turns into the
					// default colors.
					Color? color = UIColorResolver.Resolve(value);
					SetColor(color);
					_color = value;
				}
			}
		}

		/// <summary>
		/// Simple link
		/// </summary>
		public SimpleLink()
		{
			AutoEllipsis = true;
			MinimumSize = new Size(0, 21);
			Size = new Size(100, 21);
			ShowBorder = false;
			LinkBehavior = LinkBehavior.HoverUnderline;
			TabStop = false;
			Padding = new Padding(0, 3, 0, 4);
			// A single space stands in for empty text, matching what RefreshText does.
			Text = " ";
			SetColor(null);

			// Wraps the base event so that only left-button clicks reach this class's LinkClicked,
			// which hides the inherited event.
			base.LinkClicked += delegate(object s, LinkLabelLinkClickedEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (LinkClicked != null) LinkClicked(s, e);
				}
			};
		}

		private void RefreshText(string value)
		{
			if (DisplayProvider != null && UseDisplayProvider)
			{
				// The provider maps the plain text to the name shown to the user.
				value = DisplayProvider.GetName(value);
			}
			if (value == null)
			{
				value = string.Empty;
			}
			else if (Suffix != null)
			{
				// For example, "Total" with suffix ":" becomes "Total:", while "Total:" stays
				// unchanged.
				value = (value.EndsWith(Suffix)) ? value : value + Suffix;
			}
			Text = string.IsNullOrEmpty(value) ? " " : value;

			// The link area depends on Text length, so it has to be recomputed after every text
			// change.
			RefreshLink(_linkValue);
		}

		private void RefreshLink(object value)
		{
			if (LinkProvider != null)
			{
				// The provider turns the value into link data; a null or blank result means there
				// is no link.
				value = LinkProvider.GetLinkData(value);
			}
			if (DataHelper.IsNull(value) || (value is string && string.IsNullOrWhiteSpace((string)value)))
			{
				if (!LinkArea.IsEmpty)
				{
					// Parent layout is suspended around the LinkArea change so the parent performs
					// a single layout pass.
					if (Parent != null) Parent.SuspendLayout();
					LinkArea = new LinkArea();
					if (Parent != null) Parent.ResumeLayout();
				}
				// Without a link, bottom padding is 4; with a border, 1-pixel sides are added.
				Padding = ShowBorder ? new Padding(1, 3, 1, 4) : new Padding(0, 3, 0, 4);
				return;
			}

			// The suffix is left out of the link, so "Total:" with suffix ":" links only the first
			// 5 characters.
			int linkedCharLength = Text.Length - (Suffix != null ? Suffix.Length : 0);
			if (LinkArea.Length != linkedCharLength)
			{
				if (Parent != null) Parent.SuspendLayout();
				LinkArea = new LinkArea(0, linkedCharLength);
				if (Parent != null) Parent.ResumeLayout();
			}
			Padding = ShowBorder ? new Padding(1, HorizontalAlignment == UI.HorizontalAlignment.Near ? 3 : 0, 1, 0) : new Padding(0, 3, 0, 0);
		}

		/// <exclude/>
		protected override void OnPaint(PaintEventArgs e)
		{
			// With a single link whose VisualRegion is still null, an empty region is set by name
			// through the Property helper before base painting.
			if (Links.Count == 1 && Property.GetValue(Links[0], "VisualRegion", true) == null)
			{
				Property.SetValue(Links[0], "VisualRegion", true, new Region(new Rectangle()));
			}

			base.OnPaint(e);
			if (ShowBorder)
			{
				// Drawn after base painting so the one-pixel silver border sits on top on all four
				// sides.
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Silver, 1, ButtonBorderStyle.Solid, Color.Silver, 1, ButtonBorderStyle.Solid, Color.Silver, 1, ButtonBorderStyle.Solid, Color.Silver, 1, ButtonBorderStyle.Solid);
			}
		}

		/// <exclude/>
		protected override void OnFontChanged(EventArgs e)
		{
			if (ShowBorder)
			{
				// For example, a font height of 15.3 gives 15 + 8 = 23 pixels.
				int height = (int)Font.GetHeight() + 8;
				if (Height != height) Height = height;
			}
			base.OnFontChanged(e);
		}

		private void SetColor(Color? color)
		{
			// Color.Empty counts as no color and falls back to the defaults.
			if (color != null && !color.Value.IsEmpty)
			{
				ForeColor = color.Value;
				LinkColor = color.Value;
				ActiveLinkColor = color.Value;
				VisitedLinkColor = color.Value;
			}
			else
			{
				ForeColor = UIColorResolver.DefaultFontColor;
				LinkColor = Color.DodgerBlue;
				ActiveLinkColor = Color.DodgerBlue;
				VisitedLinkColor = Color.DodgerBlue;
			}
		}

		/// <exclude/>
		object UI.Desktop.Controls.IControl.Tag
		{
			// The explicit IControl.Tag reads and writes the ordinary Control.Tag.
			get { return Tag; }
			set { Tag = value; }
		}

		/// <exclude/>
		public event EventHandler LinkClicked;

	}

}
