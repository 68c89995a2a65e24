/*
 * Lists layout alignments: near, center, far and stretch.
 */
namespace ELMEVEX.UI
{
    public enum LayoutAlignment
    {
        Near,
        Center,
        Far,
        Stretch
    }
}
