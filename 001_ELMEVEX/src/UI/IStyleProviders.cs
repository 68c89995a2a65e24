/*
 * Declares providers of grid cell styles, looked up by row index and property name, and of row
 * styles, looked up by row index.
 */
namespace ELMEVEX.UI
{
    using ELMEVEX.Collections;

    public interface IGridCellStyleProvider
    {
        IGridCellStyle GetCellStyle(int rowIndex, string propertyName);
    }

    public interface IGridRowStyleProvider
    {
        IGridRowStyle GetRowStyle(int rowIndex);
    }

    /// <summary>
    /// Obsolete as a warning only, so existing uses still compile.
    /// </summary>
    [System.Obsolete("Please use IGridCellObjectStyleProvider.")]
    public interface ITreeNodeStyleProvider
    {
        IGridCellStyle GetCellStyle(string propertyName);
    }
}
