namespace ELMEVEX.DataStructures
{
    using System.Collections.Generic;

    /// <summary>
    /// The nodes from the root down to one node of a tree, root first.
    /// </summary>
    public interface ITreePath<T> : IList<ITreeNode<T>>
    {
    }
}
