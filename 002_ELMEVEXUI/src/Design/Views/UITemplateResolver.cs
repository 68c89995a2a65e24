using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Desktop.Controls.Charts;

namespace ELMEVEX.UI.Design.Views {
}
