/*
 * Declares graph traversal callbacks: breadth-first visits receive a distance, and depth-first
 * visits also receive time and low values.
 */
namespace ELMEVEX.DataStructures
{
    public delegate void GraphBFSDelegate<T>(GraphVertex<T> current, GraphVertex<T> previous, int distance);
    public delegate void GraphVertexDelegate<T>(GraphVertex<T> current);
    public delegate void GraphDFSDelegate<T>(GraphVertex<T> current, GraphVertex<T> previous, int distance, int time, int low);
}
