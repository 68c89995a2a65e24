/*
 * A content view with a title and icon, sent to the visitor's group method. Content, children and
 * auto sizing come from the content view base.
 */
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIGroupViewModel : UIContentViewModel
	{
		public UIElementDisplay Title { get; set; }
		public UIElementIcon Icon { get; set; }

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitGroupViewModel(context, this);
		}

		public override string ToString()
		{
			return "GroupView: " + (Title != null ? Title.ToString() : "null");
		}
	}
}
