/*
 * Lists horizontal alignments; Default is 0 and comes before near, center and far.
 */
namespace ELMEVEX.UI
{
    public enum HorizontalAlignment : int
    {
        Default,
        Near,
        Center,
        Far
    }
}
