/*
 * A multi-page model visited as tabbed pages. ConvertToCarouselPageModel is the reverse of the
 * carousel conversion, copying title, icon, access settings and the same page objects.
 */
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UITabbedPageModel : UIMultiPageModel
	{
		public UICarouselPageModel ConvertToCarouselPageModel()
		{
			var carouselPage = new UICarouselPageModel();
			CopyMembersTo(carouselPage);
			return carouselPage;
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitTabbedPageModel(context, this);
		}

		public override string ToString()
		{
			return $"TabbedPage: {Pages.Count} pages";
		}
	}
}
