using System.Drawing;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Drives a <see cref="Navigator"/>: gives it the home page, the menu and bottom buttons shared
    /// by all pages, the window title and the smallest page size. Assigning a controller to
    /// Navigator.Controller loads it and navigates to its home page.
    /// </summary>
    public abstract class Controller
    {
        /// <summary>The navigator this controller is attached to, or null when detached.</summary>
        public Navigator Navigator { get; internal set; }

        /// <summary>Menu shown for pages that do not replace it; their own items are merged in.</summary>
        public NavigatorMenu Menu { get; protected set; }

        /// <summary>Bottom buttons shown for pages that have none of their own.</summary>
        public ButtonMenu BottomMenu { get; protected set; }

        /// <summary>Window title used when the current page has no title.</summary>
        public string Title { get; set; }

        /// <summary>Smallest size of the page area for every page.</summary>
        public Size PageMinimumSize { get; set; }

        /// <summary>Creates a controller with an empty menu and no bottom buttons.</summary>
        protected Controller()
        {
            Menu = new NavigatorMenu();
            BottomMenu = new ButtonMenu();
        }

        /// <summary>Returns the page the navigator shows first.</summary>
        protected abstract Page GetHomePage();

        /// <summary>Called when the controller has been attached to a navigator.</summary>
        protected virtual void OnControllerLoad()
        { }

        /// <summary>Called when the window is about to close; false keeps it open.</summary>
        protected virtual bool OnControllerClosing()
        {
            return true;
        }

        /// <summary>Called when the window has closed or the controller has been replaced.</summary>
        protected virtual void OnControllerClosed()
        { }

        internal void Navigator_OnControllerLoad()
        {
            OnControllerLoad();
        }

        internal Page Navigator_GetHomePage()
        {
            return GetHomePage();
        }

        internal bool Navigator_OnControllerClosing()
        {
            return OnControllerClosing();
        }

        internal void Navigator_OnControllerClosed()
        {
            OnControllerClosed();
        }
    }
}
