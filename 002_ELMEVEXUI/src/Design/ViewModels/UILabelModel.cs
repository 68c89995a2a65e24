/*
 * Describes a label by display text, an optional link and a style, and passes itself to the
 * visitor's label method. ToString shows the text or "null".
 */
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UILabelModel : UIViewModel
	{
		public UIElementDisplay Text { get; set; }
		public UIElementLink Link { get; set; }
		public UIElementStyle Style { get; set; }

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitLabelModel(context, this);
		}

		public override string ToString()
		{
			return "Label: " + (Text != null ? Text.ToString() : "null");
		}
	}
}
