/*
 * Declares an action with a parameter, which CanExecute tests before Execute runs it.
 */
namespace ELMEVEX.UI
{
    using ELMEVEX.Data;
    using ELMEVEX.Collections;

    public interface ILogicAction
    {
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }
}
