/*
 * Names which part a static element shows: its value, title or description.
 */
namespace ELMEVEX.UI.Attributes
{
    public enum UIStaticType
    {
        Value,
        Title,
        Description
    }
}
