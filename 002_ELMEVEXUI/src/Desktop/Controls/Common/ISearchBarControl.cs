/*
 * Search bar control contract with a string value that can be read and written.
 */
namespace ELMEVEX.UI.Desktop.Controls.Common
{
    public interface ISearchBarControl : IControl
    {
        string Value { get; set; }
    }
}
