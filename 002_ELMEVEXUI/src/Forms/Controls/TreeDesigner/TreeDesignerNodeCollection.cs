/*
 * Holds the child nodes of a designer surface or of a node, and can list a whole forest of them.
 */
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.ComponentModel;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    public class TreeDesignerNodeCollection : TreeRelationObject.BindingChildCollection<TreeDesignerNode>
    {
        public TreeDesignerNodeCollection(TreeDesignerSurface owner)
            : base(owner)
        {
        }

        public TreeDesignerNodeCollection(TreeDesignerNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Walks each top-level node's subtree depth-first in pre-order with an explicit stack.
        /// Children are pushed in reverse, so the first child pops first. Each subtree finishes
        /// before the next top-level node, and every node's Nodes are read lazily as the walk goes.
        /// </summary>
        public IEnumerable<TreeDesignerNode> GetPreOrder()
        {
            var stack = new Stack<TreeDesignerNode>();
            foreach (var node in this)
            {
                stack.Push(node);
                while (stack.Count > 0)
                {
                    var n = stack.Pop();
                    yield return n;
                    foreach (var child in n.Nodes.Reverse())
                    {
                        stack.Push(child);
                    }
                }
            }   
        }
    }
}
