namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Common base of the items of a recent view: tabs, labels, buttons and separators.
    /// </summary>
    public interface IRecentViewItemBase
    {
    }
}
