/*
 * Names the four alphabet variants from which Base64Encoder picks its two final symbols.
 */
namespace ELMEVEX.Text
{
    public enum Base64CharacterSet
    {
        Default,
        Url,
        Xml,
        RegEx
    }
}
