/*
 * Presents a Control.ControlCollection as IList<Control>, so code written against the generic list
 * can read and change a container's children. Count, reads, Add, RemoveAt, Clear and CopyTo pass
 * straight to the wrapped collection. Setting an item by index and Insert throw
 * NotSupportedException, so this list only adds children by appending. The constructor rejects a
 * null collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Helpers
{
    class ControlsCollectionProxy : IList<Control>
    {
        private readonly Control.ControlCollection m_collection;

        public ControlsCollectionProxy(Control.ControlCollection collection)
        {
            Guard.ArgumentNotNull(collection, nameof(collection));
            m_collection = collection;
        }

        public int Count
        {
            get { return m_collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return m_collection.IsReadOnly; }
        }

        public Control this[int index]
        {
            get
            {
                return m_collection[index];
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public int IndexOf(Control item)
        {
            return m_collection.IndexOf(item);
        }

        public bool Contains(Control item)
        {
            return m_collection.Contains(item);
        }

        public void Add(Control item)
        {
            m_collection.Add(item);
        }

        public void Insert(int index, Control item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            m_collection.RemoveAt(index);
        }

        public bool Remove(Control item)
        {
            // IndexOf returns -1 for a control that is not a child, which makes Remove return
            // false instead of throwing.
            var index = this.IndexOf(item);
            if (index == -1)
                return false;

            RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            m_collection.Clear();
        }

        public void CopyTo(Control[] array, int arrayIndex)
        {
            m_collection.CopyTo(array, arrayIndex);
        }

        public IEnumerator<Control> GetEnumerator()
        {
            // Cast adapts the non-generic enumerator of the collection to IEnumerator<Control>.
            return m_collection.Cast<Control>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_collection.GetEnumerator();
        }
    }
}
