/*
 * Holds a settable root TreeNode and exposes it through both the generic and the non-generic tree
 * interfaces; the constructors leave the root null, wrap a value in a new node, or take a node as
 * given.
 */
using System;

namespace ELMEVEX.DataStructures
{
    public class Tree<T> : ITree<T>, ITree
    {
        public Boolean IsReadOnly
        {
            get { return false; }
        }

        public virtual TreeNode<T> Root { get; set; }
        ITreeNode<T> ITree<T>.Root
        {
            get { return Root; }
        }
        ITreeNode ITree.Root
        {
            get { return Root; }
        }

        public Tree() { }
        public Tree(T root)
        {
            Root = new TreeNode<T>(root);
        }
        public Tree(TreeNode<T> root)
        {
            Root = root;
        }

    }
}
