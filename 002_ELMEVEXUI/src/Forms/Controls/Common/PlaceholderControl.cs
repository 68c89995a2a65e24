/*
 * An otherwise empty WinForms control that serves as an IPlaceholderControl. It creates its
 * IControl layout on first access and forwards IControl.Tag to its own Tag.
 */
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Forms.Helpers;

namespace ELMEVEX.UI.Forms.Controls.Common
{
	public class PlaceholderControl : Control, IPlaceholderControl
	{
		#region IControl members

		private Desktop.Controls.IControlLayout _layout;
		Desktop.Controls.IControlLayout Desktop.Controls.IControl.Layout { get { return _layout ?? (_layout = new ControlLayout(this)); } }

		object Desktop.Controls.IControl.Tag
		{
			get { return Tag; }
			set { Tag = value; }
		}

		#endregion
	}
}
