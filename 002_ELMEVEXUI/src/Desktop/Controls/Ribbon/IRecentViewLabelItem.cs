namespace ELMEVEX.UI.Desktop.Controls.Ribbon
{
    /// <summary>
    /// Recent-view item shown as a label.
    /// </summary>
    public interface IRecentViewLabelItem : IRecentViewItem
    {
    }
}
