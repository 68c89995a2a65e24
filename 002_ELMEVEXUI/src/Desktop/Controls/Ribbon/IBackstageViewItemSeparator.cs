namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Separator line between backstage view items.
    /// </summary>
    public interface IBackstageViewItemSeparator : IBackstageViewItemBase
    {
    }
}
