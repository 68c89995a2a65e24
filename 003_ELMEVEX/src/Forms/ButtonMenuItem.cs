namespace ELMEVEX.Forms
{
    /// <summary>
    /// A button of the Navigator's bottom bar.
    /// </summary>
    public class ButtonMenuItem : NavigatorMenuItemBase
    {
        private bool _dockLeft;

        /// <summary>
        /// True places the button at the left edge of the bar; by default buttons are placed at
        /// the right edge.
        /// </summary>
        public bool DockLeft
        {
            get
            {
                return _dockLeft;
            }
            set
            {
                if (_dockLeft != value)
                {
                    _dockLeft = value;
                    PropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// A gap between bottom buttons. Separators at the start or end of the list are not shown.
    /// </summary>
    public class ButtonMenuItemSeparator : ButtonMenuItem
    { }
}
