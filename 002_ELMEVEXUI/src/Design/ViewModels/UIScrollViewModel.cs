/*
 * A content view with an optional minimum width and height, both kept non-negative by their
 * setters. HasMinSize is true once either is above zero.
 */
using ELMEVEX.UI.Design.Views;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.ViewModels
{
	public class UIScrollViewModel : UIContentViewModel
	{
		private double _minHeight;
		private double _minWidth;

		/// <summary>
		/// Always reports false and ignores assignments, so a scroll view never counts as auto
		/// sized. Any tree containing it is not auto sized either.
		/// </summary>
		public override bool AutoSize
		{
			get
			{
				return false;
			}

			set
			{
			}
		}

		public bool HasMinSize
		{
			get
			{
				return MinWidth > 0 || MinHeight > 0;
			}
		}

		public double MinWidth
		{
			get { return _minWidth; }
			set
			{
				Guard.ArgumentNonNegative(value, nameof(value));

				_minWidth = value;
			}
		}

		public double MinHeight
		{
			get { return _minHeight; }
			set
			{
				Guard.ArgumentNonNegative(value, nameof(value));

				_minHeight = value;
			}
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitScrollViewModel(context, this);
		}

		public override string ToString()
		{
			return $"ScrollView: {MinWidth} x {MinHeight}";
		}
	}
}
