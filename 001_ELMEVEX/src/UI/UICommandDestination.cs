namespace ELMEVEX.UI
{
    /// <summary>
    /// Where is UICommand can be maped do placed
    /// </summary>
    public enum UICommandDestination : int
    {
        /// <summary>
        /// This command will not be placed anywhere
        /// </summary>
        None = 0,
        /// <summary>
        /// This command will be placed in GUI navigation controls: context and main menus and tabs.
        /// Command will be visible in navigation
        /// </summary>
        Navigation,
        /// <summary>
        /// This command will be placed to context-menu if this command will be associated with model 
        /// of some UIListView
        /// </summary>
        ContextMenu
    }
}
