/*
 * Implements a directed, weighted graph whose vertices are keyed by value, along with several
 * traversals over it. Graph<T> owns two collections. The VertexCollection maps each value to its
 * single GraphVertex. The EdgeCollection maps each source vertex to a dictionary of target-to-edge
 * entries, and each vertex's Neighbors view holds that same inner dictionary, so edges added
 * through either side appear in both. BFS, DFS, Topology and IsUnion keep their working state in
 * the vertices' Distance, Low and Previous fields, so each run overwrites the previous one's and
 * two runs on one graph cannot overlap. BellmanFord instead returns its distances and predecessors
 * in fresh dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX.DataStructures
{
    /// <summary>
    /// A vertex belongs to at most one graph at a time through Graph. A detached vertex has Graph
    /// and Neighbors null. Distance, Low and Previous are scratch space that the owning graph's
    /// traversals overwrite.
    /// </summary>
    public class GraphVertex<T>
    {
        public Graph<T> Graph { get; internal set; }
        public VertexNeighborsCollection Neighbors { get; internal set; }

        public Object Tag { get; set; }
        private T _value;
        public T Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Renaming a vertex of a graph goes through the vertex collection so the
                // value-to-vertex map stays in step; it is refused when another vertex of the
                // graph already holds the new value.
                if (Graph == null || Graph.Vertexes.TryChangeVertexValue(this, value))
                    this._value = value;
                else
                    throw new Exception();
            }
        }

        /// <summary>
        /// Scratch value reused by the traversals: BFS hop count, DFS discovery time, Topology
        /// colour 0/1/2, and IsUnion's 0/1 mark. BFS and DFS use -1 to mean unvisited.
        /// </summary>
        internal Int32 Distance { get; set; }
        /// <summary>
        /// Low-link computed by DFSVisit: the smallest discovery time reachable from this vertex's
        /// DFS subtree through one non-parent edge.
        /// </summary>
        internal Int32 Low { get; set; }
        /// <summary>
        /// True whenever Distance is not -1. The constructor's 0 and the IsUnion and Topology marks
        /// all count as visited, which is why BFS and DFS reset Distance to -1 before relying on
        /// this.
        /// </summary>
        internal Boolean Visited
        {
            get
            {
                return this.Distance != -1;
            }
        }
        /// <summary>
        /// Vertex from which BFS or DFS first reached this one; null for a search root or a vertex
        /// never reached.
        /// </summary>
        internal GraphVertex<T> Previous { get; set; }

        /// <summary>
        /// Weight of the edge from this vertex to v, found by scanning this vertex's out-edges, so
        /// it costs time in proportion to the out-degree. A missing edge reads as +Infinity, and
        /// writing to a missing edge changes nothing. The vertex must belong to a graph, since
        /// Graph is dereferenced.
        /// </summary>
        public Double this[GraphVertex<T> v]
        {
            get
            {
                foreach (var item in this.Graph.Edges[this])
                    if (item.To == v)
                        return item.Value;
                return Double.PositiveInfinity;
            }
            set
            {
                foreach (var item in this.Graph.Edges[this])
                    if (item.To == v)
                        item.Value = value;
            }
        }

        /// <summary>
        /// The public constructors build a detached vertex; VertexCollection.Add later binds Graph
        /// and creates Neighbors.
        /// </summary>
        public GraphVertex(T value)
            : this(value, null) { }
        public GraphVertex(T value, Object tag)
        {
            this.Graph = null;
            this.Neighbors = null;
            this._value = value;
            this.Tag = tag;
            this.Distance = 0;
            this.Low = 0;
            this.Previous = null;
        }
        /// <summary>
        /// Bound to a graph but not registered: Neighbors stays null until VertexCollection.Add
        /// builds it, so the vertex must be added before its neighbours are used.
        /// </summary>
        internal GraphVertex(Graph<T> graph, T value)
        {
            this.Graph = graph;
            this._value = value;
            this.Neighbors = null;

            this.Distance = 0;
            this.Low = 0;
            this.Previous = null;
        }

        /// <summary>
        /// Hands off to VertexCollection.Remove, which also drops the edges touching this vertex; a
        /// detached vertex is left as it is.
        /// </summary>
        public void Remove()
        {
            if (this.Graph != null)
                this.Graph.Vertexes.Remove(this);
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Live view of one vertex's out-edges. items is the very dictionary stored for the vertex
        /// in EdgeCollection.items, so it needs no syncing, and every change goes through
        /// EdgeCollection so the graph-wide edge count stays right. Enumerating it directly yields
        /// neighbour vertices; through IEnumerable of KeyValuePair it yields (neighbour, weight)
        /// pairs.
        /// </summary>
        public class VertexNeighborsCollection : IEnumerable<KeyValuePair<GraphVertex<T>, Double>>, IEnumerable, ICollection<GraphVertex<T>>, IEnumerable<GraphVertex<T>>
        {
            private readonly GraphVertex<T> vertex;
            private readonly Graph<T> graph;
            private readonly Dictionary<GraphVertex<T>, GraphEdge<T>> items;

            public Int32 Count
            {
                get { return this.items.Count; }
            }

            public Boolean IsReadOnly
            {
                get { return false; }
            }

            internal VertexNeighborsCollection(Graph<T> graph, GraphVertex<T> vertex)
            {
                this.graph = graph;
                this.vertex = vertex;
                // GetVertexOutEdges indexes the edge map directly, so the vertex's out-edge
                // dictionary must already be registered, as VertexCollection.Add does just before
                // building this view.
                this.items = graph.Edges.GetVertexOutEdges(vertex);
            }

            public void Add(GraphVertex<T> item)
            {
                // An unweighted add here gets weight 1.0, unlike EdgeCollection.Add(T, T), which
                // uses 0.0.
                Add(item, 1.0);
            }
            public void Add(GraphVertex<T> item, Double value)
            {
                // Throws when an edge to item already exists, because this reaches
                // EdgeCollection.Add with exceptions turned on.
                graph.Edges.Add(this.vertex, item, value);
            }

            public void Clear()
            {
                // Removes only this vertex's outgoing edges; edges pointing at it stay.
                this.graph.Edges.RemoveAllVertexsEdges(this.vertex);
            }

            public Boolean Contains(GraphVertex<T> item)
            {
                return this.items.ContainsKey(item);
            }

            /// <summary>
            /// Writes neighbour vertices in dictionary order starting at arrayIndex; the array must
            /// have Count free slots from there.
            /// </summary>
            public void CopyTo(GraphVertex<T>[] array, Int32 arrayIndex)
            {
                int i = 0;
                foreach (var edge in this.items)
                    array[arrayIndex + i++] = edge.Key;
            }

            public Boolean Remove(GraphVertex<T> item)
            {
                // Removes from the shared dictionary through EdgeCollection, so the graph's edge
                // count drops by one when an edge was present.
                return this.graph.Edges.RemoveEdge(this.items, item);
            }

            public virtual IEnumerator<GraphVertex<T>> GetEnumerator()
            {
                return this.items.Keys.GetEnumerator();
            }

            IEnumerator<KeyValuePair<GraphVertex<T>, Double>> IEnumerable<KeyValuePair<GraphVertex<T>, Double>>.GetEnumerator()
            {
                return new EdgeEnumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Builds a (To, Value) pair from the current edge on every read of Current, so a
            /// weight changed during enumeration is seen.
            /// </summary>
            public class EdgeEnumerator : IEnumerator<KeyValuePair<GraphVertex<T>, Double>>, IDisposable, IEnumerator
            {
                private readonly IEnumerator<GraphEdge<T>> itemsEnumerator;
                public EdgeEnumerator(VertexNeighborsCollection vertexNeighborsCollection)
                {
                    this.itemsEnumerator = vertexNeighborsCollection.items.Values.GetEnumerator();
                }


                public KeyValuePair<GraphVertex<T>, double> Current
                {
                    get { return new KeyValuePair<GraphVertex<T>, double>(this.itemsEnumerator.Current.To, this.itemsEnumerator.Current.Value); }
                }

                Object IEnumerator.Current
                {
                    get { return this.Current; }
                }

                public bool MoveNext()
                {
                    return this.itemsEnumerator.MoveNext();
                }

                public void Reset()
                {
                    this.itemsEnumerator.Reset();
                }

                public void Dispose()
                {
                    this.itemsEnumerator.Dispose();
                }
            }
        }
    }
    public class Graph<T>
    {
        public VertexCollection Vertexes { get; private set; }

        public EdgeCollection Edges { get; private set; }

        /// <summary>
        /// Returns null when no vertex has this value.
        /// </summary>
        public GraphVertex<T> this[T key]
        {
            get
            {
                return Vertexes[key];
            }
        }
        /// <summary>
        /// Returns null when from has no out-edge map or no edge to to.
        /// </summary>
        public GraphEdge<T> this[GraphVertex<T> from, GraphVertex<T> to]
        {
            get
            {
                return Edges[from, to];
            }
        }

        public Graph()
        {
            Vertexes = new VertexCollection(this);
            Edges = new EdgeCollection(this);
        }

        /// <summary>
        /// Marks every vertex unvisited (-1), resets Low and clears predecessors, which is the
        /// starting state BFS and DFSVisit expect.
        /// </summary>
        public void ResetVertexesData()
        {
            foreach (var item in this.Vertexes)
            {
                item.Distance = -1;
                item.Low = -1;
                item.Previous = null;
            }
        }

        /// <summary>
        /// Reports whether b can be reached from a by following edge direction, using an explicit
        /// stack and Distance as a 0/1 seen mark. Vertices outside this graph give false, and so
        /// does a == b, because a is marked before the search and b is only tested among unmarked
        /// neighbours. Every vertex's Distance is left at 0 or 1 afterwards.
        /// </summary>
        public Boolean IsUnion(GraphVertex<T> a, GraphVertex<T> b)
        {
            if (a.Graph != this || b.Graph != this)
                return false;

            foreach (var item in this.Vertexes)
                item.Distance = 0;

            var stack = new Stack<GraphVertex<T>>();
            stack.Push(a);
            a.Distance = 1;
            while (stack.Count > 0)
            {
                var node = stack.Pop();

                foreach (var item in node.Neighbors)
                    if (item.Distance == 0)
                    {
                        // Testing on discovery rather than on pop returns as soon as b is first
                        // seen.
                        if (item == b)
                            return true;
                        item.Distance = 1;
                        stack.Push(item);
                    }
            }
            return false;
        }

#region DFS

        /// <summary>
        /// Breadth-first search from vertex over out-edges; throws when vertex is not in this
        /// graph. The callback gets each reachable vertex once, in order of hop count, with its
        /// predecessor and distance. Example: edges a→b, b→c, a→c searched from a give (a, null,
        /// 0), then b and c both at distance 1, with c reached from a.
        /// </summary>
        public void BFS(GraphVertex<T> vertex, GraphBFSDelegate<T> bfs)
        {
            if (vertex.Graph != this)
                throw new Exception();

            // Reset all vertexes.
            foreach (var item in this.Vertexes)
            {
                item.Previous = null;
                item.Distance = -1;
            }

            var queue = new Queue<GraphVertex<T>>();
            queue.Enqueue(vertex);
            vertex.Distance = 0;

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                bfs.Invoke(node, node.Previous, node.Distance);

                foreach (var item in node.Neighbors)
                    if (!item.Visited)
                    {
                        item.Distance = node.Distance + 1;
                        item.Previous = node;

                        queue.Enqueue(item);
                    }
            }
        }
        public void DFS(GraphDFSDelegate<T> dfs)
        {
            DFS(Vertexes, dfs);
        }
        /// <summary>
        /// Resets every vertex of the graph, not only the ones listed, then starts a depth-first
        /// tree at each listed vertex still unvisited, in the order given. time carries on across
        /// trees, so discovery times are unique across the graph.
        /// </summary>
        public void DFS(IEnumerable<GraphVertex<T>> vertexes, GraphDFSDelegate<T> dfs)
        {
            foreach (var vertex in Vertexes)
            {
                vertex.Previous = null;
                vertex.Distance = -1;
            }

            Int32 time = 1;
            foreach (var item in vertexes)
                if (!item.Visited)
                    DFSVisit(item, ref time, dfs);
        }
        /// <summary>
        /// Iterative DFS that keeps a vertex on the stack until all its neighbours are visited. A
        /// vertex gets its discovery time the first time it is on top. Each later return to it
        /// rescans its neighbours from the start and pushes the first unvisited one. When none is
        /// left, it is popped, its Low is passed up to its parent, and the callback runs, so
        /// callbacks come in post-order.
        /// </summary>
        private void DFSVisit(GraphVertex<T> vertex, ref Int32 time, GraphDFSDelegate<T> dfs)
        {
            Stack<GraphVertex<T>> stack = new Stack<GraphVertex<T>>();
            stack.Push(vertex);
            while (stack.Count > 0)
            {
                var node = stack.Peek();
                if (!node.Visited)
                    node.Low = node.Distance = time++;

                Boolean allNeighborsVisited = true;
                foreach (var item in node.Neighbors)
                {
                    // Skipping the parent keeps the reverse of the tree edge, in a graph storing
                    // both directions, from lowering Low.
                    if (node.Previous == item)
                        continue;

                    if (!item.Visited)
                    {
                        item.Previous = node;
                        stack.Push(item);
                        allNeighborsVisited = false;
                        break;
                    }
                    else if (node.Low > item.Distance)
                        node.Low = item.Distance;
                }
                if (allNeighborsVisited == false)
                    continue;

                stack.Pop();
                // Example with links a–b and b–c stored both ways, searched from a: discovery
                // gives a=1, b=2, c=3. c finishes with Low 3, b with 2 and a with 1, so the
                // callbacks come in the order c, b, a.
                if (node.Previous != null && node.Previous.Low > node.Low)
                    node.Previous.Low = node.Low;

                // Arguments are the vertex, its parent, its discovery time, the time counter at
                // finish (which finishing does not advance) and Low.
                dfs(node, node.Previous, node.Distance, time, node.Low);
            }

        }

        /// <summary>
        /// Reports each vertex through visit only after all its successors were reported, giving a
        /// reverse topological order: for a→b, b comes before a. It stops at the first cycle found,
        /// and calls made before that are not undone.
        /// </summary>
        public void Topology(GraphVertexDelegate<T> visit)
        {
            // 0: Not visited.
            // 1: Current path
            // 2: End visited. (done)

            Boolean isDAG = true;
            foreach (var item in this.Vertexes)
            {
                item.Previous = null;
                item.Distance = 0;
            }
            foreach (var item in this.Vertexes)
            {
                if (item.Distance == 0)
                {
                    TopologyVisit(item, ref isDAG, visit);
                    if (isDAG == false)
                        return;
                }
            }
        }
        /// <summary>
        /// Each time a vertex is on top it is marked as on the current path and pushes its first
        /// colour-0 neighbour. A neighbour still on the path (colour 1) is a back edge and means a
        /// cycle, while colour-2 neighbours are passed over. A vertex with no colour-0 neighbour is
        /// popped, coloured 2 and reported.
        /// </summary>
        private void TopologyVisit(GraphVertex<T> vertex, ref Boolean isDAG, GraphVertexDelegate<T> visit)
        {
            var stack = new Stack<GraphVertex<T>>();
            stack.Push(vertex);

            while (stack.Count > 0)
            {
                GraphVertex<T> node = stack.Peek();
                node.Distance = 1;

                Boolean share = true;
                foreach (var item in node.Neighbors)
                {
                    switch (item.Distance)
                    {
                        case 0:
                            share = false;
                            stack.Push(item);
                            break;
                        case 1:
                            isDAG = false;
                            return;
                    }
                    // The break inside the switch only leaves the switch; this one leaves the
                    // loop, so only one neighbour is pushed at a time.
                    if (share == false)
                        break;
                }
                if (share)
                {
                    stack.Pop();
                    node.Distance = 2;
                    visit(node);
                }
            }
        }
#endregion

        /// <summary>
        /// Builds a graph with every edge reversed and the weights kept. It adds the same vertex
        /// objects, not copies, and VertexCollection.Add re-points their Graph and Neighbors, so
        /// afterwards those vertices report the transposed graph as theirs.
        /// </summary>
        public Graph<T> GetTransposedGraph()
        {
            Graph<T> graph = new Graph<T>();
            foreach (var item in Vertexes)
                graph.Vertexes.Add(item);
            foreach (var item in Edges)
                graph.Edges.Add(item.To, item.From, item.Value);
            return graph;
        }

        /// <summary>
        /// Result of BellmanFord: Distance holds the shortest known distance per vertex (+Infinity
        /// if unreachable), and Trace holds each vertex's predecessor on that path (null where none
        /// was found).
        /// </summary>
        public class Way
        {
            public Dictionary<GraphVertex<T>, Double> Distance { get; set; }
            public Dictionary<GraphVertex<T>, GraphVertex<T>> Trace { get; set; }
        }
        /// <summary>
        /// Runs Vertexes.Count full passes of Relax over all edges. A source outside the graph
        /// still gets distance 0 but no Trace entry. Each Relax looks the weight up with u[v],
        /// which scans u's out-edges, so one pass costs about the sum of the squared out-degrees.
        /// </summary>
        public Way BellmanFord(GraphVertex<T> s)
        {
            var d = new Dictionary<GraphVertex<T>, Double>();
            var p = new Dictionary<GraphVertex<T>, GraphVertex<T>>();
            foreach (var item in this.Vertexes)
            {
                d.Add(item, Double.PositiveInfinity);
                p.Add(item, null);
            }

            if (!d.ContainsKey(s))
                d.Add(s, 0.0);
            else
                d[s] = 0.0;

            for (int i = 0; i < Vertexes.Count; i++)
                foreach (var item in Edges)
                    Relax(d, p, item.From, item.To);

            return new Way() { Distance = d, Trace = p}; ;
        }
        /// <summary>
        /// Lowers v's distance when going through u is shorter. Example: d[u]=2, edge weight 3 and
        /// d[v]=+Infinity give d[v]=5 and p[v]=u. While d[u] is +Infinity the sum stays +Infinity,
        /// so nothing changes.
        /// </summary>
        private void Relax(Dictionary<GraphVertex<T>, Double> d, Dictionary<GraphVertex<T>, GraphVertex<T>> p, GraphVertex<T> u, GraphVertex<T> v)
        {
            if (d[v] > d[u] + u[v])
            {
                d[v] = d[u] + u[v];
                p[v] = u;
            }
        }

        /// <summary>
        /// Maps each value to its one vertex, so values are unique within a graph. It keeps
        /// EdgeCollection's per-vertex out-edge maps in step: adding a vertex creates its empty
        /// map, and removing it drops the map.
        /// </summary>
        public class VertexCollection : ICollection<GraphVertex<T>>, IEnumerable<GraphVertex<T>>, IEnumerable
        {
            private readonly Graph<T> graph;
            internal Dictionary<T, GraphVertex<T>> items = new Dictionary<T, GraphVertex<T>>();
            
            public Int32 Count
            {
                get { return this.items.Count; }
            }

            public Boolean IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Returns null rather than throwing for an unknown value.
            /// </summary>
            public GraphVertex<T> this[T key]
            {
                get
                {
                    GraphVertex<T> value;
                    items.TryGetValue(key, out value);
                    return value;
                }
            }

            internal VertexCollection(Graph<T> graph)
            {
                this.graph = graph;
            }

            public void Add(T item)
            {
                Add(new GraphVertex<T>(graph, item));
            }
            /// <summary>
            /// Throws when a vertex with an equal value already exists. The out-edge dictionary
            /// must be registered before the Neighbors view is built, because the view's
            /// constructor fetches it from EdgeCollection.items. A vertex bound to another graph is
            /// re-bound to this one here.
            /// </summary>
            public void Add(GraphVertex<T> item)
            {
                if (this.items.ContainsKey(item.Value))
                    throw new Exception();

                this.items.Add(item.Value, item);
                this.graph.Edges.items.Add(item, new Dictionary<GraphVertex<T>, GraphEdge<T>>());
                item.Graph = this.graph;
                item.Neighbors = new GraphVertex<T>.VertexNeighborsCollection(this.graph, item);
            }

            /// <summary>
            /// Clears the value map and, with it, every edge and out-edge map of the edge collection.
            /// </summary>
            public void Clear()
            {
                this.items.Clear();
                this.graph.Edges.Clear();
                this.graph.Edges.items.Clear();
            }

            public Boolean Contains(GraphVertex<T> item)
            {
                // Tests by value, so a different vertex object with an equal value also counts as
                // contained.
                return this.items.ContainsKey(item.Value);
            }
            public void CopyTo(GraphVertex<T>[] array, Int32 arrayIndex)
            {
                items.Values.CopyTo(array, arrayIndex);
            }
            public Boolean Remove(GraphVertex<T> item)
            {
                // Outgoing edges are dropped with the out-edge map, after taking them off the count;
                // incoming edges are found by scanning a copy of every edge, so removal is O(E).
                this.graph.Edges.RemoveAllVertexsEdges(item);
                // A vertex with no out-edge map is not in this graph, so nothing else is touched
                // and false is returned.
                if (!this.graph.Edges.items.Remove(item))
                    return false;

                // ToList takes a snapshot so edges can be removed during the loop; a Dictionary
                // enumerator fails once its dictionary changes.
                foreach (var edge in this.graph.Edges.ToList())
                    if (edge.From == item || edge.To == item)
                        edge.Remove();
                item.Graph = null;
                item.Neighbors = null;
                return this.items.Remove(item.Value);
            }

            /// <summary>
            /// Re-keys the value map for a rename. If newValue is already taken, the map is left
            /// alone and the result says whether its holder is this vertex itself: renaming "a" to
            /// "a" succeeds, while renaming "a" to "b" when "b" exists fails. The Value setter
            /// assigns only after a true result.
            /// </summary>
            internal Boolean TryChangeVertexValue(GraphVertex<T> vertex, T newValue)
            {
                GraphVertex<T> value;
                if (items.TryGetValue(newValue, out value))
                 return value == vertex;
                items.Remove(vertex.Value);
                items.Add(newValue, vertex);
                return true;
            }


            public virtual IEnumerator<GraphVertex<T>> GetEnumerator()
            {
                return new Enumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Wraps the value map's enumerator, so changing the vertex set during enumeration
            /// fails as it would for a Dictionary.
            /// </summary>
            public class Enumerator : IEnumerator<GraphVertex<T>>, IDisposable, IEnumerator
            {
                private readonly IEnumerator<GraphVertex<T>> itemsEnumerator;
                public Enumerator(VertexCollection vertexCollection)
                {
                    this.itemsEnumerator = vertexCollection.items.Values.GetEnumerator();
                }


                public GraphVertex<T> Current
                {
                    get { return this.itemsEnumerator.Current; }
                }

                Object IEnumerator.Current
                {
                    get { return this.Current; }
                }

                public bool MoveNext()
                {
                    return itemsEnumerator.MoveNext();
                }

                public void Reset()
                {
                    itemsEnumerator.Reset();
                }

                public void Dispose()
                {
                    itemsEnumerator.Dispose();
                }
            }
        }
        /// <summary>
        /// Stores edges as source vertex → (target vertex → edge), so there is at most one edge per
        /// ordered pair. _count is kept separately because the edges are spread over many inner
        /// dictionaries. Every path that adds or removes an inner entry must adjust it, including
        /// RemoveEdge, which the neighbour views use.
        /// </summary>
        public class EdgeCollection : ICollection<GraphEdge<T>>, IEnumerable<GraphEdge<T>>, IEnumerable
        {
            private readonly Graph<T> graph;
            internal Dictionary<GraphVertex<T>, Dictionary<GraphVertex<T>, GraphEdge<T>>> items = new Dictionary<GraphVertex<T>, Dictionary<GraphVertex<T>, GraphEdge<T>>>();

            private Int32 _count = 0;
            public Int32 Count
            {
                get { return _count; }
            }

            public Boolean IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Out-edges of key; an unregistered vertex makes the dictionary lookup throw.
            /// </summary>
            public IEnumerable<GraphEdge<T>> this[GraphVertex<T> key]
            {
                get
                {
                    return items[key].Values;
                }
            }
            /// <summary>
            /// Both values must belong to vertices: a missing one gives a null vertex, and a null
            /// key makes the dictionary lookup throw. Null is returned only when both vertices
            /// exist with no edge between them.
            /// </summary>
            public GraphEdge<T> this[T from, T to]
            {
                get
                {
                    var neighbours = items[graph[from]];

                    GraphVertex<T> v = graph[to];
                    GraphEdge<T> edge;

                    if (neighbours.TryGetValue(v, out edge))
                        return edge;
                    return null;
                }
            }
            /// <summary>
            /// Unlike the value-based indexer, this one returns null for an unknown from.
            /// </summary>
            public GraphEdge<T> this[GraphVertex<T> from, GraphVertex<T> to]
            {
                get
                {
                    Dictionary<GraphVertex<T>, GraphEdge<T>> neighbours;
                    if (!items.TryGetValue(from, out neighbours))
                        return null;

                    GraphEdge<T> edge;
                    if (neighbours.TryGetValue(to, out edge))
                        return edge;

                    return null;
                }
            }

            internal EdgeCollection(Graph<T> graph)
            {
                this.graph = graph;
            }

            public void Add(T from, T to)
            {
                // Unweighted edges added by value get weight 0.0.
                Add(from, to, 0.0);
            }
            /// <summary>
            /// Creates a vertex for each endpoint value not yet in the graph, then adds the edge,
            /// throwing if that edge already exists.
            /// </summary>
            public void Add(T from, T to, Double value)
            {
                GraphVertex<T> fromVertex, toVertex;

                 if(!graph.Vertexes.items.TryGetValue(from, out fromVertex))
                 {
                     fromVertex = new GraphVertex<T>(graph, from);
                     graph.Vertexes.Add(fromVertex);
                 }

                 if (!graph.Vertexes.items.TryGetValue(to, out toVertex))
                 {
                     toVertex = new GraphVertex<T>(graph, to);
                     graph.Vertexes.Add(toVertex);
                 }

                Add(fromVertex, toVertex, value);
            }
            public void Add(GraphVertex<T> from, GraphVertex<T> to, Double value)
            {
                Add(new GraphEdge<T>(graph, from, to, value));
            }
            public void Add(GraphEdge<T> item)
            {
                Add(item, true);
            }
            /// <summary>
            /// Inserts under the source's map, creating the map if the source has none. A duplicate
            /// ordered pair either throws or leaves the existing edge untouched. _count rises only
            /// when an edge is actually stored.
            /// </summary>
            private void Add(GraphEdge<T> item, Boolean throwException)
            {
                Dictionary<GraphVertex<T>, GraphEdge<T>> neighbours;
                if (!items.TryGetValue(item.From, out neighbours))
                {
                    items.Add(item.From, neighbours = new Dictionary<GraphVertex<T>, GraphEdge<T>>());
                    neighbours.Add(item.To, item);
                }
                else if (!neighbours.ContainsKey(item.To))
                    neighbours.Add(item.To, item);
                else if (throwException)
                    throw new Exception();
                else
                    return;
                this._count++;
            }

            /// <summary>
            /// Like Add, but an existing edge for the pair is silently kept and its weight is not
            /// updated.
            /// </summary>
            public void TryAdd(GraphVertex<T> from, GraphVertex<T> to, Double value)
            {
                Add(new GraphEdge<T>(graph, from, to, value), false);
            }
            /// <summary>
            /// Empties each inner dictionary but keeps them registered, so every vertex's Neighbors
            /// view, which holds the same dictionary, stays attached and just becomes empty.
            /// </summary>
            public void Clear()
            {
                foreach (var list in items.Values)
                    list.Clear();
                this._count = 0;
            }

            /// <summary>
            /// Matches on endpoints only: another edge object with the same From and To counts as
            /// contained, whatever its weight.
            /// </summary>
            public Boolean Contains(GraphEdge<T> edge)
            {
                Dictionary<GraphVertex<T>, GraphEdge<T>> edges;
                if (!items.TryGetValue(edge.From, out edges))
                    return false;
                return edges.ContainsKey(edge.To);
            }
            /// <summary>
            /// Unknown values give false here instead of throwing.
            /// </summary>
            public Boolean Contains(T from, T to)
            {
                Dictionary<GraphVertex<T>, GraphEdge<T>> edges;
                GraphVertex<T> fromVertex = graph[from], toVertex = graph[to];
                if (fromVertex == null || toVertex == null || !items.TryGetValue(fromVertex, out edges))
                    return false;
                return edges.ContainsKey(toVertex);
            }
            /// <summary>
            /// Copies the inner dictionaries one after another, advancing arrayIndex by each one's
            /// size; the array needs Count slots from arrayIndex.
            /// </summary>
            public void CopyTo(GraphEdge<T>[] array, Int32 arrayIndex)
            {
                foreach (var item in items)
                {
                    item.Value.Values.CopyTo(array, arrayIndex);
                    arrayIndex += item.Value.Count;
                }
            }

            public Boolean Remove(GraphVertex<T> from, GraphVertex<T> to)
            {
                GraphEdge<T> edge = this[from, to];
                return edge != null && Remove(edge);
            }
            /// <summary>
            /// Removes whatever edge is stored for item's From and To, even if it is a different
            /// object.
            /// </summary>
            public Boolean Remove(GraphEdge<T> item)
            {
                Dictionary<GraphVertex<T>, GraphEdge<T>> edges;
                if (!items.TryGetValue(item.From, out edges))
                    return false;

                if (edges.Remove(item.To))
                {
                    --this._count;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Drops only outgoing edges. The count is reduced before clearing, and the dictionary
            /// is cleared rather than replaced so the vertex's Neighbors view stays valid.
            /// </summary>
            internal void RemoveAllVertexsEdges(GraphVertex<T> vertex)
            {
                Dictionary<GraphVertex<T>, GraphEdge<T>> list;
                if (!items.TryGetValue(vertex, out list))
                    return;

                this._count -= list.Count;
                list.Clear();
            }
            /// <summary>
            /// The items parameter is the caller's out-edge dictionary (a neighbour view's), not
            /// the field; removing through here keeps _count correct.
            /// </summary>
            internal Boolean RemoveEdge(Dictionary<GraphVertex<T>, GraphEdge<T>> items, GraphVertex<T> vertex)
            {
                if (items.Remove(vertex))
                {
                    --this._count;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Hands out the live inner dictionary itself, which is what lets neighbour views see
            /// every change; throws for an unregistered vertex.
            /// </summary>
            internal Dictionary<GraphVertex<T>, GraphEdge<T>> GetVertexOutEdges(GraphVertex<T> vertex)
            {
                return this.items[vertex];
            }

            public virtual IEnumerator<GraphEdge<T>> GetEnumerator()
            {
                return new Enumerator(this);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            /// <summary>
            /// Flattens the inner dictionaries into a single sequence of edges.
            /// </summary>
            public class Enumerator : IEnumerator<GraphEdge<T>>, IDisposable, System.Collections.IEnumerator
            {
                private readonly IEnumerator<Dictionary<GraphVertex<T>, GraphEdge<T>>> itemsEnumerator;
                private IEnumerator<GraphEdge<T>> currentListEnumerator;
                public Enumerator(EdgeCollection edgeCollection)
                {
                    this.itemsEnumerator = edgeCollection.items.Values.GetEnumerator();
                }


                public GraphEdge<T> Current
                {
                    get { return this.currentListEnumerator.Current; }
                }

                Object IEnumerator.Current
                {
                    get { return this.Current; }
                }

                public bool MoveNext()
                {
                    // On the first call, or when the current inner dictionary runs out, the outer
                    // entries are advanced until one yields an edge. This skips the empty maps of
                    // vertices without out-edges: inner sizes 0, 2, 0, 1 yield three edges.
                    if(currentListEnumerator == null)
                        do
                        {
                            if (!this.itemsEnumerator.MoveNext())
                                return false;
                            currentListEnumerator = this.itemsEnumerator.Current.Values.GetEnumerator();
                        }
                        while (!currentListEnumerator.MoveNext());
                    else if (!currentListEnumerator.MoveNext())
                         do
                            {
                                if (!this.itemsEnumerator.MoveNext())
                                    return false;
                                currentListEnumerator = this.itemsEnumerator.Current.Values.GetEnumerator();
                            } 
                            while (!currentListEnumerator.MoveNext());
                    return true; 
                }

                public void Reset()
                {
                    // Dropping the inner enumerator makes the next MoveNext start again from the
                    // first inner dictionary.
                    itemsEnumerator.Reset();
                    currentListEnumerator = null;
                }

                public void Dispose()
                {
                    itemsEnumerator.Dispose();
                    if (currentListEnumerator != null)
                        currentListEnumerator.Dispose();
                }
            }
        }
    }
}
