/*
 * Tests the collection types and data structures: a binding list that relays item property
 * changes, a list that stamps an owner on its items, a read-only view, a tree with parent links, a
 * graph and a set of date intervals. Each test builds its own instances. It checks them either
 * through a list of recorded ListChanged events or by asserting directly on counts, links and
 * traversal order. The Item helper raises PropertyChanged on every Name set, which shows which
 * items the binding list still follows at each point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Collections.Specialized;
using ELMEVEX.DataStructures;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class CollectionsTests
    {
        /// <summary>
        /// An item that raises PropertyChanged for "Name" on every set, even when the value is
        /// unchanged.
        /// </summary>
        private class Item : INotifyPropertyChanged
        {
            private string _name;

            public event PropertyChangedEventHandler PropertyChanged;

            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        [Fact]
        public void BindingListCollectionReportsAddsItemChangesAndRemovals()
        {
            var list = new BindingListCollection<Item>();
            var events = new List<string>();
            // Records each event as type and index. Reset events carry -1 as their index.
            list.ListChanged += (s, e) => events.Add(e.ListChangedType + ":" + e.NewIndex);
            Item first = new Item(), second = new Item();

            list.Add(first);
            list.Add(second);
            second.Name = "changed";
            list.RemoveAt(0);
            first.Name = "not in the list";
            // A replaced or cleared item is no longer followed; the new one is.
            list[0] = first;
            second.Name = "replaced";
            first.Name = "in again";
            list.Clear();
            first.Name = "cleared";

            // Trace: two adds give ItemAdded:0 and :1. The change to second gives ItemChanged:1
            // and RemoveAt(0) gives ItemDeleted:0. The first item's later change is not reported
            // because it has been removed. Replacing at [0] gives Reset:-1, after which second is
            // silent and first gives ItemChanged:0. Clear gives Reset:-1 and the last change is
            // silent.
            Assert.Equal(new[] { "ItemAdded:0", "ItemAdded:1", "ItemChanged:1", "ItemDeleted:0", "Reset:-1", "ItemChanged:0", "Reset:-1" }, events);
        }

        [Fact]
        public void BindingListCollectionSuspensionFoldsChangesIntoOneReset()
        {
            var list = new BindingListCollection<Item>();
            var events = new List<ListChangedType>();
            list.ListChanged += (s, e) => events.Add(e.ListChangedType);

            // Suspension nests. No event is raised until the outer Resume, and then a single Reset
            // covers all three adds.
            list.SuspendListChanged();
            list.Add(new Item());
            list.SuspendListChanged();
            list.AddRange(new[] { new Item(), new Item() });
            list.ResumeListChanged();
            Assert.Empty(events);
            list.ResumeListChanged();

            Assert.Equal(ListChangedType.Reset, Assert.Single(events));
            Assert.Equal(3, list.Count);
        }

        private class Owner
        {
        }

        /// <summary>
        /// Part's Owner field is read and written only through the delegates given to
        /// OwnerListCollection.
        /// </summary>
        private class Part
        {
            public Owner Owner;
        }

        [Fact]
        public void OwnerListCollectionStampsOwnerAndRefusesOwnedItems()
        {
            Owner one = new Owner(), two = new Owner();
            // The getter lets the list check whether a part is already owned, and the setter
            // stamps or clears the owner.
            var first = new OwnerListCollection<Owner, Part>(one, x => x.Owner, (x, o) => x.Owner = o);
            var second = new OwnerListCollection<Owner, Part>(two, x => x.Owner, (x, o) => x.Owner = o);
            Part part = new Part(), other = new Part();

            first.Add(part);
            Assert.Same(one, part.Owner);
            // A part owned by one list cannot join another while it is still owned.
            Assert.Throws<InvalidOperationException>(() => second.Add(part));

            // Replacing an item clears the old part's owner and stamps the new one.
            first[0] = other;
            Assert.Null(part.Owner);
            Assert.Same(one, other.Owner);

            // Clear unstamps every part, so other is free to join the second list.
            first.Clear();
            Assert.Null(other.Owner);
            second.Add(other);
            Assert.Same(two, other.Owner);
        }

        [Fact]
        public void ReadOnlyProxyListShowsChangesButRefusesEdits()
        {
            var inner = new List<int> { 1 };
            // The view wraps the live list, so later adds to inner appear in it.
            IList<int> view = new ReadOnlyProxyList<int>(inner);

            inner.Add(2);
            Assert.Equal(new[] { 1, 2 }, view);
            // Every mutating call on the view throws ReadOnlyException: add, indexer set and
            // RemoveAt.
            Assert.Throws<ReadOnlyException>(() => view.Add(3));
            Assert.Throws<ReadOnlyException>(() => view[0] = 5);
            Assert.Throws<ReadOnlyException>(() => view.RemoveAt(0));
        }

        [Fact]
        public void TreeNodesKeepParentLinksAndPaths()
        {
            var tree = new Tree<string>("root");
            // Childs.Add with a value creates the node, links it to its parent and returns it.
            TreeNode<string> a = tree.Root.Childs.Add("a");
            TreeNode<string> b = a.Childs.Add("b");
            tree.Root.Childs.Add("c");

            Assert.Same(a, b.Parent);
            Assert.Equal(new[] { "root", "a", "b" }, b.GetPath().Select(x => x.Value));
            Assert.Equal(new[] { "root", "a", "b" }, new TreePath<string>(b).Select(x => x.Value));
            // In this order a child added later comes before an earlier one: root, then "c", then
            // "a" and its child "b".
            Assert.Equal(new[] { "root", "c", "a", "b" }, tree.GetPreOrder().Select(x => x.Value));

            // The read-only copy has new node objects and yields the same values in the same
            // order.
            ITree<string> copy = tree.CopyReadOnly();
            Assert.True(copy.IsReadOnly);
            Assert.NotSame(tree.Root, copy.Root);
            Assert.Equal(tree.GetPreOrder().Select(x => x.Value), copy.GetPreOrder().Select(x => x.Value));
        }

        [Fact]
        public void TreeNodeCannotHaveTwoParentsUntilRemoved()
        {
            var tree = new Tree<string>("root");
            TreeNode<string> a = tree.Root.Childs.Add("a");
            var b = new TreeNode<string>("b");
            a.Childs.Add(b);

            // b already has parent a, so adding it under root throws. After Remove its Parent is
            // null and it can be added again.
            Assert.Throws<ArgumentException>(() => tree.Root.Childs.Add(b));
            a.Childs.Remove(b);
            Assert.Null(b.Parent);
            tree.Root.Childs.Add(b);
            Assert.Same(tree.Root, b.Parent);
            // Clear unlinks each child, so a's Parent becomes null.
            tree.Root.Childs.Clear();
            Assert.Null(a.Parent);
        }

        [Fact]
        public void TreeInsertMergesPathsWithACommonStart()
        {
            // Without a root value, the first Insert sets the root from the first path element.
            var tree = new Tree<string>();
            tree.Insert(new[] { "r", "a", "b" });
            // The second path shares "r" and "a", so only "c" is added under the existing "a".
            tree.Insert(new[] { "r", "a", "c" });

            TreeNode<string> a = tree.Root.Childs.Single();
            Assert.Equal("a", a.Value);
            Assert.Equal(new[] { "b", "c" }, a.Childs.Values);
            // A path that does not start at the root value "r" is rejected.
            Assert.Throws<ArgumentException>(() => tree.Insert(new[] { "x" }));
        }

        [Fact]
        public void GraphVertexRemovalDropsAllItsEdges()
        {
            var graph = new Graph<int>();
            // Adding an edge by values is enough to create its vertices; graph[2] finds them
            // afterwards.
            graph.Edges.Add(1, 2);
            graph.Edges.Add(1, 3);
            graph.Edges.Add(2, 3);

            // Removing vertex 2 drops both 1-2 and 2-3, so the only edge left joins 1 and 3.
            graph[2].Remove();
            Assert.Equal("1 3 0", graph.Edges.Single().ToString());
            Assert.Equal(1, graph.Edges.Count);
            graph[1].Remove();
            Assert.Equal(0, graph.Edges.Count);

            // A value that is no vertex, a cleared edge list and a vertex outside any graph.
            Assert.False(graph.Edges.Contains(1, 9));
            graph.Edges.Add(3, 4, 2);
            graph.Edges.Clear();
            // Clear removes edges but keeps the vertices. Looking up an unconnected vertex gives
            // positive infinity.
            Assert.Equal(double.PositiveInfinity, graph[4][graph[3]]);
            graph.Edges.Add(3, 4, 2);
            // Adding the edge again gives vertex 3 one neighbour.
            Assert.Equal(1, graph[3].Neighbors.Count);
            new GraphVertex<int>(5).Value = 6;

            // Clearing the vertices drops their edges, and a cleared vertex can be added again.
            var three = graph[3];
            graph.Vertexes.Clear();
            Assert.Empty(graph.Edges);
            // The vertex cleared from the graph is accepted back.
            graph.Vertexes.Add(three);
        }

        [Fact]
        public void DateTimeIntervalSetIntersectsWithAnyStoredInterval()
        {
            DateTime day = new DateTime(2020, 1, 1);
            // Builds intervals as whole days counted from 1 January 2020.
            Func<int, int, DateTimeInterval> days = (from, to) => new DateTimeInterval(day.AddDays(from), day.AddDays(to));
            var set = new DateTimeIntervalSet(new[] { days(0, 2), days(10, 25), days(30, 40) });

            // Days 5 to 12 overlap the stored 10 to 25.
            Assert.True(set.IntersectsWith(days(5, 12)));
            // Days 3 to 10 fall in the gap after 0 to 2 and only touch 10 to 25 at day 10. A
            // shared end point does not count as an intersection.
            Assert.False(set.IntersectsWith(days(3, 10)));
        }
    }
}
