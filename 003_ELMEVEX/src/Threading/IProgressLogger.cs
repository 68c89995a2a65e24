/*
 * Defines a contract for receiving ProgressState updates through a single Log method.
 */
namespace ELMEVEX.Threading
{
    public interface IProgressLogger
    {
        void Log(ProgressState state);
    }
}
