/*
 * Lists Base64 alphabet variants; Default is 0, and the rest follow in order.
 */
namespace ELMEVEX.Text
{
    public enum Base64CharacterSet : int
    {
        Default = 0, 
        DefaultNoPadding, 
        Url, 
        Xml, 
        RegEx
    }
}
