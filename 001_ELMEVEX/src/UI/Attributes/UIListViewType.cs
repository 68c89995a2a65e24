/*
 * Lists list display modes: a plain list or a list with details.
 */
namespace ELMEVEX.UI.Attributes
{
    public enum UIListViewType
    {
        List,
        ListWithDetails
    }
}
