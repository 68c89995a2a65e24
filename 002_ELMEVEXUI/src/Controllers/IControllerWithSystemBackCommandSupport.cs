namespace ELMEVEX.UI.Controllers
{
    /// <summary>
    /// This type supports the interaction with the system 'back' command.
    /// </summary>
    public interface IControllerWithSystemBackCommandSupport
    {
        /// <summary>
        /// Performs an 'back' operation and returns an value indicating if the system back command can be intercepted.
        /// </summary>
        /// <returns><c>true</c>  if the system back command should be intercepted; otherwise, <c>false</c> .</returns>
        bool OnBackButton();
    }
}
