/*
 * Declares a provider that creates named settings contexts, each an indexer of object values by
 * setting name.
 */
namespace ELMEVEX.Settings
{
    public interface ISettingsContextProvider
    {
        ISettingsContext CreateContext(string contextName);
    }

    public interface ISettingsContext
    {
        object this[string settingName] { get; set; }
    }
}
