/*
 * Builds trees out of nodes that each hold a value, a parent link and a child collection created
 * on demand. TreeNodeChildCollection keeps the parent links in step through its sealed overrides.
 * Inserting a node sets its Parent to the owning node, removing or clearing sets it to null, and
 * replacing swaps the two. Validation refuses a node that already has a parent, so a node is never
 * listed under two parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.DataStructures
{
    public class TreeNode<T> : ITreeNode<T>, ITreeNode
    {
        public TreeNode<T> Parent
        {
            get { return _parent; }
            internal set { _parent = value; ; }
        }
        ITreeNode<T> ITreeNode<T>.Parent
        {
            get { return Parent; }
        }
        ITreeNode ITreeNode.Parent
        {
            get { return Parent; }
        }

        public TreeNodeChildCollection<T> Childs
        {
            // The collection is created on first access through the overridable
            // CreateChildCollection, so a derived node can supply a derived collection, and a node
            // whose children are never read allocates none.
            get { return _childs ?? (_childs = CreateChildCollection()); }
        }
        IEnumerable<ITreeNode<T>> ITreeNode<T>.Childs
        {
            get { return Childs; }
        }
        IEnumerable<ITreeNode> ITreeNode.Childs
        {
            get { return Childs; }
        }

        public virtual T Value
        {
            get { return _value; }
            set { _value = value; }
        }
        Object ITreeNode.Value
        {
            get { return Value; }
        }

        public TreeNode(T value)
        {
            _value = value;
            _parent = null;
        }

        protected virtual TreeNodeChildCollection<T> CreateChildCollection()
        {
            return new TreeNodeChildCollection<T>(this);
        }

        public override string ToString()
        {
            // A null value gives an empty string instead of throwing.
            return Value != null ? Value.ToString() : String.Empty;
        }

        #region      Fields

        TreeNodeChildCollection<T> _childs;
        TreeNode<T> _parent;
        T _value;

        #endregion. Fields .
    }

    public class TreeNodeChildCollection<T> : BindingListCollection<TreeNode<T>>
    {
        private readonly TreeNode<T> _owner;
        protected internal TreeNode<T> Owner
        {
            get { return _owner; }
        }

        public IEnumerable<T> Values
        {
            get
            {
                // Projects the values lazily, in list order, so every enumeration reflects the
                // current children.
                return this.Select(i=>i.Value);
            }
        }

        protected internal TreeNodeChildCollection(TreeNode<T> owner)
        {
            Guard.ArgumentNotNull(owner, "owner");
            _owner = owner;
        }

        /// <summary>
        /// Compares with Object.Equals, so a null value matches a child holding null.
        /// </summary>
        public Boolean Contains(T value)
        {
            foreach (var item in this)
                if (Object.Equals(item.Value, value))
                    return true;
            return false;
        }
        /// <summary>
        /// Copies values, not nodes; the array must have Count free slots from arrayIndex.
        /// </summary>
        public void CopyTo(T[] array, Int32 arrayIndex)
        {
            for (int i = 0; i < this.Count; i++)
                array[arrayIndex + i] = this[i].Value;
        }

        /// <summary>
        /// Wraps the value in a new node, adds it through base.Add and returns the node, so
        /// subtrees can be built in a chain, e.g. root.Childs.Add(x).Childs.Add(y).
        /// </summary>
        public virtual TreeNode<T> Add(T value)
        {
            var item = new TreeNode<T>(value);
            base.Add(item);
            return item;
        }
        /// <summary>
        /// Runs the subclass hook first and then rejects any node with a parent, including one
        /// already under this owner. To move a node, it must first be removed from its old parent.
        /// </summary>
        protected sealed override void OnValidate(TreeNode<T> value)
        {
            this.OnBeforeValidate(value);
            if (value.Parent != null)
                throw new ArgumentException("Item already has a parent.", "item");
        }
        /// <summary>
        /// The replaced node is detached and the new node is attached to the owner.
        /// </summary>
        protected sealed override void OnSet(Int32 index, TreeNode<T> oldValue, TreeNode<T> newValue)
        {
            this.OnBeforeSet(index, oldValue, newValue);

            oldValue.Parent = null;
            newValue.Parent = this.Owner;
        }
        protected sealed override void OnInsert(Int32 index, TreeNode<T> value)
        {
            this.OnBeforeInsert(index, value);

            value.Parent = this.Owner;

        }
        protected sealed override void OnRemove(Int32 index, TreeNode<T> value)
        {
            this.OnBeforeRemove(index, value);

            value.Parent = null;
        }
        /// <summary>
        /// Detaches every node still in the list at the time of the call.
        /// </summary>
        protected sealed override void OnClear()
        {
            this.OnBeforeClear();

            foreach (var item in this)
                item.Parent = null;
        }

        /// <summary>
        /// These hooks run before the sealed parent bookkeeping, so subclasses can add checks or
        /// side effects but cannot skip the link updates.
        /// </summary>
        protected virtual void OnBeforeValidate(TreeNode<T> value) { }
        protected virtual void OnBeforeSet(Int32 index, TreeNode<T> oldValue, TreeNode<T> newValue) { }
        protected virtual void OnBeforeInsert(Int32 index, TreeNode<T> value) { }
        protected virtual void OnBeforeRemove(Int32 index, TreeNode<T> value) { }
        protected virtual void OnBeforeClear() { }
    }
}
