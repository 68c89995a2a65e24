/*
 * Shared base for list controls: data source, focused row, find filter text, edit flags, and
 * change events.
 */
using System;
using System.ComponentModel;

namespace ELMEVEX.UI.Desktop.Controls.Grids {
    public interface IListBaseControl : IControl, ELMEVEX.ComponentModel.IModelStatePresenter {

        event EventHandler ModelStateChanged;

        event EventHandler DataSourceChanged;

        bool Editable { get; set; }

        bool ReadOnly { get; set; }

        /// <summary>
        /// DataSource is object-typed, so any list shape can be assigned; DataSourceChanged reports
        /// replacement.
        /// </summary>
        object DataSource { get; set; }

        object FocusedRow { get; set; }

        string FindFilterText { get; set; }
    }
}
