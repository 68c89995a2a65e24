using System.Windows;

namespace ELMEVEX.UI.Design.ViewModels.Container {
}
