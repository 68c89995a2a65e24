/*
 * Describes a button by optional text, icon and command and a nullable ImageOnly flag, and passes
 * itself to the visitor's button method. ToString prefers the text, falls back to the command, and
 * then to "null".
 */
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIButtonModel : UIViewModel
	{
		public bool? ImageOnly { get; set; }
		public UIElementIcon Image { get; set; }
		public UIElementDisplay Text { get; set; }
		public UIElementCommand Command { get; set; }

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitButtonModel(context, this);
		}

		public override string ToString()
		{
			return "Button: " + (Text != null ? Text.ToString() : (Command != null ? Command.ToString() : "null"));
		}
	}
}
