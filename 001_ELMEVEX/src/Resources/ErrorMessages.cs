/*
 * Holds a constant message for the case where a finalizer runs on an IDisposable object.
 */
namespace ELMEVEX.Resources
{
    internal static class ErrorMessages
    {
        public const string UnexpectedFinalizerCalled = "Unexpected finalizer called on IDisposable object.";
    }
}
