using System.Windows.Forms;

namespace ELMEVEX.UI.UIUtils
{
    /// <summary>
    /// Base combo box of the special editors (such as EnumComboBox), which fill its items and
    /// work with its selection.
    /// </summary>
    public class NiceComboBox : ComboBox
    {
    }
}
