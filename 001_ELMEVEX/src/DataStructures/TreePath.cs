/*
 * Builds the path from the tree's root down to a given node. It climbs Parent links from the node,
 * adding each one at the front of a linked list, and hands that list to the base view.
 */
using System.Collections.Generic;

using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.DataStructures
{
    public class TreePath<T> : ListCollectionView<ITreeNode<T>>, ITreePath<T>
    {
        public TreePath(ITreeNode<T> node)
            : base(ToCollection(node))
        {
        }

        private static IEnumerable<ITreeNode<T>> ToCollection(ITreeNode<T> node)
        {
            Guard.ArgumentNotNull(node, "node");

            LinkedList<ITreeNode<T>> items = new LinkedList<ITreeNode<T>>();
            // Example: for a node c under b under a, the list becomes a, b, c.
            for (ITreeNode<T> currentNode = node; currentNode != null; currentNode = currentNode.Parent)
                items.AddFirst(currentNode);

            return items;
        }
    }
}
