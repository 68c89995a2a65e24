namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    /// <summary>
    /// Resolves the items of a lookup editor (<see cref="ILookupEditControl.ItemLookup"/>).
    /// </summary>
    public interface IItemLookup
    {
    }
}
