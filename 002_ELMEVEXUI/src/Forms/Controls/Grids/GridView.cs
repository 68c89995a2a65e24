/*
 * Adapts a WinForms DataGridView to the IGridView contract, where a row handle is simply the
 * grid's row index and each grid column is exposed through a ProxyColumn wrapper. The
 * SelectionChanged and CurrentCellChanged handlers both feed OnSelectChanged, which skips repeats
 * by comparing the focused row and the selected-cell count with the last values seen. Between
 * BeginSelection and EndSelection those notifications are held back and replayed once at the end.
 * Row-level events are queued with BeginInvoke, so handlers run after the grid's own event
 * returns. CellFormatting and RowPostPaint tint rows by matching their bound items against
 * Owner.ModelState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Data;
using ELMEVEX.Drawing;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
	using Desktop.Controls.Grids;
	using ELMEVEX.Utils;

	public class GridView : IGridView
	{
		[Flags]
		private enum GridViewFlag
		{
			None = 0,
			Suspended = 1,
			SelectChanged = 2
		}

		/// <summary>
		/// Maps the IListColumn properties onto one DataGridViewColumn, mostly by plain
		/// pass-through. GroupIndex, Attributes and UseInSearch are kept on the proxy object itself
		/// and never reach the grid column.
		/// </summary>
		private class ProxyColumn : IListColumn
		{
			public DataGridViewColumn SourceColumn { get; }

			public string Name
			{
				get { return SourceColumn.Name; }
				set { SourceColumn.Name = value; }
			}

			public string Caption
			{
				get { return SourceColumn.HeaderText; }
				set { SourceColumn.HeaderText = value; }
			}

			public string FieldName
			{
				get { return SourceColumn.DataPropertyName; }
				set { SourceColumn.DataPropertyName = value; }
			}

			public Type ColumnType
			{
				get { return SourceColumn.ValueType; }
				set { SourceColumn.ValueType = value; }
			}

			public bool Editable
			{
				get { return !SourceColumn.ReadOnly; }
				set { SourceColumn.ReadOnly = !value; }
			}

			public bool Visible
			{
				get { return SourceColumn.Visible; }
				set { SourceColumn.Visible = value; }
			}

			public int VisibleIndex
			{
				get { return SourceColumn.DisplayIndex; }
				set { SourceColumn.DisplayIndex = value; }
			}

			public int GroupIndex { get; set; }

			/// <summary>
			/// The getter always reports Absolute. Any other mode set here becomes Fill and cannot
			/// be read back.
			/// </summary>
			public GridColumnSizeMode WidthMode
			{
				get { return GridColumnSizeMode.Absolute; }
				set
				{
					if (value == GridColumnSizeMode.Absolute)
					{
						SourceColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					}
					else
					{
						SourceColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
					}
				}
			}

			public int Width
			{
				get { return SourceColumn.Width; }
				// The value is clamped to MinimumWidth, which is itself at least 10. For example,
				// Width = 5 on a column with MinimumWidth 0 stores 10.
				set { SourceColumn.Width = Math.Max(MinimumWidth, value); }
			}

			public int MinimumWidth
			{
				get { return Math.Max(10, SourceColumn.MinimumWidth); }
				set { SourceColumn.MinimumWidth = Math.Max(10, value); }
			}

			public HorizontalAlignment HorizontalAlignment
			{
				get
				{
					return GetHorizontalAlignment(SourceColumn.DefaultCellStyle.Alignment);
				}
				set
				{
					// The grid keeps one combined alignment, so the current vertical part is read
					// back and merged with the new horizontal part. For example, with alignment
					// NotSet the vertical part reads as Top, so setting Far yields TopRight.
					SourceColumn.DefaultCellStyle.Alignment = GetAligment(value, VerticalAlignment);
				}
			}

			public VerticalAlignment VerticalAlignment
			{
				get
				{
					return GetVerticalAlignment(SourceColumn.DefaultCellStyle.Alignment);
				}
				set
				{
					SourceColumn.DefaultCellStyle.Alignment = GetAligment(HorizontalAlignment, value);
				}
			}

			public string DisplayFormat
			{
				get { return SourceColumn.DefaultCellStyle.Format; }
				set { SourceColumn.DefaultCellStyle.Format = value; }
			}

			public bool IsIconOnly
			{
				get
				{
					// Only GridUniversalColumn supports image-only display. Other column types
					// read false and ignore writes, and CustomImageProvider below behaves the same
					// way.
					return SourceColumn is GridUniversalColumn column && column.ImageOnly;
				}
				set
				{
					if (SourceColumn is GridUniversalColumn column)
					{
						column.ImageOnly = value;
					}
				}
			}

			public IImageProvider CustomImageProvider
			{
				get
				{
					return SourceColumn is GridUniversalColumn column
						? column.ImageProvider
						: null;
				}
				set
				{
					if(SourceColumn is GridUniversalColumn column)
					{
						column.ImageProvider = value;
					}
				}
			}

			public ILinkProvider CustomLinkProvider
			{
				get { return null; }
				set { }
			}

			public System.ComponentModel.AttributeCollection Attributes { get; set; }

			public bool UseInSearch { get; set; }

			/// <summary>
			/// Guard.ArgumentNotNull is called before the column is stored, so no proxy is built
			/// without a column.
			/// </summary>
			public ProxyColumn(DataGridViewColumn column)
			{
				Guard.ArgumentNotNull(column, "column");

				SourceColumn = column;
			}

			private static DataGridViewContentAlignment GetAligment(HorizontalAlignment horizontal, VerticalAlignment vertical)
			{
				switch (horizontal)
				{
					case HorizontalAlignment.Center:
						switch (vertical)
						{
							case VerticalAlignment.Middle:
							return DataGridViewContentAlignment.MiddleCenter;
							case VerticalAlignment.Bottom:
							return DataGridViewContentAlignment.BottomCenter;
							default:
							return DataGridViewContentAlignment.TopCenter;
						}

					case HorizontalAlignment.Far:
						switch (vertical)
						{
							case VerticalAlignment.Middle:
							return DataGridViewContentAlignment.MiddleRight;
							case VerticalAlignment.Bottom:
							return DataGridViewContentAlignment.BottomRight;
							default:
							return DataGridViewContentAlignment.TopRight;
						}

					// Near and unknown horizontal values map to Left. For these, an unmatched
					// vertical value falls back to Middle, while Center and Far fall back to
					// Top.
					default:
						switch (vertical)
						{
							case VerticalAlignment.Top:
							return DataGridViewContentAlignment.TopLeft;
							case VerticalAlignment.Bottom:
							return DataGridViewContentAlignment.BottomLeft;
							default:
							return DataGridViewContentAlignment.MiddleLeft;
						}
				}
			}

			/// <summary>
			/// NotSet and all three Left positions fall to the default and read as Near.
			/// </summary>
			private static HorizontalAlignment GetHorizontalAlignment(DataGridViewContentAlignment alignment)
			{
				switch (alignment)
				{
					case DataGridViewContentAlignment.TopCenter:
					case DataGridViewContentAlignment.MiddleCenter:
					case DataGridViewContentAlignment.BottomCenter:
					return HorizontalAlignment.Center;

					case DataGridViewContentAlignment.TopRight:
					case DataGridViewContentAlignment.MiddleRight:
					case DataGridViewContentAlignment.BottomRight:
					return HorizontalAlignment.Far;

					default:
					return HorizontalAlignment.Near;
				}
			}

			/// <summary>
			/// NotSet and the Top positions fall to the default and read as Top.
			/// </summary>
			private static VerticalAlignment GetVerticalAlignment(DataGridViewContentAlignment alignment)
			{
				switch (alignment)
				{
					case DataGridViewContentAlignment.MiddleLeft:
					case DataGridViewContentAlignment.MiddleCenter:
					case DataGridViewContentAlignment.MiddleRight:
					return VerticalAlignment.Middle;

					case DataGridViewContentAlignment.BottomLeft:
					case DataGridViewContentAlignment.BottomCenter:
					case DataGridViewContentAlignment.BottomRight:
					return VerticalAlignment.Bottom;

					default:
					return VerticalAlignment.Top;
				}
			}
		}

		private readonly GridControl _owner;
		private readonly DataGridView _view;
		/// <summary>
		/// Exposes View.Columns as IListColumn items. The constructor hands it CreateProxyColumn,
		/// CreateSourceColumn and GetSourceColumn for the conversions in each direction.
		/// </summary>
		private readonly TransformProxyList<DataGridViewColumn, IListColumn> _columns;

		/// <summary>
		/// Holds the Suspended and pending SelectChanged bits used by BeginSelection, EndSelection
		/// and OnSelectChanged.
		/// </summary>
		private GridViewFlag m_flag;

		/// <summary>
		/// Snapshot of the last reported selection, compared by both selection handlers so one user
		/// action that fires both grid events is reported only once.
		/// </summary>
		int m_lastSelectedCellsCount;
		/// <summary>
		/// Starts at -1 so the first real focused row always counts as a change.
		/// </summary>
		int m_lastFocusedRowIndex = -1;

		public event EventHandler FocusedRowChanged;
		public event EventHandler RowEnter;
		public event EventHandler SelectedRowsChanged;
		public event EventHandler CheckedRowsChanged;

		public event EventHandler CustomRowInsert;
		public event EventHandler CustomRowDelete;

		public event EventHandler LayoutChanged;
		public event EventHandler DataSourceChanged;
		public event MouseEventHandler CellMouseClick;
		public event EventHandler<GridColumnSortEventArgs> ColumnSort;

		public GridControl Owner => _owner;
		public DataGridView View => _view;
		public GridViewType ViewType => GridViewType.Grid;

		public IList<IListColumn> Columns => _columns;

		public GridControlSelectMode SelectMode
		{
			get
			{
				// Of the four modes, only FullRowSelect counts as record selection; every other
				// DataGridView selection mode reads as a cell mode.
				if (View.MultiSelect)
				{
					if (View.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
					{
						return GridControlSelectMode.ManyRecords;
					}
					else
					{
						return GridControlSelectMode.ManyCells;
					}
				}
				else
				{
					if (View.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
					{
						return GridControlSelectMode.OneRecord;
					}
					else
					{
						return GridControlSelectMode.OneCell;
					}
				}
			}
			set
			{
				// A value outside the four listed modes leaves the grid unchanged.
				switch (value)
				{
					case GridControlSelectMode.OneCell:
						View.MultiSelect = false;
						View.SelectionMode = DataGridViewSelectionMode.CellSelect;
						break;
					case GridControlSelectMode.ManyCells:
						View.MultiSelect = true;
						View.SelectionMode = DataGridViewSelectionMode.CellSelect;
						break;
					case GridControlSelectMode.OneRecord:
						View.MultiSelect = false;
						View.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
						break;
					case GridControlSelectMode.ManyRecords:
						View.MultiSelect = true;
						View.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
						break;
				}
			}
		}

		public bool HasCheckedColumn { get; set; }

		public int SelectedRowsCount
		{
			get
			{
				return GetSelectedRowsHandles().Length;
			}
		}

		public int CheckedRowsCount => 0;

		public object FocusedRow
		{
			get
			{
				return GetRow(FocusedRowHandle);
			}
			set
			{
				// Nothing happens when the same item is already focused. An item that is not found
				// gives handle -1, which only clears the selection.
				if (!Equals(FocusedRow, value))
				{
					FocusedRowHandle = GetRowHandle(value);
				}
			}
		}

		public IList<object> SelectedRows
		{
			get { return this.GetSelectedRows(); }
			set { this.SetSelectedRows(value); }
		}

		public IList<object> CheckedRows
		{
			get { return new List<object>(); }
			set { }
		}

		public int FocusedRowHandle
		{
			get
			{
				if(View.CurrentCell != null)
				{
					return View.CurrentCell.RowIndex;
				}
				// Without a current cell, the first row counts as focused when
				// CollectionHelper.FirstOrDefault returns a non-null item from the data source;
				// otherwise the result is -1.
				return View.DataSource != null && CollectionHelper.FirstOrDefault(View.DataSource) != null
					? 0
					: -1;
			}
			set
			{
				// Focusing replaces the whole selection with the row, makes its first visible cell
				// the current cell and scrolls it to the top. An invalid handle just clears the
				// selection.
				if(FocusedRowHandle != value)
				{
					View.ClearSelection();
					if (IsValidRowHandle(value))
					{
						var row = View.Rows[value];
						// Picks the leftmost visible column by display order rather than by index,
						// because the user may have reordered the columns.
						var column = View.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).FirstOrDefault();
						if(column != null)
						{
							View.CurrentCell = row.Cells[column.Index];
						}
						row.Selected = true;
						View.FirstDisplayedScrollingRowIndex = value;
					}
				}
			}
		}

		public int RowCount => View.RowCount;

		public int RowHeight
		{
			get
			{
				return View.RowTemplate.Height;
			}
			set
			{
				View.RowTemplate.Height = value;
			}
		}

		public bool ShowColumns
		{
			get
			{
				return View.ColumnHeadersVisible;
			}
			set
			{
				View.ColumnHeadersVisible = value;
			}
		}

		public bool EnableMasterViewMode
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool Editable
		{
			get
			{
				return !View.ReadOnly;
			}
			set
			{
				View.ReadOnly = !value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				// Reads true only when adding and deleting are both disallowed; the setter always
				// changes both together.
				return !View.AllowUserToAddRows
					&& !View.AllowUserToDeleteRows;
			}
			set
			{
				View.AllowUserToAddRows = !value;
				View.AllowUserToDeleteRows = !value;
			}
		}

		public GridView(GridControl owner, DataGridView view)
		{
			Guard.ArgumentNotNull(owner, "owner");
			Guard.ArgumentNotNull(view, "view");

			_owner = owner;
			_view = view;
			_columns = new TransformProxyList<DataGridViewColumn, IListColumn>(
				View.Columns,
				CreateProxyColumn,
				CreateSourceColumn,
				GetSourceColumn);

			// Each handler below writes state or raises this class's events. The KeyDown handler
			// relies on the ReadOnly setting to decide whether Insert and Delete go to the custom
			// events.
			view.KeyDown += View_KeyDown;
			view.CellMouseClick += View_CellMouseClick;
			view.CellDoubleClick += View_CellDoubleClick;
			view.SelectionChanged += View_SelectionChanged;
			view.CurrentCellChanged += View_CurrentCellChanged;
			view.CellFormatting += View_CellFormatting;
			view.RowPostPaint += View_RowPostPaint;
		}

		private void View_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so only an unmodified Insert or Delete key matches here.
			switch (e.KeyData)
			{
				case Keys.Insert:
					// Insert is routed to CustomRowInsert only when the grid is not adding rows
					// itself.
					if (!View.AllowUserToAddRows)
					{
						OnCustomRowInsert();
					}
					break;
				case Keys.Delete:
					// Delete is raised only when row deletion by the grid is off and some bound
					// item is focused.
					if (!View.AllowUserToDeleteRows && FocusedRow != null)
					{
						OnCustomRowDelete();
					}
					break;
			}
		}

		private void View_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			CellMouseClick?.Invoke(this, e);
		}

		private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header cells report RowIndex -1, so a double click on a header never raises
			// RowEnter.
			if (IsValidRowHandle(e.RowIndex) && RowEnter != null)
			{
				OnRowEnter();
			}
		}

		private void View_SelectionChanged(object sender, EventArgs e)
		{
			var currentRowIndex = FocusedRowHandle;
			var selectedCount = View.SelectedCells.Count;

			// An empty selection is never reported here, while CurrentCellChanged below reports it
			// if the focused row or the count changed.
			if (selectedCount > 0)
			{
				if (currentRowIndex != m_lastFocusedRowIndex
					|| selectedCount != m_lastSelectedCellsCount)
				{
					m_lastFocusedRowIndex = currentRowIndex;
					m_lastSelectedCellsCount = selectedCount;

					OnSelectChanged();
				}
			}
		}

		private void View_CurrentCellChanged(object sender, EventArgs e)
		{
			var currentRowIndex = FocusedRowHandle;
			var selectedCount = View.SelectedCells.Count;

			if (currentRowIndex != m_lastFocusedRowIndex
				|| selectedCount != m_lastSelectedCellsCount)
			{
				m_lastFocusedRowIndex = currentRowIndex;
				m_lastSelectedCellsCount = selectedCount;

				OnSelectChanged();
			}
		}

		private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Header cells (index -1) are skipped, and no tinting happens while the model state is
			// None.
			if (IsValidRowHandle(e.RowIndex) && e.ColumnIndex >= 0)
			{
				var state = Owner.ModelState;
				if(state != null && state.State != DataStateType.None)
				{
					var data = GetRow(e.RowIndex);
					if(data == null)
					{
						// A row with no bound item, such as the new-row line, is painted white.
						e.CellStyle.BackColor = System.Drawing.Color.White;
					}
					else
					{
						// When several state entries match this item, the one with the highest
						// State value wins. RowPostPaint uses the same choice, so fill and border
						// agree.
						var entry = state.DataStates
							.Where(x => x.Data == data)
							.OrderByDescending(x => x.State)
							.FirstOrDefault();

						if (entry != null)
						{
							e.CellStyle.BackColor = ModelStateStyles.GetModeStateFillColor(entry.State, true);
						}
					}
				}
			}
		}

		private void View_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			if (IsValidRowHandle(e.RowIndex))
			{
				var state = Owner.ModelState;
				if(state != null && state.State != DataStateType.None)
				{
					var data = GetRow(e.RowIndex);
					if (data != null)
					{
						var entry = state.DataStates
							.Where(x => x.Data == data)
							.OrderByDescending(x => x.State)
							.FirstOrDefault();

						if (entry != null)
						{
							using (var brush = new System.Drawing.SolidBrush(ModelStateStyles.GetModeStateBorderColor(entry.State, true)))
							{
								// Draws a 3-pixel strip along the row's left edge in the state's
								// border colour; the brush is disposed after each paint.
								e.Graphics.FillRectangle(brush, e.RowBounds.Left, e.RowBounds.Top, 3, e.RowBounds.Height);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Pressing Enter while a cell is being edited only commits the edit and returns false, so
		/// a second Enter is needed to raise RowEnter. It returns true only when a RowEnter handler
		/// exists and its call has been queued.
		/// </summary>
		internal bool TryOnRowEnter()
		{
			if(View.IsCurrentCellInEditMode)
			{
				View.EndEdit();
				return false;
			}
			else
			{
				if (FocusedRow == null)
				{
					return false;
				}

				return OnRowEnter();
			}			
		}

		private bool OnRowEnter()
		{
			// Copying the delegate first means the queued call uses the handlers that were
			// subscribed at this moment.
			var ev = RowEnter;
			if (ev != null)
			{
				View.BeginInvoke(new Action(() => ev.Call(this)));
				return true;
			}

			return false;
		}

		private void OnCustomRowInsert()
		{
			var ev = CustomRowInsert;
			if (ev != null)
			{
				View.BeginInvoke(new Action(() => ev.Call(this)));
			}
		}

		private void OnCustomRowDelete()
		{
			var ev = CustomRowDelete;
			if (ev != null)
			{
				View.BeginInvoke(new Action(() => ev.Call(this)));
			}
		}

		private void OnSelectChanged()
		{
			// While suspended, the change is only remembered in the flag; EndSelection replays it
			// once.
			if (m_flag.HasFlag(GridViewFlag.Suspended))
			{
				m_flag |= GridViewFlag.SelectChanged;
			}
			else
			{
				m_flag &= ~GridViewFlag.SelectChanged;
				// BeginInvoke needs a created window handle, so an uncreated or disposed grid
				// raises both events at once instead. FocusedRowChanged and SelectedRowsChanged
				// are always raised as a pair.
				if (View.Created && !View.IsDisposed)
				{
					View.BeginInvoke(new Action(() =>
					{
						FocusedRowChanged.Call(this);
						SelectedRowsChanged.Call(this);
					}));
				}
				else
				{
					FocusedRowChanged.Call(this);
					SelectedRowsChanged.Call(this);
				}
			}
		}

		public int[] GetSelectedRowsHandles()
		{
			if(View.SelectedCells == null || View.SelectedCells.Count == 0)
			{
				return new int[0];
			}

			// Collapses selected cells to distinct row indexes. For example, cells in rows 2, 2
			// and 5 give {2, 5} and a count of 2. The order of the array is not sorted.
			var handles = new HashSet<int>();
			foreach(DataGridViewCell cell in View.SelectedCells)
			{
				handles.Add(cell.RowIndex);
			}

			return handles.ToArray();
		}

		public int[] GetCheckedRowsHandles()
		{
			return new int[0];
		}

		public void BeginSelection()
		{
			m_flag |= GridViewFlag.Suspended;
		}

		public void EndSelection()
		{
			m_flag &= ~GridViewFlag.Suspended;
			// A pending change is replayed once, however many changes arrived while suspended.
			if (m_flag.HasFlag(GridViewFlag.SelectChanged))
			{
				OnSelectChanged();
			}
		}

		public void SelectRow(int rowHandle)
		{
			if (IsValidRowHandle(rowHandle))
			{
				View.Rows[rowHandle].Selected = true;
			}
		}

		public void UnselectRow(int rowHandle)
		{
			if (IsValidRowHandle(rowHandle))
			{
				View.Rows[rowHandle].Selected = false;
			}
		}

		public void ClearSelection()
		{
			View.ClearSelection();
		}

		public void CheckRow(int rowHandle)
		{
		}

		public void UncheckRow(int rowHandle)
		{
		}

		public void ClearChecked()
		{
		}

		public void ClearSorting()
		{
		}

		public bool IsValidRowHandle(int rowHandle)
		{
			return rowHandle >= 0 && rowHandle < View.RowCount;
		}

		public int GetRowHandle(int dataSourceIndex)
		{
			// The index is looked up in the data source when it is an IList, then mapped to a row
			// through the bound item. Any other source yields a null item, which is looked up like
			// any other.
			var item = View.DataSource is System.Collections.IList list
				? list[dataSourceIndex]
				: null;
			return GetRowHandle(item);
		}

		public int GetRowHandle(object dataSourceItem)
		{
			// Linear scan with Equals, so the first row whose bound item is equal wins, and a
			// missing item returns -1.
			foreach (DataGridViewRow row in View.Rows)
			{
				if (Equals(row.DataBoundItem, dataSourceItem))
				{
					return row.Index;
				}
			}
			return -1;
		}

		public IDictionary<object, int> GetRowHandles()
		{
			Dictionary<object, int> result = new Dictionary<object, int>();

			foreach (DataGridViewRow row in View.Rows)
			{
				// The keys are the bound items, as GetRowHandle(object) takes them. With duplicate
				// items the first row is kept; a row without an item (the new row) is left out.
				var item = row.DataBoundItem;
				if (item != null && !result.ContainsKey(item))
				{
					result.Add(item, row.Index);
				}
			}

			return result;
		}

		public object GetRow(int rowHandle)
		{
			return IsValidRowHandle(rowHandle)
				? View.Rows[rowHandle].DataBoundItem
				: null;
		}

		public void SaveLayoutToStream(System.IO.Stream stream)
		{
		}

		public string SaveLayoutToString()
		{
			return null;
		}

		public void RestoreLayoutFromStream(System.IO.Stream stream)
		{
		}

		public void RestoreLayoutFromString(string layout)
		{
		}

		private static ProxyColumn CreateProxyColumn(DataGridViewColumn column)
		{
			return new ProxyColumn(column);
		}

		/// <summary>
		/// Builds a grid column to suit the incoming column's type and Editable flag. Because the
		/// new proxy wraps that grid column, whatever CloneHelper.ShallowInterfaceUpdate writes to
		/// it goes through the setters above, including the width clamp.
		/// </summary>
		private static DataGridViewColumn CreateSourceColumn(IListColumn column)
		{
			var result = CreateColumn(column.ColumnType, column.Editable);
			var proxy = new ProxyColumn(result);

			CloneHelper.ShallowInterfaceUpdate(column, proxy);

			return result;
		}

		private static DataGridViewColumn GetSourceColumn(IListColumn column)
		{
			// Returns null for any IListColumn that is not one of this class's proxies.
			return column is ProxyColumn proxy
				? proxy.SourceColumn
				: null;
		}

		private static DataGridViewColumn CreateColumn(Type valueType, bool editable)
		{
			// Only editable enum columns get a drop-down. It lists every enum value paired with
			// its display name, binding the value through "Value" and showing "Name". A read-only
			// enum falls through to GridUniversalColumn.
			if (valueType != null && valueType.IsEnum && editable)
			{
				return new DataGridViewComboBoxColumn()
				{
					DataSource = Enum.GetValues(valueType)
						.Cast<object>()
						.Select(x => new ELMEVEX.NamedValue<object>(x, UIMemberDescriptor.Create(x).DisplayName))
						.ToList(),
					ValueMember = "Value",
					DisplayMember = "Name",
					FlatStyle = FlatStyle.Flat
				};
			}
			else if (valueType != null && valueType == typeof(bool))
			{
				// The false argument makes the check box two-state, with no indeterminate value.
				return new DataGridViewCheckBoxColumn(false);
			}
			else
			{
				return new GridUniversalColumn();
			}
		}
	}
}
