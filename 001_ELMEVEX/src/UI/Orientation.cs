/*
 * Names two orientations; Vertical is 0 and so the default.
 */
namespace ELMEVEX.UI
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }
}
