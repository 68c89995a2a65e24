/*
 * Element placed on its parent node: its layout is a 7x7 square at the node's layout location,
 * moved 7 pixels down. Node is null when the parent is not a TreeDesignerNode, so the button must
 * be parented to a node before Location is read.
 */
using System.Drawing;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    public class TreeDesignerNodeButton : TreeDesignerElement
    {
        public TreeDesignerNode Node { get { return Parent as TreeDesignerNode; } }
        protected internal LayoutInfo Layout { get { return (LayoutInfo)base.Layout; } }


        internal override LayoutInfoBase CreateLayoutInfo()
        {
            return new LayoutInfo(this);
        }


        public TreeDesignerNodeButton()
        {
        }

        protected internal class LayoutInfo : LayoutInfoBase
        {
            public TreeDesignerNodeButton Owner { get { return (TreeDesignerNodeButton)base.Owner; } }

            public override Point Location
            {
                get
                {
                    var point = Owner.Node.Layout.Location;
                    point.Y += 7;
                    return point;
                }
            }
            public override int Width { get { return 7; } }
            public override int Height { get { return 7; } }

            /// <summary>
            /// Both join points are the square's centre. With integer halving of 7 this is (X+3,
            /// Y+3).
            /// </summary>
            public Point ParentJoinPoint { get { return new Point(Location.X + Width / 2, Location.Y + Height / 2); } }
            public Point ChildJoinPoint { get { return new Point(Location.X + Width / 2, Location.Y + Height / 2); } }


            internal LayoutInfo(TreeDesignerNodeButton owner)
                : base(owner)
            {
            }
        }

    }
}
