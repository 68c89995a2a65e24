/*
 * Holds a named value for a command execution; the constructor rejects an empty or null name and a
 * null value through Guard.
 */
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Commands
{
    public class CommandExecutionParameter
    {
        public string Name { get; }
        public object Value { get; }

        public CommandExecutionParameter(string name, object value)
        {
            Guard.ArgumentNotNullOrEmpty(name, nameof(name));
            Guard.ArgumentNotNull(value, nameof(value));
            Name = name;
            Value = value;
        }
    }
}
