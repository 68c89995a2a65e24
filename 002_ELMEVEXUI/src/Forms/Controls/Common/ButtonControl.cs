/*
 * A WinForms button that can be bound to a UI command. RefreshCommand finds the nearest
 * IDynamicViewContainer among the ancestors, builds a command context, and copies the command's
 * display name, image, availability and visibility onto the button. Setting Command or
 * CommandParameter refreshes right away only once the window handle exists; before that,
 * OnHandleCreated does the first refresh. A click runs the normal click handlers first and then
 * executes the command. ImageOnly switches between two flat styles, and the preferred size changes
 * with it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Forms.Helpers;

namespace ELMEVEX.UI.Forms.Controls.Common
{
	/// <summary>
	/// Represents a simple button control. Supports command binding.
	/// </summary>
	public class ButtonControl : Button, Desktop.Controls.Common.IButtonControl, Commands.ICommandExecutor
	{
		private bool _imageOnly;
		private IUICommand _command;
		private object _commandParameter;
		private IControlLayout _layout;
		private object _image;

		#region IControl explicit interface implementation

		/// <summary>
		/// The layout object is created on first access and reused after that.
		/// </summary>
		IControlLayout IControl.Layout { get { return _layout ?? (_layout = new ControlLayout(this)); } }

		event EventHandler Desktop.Controls.Common.IButtonControl.Click
		{
			add { Click += value; }
			remove { Click -= value; }
		}

		object IControl.Tag
		{
			get { return Tag; }
			set { Tag = value; }
		}

		#endregion

		public ICommandExecutionContext CommandExecutionContext
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button is image-only.
		/// </summary>
		public bool ImageOnly
		{
			get { return _imageOnly; }
			set
			{
				if (_imageOnly != value)
				{
					_imageOnly = value;
					SetImageOnly(value);
				}
			}
		}

		/// <summary>
		/// Hides Button.Image. The raw object is kept here, and a small icon made from it is
		/// assigned to base.Image, which GetPreferredWidth measures.
		/// </summary>
		public new object Image
		{
			get { return _image; }
			set
			{
				if (_image != value)
				{
					_image = value;
					base.Image = ELMEVEX.Drawing.ImageHelper.GetIconImage(value, ELMEVEX.Drawing.IconSize.Small, ELMEVEX.Drawing.IconSizeSerachMode.ExactSizeOrClosest);
				}
			}
		}

		public override string Text
		{
			get
			{
				// Image-only buttons report empty text while base.Text still holds its value.
				if (ImageOnly)
					return string.Empty;

				return base.Text;
			}
			set { base.Text = value; }
		}

		/// <summary>
		/// Overrides the <see cref="Button.TextAlign" /> property.
		/// </summary>
		/// <value>
		/// One of the <see cref="ContentAlignment" /> Values.
		/// </value>
		public override ContentAlignment TextAlign
		{
			get
			{
				// With no image set, this reads as MiddleCenter whatever value was stored.
				return (Image == null) ? ContentAlignment.MiddleCenter : base.TextAlign;
			}

			set
			{
				base.TextAlign = value;
			}
		}

		public string CommandName
		{
			get
			{
				return Command?.Name;
			}
			set
			{
				// Null or empty names are ignored, and so is a context that is not a
				// DynamicViewSection; in both cases Command stays as it was. If the manager
				// returns no context, Command becomes null.
				if (!string.IsNullOrEmpty(value))
				{
					var ds = CommandExecutionContext as DynamicViewSection;
					if (ds == null)
						return;
					var context = ds.Manager.GetCommand(ds, value, false);
					Command = context?.Command;
				}
			}
		}

		/// <summary>
		/// Gets or sets the UI command to be executed.
		/// </summary>
		public IUICommand Command
		{
			get { return _command; }
			set
			{
				if (_command != value)
				{
					_command = value;
					// Without a handle the refresh is left to OnHandleCreated.
					if (IsHandleCreated)
						RefreshCommand();
				}
			}
		}

		/// <summary>
		/// Gets or sets the UI command parameter.
		/// </summary>
		public object CommandParameter
		{
			get { return _commandParameter; }
			set
			{
				if (_commandParameter != value)
				{
					_commandParameter = value;
					if (IsHandleCreated)
						RefreshCommand();
				}
			}
		}

		public ButtonControl()
		{
			// _imageOnly already starts false, so setting the property would not apply the normal
			// style; it is applied here directly.
			SetImageOnly(false);
		}

		private void SetImageOnly(bool value)
		{
			FlatStyle = FlatStyle.Flat;
			ForeColor = Color.FromArgb(60, 60, 60);
			if (value)
			{
				FlatAppearance.BorderSize = 0;
				BackColor = Color.Transparent;
				ImageAlign = ContentAlignment.MiddleCenter;
				MinimumSize = new Size(25, 21);
				MaximumSize = new Size(0, 0);
				Width = 25;
				Padding = new Padding(0, 0, 0, 2);
				ImeMode = ImeMode.NoControl;
				UseVisualStyleBackColor = false;
			}
			else
			{
				FlatAppearance.BorderSize = 1;
				FlatAppearance.BorderColor = Color.Silver;
				BackColor = Color.FromArgb(240, 240, 240);
				TextImageRelation = TextImageRelation.Overlay;
				ImageAlign = ContentAlignment.MiddleLeft;
				TextAlign = ContentAlignment.MiddleRight;
				MinimumSize = new Size(75, 0);
				MaximumSize = new Size(150, 0);
				AutoSize = true;
				AutoEllipsis = true;
			}
		}

		private UICommandContext GetCommandContext()
		{
			if (Command == null)
				return null;

			// Searches upward from Parent and takes the first container that manages dynamic
			// views.
			var container = Parent.GetRecursive(x => x.Parent).OfType<IDynamicViewContainer>().FirstOrDefault();
			if (container == null)
				return null;

			// An explicit CommandParameter takes precedence; otherwise the root view model is
			// passed to the command.
			var parameter = CommandParameter ?? container.Manager.Root.ViewContext?.Model;
			return new UICommandContext(Command, parameter, container);
		}

		/// <summary>
		/// Refreshes the bound command.
		/// </summary>
		public void RefreshCommand()
		{
			UICommandContext context = GetCommandContext();
			if (context == null)
				return;

			if (!ImageOnly)
				Text = context.Command.GetDisplayName(context.Parameter);

			// Keeps the current image when the command gives none or gives something that is not
			// an Image.
			Image = (context.Command.GetImage(16, context.Parameter) as Image) ?? Image;
			IUICommandStatus status = context.Status;
			Enabled = status.Available;
			Visible = status.Visible;
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// A new context is built on every click, so a changed parent or parameter is picked
			// up. Nothing runs when there is no command or no container.
			GetCommandContext()?.Execute();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (Command != null)
				RefreshCommand();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(GetPreferredWidth(proposedSize), ImageOnly ? 21 : 23);
		}

		private int GetPreferredWidth(Size proposedSize)
		{
			Image img = base.Image;
			if (ImageOnly)
			{
				if (img == null)
					return 25;

				// A 12-pixel-wide image gives a width of 20; otherwise the width is the image
				// width plus 9, so a 16-pixel image gives 25.
				return (img.Width == 12) ? 20 : (img.Width + 9);
			}

			if (img == null)
				return base.GetPreferredSize(proposedSize).Width;

			int w = TextRenderer.MeasureText(Text, Font).Width;
			// Example: text 40, padding 0, margin 6 and image 16 give 40 + 0 + 6 + 16 + 10 = 72,
			// which is then raised to the minimum of 75.
			w += Padding.Horizontal + Margin.Horizontal + img.Width + 10;
			if (w < MinimumSize.Width)
				w = MinimumSize.Width;

			return w;
		}
	}
}
