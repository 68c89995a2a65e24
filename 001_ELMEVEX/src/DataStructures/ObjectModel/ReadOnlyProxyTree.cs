/*
 * Presents an existing tree through the tree interfaces with IsReadOnly reporting true. Root is
 * read from the wrapped tree on every access, so later changes to that tree show through.
 */
using System;

using ELMEVEX.DataStructures;
using ELMEVEX.Utils;

namespace ELMEVEX.DataStructures.ObjectModel
{
    public class ReadOnlyProxyTree<T> : ITree<T>, ITree
    {
        private readonly ITree<T> m_tree = null;

        public Boolean IsReadOnly
        {
            get { return true; }
        }
        public ITreeNode<T> Root
        {
            get { return m_tree.Root; }
        }
        ITreeNode ITree.Root
        {
            get { return Root; }
        }

        public ReadOnlyProxyTree(ITree<T> tree)
        {
            Guard.ArgumentNotNull(tree, "tree");

            this.m_tree = tree;
        }
    }
}
