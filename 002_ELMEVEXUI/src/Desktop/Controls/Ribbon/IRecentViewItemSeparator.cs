namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Separator line between recent-view items.
    /// </summary>
    public interface IRecentViewItemSeparator : IRecentViewItemBase
    {
    }
}
