/*
 * Declares lookups of a full name, a short name and a description for any object.
 */
namespace ELMEVEX.UI
{
    using ELMEVEX.Data;

    public interface IDisplayProvider
    {
        string GetName(object obj);

        string GetShortName(object obj);

        string GetDescription(object obj);
    }
}
