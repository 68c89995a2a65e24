/*
 * Header sections for one side of the grid: each item that is added or replaced takes the
 * collection's orientation, and any change to the list is reported to the grid through
 * OnSectionsChanged.
 */
namespace ELMEVEX.UI.WPF.Controls.GridView
{
    public class GridViewHeaderSectionCollection
    : GridViewElementCollection<GridViewHeaderSection>
    {
        private readonly Orientation _orientation;

        private Orientation Orientation
        {
            get { return _orientation; }
        }

        internal GridViewHeaderSectionCollection(GridViewControl gridView, Orientation orientation): base(gridView)
        {
            _orientation = orientation;
        }

        protected override void OnItemPrepare(GridViewHeaderSection value)
        {
            value.Orientation = Orientation;
        }

        protected override void OnListChanged()
        {
            GridView.OnSectionsChanged();
        }
    }
}
