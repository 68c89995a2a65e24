/*
 * Wraps one page model so it can sit where a view is expected. GetChildren yields the page only
 * when set, and Accept sends the model to the visitor's page view method.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIPageViewModel : UIViewModel, IUIVisualModelTree
	{
		public UIPageModel Page { get; set; }

		public IEnumerable<UIVisualModel> GetChildren()
		{
			if (Page != null)
				yield return Page;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitPageViewModel(context, this);
		}

		public override string ToString()
		{
			return "PageView: " + (Page != null ? Page.ToString() : "null");
		}
	}
}
