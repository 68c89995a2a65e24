/*
 * Describes a grid layout as row definitions, column definitions and children, each placed at a
 * row and column with spans. A visitor builds the control through Accept, while GetChildren
 * exposes the child contents to the tree walk used by auto sizing. IsAutoWidth and IsAutoHeight
 * tell whether every track a child spans is sized Auto.
 */
using System.Linq;
using System.Collections.Generic;
using Guard = ELMEVEX.Utils.Guard;
using ELMEVEX.UI.Design.Views;
using System.Diagnostics;

namespace ELMEVEX.UI.Design.ViewModels.Layout
{
	public class UIGridLayoutModel : UILayoutModel
	{
		public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
		public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
		public IList<Child> Children { get; } = new List<Child>();

		public override bool AutoSize
		{
			get
			{
				// Auto sized when no row is Fill, children and the AutoSize setter ignored; no
				// rows counts as auto sized.
				return RowDefinitions.All(x => x.Height.UnitType != GridUnitType.Fill);
			}
		}

		public override IEnumerable<UIVisualModel> GetChildren()
		{
			return Children.Select(x => x.Content);
		}

		protected internal override TControl Accept<TControl>(IUIViewBuilder context, IUIViewModelVisitor<TControl> visitor) where TControl : class
		{
			return visitor.VisitGridLayoutModel(context, this);
		}

		/// <summary>
		/// True only when every spanned column is Auto; indexes at or past ColumnDefinitions.Count
		/// are skipped, so a child over missing columns counts as auto width. Example: Column 1,
		/// ColumnSpan 2 with columns Fill, Auto, Auto checks indexes 1 and 2 and returns true.
		/// </summary>
		internal bool IsAutoWidth(Child child)
		{
			for (var i = child.Column; i < child.Column + child.ColumnSpan && i < this.ColumnDefinitions.Count; ++i)
			{
				if (this.ColumnDefinitions[i].Width.UnitType != GridUnitType.Auto)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Same check over rows. Example: Row 0, RowSpan 2 with rows Auto, Fill stops at index 1
		/// and returns false.
		/// </summary>
		internal bool IsAutoHeight(Child child)
		{
			for (var i = child.Row; i < child.Row + child.RowSpan && i < this.RowDefinitions.Count; ++i)
			{
				if (this.RowDefinitions[i].Height.UnitType != GridUnitType.Auto)
				{
					return false;
				}
			}
			return true;
		}

		public override string ToString()
		{
			return $"GridLayout: {ColumnDefinitions.Count} x {RowDefinitions.Count}";
		}

		[DebuggerDisplay("Height = {Height}")]
		public struct RowDefinition
		{
			public GridLength Height { get; set; }

			public RowDefinition(GridLength height)
			{
				Height = height;
			}

			public RowDefinition(GridUnitType unitType)
			{
				// Fill gets weight 1 and other types 0, so fill rows split space evenly.
				Height = new GridLength(unitType, unitType == GridUnitType.Fill ? 1 : 0);
			}

			public RowDefinition(GridUnitType unitType, double value)
			{
				Height = new GridLength(unitType, value);
			}
		}

		[DebuggerDisplay("Width = {Width}")]
		public struct ColumnDefinition
		{
			public GridLength Width { get; set; }

			public ColumnDefinition(GridLength width)
			{
				Width = width;
			}

			/// <summary>
			/// Same weighting as the row constructor, so fill columns also share width evenly.
			/// </summary>
			public ColumnDefinition(GridUnitType unitType)
			{
				Width = new GridLength(unitType, unitType == GridUnitType.Fill ? 1 : 0);
			}

			public ColumnDefinition(GridUnitType unitType, double value)
			{
				Width = new GridLength(unitType, value);
			}
		}

		[DebuggerDisplay("{Column} {Row} {ColumnSpan} {RowSpan} - {Content}")]
		public class Child
		{
			/// <summary>
			/// Spans start at 1 so a new child covers one cell; row and column start at 0.
			/// </summary>
			private int _rowSpan = 1;
			private int _columnSpan = 1;
			private int _row;
			private int _column;

			public int Row
			{
				get
				{
					return _row;
				}
				set
				{
					Guard.ArgumentNonNegative(value, nameof(value));
					_row = value;
				}
			}

			public int Column
			{
				get
				{
					return _column;
				}
				set
				{
					Guard.ArgumentNonNegative(value, nameof(value));
					_column = value;
				}
			}

			public int RowSpan
			{
				get
				{
					return _rowSpan;
				}
				set
				{
					Guard.ArgumentPositive(value, nameof(value));
					_rowSpan = value;
				}
			}

			public int ColumnSpan
			{
				get
				{
					return _columnSpan;
				}
				set
				{
					Guard.ArgumentPositive(value, nameof(value));
					_columnSpan = value;
				}
			}

			public UIViewModel Content { get; }

			/// <summary>
			/// Leaves the child in the top-left cell with spans of 1.
			/// </summary>
			public Child(UIViewModel content)
			{
				Guard.ArgumentNotNull(content, nameof(content));
				Content = content;
			}

			/// <summary>
			/// Assigns through the properties so their guards run here too.
			/// </summary>
			public Child(UIViewModel content, int row, int column)
			{
				Guard.ArgumentNotNull(content, nameof(content));
				Content = content;
				Row = row;
				Column = column;
			}

			/// <summary>
			/// Overlap test on half-open ranges [Column, Column + ColumnSpan) and [Row, Row +
			/// RowSpan), both of which must overlap. Example: on one row, a child at column 0 with
			/// span 2 meets one at column 1, but not one at column 2, because touching edges do not
			/// count.
			/// </summary>
			internal bool IntersectsWith(Child other)
			{
				return other.Column < Column + ColumnSpan && Column < other.Column + other.ColumnSpan
					&& other.Row < Row + RowSpan && Row < other.Row + other.RowSpan;
			}
		}
	}
}
