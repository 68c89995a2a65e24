/*
 * Typed list of grid elements that keeps each item's GridView link in step with membership.
 * Inserting or replacing an item attaches it to the owning grid, and removing or clearing detaches
 * it. Validation is delegated to the grid, and OnItemPrepare lets subclasses adjust an item right
 * after it is attached.
 */
namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewElementCollection<T>
    : ELMEVEX.Collections.ObjectModel.ListCollection<T>
    where T : GridViewElement
    {
        private readonly GridViewControl _gridView;

        protected GridViewControl GridView
        {
            get { return _gridView; }
        }

        internal GridViewElementCollection(GridViewControl gridView)
        {
            ELMEVEX.Utils.Guard.ArgumentNotNull(gridView, "gridView");

            _gridView = gridView;
        }

        protected override void OnValidate(T value)
        {
            GridView.ValidateElement(value);
        }

        protected virtual void OnItemPrepare(T value)
        {
        }

        protected override void OnSet(int index, T oldValue, T newValue)
        {
            // The replaced item is detached before the new one is attached and prepared.
            oldValue.GridView = null;
            newValue.GridView = GridView;

            OnItemPrepare(newValue);
        }

        protected override void OnInsert(int index, T value)
        {
            value.GridView = GridView;

            OnItemPrepare(value);
        }

        protected override void OnRemove(int index, T value)
        {
            value.GridView = null;
        }

        protected override void OnClear()
        {
            using (var e = GetEnumerator())
            {
                while (e.MoveNext())
                {
                    e.Current.GridView = null;
                }
            }
        }
    }
}
