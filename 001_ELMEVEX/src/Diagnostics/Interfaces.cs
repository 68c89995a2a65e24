/*
 * Declares a logger that takes any object, and the matching event handler signature.
 */
namespace ELMEVEX.Diagnostics
{
    public delegate void LoggerEventHandler(object log);
    public interface ILogger
    {
        void Log(object log);
    }
}
