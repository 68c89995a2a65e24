/*
 * Lists three alignments along an axis: near, center and far.
 */
namespace ELMEVEX.UI
{
    public enum Alignment : int
    {
        Near,
        Center,
        Far
    }
}
