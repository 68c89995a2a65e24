/*
 * Declares a tree read through nodes that have a parent, a value and children, in an untyped and a
 * typed form. The typed interfaces hide the untyped members with new ones of type T, so one
 * implementation serves both views. The delegates transform a source node into one value, or
 * several, under a destination parent.
 */
namespace ELMEVEX.DataStructures
{
    using System.Collections.Generic;

    public interface ITree 
    {
        bool IsReadOnly { get; }
        ITreeNode Root { get; }
    }

    public interface ITreeNode
    {
        ITreeNode Parent { get; }
        object Value { get; }

        IEnumerable<ITreeNode> Childs { get; }
    }

    public interface ITreeNode<T>: ITreeNode 
    {
        new ITreeNode<T> Parent { get; }

        new T Value { get; }

        new IEnumerable<ITreeNode<T>> Childs { get; }
    }

    public interface ITree<T> : ITree
    {
        new ITreeNode<T> Root { get; }
    }

    public delegate R TreeNodeTransformDelegate<T, R>(ITreeNode<T> source, ITreeNode<R> destinationParent);
    public delegate IEnumerable<R> TreeNodeVariantTransformDelegate<T, R>(ITreeNode<T> source, ITreeNode<R> destinationParent);
}
