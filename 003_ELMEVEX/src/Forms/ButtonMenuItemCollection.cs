using System;
using System.Collections.ObjectModel;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// The buttons of a <see cref="ButtonMenu"/>.
    /// </summary>
    public class ButtonMenuItemCollection : Collection<ButtonMenuItem>
    {
        /// <summary>Adds a button with the given text and click handler and returns it.</summary>
        public ButtonMenuItem Add(string text, EventHandler click)
        {
            var item = new ButtonMenuItem();
            item.Text = text;
            item.MouseClick = click;

            Add(item);

            return item;
        }
    }
}
