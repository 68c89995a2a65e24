namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda dodawania drzewa.
    /// </summary>
    internal abstract class TreeListControlAddCommandBase : CollectionCommandBase
    {
        /// <summary>
        /// Pobierz źródło danych dla kolekcji z drzewa.
        /// </summary>
        /// <param name="control">Kontrolka drzewa.</param>
        /// <returns>Źródło zawierające kolekcję danych.</returns>
        protected abstract object GetDataSource(ITreeListControl control);

        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            // Non-tree controls and read-only controls never offer this command.
            ITreeListControl control = parameter as ITreeListControl;
            if (control != null && !parameter.ReadOnly)
            {
                // The target collection depends on the subclass and may be null, and CanAdd
                // receives it as it is.
                object datasource = GetDataSource(control);
                if (CanAdd(datasource))
                {
                    return UICommandStatus.AvailableStatus;
                }
            }

            return UICommandStatus.UnavailableStatus;
        }

        /// <summary>
        /// Wykonuje komendę.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        public override void Execute(IListBaseControl parameter)
        {
            ITreeListControl control = parameter as ITreeListControl;
            // The same checks run again at execution time because the control's state may have
            // changed since the status was read.
            if (control != null && !parameter.ReadOnly)
            {
                object datasource = GetDataSource(control);
                Add(parameter, datasource);
            }
        }
    }
}
