namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Recent-view item shown as a button.
    /// </summary>
    public interface IRecentViewButtonItem : IRecentViewItem
    {
    }
}
