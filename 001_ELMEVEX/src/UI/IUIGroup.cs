/*
 * Declares a UI group given by a caption and an untyped image.
 */
namespace ELMEVEX.UI
{
    public interface IUIGroup
    {
        string Caption { get; }
        object Image { get; }
    }
}
