/*
 * Presents a view of another settings context in which each setting name is read and written as
 * "prefix/name" on the parent, so contexts can be nested into paths.
 */
namespace ELMEVEX.Settings
{
    public class ChildSettingsContext : ISettingsContext
    {
        private ISettingsContext Parent { get; }
        private string Prefix { get; }

        public object this[string settingName]
        {
            get
            {
                return Parent[$"{Prefix}/{settingName}"];
            }
            set
            {
                Parent[$"{Prefix}/{settingName}"] = value;
            }
        }
        public ChildSettingsContext(ISettingsContext parent, string prefix)
        {
            Utils.Guard.ArgumentNotNull(parent, "parent");
            Utils.Guard.ArgumentIsNotNullOrWhiteSpace(prefix, "prefix");
            Parent = parent;
            // Prefix " ui " with the name "width" reaches the parent as "ui/width".
            Prefix = prefix?.Trim();
        }
    }
}
