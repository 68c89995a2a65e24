using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Commands;

namespace ELMEVEX.UI.Design.Models.Controls {
}
