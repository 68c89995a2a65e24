/*
 * Adapts TableLayoutPanel to a grid-layout interface by exposing row styles, column styles and
 * child controls through proxy lists of definition and child wrappers. Children can be inserted at
 * a cell or put back from a captured position. A row or column whose controls are all invisible
 * collapses to zero absolute size, and its former size is kept in a dictionary until it is needed
 * again. Adding a control or changing visibility only sets a flag, and the collapse runs in the
 * next OnLayout. Auto-sized labels in fill columns are capped to their columns' width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Forms.Helpers;
using IControl = ELMEVEX.UI.Desktop.Controls.IControl;

namespace ELMEVEX.UI.Forms.Controls.Layouts
{
	public class GridLayoutControl : TableLayoutPanel, IGridLayoutControl
	{
		private IControlLayout _layout;
		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		IControlLayout IControl.Layout => _layout ?? (_layout = new ControlLayout(this));

		public IList<IGridLayoutRowDefinition> RowDefinitions { get; }
		public IList<IGridLayoutColumnDefinition> ColumnDefinitions { get; }
		public IList<IGridLayoutChild> Children { get; }

		public GridLayoutControl()
		{
			// Each RowStyle is shown as a new RowDefinition copying its size. The other delegates
			// build a RowDefinition from a definition's Height and unwrap a definition by casting,
			// which gives null for definitions of another type.
			RowDefinitions = new TransformProxyList<RowStyle, IGridLayoutRowDefinition>(RowStyles,
				x => new RowDefinition { Height = x.Height, SizeType = x.SizeType },
				x => new RowDefinition(x.Height), x => x as RowDefinition);

			ColumnDefinitions = new TransformProxyList<ColumnStyle, IGridLayoutColumnDefinition>(ColumnStyles,
				x => new ColumnDefinition { Width = x.Width, SizeType = x.SizeType },
				x => new ColumnDefinition(x.Width), x => x as ColumnDefinition);

			// Children are live Child views over each control. Unwrapping returns the wrapped
			// control, and the other conversion throws NotSupportedException.
			Children = new TransformProxyList<Control, IGridLayoutChild>(Controls,
				x => new Child(this, x),
				x => { throw new NotSupportedException(); }, x => (Control) x.Content);

			DoubleBuffered = true;
		}

		public IGridLayoutRowDefinition CreateRowDefinition(GridLength height)
		{
			return new RowDefinition(height);
		}

		public IGridLayoutColumnDefinition CreateColumnDefinition(GridLength width)
		{
			return new ColumnDefinition(width);
		}

		/// <summary>
		/// Captures a child's cell, spans and z-order index so InsertChild can put it back. A row
		/// of -1, which GetRow reports for a control without an assigned row, yields null.
		/// </summary>
		public object GetChildLayoutInfo(object child)
		{
			var control = (Control) child;
			var row = GetRow(control);

			return row == -1
				? null
				: new ChildLayoutInfo(GetColumn(control), row, GetColumnSpan(control), GetRowSpan(control), Controls.IndexOf(control));
		}

		public void InsertChild(object child, object childLayoutInfo)
		{
			var info = childLayoutInfo as ChildLayoutInfo;
			if (info != null)
			{
				InsertChild(child, info.Column, info.Row, info.ColumnSpan, info.RowSpan);
				var childControl = (Control) child;
				// The stored index is reapplied only when it differs and still lies within the
				// collection. TabIndex gets the same value, so tab order follows it.
				if (Controls.IndexOf(childControl) == info.ControlIndex || info.ControlIndex >= Controls.Count)
				{
					return;
				}

				Controls.SetChildIndex(childControl, info.ControlIndex);
				childControl.TabIndex = info.ControlIndex;
			}
			else
			{
				// Without captured info, the child goes into a new row below the highest used row
				// and spans every column (at least one). With children in rows 0 and 2 and three
				// columns, it lands at column 0, row 3, span 3.
				InsertChild(child, 0, Children.Count > 0 ? Children.Max(x => x.Row) + 1 : 0, Math.Max(1, ColumnDefinitions.Count), 1);
			}
		}

		public void InsertChild(object content, int column, int row, int columnSpan, int rowSpan)
		{
			Controls.Add((Control) content, column, row);
			// A span of 1 is the default, so the span setters are called only for other values.
			if (columnSpan != 1)
			{
				SetColumnSpan((Control) content, columnSpan);
			}
			if (rowSpan != 1)
			{
				SetRowSpan((Control) content, rowSpan);
			}
		}

		public void RemoveChild(object child)
		{
			Controls.Remove((Control) child);
		}

		/// <summary>
		/// Only labels are watched for size changes, while every control's visibility is watched.
		/// The new control forces the next layout to recheck hidden rows and columns.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			if (e.Control is Label)
				e.Control.SizeChanged += Control_SizeChanged;
			base.OnControlAdded(e);
			e.Control.VisibleChanged += Control_VisibleChanged;
			m_needLayoutHidden = true;
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			e.Control.VisibleChanged -= Control_VisibleChanged;
			if (e.Control is Label)
				e.Control.SizeChanged -= Control_SizeChanged;
			base.OnControlRemoved(e);
		}

		/// <summary>
		/// Starts true so the first layout computes hidden rows and columns.
		/// </summary>
		private bool m_needLayoutHidden = true;
		/// <summary>
		/// Maps a row or column index to the size it had before being collapsed. A key is present
		/// exactly while that index is collapsed.
		/// </summary>
		private readonly Dictionary<int, GridLength> m_hiddenRows = new Dictionary<int, GridLength>();
		private readonly Dictionary<int, GridLength> m_hiddenColumns = new Dictionary<int, GridLength>();

		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			m_needLayoutHidden = true;
		}

		/// <summary>
		/// Caps an auto-sized label at the current rendered width of the columns it spans when at
		/// least one of them is Fill, so the label cannot grow past those columns.
		/// </summary>
		private void Control_SizeChanged(object sender, EventArgs e)
		{
			var control = (Label) sender;
			if (!control.AutoSize)
				return;

			// A handle is required for the BeginInvoke below; a zero width also returns early.
			if (Width == 0 || !IsHandleCreated)
				return;

			var column = GetColumn(control);
			var columnSpan = GetColumnSpan(control);
			// Skips labels without a cell, or whose span runs past the defined column styles,
			// which would index outside ColumnDefinitions.
			if (column < 0 || column + columnSpan > ColumnDefinitions.Count)
				return;

			// find if given control has Percent column definition
			var hasPercent = false;
			for (var i = 0; i < columnSpan; i++)
			{
				if (ColumnDefinitions[column + i].Width.UnitType != GridUnitType.Fill)
					continue;

				hasPercent = true;
				break;
			}
			if (!hasPercent)
				return;

			// Sums the rendered widths of the spanned columns. Widths 120 and 80 give a
			// MaximumSize 200 wide, and height 0 leaves the height unlimited.
			var widths = GetColumnWidths();
			var totalWidth = 0;
			for (var i = 0; i < columnSpan; i++)
			{
				totalWidth += widths[column + i];
			}
			if (totalWidth == 0)
				return;

			// Layout is suspended and resumed without performing it, so setting the size does not
			// lay out inside this handler. The full layout is queued to run after the current
			// message.
			SuspendLayout();
			control.MaximumSize = new Size(totalWidth, 0);
			ResumeLayout(false);

			BeginInvoke(new Action(PerformLayout));
		}

		/// <summary>
		/// Static switch shared by all instances, on by default when the OS version is below
		/// 6.2.9200. It enables the deferred size handling in OnSizeChanged.
		/// </summary>
		public static bool NestedLevelCompatibilityMode { get; set; } = Environment.OSVersion.Version < new Version(6, 2, 9200, 0);

		protected override void OnSizeChanged(EventArgs e)
		{
			if (!NestedLevelCompatibilityMode || !IsHandleCreated)
			{
				base.OnSizeChanged(e);
				return;
			}

			// The depth comes from the chain of parents above this control. Only depths 15 through
			// 18 defer base.OnSizeChanged to the message queue; every other depth runs it at once.
			var nestedLevel = Parent.GetRecursive(x => x.Parent).Count() + 1;
			if (nestedLevel < 15 || nestedLevel > 18)
			{
				base.OnSizeChanged(e);
				return;
			}

			BeginInvoke((MethodInvoker) (() => base.OnSizeChanged(e)));
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// rows fixes
			if (m_needLayoutHidden)
			{
				// Rows are scanned last to first, and Auto rows are left alone. A row counts as
				// visible when any control whose row equals it is visible, with spans ignored, so
				// a row with no controls collapses.
				for (var row = RowDefinitions.Count - 1; row >= 0; row--)
				{
					if (RowDefinitions[row].Height.UnitType == GridUnitType.Auto)
						continue;

					// see if our value has changed
					var wantedVisibility = Controls.Cast<Control>()
						.Where(x => GetRow(x) == row)
						.Any(x => ControlManager.Default.GetIsVisible(x));

					// Skips rows that need no change (visible and not collapsed, or invisible and
					// already collapsed). Otherwise a visible collapsed row gets its size back,
					// and an invisible row is collapsed after saving its size.
					if (wantedVisibility != m_hiddenRows.ContainsKey(row))
						continue;

					if (wantedVisibility)
					{
						RowDefinitions[row].Height = m_hiddenRows[row];
						m_hiddenRows.Remove(row);
						continue;
					}

					// we want to store it's value for later, then hide it
					m_hiddenRows.Add(row, RowDefinitions[row].Height);
					RowDefinitions[row].Height = new GridLength(GridUnitType.Absolute, 0d);
				}

				// columns fixes
				for (var column = ColumnDefinitions.Count - 1; column >= 0; column--)
				{
					// see if our value has changed
					var wantedVisibility = Controls.Cast<Control>()
						.Where(x => GetColumn(x) <= column && column < GetColumn(x) + GetColumnSpan(x))
						.Any(x => ControlManager.Default.GetIsVisible(x));

					// Columns include Auto ones and count a control in every column its span
					// covers, so column 1 with span 2 covers columns 1 and 2. The same
					// restore-or-collapse rule as for rows applies.
					if (wantedVisibility != m_hiddenColumns.ContainsKey(column))
						continue;

					if (wantedVisibility)
					{
						ColumnDefinitions[column].Width = m_hiddenColumns[column];
						m_hiddenColumns.Remove(column);
						continue;
					}

					// we want to store it's value for later, then hide it
					m_hiddenColumns.Add(column, ColumnDefinitions[column].Width);
					ColumnDefinitions[column].Width = new GridLength(GridUnitType.Absolute, 0d);
				}

				// Cleared only after both passes, so later layouts skip the scan until a
				// visibility change or an added control sets the flag again.
				m_needLayoutHidden = false;
			}

			base.OnLayout(levent);
		}

		#region Helper classes

		/// <summary>
		/// GridUnitType and SizeType are converted by numeric value, so their members must line up.
		/// The double value is stored as a float.
		/// </summary>
		private class RowDefinition : RowStyle, IGridLayoutRowDefinition
		{
			GridLength IGridLayoutRowDefinition.Height
			{
				get
				{
					return new GridLength((GridUnitType)SizeType, Height);
				}
				set
				{
					SizeType = (SizeType)value.UnitType;
					Height = (float) value.Value;
				}
			}
			public RowDefinition() { }
			public RowDefinition(GridLength height)
			{
				SizeType = (SizeType)height.UnitType;
				Height = (float) height.Value;
			}
		}

		private class ColumnDefinition : ColumnStyle, IGridLayoutColumnDefinition
		{
			GridLength IGridLayoutColumnDefinition.Width
			{
				get
				{
					return new GridLength((GridUnitType)SizeType, Width);
				}
				set
				{
					SizeType = (SizeType)value.UnitType;
					Width = (float) value.Value;
				}
			}
			public ColumnDefinition() { }
			public ColumnDefinition(GridLength width)
			{
				SizeType = (SizeType)width.UnitType;
				Width = (float) width.Value;
			}
		}

		/// <summary>
		/// Holds no position of its own: every property reads or writes the owner's cell settings
		/// for the control at the time of access.
		/// </summary>
		private class Child : IGridLayoutChild
		{
			private readonly GridLayoutControl m_owner;

			private Control Content { get; }
			object IGridLayoutChild.Content => Content;

			public int Row { get { return m_owner.GetRow(Content); } set { m_owner.SetRow(Content, value); } }
			public int Column { get { return m_owner.GetColumn(Content); } set { m_owner.SetColumn(Content, value); } }
			public int RowSpan { get { return m_owner.GetRowSpan(Content); } set { m_owner.SetRowSpan(Content, value); } }
			public int ColumnSpan { get { return m_owner.GetColumnSpan(Content); } set { m_owner.SetColumnSpan(Content, value); } }

			public Child(GridLayoutControl owner, Control content)
			{
				m_owner = owner;
				Content = content;
			}
		}

		/// <summary>
		/// Immutable snapshot produced by GetChildLayoutInfo and consumed by InsertChild.
		/// </summary>
		private class ChildLayoutInfo
		{
			public int ControlIndex { get; }
			public int Row { get; }
			public int Column { get; }
			public int RowSpan { get; }
			public int ColumnSpan { get; }

			public ChildLayoutInfo(int column, int row, int columnSpan, int rowSpan, int controlIndex)
			{
				Column = column;
				Row = row;
				ColumnSpan = columnSpan;
				RowSpan = rowSpan;
				ControlIndex = controlIndex;
			}
		}

		#endregion

		object IControl.Tag { get { return Tag; } set { Tag = value; } }
	}
}
