namespace ELMEVEX.Forms
{
    /// <summary>
    /// Buttons shown by the Navigator in the bar at the bottom of the window. A page with no
    /// buttons shows the buttons of its controller.
    /// </summary>
    public class ButtonMenu
    {
        /// <summary>The buttons, in the order they are placed.</summary>
        public ButtonMenuItemCollection Items { get; private set; }

        /// <summary>Creates an empty button menu.</summary>
        public ButtonMenu()
        {
            Items = new ButtonMenuItemCollection();
        }
    }
}
