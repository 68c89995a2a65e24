/*
 * Base for page models: a visual tree node with a title, an icon and a partial flag, whose
 * children each subclass supplies. Descriptor is marked obsolete.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.ViewModels
{
	public abstract class UIPageModel : UIVisualModel, IUIVisualModelTree
	{
		public abstract IEnumerable<UIVisualModel> GetChildren();

		[System.Obsolete]
		public UIModelDescriptor Descriptor { get; set; }
		public bool IsPartial { get; set; }

		public UIElementDisplay Title { get; set; }
		public UIElementIcon Icon { get; set; }
	}
}
