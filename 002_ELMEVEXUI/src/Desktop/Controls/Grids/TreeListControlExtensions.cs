/*
 * Finds, for a tree row, the list that contains it and the list of its children. Outside virtual
 * mode both methods return the control's data source as an IList, so the tree is handled as one
 * flat list. In virtual mode they walk the row objects through properties whose names come from
 * ParentFieldName and ChildNodesFieldName. Null means no list was found.
 */
using System.Collections;
using ELMEVEX.Reflection;

namespace ELMEVEX.UI.Desktop.Controls.Grids
{
    /// <summary>
    /// Metody rozszerzające przydatne do implementowania drzew.
    /// </summary>
    public static class TreeListControlExtensions
    {
        /// <summary>
        /// Zwróć kolekcję właściciela wiersza.
        /// </summary>
        /// <param name="control">Interfejs kontrolki do zarządzania drzewem.</param>
        /// <param name="rowData">Dane wiersza drzewa.</param>
        /// <returns>Kolekcja właściciela.</returns>
        public static IList GetOwnerCollection(this ITreeListControl control, object rowData)
        {
            if (!control.IsVirtualMode)
            {
                return control.DataSource as IList;
            }

            if (string.IsNullOrEmpty(control.ParentFieldName) || string.IsNullOrEmpty(control.ChildNodesFieldName))
            {
                return null;
            }

            IList rootCollection = control.DataSource as IList;
            // Rows at the top level are found in the data source itself before the parent is read,
            // so they resolve even when their parent property is null.
            if (rootCollection != null && rootCollection.Contains(rowData))
            {
                return rootCollection;
            }

            // For other rows, the owner is the parent's child list: from the row to its parent
            // through ParentFieldName, then to that parent's ChildNodesFieldName value. A value
            // that is not an IList gives null.
            object parentData = Property.GetValue(rowData, control.ParentFieldName, false);
            if (parentData == null)
            {
                return null;
            }

            IList ownerCollection = Property.GetValue(parentData, control.ChildNodesFieldName, false) as IList;
            if (ownerCollection == null)
            {
                return null;
            }

            return ownerCollection;
        }

        /// <summary>
        /// Zwróć kolekcję dzieci dla wiersza.
        /// </summary>
        /// <param name="control">Interfejs kontrolki do zarządzania drzewem.</param>
        /// <param name="rowData">Dane wiersza drzewa.</param>
        /// <returns>Kolekcja dzieci.</returns>
        public static IList GetChildCollection(this ITreeListControl control, object rowData)
        {
            if (!control.IsVirtualMode)
            {
                return control.DataSource as IList;
            }

            if (string.IsNullOrEmpty(control.ChildNodesFieldName))
            {
                return null;
            }

            // Only ChildNodesFieldName is needed here, because the value is read straight from the
            // row itself.
            IList ownerCollection = Property.GetValue(rowData, control.ChildNodesFieldName, false) as IList;
            if (ownerCollection == null)
            {
                return null;
            }

            return ownerCollection;
        }
    }
}
