/*
 * Declares an extension that is applied to a view passed as an untyped object.
 */
namespace ELMEVEX.UI.Design
{
    using ELMEVEX.Collections;

    public interface IUIViewExtension
    {
        void ApplyExtension(object view);
    }
}
