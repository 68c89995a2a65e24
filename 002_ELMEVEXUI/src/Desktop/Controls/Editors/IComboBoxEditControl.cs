/*
 * Drop-down editor fed by a data source, choosing the member to show and the member to store,
 * optionally via a display provider.
 */
using System.Windows;

namespace ELMEVEX.UI.Desktop.Controls.Editors {
    public interface IComboBoxEditControl : IEditControl, IControl {

        object DataSource { get; set; }

        string DisplayMember { get; set; }

        string ValueMember { get; set; }

        IDisplayProvider DisplayProvider { get; set; }

        bool AllowNull { get; set; }
    }
}
