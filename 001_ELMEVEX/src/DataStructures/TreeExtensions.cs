using System;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.Collections;
using ELMEVEX.DataStructures.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.DataStructures
{
    /// <summary>
    /// Contains the collection of extensions methods for the <see cref="Tree{T}"/> and <see cref="TreeNode{T}"/> classes.
    /// </summary>
    public static class TreeExtensions
    {
        #region Generic tree construction methods

        /// <summary>
        /// Inserts the sequence of elements from the specified list into the tree at the specific node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The tree into whose nodes will be values of the specific list inserted.</param>
        /// <param name="list">The list of values to insert.</param>
        /// <exception cref="System.NullReferenceException"><i>tree</i> or <i>list</i> is null.</exception>
        /// <exception cref="System.ArgumentException"><i>list</i> is empty.</exception>
        /// <exception cref="System.ArgumentException">The root value of the list isn't equal
        /// to the value of the root element in the tree.</exception>
        public static void Insert<T>(this Tree<T> tree, IList<T> list)
        {
            // The list is a path from the root downwards. list[0] must equal the existing root, or
            // it becomes the root when the tree is empty.
            Guard.ArgumentIsNotNullOrEmpty(list, "list");

            TreeNode<T> node = tree.Root;
            if (node == null)
            {
                tree.Root = node = new TreeNode<T>(list[0]);
            }
            else
            {
                if (!Object.Equals(node.Value, list[0]))
                {
                    throw new ArgumentException("Invalid root value.", "list");
                }
            }

            for (int i = 1; i < list.Count; i++)
            {
                var value = list[i];
                // A child with the same value is followed; a new child is added only when none
                // matches.
                TreeNode<T> match = null;
                foreach (var subnode in node.Childs)
                {
                    if (Object.Equals(subnode.Value, value))
                    {
                        match = subnode;
                    }
                }

                node = match ?? node.Childs.Add(value);
            }
        }

        /// <summary>
        /// Creates new trees from the specific list.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <typeparam name="TK">The type of identity.</typeparam>
        /// <param name="list">The list of elements to convert.</param>
        /// <param name="id">The method of resolving a unique identifier of the <i>list</i> element.</param>
        /// <param name="parentId">The method of resolving a unique identifier of the <i>list</i> element parent or empty
        /// identifier if the element is the root.</param>
        /// <returns>The sequence of created trees.</returns>
        /// <exception cref="ArgumentNullException"><i>list</i>,<i>id</i> or <i>parentId</i> is null.</exception>
        /// <exception cref="Exception">Cannot exists a root element.</exception>
        public static IList<Tree<T>> FromList<T, TK>(this ICollection<T> list, Func<T, TK> id, Func<T, TK> parentId)
        {
            // Only list is checked. A null id or parentId fails later, when it is first called.
            Guard.ArgumentNotNull(list, "list");

            if (list.Count == 0)
            {
                return Enumerable.Empty<Tree<T>>().ToArray();
            }

            // Works on a copy, so that placed items can be removed without changing the caller's
            // collection.
            var internalList = new List<T>(list);
            var trees = new List<Tree<T>>();
            var stackStructure = new Stack<TreeNode<T>>();

            // Iterates backwards so that RemoveAt(i) does not shift the indices still to be
            // visited.
            for (var i = internalList.Count - 1; i >= 0; i--)
            {
                var item = internalList[i];
                // Items whose parent id is default or empty become roots, one tree each.
                if (parentId(item).IsDefaultOrEmpty())
                {
                    var tree = new Tree<T>(item);
                    trees.Add(tree);
                    stackStructure.Push(tree.Root);

                    internalList.RemoveAt(i);
                }
            }

            if (trees.Count == 0 && internalList.Count > 0)
            {
                throw new Exception("Root element not found.");
            }

            // Items that are never reached from a root, such as orphans or cycles, are silently
            // left out. The loop stops once either the stack or the remaining list is empty.
            while (stackStructure.Count > 0 && internalList.Count > 0)
            {
                var parentNode = stackStructure.Pop();
                var parentItemId = id(parentNode.Value);

                // Each popped node claims all remaining items that name it as parent. Removal
                // keeps the work shrinking as the tree is built.
                for (var i = internalList.Count - 1; i >= 0; i--)
                {
                    var item = internalList[i];
                    if (EqualityComparer<TK>.Default.Equals(parentId(item), parentItemId))
                    {
                        var newNode = parentNode.Childs.Add(item);
                        stackStructure.Push(newNode);
                        internalList.RemoveAt(i);
                    }
                }
            }

            return trees;
        }
        #endregion

        #region Generic tree specific methods

        /// <summary>
        /// Creates a copy of the source tree with a subset of the root nodes that
        /// match(result of the conditional method is true) the conditional method parameter.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The source tree.</param>
        /// <param name="conditional">The conditional method.</param>
        /// <remarks>
        /// <para>
        /// If the conditional method returns false, the visiting of the root node subset
        /// is immediatly stopped. The method is recursively called for each node in the subset
        /// until returns false.
        /// </para>
        /// <para>
        /// The method is the superset of the members of the <see cref="IsMatch"/> and <see cref="Copy"/>
        /// methods and as a result is more effective than executing those methods after each other.
        /// </para>
        /// </remarks>
        /// <returns>The copy of the source tree's root node subset that match the conditional method</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> or <i>conditional</i> is null.</exception>
        public static ITree<T> CopyConditionalReadOnly<T>(this ITree<T> tree, Func<ITreeNode<T>, bool> conditional)
        {
            return new ReadOnlyProxyTree<T>(tree.CopyConditional<T>(conditional));
        }

        /// <summary>
        /// Creates a copy of the source tree with a subset of the root nodes that
        /// match(result of the conditional method is true) the conditional method parameter.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The source tree.</param>
        /// <param name="conditional">The conditional method.</param>
        /// <remarks>
        /// <para>
        /// If the conditional method returns false, the visiting of the root node subset
        /// is immediatly stopped. The method is recursively called for each node in the subset
        /// until returns false.
        /// </para>
        /// <para>
        /// The method is the superset of the members of the <see cref="IsMatch"/> and <see cref="Copy"/>
        /// methods and as a result is more effective than executing those methods after each other.
        /// </para>
        /// </remarks>
        /// <returns>The copy of the source tree's root node subset that match the conditional method</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> or <i>conditional</i> is null.</exception>
        public static Tree<T> CopyConditional<T>(this ITree<T> tree, Func<ITreeNode<T>, bool> conditional)
        {
            // When the root fails the condition, the result is an empty tree. A node that fails
            // drops its whole subtree, because its children are never visited.
            if (!conditional(tree.Root))
            {
                return new Tree<T>();
            }
            else
            {
                var newTree = new Tree<T>(tree.Root.Value);
                var stack = new Stack<Tuple<ITreeNode<T>, TreeNode<T>>>();
                stack.Push(Tuple.Create(tree.Root, newTree.Root));
                while (stack.Count > 0)
                {
                    var temp = stack.Pop();
                    foreach (var item in temp.Item1.Childs)
                    {
                        if (conditional(item))
                        {
                            var node = temp.Item2.Childs.Add(item.Value);
                            stack.Push(Tuple.Create(item, node));
                        }
                    }
                }

                return newTree;
            }
        }


        /// <summary>
        /// Creates a deep copy of the source tree.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The source tree.</param>
        /// <returns>The copy of the source tree.</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> is null.</exception>
        public static ITree<T> CopyReadOnly<T>(this ITree<T> tree)
        {
            return new ReadOnlyProxyTree<T>(tree.Copy<T>());
        }

        #region  Copy

        /// <summary>
        /// Creates a deep copy of the source tree.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The source tree.</param>
        /// <returns>The copy of the source tree.</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> is null.</exception>
        public static Tree<T> Copy<T>(this ITree<T> tree)
        {
            // An empty source tree yields an empty tree, not null.
            if (tree.Root != null)
            {
                return tree.Root.CreateTree<T>();
            }
            else
            {
                return new Tree<T>();
            }
        }


        /// <summary>
        /// Creates a deep copy of the source tree node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="root">The source tree node.</param>
        /// <returns>The copy of the source tree node.</returns>
        /// <exception cref="NullReferenceException"><i>root</i> is <b>Null</b>.</exception>
        public static TreeNode<T> Copy<T>(this ITreeNode<T> root)
        {
            // Uses an explicit stack instead of recursion, so deep trees do not overflow the call
            // stack. Values are copied by reference; only the node structure is new.
            var newNode = new TreeNode<T>(root.Value);
            var stack = new Stack<Tuple<ITreeNode<T>, TreeNode<T>>>();
            stack.Push(Tuple.Create(root, newNode));
            while (stack.Count > 0)
            {
                var temp = stack.Pop();
                foreach (var item in temp.Item1.Childs)
                {
                    var node = temp.Item2.Childs.Add(item.Value);
                    stack.Push(Tuple.Create(item, node));
                }
            }

            return newNode;
        }

        /// <summary>
        /// Same copy as the public Copy, but also records a map from each source node to its copy.
        /// VariantTransform uses this map to find matching nodes in a cloned tree.
        /// </summary>
        private static TreeNode<T> Copy<T>(this ITreeNode<T> root, out IDictionary<ITreeNode<T>, TreeNode<T>> copyDictionary)
        {
            copyDictionary = new Dictionary<ITreeNode<T>, TreeNode<T>>();
            var newNode = new TreeNode<T>(root.Value);
            var stack = new Stack<Tuple<ITreeNode<T>, TreeNode<T>>>();
            stack.Push(Tuple.Create(root, newNode));
            while (stack.Count > 0)
            {
                var temp = stack.Pop();
                copyDictionary[temp.Item1] = temp.Item2;
                foreach (var item in temp.Item1.Childs)
                {
                    var node = temp.Item2.Childs.Add(item.Value);
                    stack.Push(Tuple.Create(item, node));
                }
            }

            return newNode;
        }

        #endregion

        #region CreateTree as readonly
        /// <summary>
        /// Creates a <see cref="Tree{T}"/> from the specific ITreeNode.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="root">The root node to convert into the <see cref="Tree{T}"/>.</param>
        /// <returns>The converted source object as the tree.</returns>
        /// <exception cref="ArgumentNullException"><i>parameter</i> is null.</exception>
        public static ITree<T> CreateReadOnlyTree<T>(this ITreeNode<T> root)
        {
            return new ReadOnlyProxyTree<T>(root.CreateTree<T>());
        }

        /// <summary>
        /// Creates a <see cref="Tree{T}"/> from the specific ITreeNode.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="root">The root node to convert into the <see cref="Tree{T}"/>.</param>
        /// <returns>The converted source object as the tree.</returns>
        /// <exception cref="ArgumentNullException"><i>parameter</i> is null.</exception>
        public static Tree<T> CreateTree<T>(this ITreeNode<T> root)
        {
            return new Tree<T>(root.Copy<T>());
        }
        #endregion
        #endregion

        #region  Transform 

        /// <summary>
        /// Transforms the specified tree into the readonly tree of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree nodes.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>tree</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static ITree<R> TransformReadOnly<T, R>(this ITree<T> tree, TreeNodeTransformDelegate<T, R> transformMethod)
        {
            return new ReadOnlyProxyTree<R>(tree.Transform<T, R>(transformMethod));
        }

        /// <summary>
        /// Transforms the specified tree into the tree of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree nodes.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>tree</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static Tree<R> Transform<T, R>(this ITree<T> tree, TreeNodeTransformDelegate<T, R> transformMethod)
        {
            if (tree.Root != null)
            {
                return new Tree<R>(tree.Root.Transform<T, R>(transformMethod));
            }
            else
            {
                return new Tree<R>();
            }
        }

        /// <summary>
        /// Transforms the specified tree node to the node of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree node.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="root">The root node of the tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree node.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>root</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static TreeNode<R> Transform<T, R>(this ITreeNode<T> root, TreeNodeTransformDelegate<T, R> transformMethod)
        {
            // The root is transformed with a null parent. Each child receives its already
            // transformed parent node.
            var newRootNode = new TreeNode<R>(transformMethod(root, null));
            var stack = new Stack<Tuple<ITreeNode<T>, TreeNode<R>>>();
            stack.Push(Tuple.Create(root, newRootNode));
            while (stack.Count > 0)
            {
                var temp = stack.Pop();
                foreach (var item in temp.Item1.Childs)
                {
                    var node = temp.Item2.Childs.Add(transformMethod(item, temp.Item2));
                    stack.Push(Tuple.Create(item, node));
                }
            }
            return newRootNode;
        }
        #endregion

        #region VariantTransform

        /// <summary>
        /// Transforms the specified tree into the readonly tree of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree nodes.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>tree</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static IEnumerable<ITree<R>> VariantTransformReadOnly<T, R>(this ITree<T> tree, TreeNodeVariantTransformDelegate<T, R> transformMethod)
        {
            foreach (var item in tree.VariantTransform<T, R>(transformMethod))
            {
                yield return new ReadOnlyProxyTree<R>(item);
            }
            yield break;
        }
        /// <summary>
        /// Transforms the specified tree into the tree of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree nodes.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="tree">The tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>tree</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static IEnumerable<Tree<R>> VariantTransform<T, R>(this ITree<T> tree, TreeNodeVariantTransformDelegate<T, R> transformMethod)
        {
            if (tree.Root != null)
            {
                foreach (var item in tree.Root.VariantTransform<T, R>(transformMethod))
                {
                    yield return new Tree<R>(item);
                }
            }

            yield break;
        }

        /// <summary>
        /// Transforms the specified tree node to the node of the specific type.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree node.</typeparam>
        /// <typeparam name="R">The type of data to convert into.</typeparam>
        /// <param name="root">The root node of the tree to transform.</param>
        /// <param name="transformMethod">The delegate to resolve transforming method.</param>
        /// <remarks>
        /// <para>
        /// In the searching path to root was applied the deep search(preorder) algorithm.
        /// </para>
        /// </remarks>
        /// <returns>Transformed tree node.</returns>
        /// <exception cref="NullReferenceException">Parameter <i>root</i> or <i>transformMehod</i> is <b>Null</b>.</exception>
        public static IEnumerable<TreeNode<R>> VariantTransform<T, R>(this ITreeNode<T> root, TreeNodeVariantTransformDelegate<T, R> transformMethod)
        {
            // Each transformed value of a node branches into a separate result tree. Every pending
            // tree carries its own work stack of (source node, target node, child offset) entries.
            var treeStack = new Stack<Tuple<TreeNode<R>, Stack<Tuple<ITreeNode<T>, TreeNode<R>, int>>>>();
            foreach (var item in transformMethod(root, null))
            {
                var rootNode = new TreeNode<R>(item);
                var stack = new Stack<Tuple<ITreeNode<T>, TreeNode<R>, int>>();

                stack.Push(Tuple.Create(root, rootNode, 0));
                treeStack.Push(Tuple.Create(rootNode, stack));
            }

            while (treeStack.Count > 0)
            {
                var temp = treeStack.Pop();
                var rootNode = temp.Item1;
                var stack = temp.Item2;
                var allSubnodeProceded = true;

                while (stack.Count > 0 && allSubnodeProceded)
                {
                    var localTemp = stack.Pop();
                    var childsOffset = localTemp.Item3;

                    // Skipping by the offset lets a cloned branch resume with the next sibling
                    // instead of reprocessing children that were already handled.
                    foreach (var item in localTemp.Item1.Childs.Skip(localTemp.Item3))
                    {
                        var count = 0;
                        TreeNode<R> currentNode = null;
                        foreach (var transformedValue in transformMethod(item, localTemp.Item2))
                        {

                            // The first transformed value continues building the current tree.
                            // Each further value forks a copy of the whole tree built so far.
                            if (++count == 1)
                            {
                                currentNode = localTemp.Item2.Childs.Add(transformedValue);
                                stack.Push(Tuple.Create(item, currentNode, 0));
                            }
                            else
                            {
                                IDictionary<ITreeNode<R>, TreeNode<R>> copyDictionary;
                                var copyNode = rootNode.Copy<R>(out copyDictionary);
                                // In the copy, the node just added for the first value takes the
                                // alternative value instead.
                                copyDictionary[currentNode].Value = transformedValue;

                                // The pending work is remapped onto the copied nodes. Reverse
                                // keeps the original pop order, because constructing a Stack from
                                // a sequence reverses it. The current parent is pushed again with
                                // offset+1 so the copy continues after this child.
                                var newStack = new Stack<Tuple<ITreeNode<T>, TreeNode<R>, int>>(stack.Reverse().Select(i => Tuple.Create(i.Item1, copyDictionary[i.Item2], i.Item3)));
                                newStack.Push(Tuple.Create(localTemp.Item1, copyDictionary[localTemp.Item2], childsOffset + 1));
                                treeStack.Push(Tuple.Create(copyNode, newStack));
                            }
                        }

                        // A node whose transform yields nothing discards the whole variant tree.
                        // That tree is never yielded.
                        if (count == 0)
                        {
                            allSubnodeProceded = false;
                            break;
                        }

                        childsOffset++;
                    }
                }

                if (allSubnodeProceded)
                {
                    yield return rootNode;
                }
            }
        }

        #endregion

        #region  Extend

        /// <summary>
        /// Extends the specific node by the subtree.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="node">The node to extend.</param>
        /// <param name="extension">The subtree extension.</param>
        /// <param name="compare">The method to resolve a node comparison.</param>
        /// <remarks>
        /// <para>
        /// The extension is performed in a depth-first search algorithm.
        /// </para>
        /// <para>
        /// During the mapping process are skipping the nodes which doesn't exist
        /// in the tree we are attaching.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><i>node</i> or <i>extension</i> is null.</exception>
        /// <exception cref="ArgumentException"><i>extension</i>'s root value is not equal to the value of the passed <i>node</i>.</exception>
        public static void Extend<T>(this TreeNode<T> node, TreeNode<T> extension, Func<T, T, bool> compare)
        {
            // Same-type extension: nodes that are missing are created with the extension node's
            // own value.
            node.Extend<T, T>(extension, compare, (s, vn) => s.Value);
        }

        /// <summary>
        /// Extends the specific node by the method of the possible different tree.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <typeparam name="G">The type of extension data.</typeparam>
        /// <param name="node">The node to extend.</param>
        /// <param name="extension">The subtree extension.</param>
        /// <param name="compare">The method to resolve a node comparison.</param>
        /// <param name="transformMethod">The method to resolve the node value transformation.</param>
        /// <remarks>
        /// <para>
        /// The extension is performed in a depth-first search algorithm.
        /// </para>
        /// <para>
        /// During the mapping process are skipping the nodes which doesn't exist
        /// in the tree we are attaching.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><i>node</i> or <i>extension</i> is null.</exception>
        /// <exception cref="ArgumentException"><i>extension</i>'s root value is not equal to the value of the passed <i>node</i>.</exception>
        public static void Extend<T, G>(this TreeNode<T> node, ITreeNode<G> extension, Func<T, G, bool> compare, TreeNodeTransformDelegate<G, T> transformMethod)
        {
            // Both roots must match. Children are then merged level by level: a matching child is
            // reused, and the first match wins.
            if (!compare(node.Value, extension.Value))
            {
                throw new ArgumentException("", "extension");
            }

            var stack = new Stack<Tuple<TreeNode<T>, ITreeNode<G>>>();
            stack.Push(Tuple.Create(node, extension));
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                var extendedNode = n.Item1;

                foreach (var ext in n.Item2.Childs)
                {
                    TreeNode<T> targetNode = null;

                    foreach (var target in extendedNode.Childs)
                    {
                        if (compare(target.Value, ext.Value))
                        {
                            targetNode = target;
                            break;
                        }
                    }

                    if (targetNode == null)
                    {
                        // A child missing from the target is created by transforming the extension
                        // node. The walk then continues into it, so its whole subtree is copied.
                        targetNode = new TreeNode<T>(transformMethod(ext, extendedNode));
                        extendedNode.Childs.Add(targetNode);
                    }

                    stack.Push(Tuple.Create(targetNode, ext));
                }
            }
        }

        #endregion

        #region  Iterate

        /// <summary>
        /// Iterate through source tree by the iterate method.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the source tree nodes.</typeparam>
        /// <typeparam name="G">The type of iterate pattern data.</typeparam>
        /// <param name="node">The root node of the tree to iterate.</param>
        /// <param name="iteratePattern">The iterate pattern.</param>
        /// <param name="compare">The method to resolve a node comparison.</param>
        /// <param name="visit">The method applied to each level of the tree based on the iterated pattern tree.</param>
        /// <remarks>
        /// The process is performed in the deep-search algorithm.
        /// </remarks>
        /// <exception cref="ArgumentNullException"><i>node</i> or <i>iteratePattern</i> is null.</exception>
        /// <exception cref="ArgumentException"><i>iteratePattern</i>'s root value is not equal to the value of the passed <i>node</i>.</exception>
        public static void Iterate<T, G>(this ITreeNode<T> node, ITreeNode<G> iteratePattern, Func<T, G, bool> compare, Action<T, G> visit)
        {
            // Every node in the pattern must have a match in the source, otherwise
            // ArgumentException is thrown. Nodes visited before the failure have already been
            // passed to visit.
            if (!compare(node.Value, iteratePattern.Value))
            {
                throw new ArgumentException("Iterate pattern not found.", "iterate");
            }

            var stack = new Stack<Tuple<ITreeNode<T>, ITreeNode<G>>>();
            stack.Push(Tuple.Create(node, iteratePattern));
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                var source = n.Item1;
                var iterate = n.Item2;

                foreach (var ext in iterate.Childs)
                {
                    ITreeNode<T> targetNode = null;
                    foreach (var target in source.Childs)
                    {
                        if (compare(target.Value, ext.Value))
                        {
                            targetNode = target;
                            break;
                        }
                    }

                    if (targetNode == null)
                    {
                        throw new ArgumentException("Iterate pattern not found.", "iterate");
                    }

                    stack.Push(Tuple.Create(targetNode, ext));
                }

                // The visit happens after the node's children were pushed but before they are
                // popped, so the order is preorder with siblings in reverse.
                visit(source.Value, iterate.Value);
            }
        }
        #endregion

        #region ForEach

        public static void OrderVisit<T>(this ITreeNode<T> root, Action<string, ITreeNode<T>> visit)
        {
            var stack = new Stack<Tuple<string, ITreeNode<T>>>();
            // Labels are hierarchical, such as "1.2.3", with 1-based sibling positions. Siblings
            // are visited in reverse because of the stack.
            stack.Push(Tuple.Create("1", root));
            while (stack.Count > 0)
            {
                var node = stack.Pop();

                var offset = 0;
                foreach (var subnode in node.Item2.Childs)
                {
                    stack.Push(Tuple.Create(String.Format("{0}.{1}", node.Item1, ++offset), subnode));
                }

                visit(node.Item1, node.Item2);
            }
        }
        #endregion

        #region Sequence methods

        /// <summary>
        /// Returns the collection of preorder sequenced subnodes from the specific node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The node from which will be the sequence arranged.</param>
        /// <returns>The collection of preorder sequenced subnodes.</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> is null.</exception>
        public static IEnumerable<ITreeNode<T>> GetPreOrder<T>(this ITree<T> tree)
        {
            if (tree.Root != null)
            {
                return tree.Root.GetPreOrder<T>();
            }
            else
            {
                return Enumerable.Empty<ITreeNode<T>>();
            }
        }

        /// <summary>
        /// Returns the collection of preorder sequenced subnodes from the specific node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="root">The node from which will be the sequence arranged.</param>
        /// <returns>The collection of preorder sequenced subnodes.</returns>
        /// <exception cref="ArgumentNullException"><i>node</i> is null.</exception>
        public static IEnumerable<ITreeNode<T>> GetPreOrder<T>(this ITreeNode<T> root)
        {
            var stack = new Stack<ITreeNode<T>>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                var node = stack.Pop();
                yield return node;

                // Children are pushed in order, so they come out last-first. This is preorder with
                // siblings reversed.
                foreach (var subnode in node.Childs)
                {
                    stack.Push(subnode);
                }
            }
        }

        /// <summary>
        /// Returns the collection of postorder sequenced subnodes from the specific node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="tree">The node from which will be the sequence arranged.</param>
        /// <returns>The collection of postorder sequenced subnodes.</returns>
        /// <exception cref="ArgumentNullException"><i>tree</i> is null.</exception>
        public static IEnumerable<ITreeNode<T>> GetPostOrder<T>(this ITree<T> tree)
        {
            if (tree.Root != null)
            {
                return tree.Root.GetPostOrder<T>();
            }
            else
            {
                return Enumerable.Empty<ITreeNode<T>>();
            }
        }

        /// <summary>
        /// Returns the collection of postorder sequenced subnodes from the specific node.
        /// </summary>
        /// <typeparam name="T">The type of data stored by the tree nodes.</typeparam>
        /// <param name="root">The node from which will be the sequence arranged.</param>
        /// <returns>The collection of postorder sequenced subnodes.</returns>
        /// <exception cref="ArgumentNullException"><i>node</i> is null.</exception>
        public static IEnumerable<ITreeNode<T>> GetPostOrder<T>(this ITreeNode<T> root)
        {
            // Reversing that preorder gives children before their parent. The whole tree is
            // buffered before the first item is returned.
            return root.GetPreOrder<T>().Reverse();
        }           
        
        /// <summary>
        /// Yields the nodes from the topmost ancestor down to node itself, found by following
        /// Parent links.
        /// </summary>
        public static IEnumerable<ITreeNode<T>> GetPath<T>(this ITreeNode<T> node)
        {
            var stack = new Stack<ITreeNode<T>>();
            for (var temp = node; temp != null; temp = temp.Parent)
	        {
                stack.Push(temp);
	        }

            while (stack.Count > 0)
            {
                yield return stack.Pop();
            }
        }
        #endregion
    }
}
