/*
 * Combo box editor that adds member names for a parent and for child nodes.
 */
namespace ELMEVEX.UI.Desktop.Controls.Editors
{
    public interface ITreeComboBoxEditControl : IComboBoxEditControl
    {
        string ParentMember { get; set; }
        string ChildNodesMember { get; set; }
    }
}
