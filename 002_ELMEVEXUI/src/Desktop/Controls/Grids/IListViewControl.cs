/*
 * List control whose items are built from a section view model used as a template.
 */
using ELMEVEX.UI.Design.ViewModels;

namespace ELMEVEX.UI.Desktop.Controls.Grids
{
    public interface IListViewControl : IListBaseControl
    {
        UISectionModel ItemTemplate { get; set; }
    }
}
