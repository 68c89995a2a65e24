/*
 * Lists string editing kinds and string alignments, each enum starting with a default member.
 */
namespace ELMEVEX.UI.Attributes
{
    public enum UIStringType
    {
        None,
        Multiline,
        Code,
        Password
    }

    public enum UIStringAlignment
    {
        Default,
        Near,
        Center,
        Far
    }
}
