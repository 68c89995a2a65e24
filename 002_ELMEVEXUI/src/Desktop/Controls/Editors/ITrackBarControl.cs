namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    /// <summary>
    /// Numeric editor shown as a track bar.
    /// </summary>
    public interface ITrackBarControl : INumericEditControl
    {
    }
}
