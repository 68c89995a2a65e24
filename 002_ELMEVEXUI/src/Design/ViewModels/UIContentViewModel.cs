/*
 * Base for views wrapping one optional content view. GetChildren yields it only when set. Accept
 * sends the model to the visitor's generic content view method unless a subclass overrides it.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public abstract class UIContentViewModel : UIViewModel, IUIVisualModelTree
	{
		public UIViewModel Content { get; set; }

		public IEnumerable<UIVisualModel> GetChildren()
		{
			if (Content != null)
				yield return Content;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitContentViewModel(context, this);
		}
	}
}
