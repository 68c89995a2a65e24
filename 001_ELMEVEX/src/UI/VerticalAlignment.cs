/*
 * Lists vertical alignments, with Default as the zero value before top, middle and bottom.
 */
namespace ELMEVEX.UI
{
    public enum VerticalAlignment : int
    {
        Default,
        Top,
        Middle,
        Bottom
    }
}
