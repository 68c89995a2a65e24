using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Controls;
using ELMEVEX.Data;
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Grids;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
    /// <summary>
    /// Represents a grid control: a bordered panel hosting a DataGridView that is driven through a
    /// single <see cref="GridView"/>. The grid is bound to its data source through a
    /// <see cref="BindingSource"/>, and its columns are built from the
    /// <see cref="UIListColumnAttribute"/> marks of the item type.
    /// </summary>
    public class GridControl : ColorPanel, IGridControl
    {
        #region Nested types

        /// <summary>
        /// DataGridView that hands the Enter key to the owning grid, so Enter raises RowEnter
        /// instead of moving to the next row.
        /// </summary>
        private sealed class GridDataGridView : DataGridView
        {
            private readonly GridControl _owner;

            public GridDataGridView(GridControl owner)
            {
                _owner = owner;
                DoubleBuffered = true;
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if (keyData == Keys.Enter && _owner.ProcessEnterKey())
                {
                    return true;
                }

                return base.ProcessDialogKey(keyData);
            }

            protected override bool ProcessDataGridViewKey(KeyEventArgs e)
            {
                if (e.KeyData == Keys.Enter && _owner.ProcessEnterKey())
                {
                    return true;
                }

                return base.ProcessDataGridViewKey(e);
            }
        }

        #endregion

        #region Fields

        private static readonly GridViewType[] _supportedViewTypes = { GridViewType.Grid };

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        private readonly GridDataGridView _dgv;
        private readonly GridView _mainView;
        private readonly BindingSource _bindingSource;

        /// <summary>
        /// The object set through DataSource; the BindingSource holds either this object or, while
        /// a find filter is active, a filtered copy of its items.
        /// </summary>
        private object _dataSource;

        /// <summary>
        /// Item type the current columns were built for; columns are rebuilt only when it changes.
        /// </summary>
        private Type _columnsItemType;

        private ModelState _modelState;
        private string _findFilterText;
        private bool _isFiltered;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="ModelState"/> property changed.
        /// </summary>
        public event EventHandler ModelStateChanged;

        /// <summary>
        /// Occurs when the value of the <see cref="DataSource"/> property changed.
        /// </summary>
        public event EventHandler DataSourceChanged;

        /// <summary>
        /// Occurs when the focused row of the main view changed.
        /// </summary>
        public event EventHandler FocusedRowChanged;

        /// <summary>
        /// Occurs when the selected rows of the main view changed.
        /// </summary>
        public event EventHandler SelectedRowsChanged;

        /// <summary>
        /// Occurs when the value of the <see cref="FindFilterText"/> property changed.
        /// </summary>
        public event EventHandler FindFilterTextChanged;

        /// <summary>
        /// Occurs when the user enters a row (Enter key or double click).
        /// </summary>
        public event EventHandler RowEnter;

        /// <summary>
        /// Occurs when the user asks to insert a row (Insert key) while the grid itself does not
        /// add rows.
        /// </summary>
        public event EventHandler CustomRowInsert;

        /// <summary>
        /// Occurs when the user asks to delete the focused row (Delete key) while the grid itself
        /// does not delete rows.
        /// </summary>
        public event EventHandler CustomRowDelete;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridControl"/> class: a read-only grid that
        /// selects whole rows, several at a time.
        /// </summary>
        public GridControl()
        {
            _bindingSource = new BindingSource();
            _modelState = ModelState.Empty;

            _dgv = new GridDataGridView(this)
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackgroundColor = System.Drawing.SystemColors.Window,
                AutoGenerateColumns = false,
                RowHeadersVisible = false,
                AllowUserToResizeRows = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = true,
                DataSource = _bindingSource
            };

            _dgv.CellFormatting += Dgv_CellFormatting;

            _mainView = new GridView(this, _dgv);
            _mainView.FocusedRowChanged += (sender, e) => FocusedRowChanged?.Invoke(this, EventArgs.Empty);
            _mainView.SelectedRowsChanged += (sender, e) => SelectedRowsChanged?.Invoke(this, EventArgs.Empty);
            _mainView.RowEnter += (sender, e) => RowEnter?.Invoke(this, EventArgs.Empty);
            _mainView.CustomRowInsert += (sender, e) => CustomRowInsert?.Invoke(this, EventArgs.Empty);
            _mainView.CustomRowDelete += (sender, e) => CustomRowDelete?.Invoke(this, EventArgs.Empty);

            Controls.Add(_dgv);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the hosted DataGridView.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataGridView DGV
        {
            get { return _dgv; }
        }

        /// <summary>
        /// Gets the top view of the grid; it is the only view, so it is also the focused one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridView MainView
        {
            get { return _mainView; }
        }

        IGridView IGridControl.MainView
        {
            get { return _mainView; }
        }

        IGridView IGridControl.FocusedView
        {
            get { return _mainView; }
        }

        /// <summary>
        /// Gets the view types this grid can show: only the plain grid.
        /// </summary>
        public GridViewType[] SupportedViewTypes
        {
            get { return (GridViewType[])_supportedViewTypes.Clone(); }
        }

        /// <summary>
        /// Gets the type of the main view. Only <see cref="GridViewType.Grid"/> can be set; other
        /// types throw <see cref="NotSupportedException"/>.
        /// </summary>
        public GridViewType MainViewType
        {
            get { return GridViewType.Grid; }
            set
            {
                if (value != GridViewType.Grid)
                {
                    throw new NotSupportedException("View type " + value + " is not supported.");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a print preview can be shown; this grid has none.
        /// </summary>
        public bool SupportPrintPreview
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the list shown by the grid. Any list, list source or sequence is accepted;
        /// null empties the grid. Columns are rebuilt when the item type changes.
        /// </summary>
        [DefaultValue(null)]
        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (ReferenceEquals(_dataSource, value))
                {
                    return;
                }

                DetachSource(_dataSource);
                _dataSource = value;
                AttachSource(_dataSource);

                RebuildColumns();
                BindRows();

                DataSourceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the data item of the focused row, or null when no row is focused.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object FocusedRow
        {
            get
            {
                SyncPlainList(false);
                return _mainView.FocusedRow;
            }
            set
            {
                SyncPlainList(true);
                _mainView.FocusedRow = value;
            }
        }

        /// <summary>
        /// Gets or sets the data items of the selected rows. With no selection the focused row is
        /// returned.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<object> SelectedRows
        {
            get
            {
                SyncPlainList(false);
                return _mainView.SelectedRows;
            }
            set { _mainView.SelectedRows = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cells can be edited.
        /// </summary>
        public bool Editable
        {
            get { return _mainView.Editable; }
            set { _mainView.Editable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether rows can neither be added nor removed.
        /// </summary>
        public bool ReadOnly
        {
            get { return _mainView.ReadOnly; }
            set { _mainView.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main view shows a check column.
        /// </summary>
        public bool HasCheckedColumn
        {
            get { return _mainView.HasCheckedColumn; }
            set { _mainView.HasCheckedColumn = value; }
        }

        /// <summary>
        /// Gets or sets the search text. Only rows whose searchable columns contain every word of
        /// the text are shown; null or white space shows all rows.
        /// </summary>
        [DefaultValue(null)]
        public string FindFilterText
        {
            get { return _findFilterText; }
            set
            {
                if (_findFilterText == value)
                {
                    return;
                }

                _findFilterText = value;
                BindRows();

                FindFilterTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the validation state of the shown items; rows with a state are coloured by
        /// the main view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ModelState ModelState
        {
            get { return _modelState; }
            set
            {
                if (_modelState == value)
                {
                    return;
                }

                _modelState = value;
                _dgv.Invalidate();

                ModelStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the resolver that opens link values of the grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILinkResolver LinkResolver { get; set; }

        /// <summary>
        /// Gets or sets the context that executes links on behalf of the grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICommandExecutionContext CommandExecutionContext { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Not supported; check <see cref="SupportPrintPreview"/> first.
        /// </summary>
        public void ShowPrintPreview()
        {
            throw new NotSupportedException("Print preview is not supported by " + GetType().Name + ".");
        }

        /// <summary>
        /// Enter in edit mode only commits the edit; otherwise it raises RowEnter when a handler
        /// is attached. Returns true when the key was used.
        /// </summary>
        private bool ProcessEnterKey()
        {
            bool editing = _dgv.IsCurrentCellInEditMode;
            return _mainView.TryOnRowEnter() || editing;
        }

        /// <summary>
        /// A column without a field (such as the single column made for items without column
        /// marks) shows the row item itself.
        /// </summary>
        private void Dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex == _dgv.NewRowIndex)
            {
                return;
            }

            DataGridViewColumn column = _dgv.Columns[e.ColumnIndex];
            if (string.IsNullOrEmpty(column.DataPropertyName) && e.Value == null)
            {
                object item = _mainView.GetRow(e.RowIndex);
                if (item != null)
                {
                    e.Value = Convert.ToString(item, CultureInfo.CurrentCulture);
                    e.FormattingApplied = true;
                }
            }
        }

        private void AttachSource(object source)
        {
            if (source is IBindingList bindingList)
            {
                bindingList.ListChanged += Source_ListChanged;
            }
            else if (source is INotifyCollectionChanged notifyCollection)
            {
                notifyCollection.CollectionChanged += Source_CollectionChanged;
            }
        }

        private void DetachSource(object source)
        {
            if (source is IBindingList bindingList)
            {
                bindingList.ListChanged -= Source_ListChanged;
            }
            else if (source is INotifyCollectionChanged notifyCollection)
            {
                notifyCollection.CollectionChanged -= Source_CollectionChanged;
            }
        }

        /// <summary>
        /// A binding list notifies the BindingSource itself, so only the filtered copy has to be
        /// rebuilt here.
        /// </summary>
        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_isFiltered && e.ListChangedType != ListChangedType.ItemChanged)
            {
                RunOnUIThread(() => BindRows());
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunOnUIThread(() => BindRows(true));
        }

        private void RunOnUIThread(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// A plain list raises no change events, so items added, removed or moved directly (for
        /// example by the list commands) are not seen by the rows. The rows are rebuilt when the
        /// row count no longer matches the list, or always when <paramref name="always"/> is set:
        /// the commands focus the added or moved item, and a move keeps the count.
        /// </summary>
        private void SyncPlainList(bool always)
        {
            if (_isFiltered || !(_dataSource is IList list) || _dataSource is IBindingList || _dataSource is INotifyCollectionChanged)
            {
                return;
            }

            // The new-item row is the last row without a data item (Mono reports a NewRowIndex
            // while binding, before that row exists).
            int rowCount = _dgv.RowCount - (_dgv.RowCount > 0 && _dgv.Rows[_dgv.RowCount - 1].DataBoundItem == null ? 1 : 0);
            if (always || rowCount != list.Count)
            {
                BindRows(true);
            }
        }

        /// <summary>
        /// Binds the rows to the given list. The current cell is dropped and the rows are emptied
        /// first, so the grid does not try to keep a current row that may no longer exist.
        /// </summary>
        private void Rebind(object list)
        {
            if (_dgv.IsCurrentCellInEditMode)
            {
                _dgv.EndEdit();
            }

            // The new-item row is dropped while the rows are empty: Mono's grid would make it
            // current and move the empty list to position 0, which throws.
            bool allowAdd = _dgv.AllowUserToAddRows;
            _dgv.AllowUserToAddRows = false;
            _dgv.CurrentCell = null;
            // The grid lets go of the binding source while its list changes and takes it back
            // after: Mono's DataGridView binds its columns only when its own DataSource is set.
            _dgv.DataSource = null;
            _bindingSource.DataSource = null;
            _dgv.AllowUserToAddRows = allowAdd;
            _bindingSource.DataSource = list;
            _dgv.DataSource = _bindingSource;
        }

        /// <summary>
        /// Replaces the columns with the ones described by the item type of the data source. A
        /// null data source or an unchanged item type keeps the current columns.
        /// </summary>
        private void RebuildColumns()
        {
            if (_dataSource == null)
            {
                return;
            }

            Type itemType = ListBindingHelper.GetListItemType(_dataSource);
            if (itemType == null || itemType == _columnsItemType)
            {
                return;
            }

            _columnsItemType = itemType;

            _mainView.Columns.Clear();
            foreach (ListColumn column in GridViewExtensions.CreateColumnsFromDataSource(_dataSource))
            {
                _mainView.Columns.Add(column);
            }
        }

        /// <summary>
        /// Binds the rows: the data source itself, or while a find filter is set, an array of the
        /// item type holding only the matching items. The focused item is kept when it is still
        /// shown. An unchanged, unfiltered data source is bound again only when
        /// <paramref name="refresh"/> is set.
        /// </summary>
        private void BindRows(bool refresh = false)
        {
            string[] words = string.IsNullOrWhiteSpace(_findFilterText)
                ? new string[0]
                : _findFilterText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            object focusedRow = _dgv.RowCount > 0 ? _mainView.FocusedRow : null;

            if (words.Length == 0 || _dataSource == null)
            {
                _isFiltered = false;
                if (refresh || !ReferenceEquals(_bindingSource.DataSource, _dataSource))
                {
                    Rebind(_dataSource);
                }
            }
            else
            {
                _isFiltered = true;
                Rebind(CreateFilteredList(words));
            }

            if (focusedRow != null)
            {
                int handle = _mainView.GetRowHandle(focusedRow);
                if (handle >= 0)
                {
                    _mainView.FocusedRowHandle = handle;
                }
            }
        }

        /// <summary>
        /// An array of the item type keeps the item properties, so the bound columns still find
        /// their fields.
        /// </summary>
        private Array CreateFilteredList(string[] words)
        {
            Type itemType = ListBindingHelper.GetListItemType(_dataSource) ?? typeof(object);
            PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(_dataSource);
            IList<PropertyDescriptor> searchProperties = GetSearchProperties(properties);

            var items = new List<object>();
            if (ListBindingHelper.GetList(_dataSource) is IEnumerable list)
            {
                foreach (object item in list)
                {
                    if (item != null && words.All(word => searchProperties.Any(p => Contains(item, p, word))))
                    {
                        items.Add(item);
                    }
                }
            }

            Array result = Array.CreateInstance(itemType, items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                result.SetValue(items[i], i);
            }

            return result;
        }

        /// <summary>
        /// Columns marked for search are searched; when none is marked, every visible column is.
        /// </summary>
        private IList<PropertyDescriptor> GetSearchProperties(PropertyDescriptorCollection properties)
        {
            var columns = _mainView.Columns.Where(x => !string.IsNullOrEmpty(x.FieldName)).ToList();
            var searchColumns = columns.Where(x => x.UseInSearch).ToList();
            if (searchColumns.Count == 0)
            {
                searchColumns = columns.Where(x => x.Visible).ToList();
            }

            return searchColumns
                .Select(x => properties.Find(x.FieldName, false))
                .Where(x => x != null)
                .ToList();
        }

        private static bool Contains(object item, PropertyDescriptor property, string word)
        {
            object value = property.GetValue(item);
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            return text != null && text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachSource(_dataSource);
                _bindingSource.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Implementation of IControl

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
