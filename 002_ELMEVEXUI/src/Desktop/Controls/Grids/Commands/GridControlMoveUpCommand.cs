namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda zmieniająca pierwszeństwa wierszy listy.
    /// </summary>
    internal class GridControlMoveUpCommand : CollectionCommandBase
    {
        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            // The focused row is what moves; with no focused row, or when it is already first, the
            // command is unavailable.
            if (parameter.ReadOnly || !CanMoveUp(parameter.DataSource, parameter.FocusedRow))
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
            MoveUp(parameter, parameter.DataSource, parameter.FocusedRow);
        }
    }
}
