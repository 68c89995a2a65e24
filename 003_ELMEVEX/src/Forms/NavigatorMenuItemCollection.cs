/*
 * An ordered list of navigator menu items, with helpers that create and append items and a lookup
 * by Id. The Add overloads fill any missing click handler, refresh function, icon or shortcut with
 * null or Keys.None, and all lead into the five-argument Add. AddSeparator builds separator items
 * in the same way. Each helper returns the new item, so the caller can keep setting it up.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Linq;
using System;
using System.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.Forms
{
    public class NavigatorMenuItemCollection : Collection<NavigatorMenuItem>
    {
        /// <summary>
        /// Guard rejects a null or empty id. First throws InvalidOperationException when no item
        /// matches, and when ids repeat, the earliest item wins.
        /// </summary>
        public NavigatorMenuItem this[string id]
        {
            get
            {
                Guard.ArgumentIsNotNullOrEmpty(id, "id");

                return this.First(x => x.Id == id);
            }
        }

        public NavigatorMenuItem AddSeparator()
        {
            return AddSeparator(null);
        }

        public NavigatorMenuItem AddSeparator(Action<NavigatorMenuItem> refreshFunction)
        {
            var item = new NavigatorMenuItemSeparator();
            // The wrapper casts the base item back to NavigatorMenuItem so the callback gets the
            // typed item. A null callback stays null, so no empty callback is stored.
            item.RefreshFunction = refreshFunction != null ? new Action<NavigatorMenuItemBase>(s => refreshFunction((NavigatorMenuItem)s)) : null;

            Add(item);

            return item;
        }

        public NavigatorMenuItem Add(string text)
        {
            return Add(text, null, null, null);
        }

        public NavigatorMenuItem Add(string text, Image icon)
        {
            return Add(text, null, null, icon);
        }

        public NavigatorMenuItem Add(string text, Action<NavigatorMenuItem> refreshFunction)
        {
            return Add(text, null, refreshFunction, null);
        }

        public NavigatorMenuItem Add(string text, EventHandler click)
        {
            return Add(text, click, null, null);
        }

        public NavigatorMenuItem Add(string text, EventHandler click, Image icon)
        {
            return Add(text, click, null, icon);
        }

        public NavigatorMenuItem Add(string text, EventHandler click, Action<NavigatorMenuItem> refreshFunction)
        {
            return Add(text, click, refreshFunction, null);
        }

        public NavigatorMenuItem Add(string text, EventHandler click, Action<NavigatorMenuItem> refreshFunction, Image icon)
        {
            // Adds the item with no keyboard shortcut.
            return Add(text, click, refreshFunction, icon, Keys.None);
        }

        public NavigatorMenuItem Add(string text, EventHandler click, Action<NavigatorMenuItem> refreshFunction, 
            Image icon, Keys shortcut)
        {
            var item = new NavigatorMenuItem();
            item.Text = text;
            item.Icon = icon;
            item.Shortcut = shortcut;
            item.MouseClick = click;
            item.RefreshFunction = refreshFunction != null ? new Action<NavigatorMenuItemBase>(s => refreshFunction((NavigatorMenuItem)s)) : null;

            // Collection<T>.Add appends at the end and allows duplicates, so adding the same text
            // twice gives two separate items.
            Add(item);

            return item;
        }
    }
}
