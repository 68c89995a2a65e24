/*
 * Declares the handler signature for events carrying ProgressExecutorCompletedEventArgs.
 */
namespace ELMEVEX.Threading
{
    public delegate void ProgressExecutorCompletedEventHandler(object sender, ProgressExecutorCompletedEventArgs e);
}
