namespace ELMEVEX.UI.Desktop.Controls.Widgets
{
    /// <summary>
    /// Progress bar that shows ongoing work without a position.
    /// </summary>
    public interface IMarqueeProgressBarControl : IControl
    {
    }
}
