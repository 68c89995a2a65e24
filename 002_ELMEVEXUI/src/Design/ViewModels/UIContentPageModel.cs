/*
 * A page holding one optional content view. GetChildren yields nothing when Content is null, so an
 * empty page counts as auto sized unless its own flag is off.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIContentPageModel : UIPageModel
	{
		public UIViewModel Content { get; set; }

		public override IEnumerable<UIVisualModel> GetChildren()
		{
			if (Content != null)
				yield return Content;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitContentPageModel(context, this);
		}

		public override string ToString()
		{
			return "ContentPage: " + (Content != null ? Content.ToString() : "null");
		}
	}
}
