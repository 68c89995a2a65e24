namespace ELMEVEX.UI.Desktop.Controls.Panels
{
    /// <summary>
    /// Document of an <see cref="IDockDocumentManager"/>.
    /// </summary>
    public interface IDockDocument : IDockElement
    {
    }
}
