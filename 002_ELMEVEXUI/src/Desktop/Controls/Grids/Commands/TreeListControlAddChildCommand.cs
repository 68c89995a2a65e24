namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda dodawania dziecka.
    /// </summary>
    internal class TreeListControlAddChildCommand : TreeListControlAddCommandBase
    {
        /// <summary>
        /// Pobierz źródło danych dla kolekcji z drzewa.
        /// </summary>
        /// <param name="control">Kontrolka drzewa.</param>
        /// <returns>Źródło zawierające kolekcję danych.</returns>
        protected override object GetDataSource(ITreeListControl control)
        {
            // With a focused row the new item goes into that row's children; without one it goes
            // to the root data source.
            object focusedRow = control.FocusedRow;
            if (focusedRow != null)
            {
                return control.GetChildCollection(focusedRow);
            }

            return control.DataSource;
        }
    }
}
