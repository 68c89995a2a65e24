namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda zmieniająca pierwszeństwa wierszy listy.
    /// </summary>
    internal class GridControlMoveDownCommand : CollectionCommandBase
    {
        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            // The focused row is what moves; with no focused row the command is unavailable.
            if (parameter.ReadOnly || !CanMoveDown(parameter.DataSource, parameter.FocusedRow))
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
            // After the move the moved row stays focused, so repeated commands keep moving the
            // same item.
            MoveDown(parameter, parameter.DataSource, parameter.FocusedRow);
        }
    }
}
