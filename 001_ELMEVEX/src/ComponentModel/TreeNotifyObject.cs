/*
 * Adds a ModelChanged event to tree nodes. It fires on a node and on its TreeNotifyObject
 * ancestors after a property change or a child-list change. CallModelChanged walks up through
 * Parent and raises the event on each node.
 */
using System;
using ELMEVEX.Collections.ObjectModel;

namespace ELMEVEX.ComponentModel
{
    [Serializable]
    public abstract class TreeNotifyObject : TreeRelationObject
    {
        public event EventHandler ModelChanged;

        protected override void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            base.OnPropertyChanged(propertyName, oldValue, newValue);

            CallModelChanged();
        }

        protected void CallModelChanged()
        {
            var node = this;
            do
            {
                node.OnModelChanged();
                // The as-cast ends the walk at a parent of another TreeRelationObject type, even
                // if a TreeNotifyObject sits above that parent.
                node = node.Parent as TreeNotifyObject;
            }
            while (node != null);
        }

        protected virtual void OnModelChanged()
        {
            if (ModelChanged != null)
                ModelChanged(this, EventArgs.Empty);
        }

        public class NotifyChildCollection<T> : BindingChildCollection<T> where T : TreeRelationObject
        {
            protected new TreeNotifyObject Owner
            {
                get { return (TreeNotifyObject)base.Owner; }
            }

            public NotifyChildCollection(TreeNotifyObject owner) : base(owner)
            {
            }

            protected override void OnListChanged()
            {
                Owner.CallModelChanged();
            }
        }
    }
}
