/*
 * Names the scope of an application mutex: local or global.
 */
namespace ELMEVEX.Threading
{
    public enum ApplicationMutexInstanceLevel: int
    {
        Local, 
        Global
    }
}
