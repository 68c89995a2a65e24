/*
 * Two access directions: Read and Write.
 */
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls.Common;

namespace ELMEVEX.UI.Design.Views {
    public enum UIViewDataAccessItemType {
        Read,
        Write
    }
}
