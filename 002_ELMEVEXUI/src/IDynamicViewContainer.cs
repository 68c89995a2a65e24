using ELMEVEX.UI.Desktop;

namespace ELMEVEX.UI {
    /// <summary>
    /// Containers form a parent chain, each with a DynamicViewManager.
    /// </summary>
    public interface IDynamicViewContainer {

        IDynamicViewContainer ParentContainer { get; }

        DynamicViewManager Manager { get; }
    }
}
