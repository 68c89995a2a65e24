/*
 * Grid contracts: a control exposing its main and focused views, print preview and selection, and
 * a view addressing rows by integer handles. A view maps data items or indexes to handles, reports
 * focus, selection and check state as both handle arrays and row lists, and raises events when
 * those change. Layout can be saved and restored through a stream or a string.
 */
using System.Windows;
using ELMEVEX.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ELMEVEX.UI.Commands;

namespace ELMEVEX.UI.Desktop.Controls.Grids {
    /// <summary>
    /// Four view types; a control lists those it can show in SupportedViewTypes.
    /// </summary>
    public enum GridViewType {
        Grid,
        Layout,
        Card,
        Tile
    }

    /// <summary>
    /// OneRecord and ManyRecords select rows, OneCell and ManyCells select cells, and CheckBoxes
    /// selects by checking rows.
    /// </summary>
    public enum GridControlSelectMode {
        OneRecord,
        ManyRecords,
        OneCell,
        ManyCells,
        CheckBoxes
    }

    /// <summary>
    /// Combines the list base, IControl, model-state presenter and command executor contracts, and
    /// adds view and print preview access.
    /// </summary>
    public interface IGridControl : IListBaseControl, IControl, ELMEVEX.ComponentModel.IModelStatePresenter, ELMEVEX.UI.Commands.ICommandExecutor {

        /// <summary>
        /// An array of view types, checked before MainViewType is assigned.
        /// </summary>
        GridViewType[] SupportedViewTypes { get; }

        bool SupportPrintPreview { get; }

        IGridView MainView { get; }

        GridViewType MainViewType { get; set; }

        IGridView FocusedView { get; }

        bool ShowBorder { get; set; }

        IList<object> SelectedRows { get; set; }

        bool HasCheckedColumn { get; set; }

        ILinkResolver LinkResolver { get; set; }

        void ShowPrintPreview();
    }
    /// <summary>
    /// A view over rows: focus, selection and checked rows, columns, and layout state.
    /// </summary>
    public interface IGridView {

        event EventHandler FocusedRowChanged;

        event EventHandler SelectedRowsChanged;

        event EventHandler CheckedRowsChanged;

        event EventHandler RowEnter;

        event EventHandler CustomRowInsert;

        event EventHandler CustomRowDelete;

        event EventHandler LayoutChanged;

        event EventHandler DataSourceChanged;

        event MouseEventHandler CellMouseClick;

        event EventHandler<GridColumnSortEventArgs> ColumnSort;

        GridViewType ViewType { get; }

        GridControlSelectMode SelectMode { get; set; }

        bool HasCheckedColumn { get; set; }

        /// <summary>
        /// SelectedRowsCount and CheckedRowsCount are read-only counts, separate from the lists.
        /// </summary>
        int SelectedRowsCount { get; }

        int CheckedRowsCount { get; }

        object FocusedRow { get; set; }

        IList<object> SelectedRows { get; set; }

        IList<object> CheckedRows { get; set; }

        /// <summary>
        /// A row handle is an int, not a data-source index; GetRowHandle converts an item or index
        /// to one, and GetRow goes back to the item.
        /// </summary>
        int FocusedRowHandle { get; set; }

        int RowHeight { get; set; }

        int RowCount { get; }

        bool Editable { get; set; }

        bool ReadOnly { get; set; }

        bool ShowColumns { get; set; }

        bool EnableMasterViewMode { get; set; }

        IList<IListColumn> Columns { get; }

        int[] GetSelectedRowsHandles();

        /// <summary>
        /// BeginSelection and EndSelection bracket calls such as SelectRow and UnselectRow.
        /// </summary>
        void BeginSelection();

        void EndSelection();

        void SelectRow(int rowHandle);

        void UnselectRow(int rowHandle);

        void ClearSelection();

        void ClearSorting();

        int[] GetCheckedRowsHandles();

        void CheckRow(int rowHandle);

        void UncheckRow(int rowHandle);

        void ClearChecked();

        /// <summary>
        /// Tests a handle before it is passed to GetRow, SelectRow or CheckRow.
        /// </summary>
        bool IsValidRowHandle(int rowHandle);

        int GetRowHandle(object dataSourceItem);

        int GetRowHandle(int dataSourceIndex);

        /// <summary>
        /// One call returning every data item with its handle, instead of calling GetRowHandle per
        /// item.
        /// </summary>
        IDictionary<object, int> GetRowHandles();

        object GetRow(int rowHandle);

        /// <summary>
        /// Two layout formats, stream and string, each with a matching restore method.
        /// </summary>
        void SaveLayoutToStream(System.IO.Stream stream);

        string SaveLayoutToString();

        void RestoreLayoutFromStream(System.IO.Stream stream);

        void RestoreLayoutFromString(string layout);
    }
}
