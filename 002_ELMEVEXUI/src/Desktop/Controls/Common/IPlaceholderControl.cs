namespace ELMEVEX.UI.Desktop.Controls.Common
{
    /// <summary>
    /// Empty control standing in for a nested view until the view is put in its place.
    /// </summary>
    public interface IPlaceholderControl : IControl
    {
    }
}
