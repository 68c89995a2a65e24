/*
 * A menu item that has a priority and its own collection of child items. Refresh goes down into
 * the children before refreshing the item itself. The separator subclass adds nothing and marks a
 * break inside a collection.
 */
using ELMEVEX.UI;
using System.Windows.Forms;

namespace ELMEVEX.Forms
{
    public class NavigatorMenuItem : NavigatorMenuItemBase
    {
        private int _priority;

        public int Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                // PropertyChanged is raised only when the value really changes, so setting the
                // same priority again notifies no one.
                if (_priority != value)
                {
                    _priority = value;
                    PropertyChanged();
                }
            }
        }

        public NavigatorMenuItemCollection Items { get; private set; }
        
		public NavigatorMenuItem()
        {
            Items = new NavigatorMenuItemCollection();
        }

        /// <summary>
        /// Children are refreshed first, then the base refresh runs for this item.
        /// </summary>
        public override void Refresh()
        {
            foreach (var item in Items)
            {
                item.Refresh();
            }

            base.Refresh();
        }

        public NavigatorMenuItem SetPriorityFirst()
        {
            // Sets Priority to -32768 and returns this item, so the call can be chained right
            // after Add.
            Priority = short.MinValue;

            return this;
        }

        public NavigatorMenuItem SetPriorityLast()
        {
            // Sets Priority to 32767 and returns this item for chaining.
            Priority = short.MaxValue;

            return this;
        }
    }

    internal class NavigatorMenuItemSeparator : NavigatorMenuItem
    { }
}
