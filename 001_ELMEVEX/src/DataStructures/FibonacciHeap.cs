/*
 * Implements a min-heap whose roots and sibling lists are circular doubly linked rings of Node.
 * Insert splices a single node into the root ring and moves _min when the new value is smaller.
 * ExtractMin moves the minimum's children into the root ring and unlinks the minimum. It then runs
 * Consolidate, which links roots by their Level until no two roots share one, and rescans the
 * roots for the new minimum. Ring traversal goes through an enumerator that snapshots the ring
 * first, so nodes can be relinked while a loop is iterating over them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ELMEVEX.DataStructures
{
    public class FibonacciHeap<T> where T : IComparable<T>
    {
        /// <summary>
        /// Null only when the heap is empty; otherwise it points at a root node holding the
        /// smallest value.
        /// </summary>
        private Node _min;

        public T Min
        {
            get
            {
                // An empty heap has a null _min, so callers must check Count before reading Min.
                return _min.Value;
            }
        }

        public int Count
        {
            get;
            private set;
        }

        public FibonacciHeap()
        {
            Count = 0;
        }

        public void Insert(T value)
        {
            Node node = new Node(value);
            // A node counts as smaller only when CompareTo returns -1; ties leave the existing
            // minimum in place.
            if (_min == null)
                _min = node;
            else if (node.Value.CompareTo(_min.Value) == -1)
            {
                // The whole root ring is spliced in right after the new node, which then becomes
                // _min.
                node.Union(_min);
                _min = node;
            }
            else
                _min.Union(node);
            Count++;
        }

        /// <summary>
        /// Discards the minimum without returning it, so callers read Min first.
        /// </summary>
        public void ExtractMin()
        {
            if (_min == null)
                return;
            else if (Count == 1)
            {
                _min = null;
                Count = 0;
                return;
            }
            // The children join the root ring; Union gives them _min's Parent, which is null for a
            // root.
            _min.Union(_min.Child);
            var right = _min.Right;
            // Right is read before Remove, because Remove resets the node's links to itself.
            _min.Remove();
            _min = right;

            // Consolidate sizes its rank table from Count, so Count is lowered only afterwards.
            Consolidate();

            Count--;
        }

        private void Consolidate()
        {
            // Indexed by Level; the pre-decrement Count, at least 2 here, bounds the ranks that
            // can occur.
            Node[] treeRootNodesByRank = new Node[Count];
            // Iterates over a snapshot of the root ring, so removing and linking roots inside the
            // loop does not disturb the traversal.
            foreach (var subnode in _min)
            {
                Node current = subnode;
                int rank;
                // Example: roots with Levels 0 and 0 collide at slot 0; the larger becomes the
                // other's child, and the winner moves on to slot 1.
                for (rank = current.Level; treeRootNodesByRank[rank] != null; rank++)
                {
                    var node = treeRootNodesByRank[rank];
                    // After a possible swap, current holds the smaller value and stays a root,
                    // while node becomes its child.
                    if (current.Value.CompareTo(node.Value) == 1)
                    {
                        Node tmp = node;
                        node = current;
                        current = tmp;
                    }

                    // Keeps _min on a root when the node being demoted is the current _min.
                    if (node == _min)
                    {
                        _min = current;
                    }
                    // Remove also resets node's Level to 0 before it is attached under current.
                    node.Remove();
                    current.AddChild(node);
                    treeRootNodesByRank[rank] = null;
                }

                treeRootNodesByRank[rank] = current;
            }

            // The linking above only keeps _min on some root, so a final scan finds the actual
            // minimum.
            foreach (var subnode in _min)
            {
                if (subnode.Value.CompareTo(_min.Value) == -1)
                {
                    _min = subnode;
                }
            }
        }

        /// <summary>
        /// Siblings form a circular ring through Left and Right, and a single node points to
        /// itself; Child references one node of the child ring.
        /// </summary>
        public class Node : IEnumerable<Node>
        {
            public Node Parent
            {
                get;
                private set;
            }

            public Node Left
            {
                get;
                private set;
            }

            public Node Right
            {
                get;
                private set;
            }

            public Node Child
            {
                get;
                private set;
            }

            public T Value
            {
                get;
                set;
            }

            /// <summary>
            /// Raised by one per child added through AddChild or Union, and lowered or zeroed by
            /// Remove.
            /// </summary>
            public int Level
            {
                get;
                set;
            }

            /// <summary>
            /// A new node is a ring of one with no parent or children.
            /// </summary>
            public Node(T value)
            {
                Parent = null;
                Left = this;
                Right = this;
                Child = null;
                Value = value;
                Level = 0;
            }

            /// <summary>
            /// The first child's whole ring gets this node as parent, and Level grows by the ring's
            /// size; later children are spliced in through Union on the existing child.
            /// </summary>
            public void AddChild(Node node)
            {
                if (Child == null)
                {
                    Child = node;
                    foreach (var subnode in node)
                    {
                        subnode.Parent = this;
                        Level++;
                    }
                }
                else
                    Child.Union(node);
            }

            /// <summary>
            /// Splices node's entire ring right after this node. Example: ring A→B and ring X→Y
            /// give A→X→Y→B.
            /// </summary>
            public void Union(Node node)
            {
                if (node == null)
                    return;

                // Moved nodes take this node's Parent, and that parent's Level rises by one for
                // each of them.
                foreach (var subnode in node)
                {
                    subnode.Parent = Parent;
                    if (Parent != null)
                        Parent.Level++;
                }

                // left1 is this node's old right neighbour and left2 is the tail of the incoming
                // ring; the four assignments close both gaps.
                var left1 = Right;
                var left2 = node.Left;
                left1.Left = left2;
                Right = node;
                left2.Right = left1;
                node.Left = this;
            }

            /// <summary>
            /// Unlinks the node from its ring, repoints the parent's Child if it had one, and turns
            /// the node into a ring of one with Level 0.
            /// </summary>
            public void Remove()
            {
                // When the node has siblings, the parent's Child moves to the right neighbour so
                // it never references the detached node.
                if (Right != this)
                {
                    Left.Right = Right;
                    Right.Left = Left;
                    if (Parent != null)
                    {
                        Parent.Child = Right;
                        Parent.Level--;
                    }
                }
                else if (Parent != null)
                {
                    // The last child is leaving, so the parent has no children left.
                    Parent.Child = null;
                    Parent.Level = 0;
                }

                // The node's own Child is kept, so its subtree travels with it.
                Parent = null;
                Left = this;
                Right = this;
                Level = 0;
            }

            /// <summary>
            /// Renders the ring and its subtrees recursively as "(value) ," or "(value [children])
            /// ," entries.
            /// </summary>
            public string Write()
            {
                string buffer = "";
                foreach (var node in this)
                {
                    if (node.Child == null)
                        buffer += string.Format("({0}) ,", node.Value.ToString());
                    else
                        buffer += string.Format("({0} [{1}]) ,", node.Value.ToString(), node.Child.Write());
                }

                return buffer;
            }

            public override string ToString()
            {
                return Value.ToString();
            }

            public virtual IEnumerator<Node> GetEnumerator()
            {
                return new FibonacciHeapNodeEnumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Acts as both the enumerator and its own enumerable; the ring is copied into list on
            /// the first MoveNext.
            /// </summary>
            private class FibonacciHeapNodeEnumerator : IEnumerator<Node>, IEnumerable<Node>
            {
                public Node Current
                {
                    get
                    {
                        return list[_current];
                    }
                }

                object IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }

                private List<Node> list = new List<Node>();
                private int _current = -1;
                private Node node;
                public FibonacciHeapNodeEnumerator(Node node)
                {
                    this.node = node;
                }

                public IEnumerator<Node> GetEnumerator()
                {
                    return this;
                }

                IEnumerator IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                /// <summary>
                /// The first call walks Right from the start node until it wraps around, recording
                /// every ring member, and later calls only step through that list.
                /// </summary>
                public bool MoveNext()
                {
                    if (_current == -1)
                    {
                        if (node == null)
                            return false;

                        var current = node;
                        do
                        {
                            list.Add(current);
                            current = current.Right;
                        } while (node != current);

                        _current = 0;
                        return true;
                    }
                    else
                    {
                        // Reading Current before the first MoveNext indexes list at -1 and throws.
                        return ++_current < list.Count;
                    }
                }

                /// <summary>
                /// Clearing the list makes the next MoveNext take a fresh snapshot of the ring.
                /// </summary>
                public void Reset()
                {
                    list = new List<Node>();
                    _current = -1;
                }

                /// <summary>
                /// With node cleared, a Reset followed by MoveNext returns false.
                /// </summary>
                public void Dispose()
                {
                    node = null;
                    list = new List<Node>();
                }
            }
        }
    }
}
