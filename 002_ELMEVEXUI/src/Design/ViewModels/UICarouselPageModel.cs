/*
 * A multi-page model visited as a carousel. ConvertToTabbedPageModel builds a tabbed page with the
 * same title, icon and access settings. It also holds the very same page objects.
 */
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UICarouselPageModel : UIMultiPageModel
	{
		public UITabbedPageModel ConvertToTabbedPageModel()
		{
			var tabbedPage = new UITabbedPageModel();
			CopyMembersTo(tabbedPage);
			return tabbedPage;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitCarouselPageModel(context, this);
		}

		public override string ToString()
		{
			return $"CarouselPage: {Pages.Count} pages";
		}
	}
}
