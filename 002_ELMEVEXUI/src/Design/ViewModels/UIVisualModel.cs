/*
 * Root of the visual model tree: carries access settings, a height and an auto size flag, and
 * hands each model to a visitor through Accept.
 */
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using System.Linq;

namespace ELMEVEX.UI.Design.ViewModels
{
	public abstract class UIVisualModel
	{
		private bool _autoSize = true;

		public virtual bool AutoSize
		{
			// Auto sized only when the own flag is set and, for tree nodes, every child's AutoSize
			// is true. That check recurses through the children's overrides.
			get
			{
				if (!_autoSize)
					return false;

				if (this is IUIVisualModelTree tree)
				{
					if (tree.GetChildren().Any(x => !x.AutoSize))
						return false;
				}

				return true;
			}
			set
			{
				_autoSize = value;
			}
		}

		public UIElementAccess ReadAccess { get; set; }
		public UIElementAccess WriteAccess { get; set; }

		public virtual double Height { get; set; } = -1;

		protected internal abstract TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class;
	}
}
