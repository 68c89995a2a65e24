namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda dodawania brata.
    /// </summary>
    internal class TreeListControlAddCommand : TreeListControlAddCommandBase
    {
        /// <summary>
        /// Pobierz źródło danych dla kolekcji z drzewa.
        /// </summary>
        /// <param name="control">Kontrolka drzewa.</param>
        /// <returns>Źródło zawierające kolekcję danych.</returns>
        protected override object GetDataSource(ITreeListControl control)
        {
            // With a focused row the new item becomes a sibling in that row's owner collection;
            // without one it goes to the root data source.
            object focusedRow = control.FocusedRow;
            if (focusedRow != null)
            {
                return control.GetOwnerCollection(focusedRow);
            }

            return control.DataSource;
        }
    }
}
