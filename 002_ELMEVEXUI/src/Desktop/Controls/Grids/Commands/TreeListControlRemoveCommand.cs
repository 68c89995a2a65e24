/*
 * Removes the focused tree row from the list that holds it, and offers the removal as a
 * confirmation prompt only when the control is a tree, is not read-only, has a focused row, and
 * that row's owning list allows removal. GetStatus and Execute both find that list through
 * GetOwnerCollection, so which list is changed follows its rules for virtual and non-virtual mode.
 */
using System.Collections;

namespace ELMEVEX.UI.Desktop.Controls.Grids.Commands
{
    /// <summary>
    /// Komenda usuwania elementu z drzewa.
    /// </summary>
    internal class TreeListControlRemoveCommand : CollectionCommandBase
    {
        /// <summary>
        /// Pobiera informacje o statusie komendy.
        /// </summary>
        /// <param name="parameter">Parametr wykonania komendy.</param>
        /// <returns>Informacja o statusie komendy.</returns>
        public override IUICommandStatus GetStatus(IListBaseControl parameter)
        {
            ITreeListControl control = parameter as ITreeListControl;
            object focusedRow = parameter.FocusedRow;
            if (control != null && !parameter.ReadOnly && focusedRow != null)
            {
                // Outside virtual mode this is the whole data source; in virtual mode it is null
                // when the field names are unset or the row has no parent.
                IList ownerCollection = control.GetOwnerCollection(focusedRow);
                if (ownerCollection != null && ownerCollection.AllowRemove())
                {
                    return CreateRemovePromptStatus();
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
            object focusedRow = parameter.FocusedRow;
            if (control == null || focusedRow == null)
            {
                return;
            }

            // Execute repeats neither the ReadOnly nor the AllowRemove check, so it relies on
            // GetStatus having made the command available first.
            IList ownerCollection = control.GetOwnerCollection(focusedRow);
            ownerCollection.Remove(focusedRow);
        }
    }
}
