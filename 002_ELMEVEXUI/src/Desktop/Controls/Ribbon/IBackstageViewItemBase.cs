namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Common base of the items of a backstage view: tabs, buttons and separators.
    /// </summary>
    public interface IBackstageViewItemBase
    {
    }
}
