using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;

namespace ELMEVEX.DataStructures
{
    /// <summary>
    /// Represents the graph edge.
    /// </summary>
    /// <typeparam name="T">The type of data stored by the graph vertex.</typeparam>
    public class GraphEdge<T>
    {
        /// <summary>
        /// Gets or sets the edge value.
        /// </summary>
        /// <value>The edge value.</value>
        public double Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets an edge source vertex.
        /// </summary>
        /// <value>An edge source vertex.</value>
        public GraphVertex<T> From
        {
            get;
        }

        /// <summary>
        /// Gets an edge destination vertex.
        /// </summary>
        /// <value>An edge destination vertex.</value>
        public GraphVertex<T> To
        {
            get;
        }
        
        /// <summary>
        /// Gets a graph this edge is a member.
        /// </summary>
        /// <value>A graph this edge is a member.</value>
        public Graph<T> Graph
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphEdge{T}"></see> class with the specific graph,
        /// source, destination vertices and edge value.
        /// </summary>
        /// <param name="graph">The graph this edge is a member.</param>
        /// <param name="from">The source vertex of the edge.</param>
        /// <param name="to">The destination vertex of the edge.</param>
        /// <param name="value">An edge value.</param>
        internal GraphEdge(Graph<T> graph, GraphVertex<T> from, GraphVertex<T> to, double value)
        {
            this.Graph = graph;
            this.From = from;
            this.To = to;
            this.Value = value;
        }

        /// <summary>
        /// Removes the edge from a graph.
        /// </summary>
        public void Remove()
        {
            // An edge that belongs to no graph is left as it is. Remove only takes the edge out of
            // its graph's Edges collection and does not clear Graph, From or To.
            if (Graph != null)
            {
                this.Graph.Edges.Remove(this);
            }
        }

        public override string ToString()
        {
            // Formats as "from to value", using each vertex's own ToString.
            return String.Format("{0} {1} {2}", From, To, Value);
        }
    }
}
