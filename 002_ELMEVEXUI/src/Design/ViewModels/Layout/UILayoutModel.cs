/*
 * Base for layout models, which expose their child visuals through GetChildren.
 */
using System.Collections.Generic;

namespace ELMEVEX.UI.Design.ViewModels.Layout
{
	public abstract class UILayoutModel : UIViewModel, IUIVisualModelTree
	{
		public abstract IEnumerable<UIVisualModel> GetChildren();
	}
}
