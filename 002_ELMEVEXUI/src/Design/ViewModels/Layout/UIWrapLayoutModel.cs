/*
 * Holds child view models and a WrapDirection, and hands itself to the visitor's wrap layout
 * method. GetChildren returns the Children list itself, so auto sizing sees every child added to
 * it.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels.Layout
{
	public class UIWrapLayoutModel : UILayoutModel
	{
		public IList<UIViewModel> Children { get; } = new List<UIViewModel>();
		public WrapDirection Direction { get; set; }

		public override IEnumerable<UIVisualModel> GetChildren()
		{
			return Children;
		}

		public override string ToString()
		{
			return $"WrapLayout - {Direction}: {Children.Count} controls";
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitWrapLayoutModel(context, this);
		}
	}
}
