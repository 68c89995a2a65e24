/*
 * A content view sent to the visitor's frame method instead of the generic content view method.
 * ToString shows the content or "null".
 */
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIFrameViewModel : UIContentViewModel
	{
		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitFrameViewModel(context, this);
		}

		public override string ToString()
		{
			return "FrameView: " + (Content != null ? Content.ToString() : "null");
		}
	}
}
