/*
 * Adapts FlowLayoutPanel to the wrap-layout interface with wrapping on. Direction converts to and
 * from FlowDirection by numeric value, so both enums must share numbering.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Forms.Helpers;
using IControl = ELMEVEX.UI.Desktop.Controls.IControl;

namespace ELMEVEX.UI.Forms.Controls.Layouts
{
	public class WrapLayoutControl : FlowLayoutPanel, IWrapLayoutControl
	{
		private IControlLayout _layout;
		IControlLayout IControl.Layout => _layout ?? (_layout = new ControlLayout(this));

		public WrapDirection Direction { get { return (WrapDirection)FlowDirection; } set { FlowDirection = (FlowDirection)value; } }
		public IList<object> Children { get; }

		public WrapLayoutControl()
		{
			WrapContents = true;

			// Controls map to children unchanged and back by a cast, giving null for non-controls;
			// the remaining conversion throws NotSupportedException.
			Children = new TransformProxyList<Control, object>(Controls, x => x, x => { throw new NotSupportedException(); }, x => x as Control);
		}

		object IControl.Tag { get { return Tag; } set { Tag = value; } }
	}
}
