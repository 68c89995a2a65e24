using System.Collections;

namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda usuwania elementu z listy.
    /// </summary>
    internal class GridControlRemoveCommand : CollectionCommandBase
    {
        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            // Removal needs a focused row, an editable control and a data source that allows
            // removal; the returned status asks the user before Execute runs.
            if (!parameter.ReadOnly && parameter.DataSource.AllowRemove() && parameter.FocusedRow != null)
            {
                return CreateRemovePromptStatus();
            }

            return UICommandStatus.UnavailableStatus;
        }

        /// <summary>
        /// Wykonuje komendę.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        public override void Execute(IListBaseControl parameter)
        {
            // Execute checks again for a list and a focused row because the data source may not be
            // an IList even when the status allowed removal.
            IList items = parameter.DataSource as IList;
            object item = parameter.FocusedRow;
            if (items == null || item == null)
            {
                return;
            }

            items.Remove(item);
            // The row that took the removed item's place is focused, as add and move focus their
            // item, so a control over a plain list (which raises no change events) sees the change.
            SelectItem(parameter, parameter.FocusedRow);
        }
    }
}
