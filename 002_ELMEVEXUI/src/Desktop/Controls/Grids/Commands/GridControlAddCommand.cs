namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda dodawania elementu do listy.
    /// </summary>
    internal class GridControlAddCommand : CollectionCommandBase
    {
        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            // A read-only control never offers Add, whatever the data source allows.
            if (parameter.ReadOnly || !CanAdd(parameter.DataSource))
            {
                return UICommandStatus.UnavailableStatus;
            }

            return UICommandStatus.AvailableStatus;
        }

        /// <summary>
        /// Wykonuje komendę.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        public override void Execute(IListBaseControl parameter)
        {
            // This can open a type menu and return before anything has been added.
            Add(parameter, parameter.DataSource);
        }
    }
}
