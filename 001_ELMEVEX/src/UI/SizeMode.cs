/*
 * Lists sizing modes, with Default as the zero value.
 */
namespace ELMEVEX.UI
{
    public enum SizeMode
    {
        Default,
        AutoSize,
        Fill,
        Absolute
    }
}
