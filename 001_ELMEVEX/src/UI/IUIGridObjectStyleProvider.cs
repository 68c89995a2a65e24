/*
 * Declares style providers that take no row index: one returns a cell style by property name, the
 * other a row style.
 */
namespace ELMEVEX.UI
{
    using ELMEVEX.Collections;

    public interface IGridCellObjectStyleProvider
    {
        IGridCellStyle GetCellStyle(string propertyName);
    }

    public interface IGridRowObjectStyleProvider
    {
        IGridRowStyle GetRowStyle();
    }
}
