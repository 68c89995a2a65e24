namespace ELMEVEX.Forms
{
    /// <summary>
    /// Helpers for <see cref="NavigatorMenu"/>.
    /// </summary>
    public static class NavigatorMenuExtensions
    {
        /// <summary>
        /// Shows a separator only where it divides visible items: it needs a visible item before
        /// it and one after it, and of several separators in a row only the first is shown.
        /// Submenus are handled the same way.
        /// </summary>
        public static void RefreshSeparatorsVisible(this NavigatorMenu menu)
        {
            RefreshSeparatorsVisible(menu.Items);
        }

        private static void RefreshSeparatorsVisible(NavigatorMenuItemCollection items)
        {
            // pending is the first separator after the last visible item; it is shown once another
            // visible item follows it.
            NavigatorMenuItem pending = null;
            bool visibleBefore = false;

            foreach (var item in items)
            {
                if (item is NavigatorMenuItemSeparator)
                {
                    item.Visible = false;
                    if (visibleBefore && pending == null)
                        pending = item;
                }
                else
                {
                    RefreshSeparatorsVisible(item.Items);

                    if (item.Visible)
                    {
                        if (pending != null)
                        {
                            pending.Visible = true;
                            pending = null;
                        }
                        visibleBefore = true;
                    }
                }
            }
        }
    }
}
