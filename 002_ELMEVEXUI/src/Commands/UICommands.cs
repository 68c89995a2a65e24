/*
 * An executor holds a replaceable ICommandExecutionContext, and ExecuteLink on that context
 * accepts any object as a link.
 */
using System.Windows;
using System.Windows.Threading;
using ELMEVEX.UI.Desktop;

namespace ELMEVEX.UI.Commands {
    public interface ICommandExecutor {

        ICommandExecutionContext CommandExecutionContext { get; set; }
    }

    public interface ICommandExecutionContext {

        void ExecuteLink(object link);

    }
}
