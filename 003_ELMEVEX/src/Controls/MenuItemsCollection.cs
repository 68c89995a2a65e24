/*
 * Holds the items of a Menu in a list and exposes them through typed members and the non-generic
 * IList used by designers and collection editors. Every insertion funnels into Insert and every
 * removal into Remove. Those two methods raise ItemAdded and ItemRemoved with the item itself as
 * sender, which Menu's handlers rely on. Items can be found by index or by their ID string. Clear
 * removes items one at a time, so each removal is announced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELMEVEX.Controls
{
    ///<summary>
    ///Коллекция пунктов меню
    ///</summary>
    public class MenuItemsCollection : IList
    {
        /// <summary>
        /// Backing list; its order is the display order, because Menu lays items out by index.
        /// </summary>
        List<MenuItem> items = new List<MenuItem>();

        #region Events ======================================================

        ///<summary>
        ///Событие - после добавдения
        ///</summary>
        [Browsable(false)]
        public event EventHandler ItemAdded;

        ///<summary>
        ///Событие - после удаления
        ///</summary>
        [Browsable(false)]
        public event EventHandler ItemRemoved;

        #endregion Events


        #region Public Properties ============================================
        
        ///<summary>
        ///Возвращает количество элементов коллекции
        ///</summary>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// The collection is neither read-only nor fixed-size, so editors may add and remove
        /// freely.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        ///<summary>
        ///Возвращает или задает элемент коллекции с заданным индексом.
        ///</summary>
        public virtual MenuItem this[int index]
        {
            get
            {
                // Indexes outside 0..Count-1 throw ArgumentOutOfRangeException before the list is
                // read.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return items[index];
            }
        }

        ///<summary>
        ///Возвращает пункт меню с указанным Id.
        ///</summary>
        public virtual MenuItem this[string id]
        {
            get
            {
                // Returns null for a null or empty ID and for an unknown ID; if IDs repeat, the
                // first match wins.
                if (!string.IsNullOrEmpty(id))
                {
                    int i = IndexOfId(id);
                    if (IsValidIndex(i))
                    {
                        return this[i];
                    }
                }

                return null;
            }
        }


        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// The collection itself serves as SyncRoot, and IsSynchronized is false; no locking
        /// happens here.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }


        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }


        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Items cannot be replaced by index; replacement has to go through Remove and
                // Insert, which raise the events.
                throw new NotSupportedException();
            }
        }

        #endregion Public Properties


        #region Public Methods ==============================================

        ///<summary>
        ///Добавляет элемент в конец коллекции.
        ///</summary>
        public void Add(MenuItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Appending is an insert at Count, so ItemAdded is raised from one place only.
            Insert(Count, item);
        }

        ///<summary>
        ///Вставлдяет пункт меню в коллекцию по указанному индексу.
        ///</summary>
        public void Insert(int index, MenuItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Index may equal Count, meaning append; outside 0..Count an exception is thrown
            // before the list changes.
            if (index > Count || index < 0)
            {
                throw new ArgumentNullException("index");
            }

            items.Insert(index, item);

            // Raised after the list already holds the item, with the item as sender and
            // EventArgs.Empty.
            if (ItemAdded != null)
            {
                ItemAdded(item, EventArgs.Empty);
            }
        }

        int IList.Add(object value)
        {
            // A null or non-MenuItem value fails the type test and throws ArgumentException.
            if (!(value is MenuItem))
            {
                throw new ArgumentException();
            }

            Add((MenuItem)value);
            // Returns 0 whatever position the item took.
            return 0;
        }

        ///<summary>
        ///Добавляет в коллекцию новый элемент.
        ///</summary>
        public MenuItem Add(string text)
        {
            // The ID is the current Count as text, so the third item added gets "2". IDs can
            // repeat after removals: with "0", "1", "2" and "1" removed, Count is 2, so the new
            // item also gets "2", and ID lookups return the earlier one.
            MenuItem item = new MenuItem(Count.ToString(), text);
            Add(item);
            return item;
        }

        ///<summary>
        ///Добавляет в коллекцию новый элемент.
        ///</summary>
        public MenuItem Add(string id, string text)
        {
            MenuItem item = new MenuItem(id, text);
            Add(item);
            return item;
        }

        ///<summary>
        ///Добавляет в коллекцию новый элемент.
        ///</summary>
        public MenuItem Add(string id, string text, string subString)
        {
            // The three-string overload creates its item without an image.
            MenuItem item = new MenuItem(id, text, subString, null);
            Add(item);
            return item;
        }

        ///<summary>
        ///Добавляет в коллекцию новый элемент.
        ///</summary>
        public MenuItem Add(string id, string text, Image image)
        {
            MenuItem item = new MenuItem(id, text, image);
            Add(item);
            return item;
        }

        ///<summary>
        ///Добавлдяет в коллекцию новый элемент.
        ///</summary>
        public MenuItem Add(string id, string text, string subString, Image image)
        {
            MenuItem item = new MenuItem(id, text, subString, image);
            Add(item);
            return item;
        }

        ///<summary>
        ///Копирует заданную коллекцию в конец коллекции.
        ///</summary>
        public void Add(MenuItemsCollection items)
        {
            // Adds the same MenuItem instances held by the other collection, not copies, and
            // ItemAdded fires for each one.
            if (items == null)
            {
                throw new ArgumentNullException("mozItems");
            }

            for (int i = 0; i < items.Count; i++)
            {
                Add(items[i]);
            }
        }

        ///<summary>
        ///Добавляет элементы массива в конец коллекции.
        ///</summary>
        public void AddRange(MenuItem[] items)
        {
            // Elements are added in order; a null element throws partway through and leaves the
            // earlier ones added.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            for (int i = 0; i < items.Length; i++)
            {
                Add(items[i]);
            }
        }

        void IList.Insert(int index, object value)
        {
            // Non-MenuItem values are rejected before Insert validates the index.
            if (!(value is MenuItem))
            {
                throw new ArgumentException();
            }

            Insert(index, (MenuItem)value);
        }

        ///<summary>
        ///Удаляет из коллекции все пункты меню
        ///</summary>
        public void Clear()
        {
            // Removing from the front one at a time makes every item raise ItemRemoved; an empty
            // collection is left as is.
            while (Count > 0)
            {
                RemoveAt(0);
            }
        }

        ///<summary>
        ///Определяет, содержит ли коллекция заданный пункт меню, и возвращает индекс, если найден.
        ///</summary>
        public int IndexOf(MenuItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Linear search with ==; a null argument throws, and an absent item gives -1.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] == item)
                {
                    return i;
                }
            }

            return -1;
        }

        int IList.IndexOf(object value)
        {
            // Unlike the typed IndexOf, null or foreign values give -1 instead of throwing.
            if (value is MenuItem)
            {
                return IndexOf((MenuItem)value);
            }
            else
            {
                return -1;
            }
        }

        ///<summary>
        ///Возвращает индекс найденного пункта меню или -1
        ///</summary>
        public int IndexOfId(string id)
        {
            // Null or empty IDs give -1 without scanning; otherwise the first item whose ID equals
            // the argument wins.
            if (!string.IsNullOrEmpty(id))
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].ID == id)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private bool IsValidIndex(int index)
        {
            // Turns the -1 from the lookup methods into a simple found or not-found test.
            return ((index >= 0) && (index < this.Count));
        }

        ///<summary>
        ///Возвращает, содержит ли коллекция заданный пункт меню.
        ///</summary>
        public bool Contains(MenuItem item)
        {
            // Null throws here, while IList.Contains returns false for null.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return (IndexOf(item) != -1);
        }

        public bool Contains(Control control)
        {
            // Null or any non-MenuItem control simply returns false.
            if (control is MenuItem)
            {
                return Contains((MenuItem)control);
            }

            return false;
        }

        bool IList.Contains(object value)
        {
            return (value is MenuItem) && Contains((MenuItem)value);
        }

        ///<summary>
        ///Возвращает, содержит ли коллекция заданный пункт меню.
        ///</summary>
        public bool ContainsId(string id)
        {
            return (IndexOfId(id) != -1);
        }

        public void CopyTo(Array dest, int index)
        {
            if (Count > 0)
            {
                // Copies a snapshot of the list into dest starting at index; an empty collection
                // leaves dest untouched.
                Array.Copy(items.ToArray(), 0, dest, index, Count);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // This is the backing list's enumerator, so adding or removing items while enumerating
            // makes the next MoveNext throw.
            return items.GetEnumerator();
        }


        ///<summary>
        ///Удаляет пункт меню из коллекции.
        ///</summary>
        public void Remove(MenuItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }


            // The return value of List.Remove is not checked, so ItemRemoved is raised even for an
            // item that was not in the list.
            items.Remove(item);

            if (ItemRemoved != null)
            {
                ItemRemoved(item, EventArgs.Empty);
            }
        }

        void IList.Remove(object value)
        {
            // Values that are not MenuItems are silently ignored.
            if (value is MenuItem)
            {
                Remove((MenuItem)value);
            }
        }

        ///<summary>
        ///Удаляет пункт меню с заданным Id из коллекции.
        ///</summary>
        public void RemoveById(string key)
        {
            // Only the first item with the ID is removed; a null, empty or unknown ID does
            // nothing.
            int index = IndexOfId(key);
            if (IsValidIndex(index))
            {
                RemoveAt(index);
            }
        }

        ///<summary>
        ///Удаляет элемент с указанным индексом.
        ///</summary>
        public void RemoveAt(int index)
        {
            // The indexer checks the range and throws for a bad index; removal then follows the
            // same path as Remove, event included.
            Remove(this[index]);
        }

        #endregion Public Methods
    }
}
