/*
 * Names the directions in which content wraps: left to right, top down, or right to left.
 */
namespace ELMEVEX.UI
{
    public enum WrapDirection
    {
        LeftToRight,
        TopDown,
        RightToLeft
    }
}
