namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    /// <summary>
    /// Combo box editor that shows its chosen values as tokens.
    /// </summary>
    public interface ITokenEditControl : IComboBoxEditControl
    {
    }
}
