/*
 * Base class for objects arranged in an ownership tree, where each node has at most one Parent.
 * Nodes are attached and detached through the child collections, GetOrCreateChild, SetChild and
 * changes to tree-typed properties. ReadOnly blocks property changes through the sealed
 * OnPropertyChanging. When ReadOnly changes, it cascades to owned children found by enumerating
 * the node's properties. Version increases bubble up to the root. The Propagate methods apply an
 * action to ancestors and to descendants reached through single-node properties, and the
 * notification and cache-reset helpers are built on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    [Serializable]
    public abstract class TreeRelationObject : BindableObject
    {
        protected const string NotifyAllPropertiesString = "";

        private bool _readOnly;
        /// <summary>
        /// Written only by the private Parent setter. A non-null value marks the node as owned, and
        /// the default ValidateChild of any other owner refuses it.
        /// </summary>
        private TreeRelationObject _parent;

        protected TreeRelationObject Parent
        {
            get { return _parent; }
            // Private, so attaching and detaching happen only inside this class and its nested
            // collections. OnParentChanged runs only on an actual change, after the field is
            // updated.
            private set
            {
                if (_parent != value)
                {
                    var oldValue = _parent;
                    _parent = value;
                    OnParentChanged(oldValue, value);
                }
            }
        }

        protected bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // SetReadOnly runs whenever SetValue reports a change, including a change to
                // false, yet it only ever sets owned children to true.
                if (SetValue("ReadOnly", ref _readOnly, value))
                    SetReadOnly();
            }
        }

        protected override void IncreaseVersion()
        {
            base.IncreaseVersion();

            // Recurses to the root, so every ancestor's version grows when a descendant's does.
            if (Parent != null)
                Parent.IncreaseVersion();
        }

        protected virtual void ValidateChild(TreeRelationObject child)
        {
            // Default rule: one parent at a time. GetOrCreateChild, SetChild and OnPropertyChanged
            // call this before attaching, and the child collections call it from OnValidate.
            if (child.Parent != null)
                throw new InvalidOperationException("Object already has a parent.");
        }

        protected T GetParent<T>() where T : TreeRelationObject
        {
            // Starts at Parent, so the node itself is never returned: the result is the nearest
            // ancestor of type T, or null.
            for (TreeRelationObject node = Parent; node != null; node = node.Parent)
            {
                if (node is T)
                    return (T)node;
            }
            return null;
        }

        protected IEnumerable<T> GetParents<T>() where T : TreeRelationObject
        {
            // Lazy iterator, nearest ancestor first; the chain is read as enumeration proceeds.
            for (TreeRelationObject node = Parent; node != null; node = node.Parent)
            {
                if (node is T)
                    yield return (T)node;
            }
        }

        #region ChildCollection
        /// <summary>
        /// List whose elements are owned by m_owner. The sealed hooks attach each inserted or set
        /// item and detach each removed, replaced or cleared one, so derived collections cannot
        /// skip the Parent bookkeeping.
        /// </summary>
        public class ChildCollection<T> : ListCollection<T> where T : TreeRelationObject
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                // The collection is writable only while its owner is not read-only.
                get { return m_owner.ReadOnly; }
            }

            public ChildCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }

            protected sealed override void OnValidate(T value)
            {
                // Rejects an item that already has a parent, or anything the owner's ValidateChild
                // override forbids.
                m_owner.ValidateChild(value);
            }

            protected sealed override void OnInsert(int index, T value)
            {
            }

            protected sealed override void OnInsertComplete(int index, T value)
            {
                value.Parent = m_owner;
            }

            protected sealed override void OnSet(int index, T oldValue, T newValue)
            {
            }

            protected sealed override void OnSetComplete(int index, T oldValue, T newValue)
            {
                // The replaced item is detached before the new one is attached.
                oldValue.Parent = null;
                newValue.Parent = m_owner;
            }

            protected sealed override void OnRemove(int index, T value)
            {
            }

            protected sealed override void OnRemoveComplete(int index, T value)
            {
                value.Parent = null;
            }

            protected sealed override void OnClear()
            {
                // Detaches every item in the pre-clear hook, while the collection still holds
                // them.
                foreach (var obj in this)
                {
                    obj.Parent = null;
                }
            }

            protected sealed override void OnClearComplete()
            {
            }
        }
        #endregion

        #region BindingChildCollection
        /// <summary>
        /// Same Parent bookkeeping as ChildCollection, over a BindingListCollection.
        /// </summary>
        public class BindingChildCollection<T> : BindingListCollection<T> where T : TreeRelationObject
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                get { return m_owner.ReadOnly; }
            }

            public BindingChildCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }

            protected sealed override void OnValidate(T value)
            {
                m_owner.ValidateChild(value);
            }

            protected sealed override void OnInsert(int index, T value)
            {
            }

            protected sealed override void OnInsertComplete(int index, T value)
            {
                value.Parent = m_owner;
            }

            protected sealed override void OnSet(int index, T oldValue, T newValue)
            {
            }

            protected sealed override void OnSetComplete(int index, T oldValue, T newValue)
            {
                oldValue.Parent = null;
                newValue.Parent = m_owner;
            }

            protected sealed override void OnRemove(int index, T value)
            {
            }

            protected sealed override void OnRemoveComplete(int index, T value)
            {
                value.Parent = null;
            }

            protected sealed override void OnClear()
            {
                foreach (var obj in this)
                {
                    obj.Parent = null;
                }
            }

            protected sealed override void OnClearComplete()
            {
            }
        }
        #endregion

        #region ChildDictionaryCollection
        /// <summary>
        /// Dictionary counterpart: values are owned, and keys play no part in parenting.
        /// </summary>
        public class ChildDictionaryCollection<TKey, TValue> : DictionaryCollection<TKey, TValue> where TValue : TreeRelationObject
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                get { return m_owner.ReadOnly; }
            }

            public ChildDictionaryCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }

            protected sealed override void OnValidate(TValue value)
            {
                m_owner.ValidateChild(value);
            }

            protected sealed override void OnInsert(TKey key, TValue value)
            {
            }

            protected sealed override void OnInsertComplete(TKey key, TValue value)
            {
                value.Parent = m_owner;
            }

            protected sealed override void OnSet(TKey key, TValue oldValue, TValue newValue)
            {
            }

            protected sealed override void OnSetComplete(TKey key, TValue oldValue, TValue newValue)
            {
                oldValue.Parent = null;
                newValue.Parent = m_owner;
            }

            protected sealed override void OnRemove(TKey key, TValue value)
            {
            }

            protected sealed override void OnRemoveComplete(TKey key, TValue value)
            {
                value.Parent = null;
            }

            protected sealed override void OnClear()
            {
                // Values are iterated because only values carry a Parent.
                foreach (var value in Values)
                {
                    value.Parent = null;
                }
            }

            protected sealed override void OnClearComplete()
            {
            }
        }
        #endregion

        #region ItemCollection
        /// <summary>
        /// Item collections only mirror the owner's read-only state. Their elements are not
        /// parented, and SetReadOnly does not walk them.
        /// </summary>
        public class ItemCollection<T> : ListCollection<T>
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                get { return m_owner.ReadOnly; }
            }

            public ItemCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }
        }
        #endregion

        #region BindingItemCollection
        public class BindingItemCollection<T> : BindingListCollection<T>
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                get { return m_owner.ReadOnly; }
            }

            public BindingItemCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }
        }
        #endregion

        #region ItemDictionaryCollection
        public class ItemDictionaryCollection<TKey, TValue> : DictionaryCollection<TKey, TValue>
        {
            private readonly TreeRelationObject m_owner;

            protected TreeRelationObject Owner
            {
                get { return m_owner; }
            }

            public override bool IsReadOnly
            {
                get { return m_owner.ReadOnly; }
            }

            public ItemDictionaryCollection(TreeRelationObject owner)
            {
                Guard.ArgumentNotNull(owner, "owner");
                m_owner = owner;
            }
        }
        #endregion

        protected T GetOrCreateChild<T>(ref T field) where T : TreeRelationObject, new()
        {
            // The first call creates and attaches the child; later calls return the stored
            // instance.
            if (field != null)
                return field;

            // The field is assigned before ValidateChild runs; a freshly created object has no
            // parent, so the default check passes.
            field = new T();
            ValidateChild(field);
            field.Parent = this;

            return field;
        }

        protected T GetOrCreateChild<T>(ref T field, Func<T> initilizer) where T : TreeRelationObject
        {
            if (field != null)
                return field;

            // The initializer may return an existing object, so SetChild validates it; under the
            // default rule, one already owned elsewhere is refused.
            field = initilizer();
            SetChild(field, true);

            return field;
        }

        protected ChildCollection<T> GetOrCreateChildCollection<T>(ref ChildCollection<T> collection) where T : TreeRelationObject
        {
            if (collection != null)
                return collection;

            // Created empty and bound to this node; the collection itself handles parenting of its
            // items.
            collection = new ChildCollection<T>(this);

            return collection;
        }

        protected BindingChildCollection<T> GetOrCreateChildCollection<T>(ref BindingChildCollection<T> collection) where T : TreeRelationObject
        {
            if (collection != null)
                return collection;

            collection = new BindingChildCollection<T>(this);

            return collection;
        }

        protected ChildDictionaryCollection<TKey, TValue> GetOrCreateChildCollection<TKey, TValue>(ref ChildDictionaryCollection<TKey, TValue> collection) where TValue : TreeRelationObject
        {
            if (collection != null)
                return collection;

            collection = new ChildDictionaryCollection<TKey, TValue>(this);

            return collection;
        }

        protected void SetChild(TreeRelationObject value, bool set)
        {
            Guard.ArgumentNotNull(value, "value");

            if (set)
            {
                ValidateChild(value);
                value.Parent = this;
            }
            else
            {
                // Detaching refuses a node owned by another parent. An unowned node passes, and
                // its Parent stays null.
                if (value.Parent != this && value.Parent != null)
                    throw new InvalidOperationException("Object has a defferent parent.");

                value.Parent = null;
            }
        }

        protected sealed override bool OnPropertyChanging(string propertyName)
        {
            // Refuses every property change once ReadOnly is true; because the method is sealed,
            // derived classes cannot relax this.
            if (ReadOnly)
                throw new ReadOnlyException();

            return true;
        }

        protected override void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            // Parenting applies only when the declared property type is tree-typed, so a node
            // stored in an object-typed property is not attached.
            if (typeof(TreeRelationObject).IsAssignableFrom(typeof(T)))
            {
                var newValueNode = newValue as TreeRelationObject;
                if (newValueNode != null)
                {
                    // The new value is attached before the old one is detached. Example: replacing
                    // child A with unowned B sets B.Parent to this, then A.Parent to null. If B is
                    // already owned, ValidateChild throws before A is touched.
                    ValidateChild(newValueNode);
                    newValueNode.Parent = this;
                }

                var oldValueNode = oldValue as TreeRelationObject;
                if (oldValueNode != null)
                    oldValueNode.Parent = null;
            }

            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        protected virtual void OnParentChanged(TreeRelationObject oldValue, TreeRelationObject newValue)
        {
        }

        private void SetReadOnly()
        {
            // The hook runs before any child is changed.
            OnSettingReadOnly();

            // Properties are found through this object's ICustomTypeDescriptor view, so only
            // properties it exposes are reached.
            foreach (PropertyDescriptor pd in ((ICustomTypeDescriptor)this).GetProperties())
            {
                if (typeof(TreeRelationObject).IsAssignableFrom(pd.PropertyType))
                {
                    var node = pd.GetValue(this) as TreeRelationObject;
                    // Only nodes owned by this object are frozen, so a property that merely
                    // references a node elsewhere leaves it alone. The assignment goes through the
                    // child's ReadOnly setter, which can run the child's own SetReadOnly and carry
                    // the flag down the subtree.
                    if (node != null && node.Parent == this)
                        node.ReadOnly = true;
                }
                else if (pd.PropertyType.ContainsGenericDefinition(typeof(IList<>)))
                {
                    var enumerable = pd.GetValue(this) as System.Collections.IEnumerable;
                    if (enumerable != null)
                    {
                        var collectionType = enumerable.GetType();
                        // Only child collections are walked; an item collection under a list-typed
                        // property is left as it is.
                        if (collectionType.ContainsGenericDefinition(typeof(ChildCollection<>)) ||
                            collectionType.ContainsGenericDefinition(typeof(BindingChildCollection<>)))
                        {
                            foreach (var item in enumerable)
                            {
                                ((TreeRelationObject)item).ReadOnly = true;
                            }
                        }
                    }
                }
                else if (pd.PropertyType.ContainsGenericDefinition(typeof(IDictionary<,>)))
                {
                    var enumerable = pd.GetValue(this) as System.Collections.IDictionary;
                    if (enumerable != null)
                    {
                        // Likewise, only ChildDictionaryCollection values are frozen.
                        if (enumerable.GetType().ContainsGenericDefinition(typeof(ChildDictionaryCollection<,>)))
                        {
                            foreach (var value in enumerable.Values)
                            {
                                ((TreeRelationObject)value).ReadOnly = true;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void OnSettingReadOnly()
        {
        }

        protected void PropagateUpAndDown(Action<TreeRelationObject> func)
        {
            // Descendants are visited only if the upward pass reports that this node kept its
            // parent.
            if (PropagateUp(func))
                PropagateDown(func);
        }

        /// <summary>
        /// Recurses to the root first. On the way back it applies func to each ancestor and to that
        /// ancestor's other single-node subtrees. Example with Root, A and B, where B.Parent is A:
        /// B's call returns true at Root, then runs func(Root) and Root's properties except A, then
        /// func(A) and A's properties except B. The starting node itself is never passed to func.
        /// </summary>
        protected bool PropagateUp(Action<TreeRelationObject> func)
        {
            var parent = Parent;
            if (parent != null)
            {
                if (!parent.PropagateUp(func))
                    return false;

                func(parent);

                parent.PropagateDownInner(func, this);

                // False when func detached or reparented this node during the pass, which stops
                // the levels below.
                return Parent == parent;
            }

            return true;
        }

        protected void PropagateDown(Action<TreeRelationObject> func)
        {
            PropagateDownInner(func, null);
        }

        /// <summary>
        /// ignoreModel skips only a direct property value of this node, which keeps the upward pass
        /// out of the branch it came from.
        /// </summary>
        private void PropagateDownInner(Action<TreeRelationObject> func, TreeRelationObject ignoreModel)
        {
            foreach (PropertyDescriptor pd in ((ICustomTypeDescriptor)this).GetProperties())
            {
                // Only single-node properties are followed, so children held in collections are
                // not visited by the Propagate methods.
                if (typeof(TreeRelationObject).IsAssignableFrom(pd.PropertyType))
                {
                    var node = pd.GetValue(this) as TreeRelationObject;
                    if (node != null && node != ignoreModel)
                    {
                        func(node);
                        // func runs on a node before it runs on that node's descendants.
                        node.PropagateDown(func);
                    }
                }
            }
        }

        protected void CallPropertyChangedUpAndDown()
        {
            PropagateUpAndDown(CallPropertyChangedAction);
        }

        protected bool CallPropertyChangedUp()
        {
            return PropagateUp(CallPropertyChangedAction);
        }

        protected void CallPropertyChangedDown()
        {
            PropagateDown(CallPropertyChangedAction);
        }

        /// <summary>
        /// Raises a change notification on the node, passing NotifyAllPropertiesString as the
        /// property name.
        /// </summary>
        private static void CallPropertyChangedAction(TreeRelationObject obj)
        {
            obj.CallPropertyChanged(NotifyAllPropertiesString);
        }

        protected void CallResetCacheUpAndDown()
        {
            PropagateUpAndDown(CallResetCacheAction);
        }

        protected bool CallResetCacheUp()
        {
            return PropagateUp(CallResetCacheAction);
        }

        protected void CallResetCacheDown()
        {
            PropagateDown(CallResetCacheAction);
        }

        private static void CallResetCacheAction(TreeRelationObject obj)
        {
            obj.ResetCache();
        }
    }
}
