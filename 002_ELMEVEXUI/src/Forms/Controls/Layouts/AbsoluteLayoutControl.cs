/*
 * Exposes a plain WinForms Panel as an absolute-layout container. Its child Controls appear as a
 * list of objects through a cast proxy, the layout helper is created on first use, and Tag passes
 * straight through.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Forms.Helpers;
using IControl = ELMEVEX.UI.Desktop.Controls.IControl;

namespace ELMEVEX.UI.Forms.Controls.Layouts
{
	public class AbsoluteLayoutControl : Panel, IAbsoluteLayoutControl
	{
		private IControlLayout _layout;
		IControlLayout IControl.Layout => _layout ?? (_layout = new ControlLayout(this));

		private IList<object> _children;
		public IList<object> Children => _children ?? (_children = new CastProxyList<Control, object>(Controls));

		object IControl.Tag { get { return Tag; } set { Tag = value; } }
	}
}
