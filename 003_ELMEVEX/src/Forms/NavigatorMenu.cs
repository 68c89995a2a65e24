/*
 * Holds a top-level list of navigator menu items. It can merge several item collections with a
 * separator after each one, and it refreshes all items and then the separator visibility.
 */
namespace ELMEVEX.Forms
{
    public class NavigatorMenu
    {
        public NavigatorMenuItemCollection Items { get; set; }

        public NavigatorMenu()
        {
            Items = new NavigatorMenuItemCollection();
        }

        /// <summary>
        /// Copies the other menu's items as one set. The item objects are shared, not cloned, and
        /// the copy gains one more trailing separator.
        /// </summary>
        public NavigatorMenu(NavigatorMenu menu)
            : this(menu.Items)
        { }

        public NavigatorMenu(params NavigatorMenuItemCollection[] items)
        {
            Items = new NavigatorMenuItemCollection();
            foreach (var set in items)
            {
                foreach (var item in set)
                {
                    Items.Add(item);
                }
                // A separator follows every set, including the last, so two sets give items,
                // separator, items, separator.
                Items.AddSeparator();
            }
        }

        public void Refresh()
        {
            foreach (var item in Items)
            {
                item.Refresh();
            }
            // This runs after every item has refreshed, so it works on the items' updated state.
            this.RefreshSeparatorsVisible();
        }
    }
}
