/*
 * A container that reports, inserts and removes child controls together with their layout
 * information.
 */
namespace ELMEVEX.UI.Desktop.Controls
{
    public interface IControlContainer
    {
        object GetChildLayoutInfo(object child);
        void InsertChild(object child, object childLayoutInfo);
        void RemoveChild(object child);
    }
}
