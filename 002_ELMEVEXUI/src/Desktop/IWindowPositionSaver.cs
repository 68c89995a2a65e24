using System.Windows;

namespace ELMEVEX.UI.Desktop {

    /// <summary>
    /// Saves and loads a position for the window passed in.
    /// </summary>
    public interface IWindowPositionSaver {

        void Save(IWindow window);

        void Load(IWindow window);
    }
}
