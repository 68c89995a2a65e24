/*
 * Stacks child view models in order and can turn itself into an equivalent one-column grid layout.
 * GetChildren returns the Children list itself, so auto sizing and tree walks see the live list.
 */
using System.Collections.Generic;
using ELMEVEX.UI.Design.Views;

namespace ELMEVEX.UI.Design.ViewModels.Layout
{
	public class UIStackLayoutModel : UILayoutModel
	{
		public IList<UIViewModel> Children { get; } = new List<UIViewModel>();

		public override IEnumerable<UIVisualModel> GetChildren()
		{
			return Children;
		}

		/// <summary>
		/// Example: three children, only the second auto sized, give rows Fill, Auto, Fill in one
		/// Fill column, child i placed at row i.
		/// </summary>
		public UIGridLayoutModel ConvertToGridLayoutModel()
		{
			var gridLayout = new UIGridLayoutModel()
			{
				ReadAccess = this.ReadAccess,
				WriteAccess = this.WriteAccess
			};

			// Each child gets its own row: Auto when the child reports AutoSize, Fill otherwise.
			// Row count therefore equals child count, and no children gives a grid with one Fill
			// column and no rows.
			for (int i = 0; i < Children.Count; i++)
			{
				var child = Children[i];

				gridLayout.Children.Add(new UIGridLayoutModel.Child(child, i, 0));
				gridLayout.RowDefinitions.Add(new UIGridLayoutModel.RowDefinition(child.AutoSize ? GridUnitType.Auto : GridUnitType.Fill));
			}


			gridLayout.ColumnDefinitions.Add(new UIGridLayoutModel.ColumnDefinition(GridUnitType.Fill));

			return gridLayout;
		}

		public override string ToString()
		{
			return $"StackLayout: {Children.Count} controls";
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitStackLayoutModel(context, this);
		}
	}
}
