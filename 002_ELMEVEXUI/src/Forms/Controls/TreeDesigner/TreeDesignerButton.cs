/*
 * Tree-designer element that stores a button type and has a fixed 12x12 layout at the origin.
 * CreateLayoutInfo supplies the LayoutInfo that the Layout property casts the base layout back to.
 */
using System.Drawing;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    public class TreeDesignerButton : TreeDesignerElement
    {
        public TreeDesignerButtonType ButtonType { get; private set; }

        public TreeDesignerButton(TreeDesignerButtonType buttonType, bool isReadOnly)
        {
            ButtonType = buttonType;
        }

        internal LayoutInfo Layout { get { return (LayoutInfo)base.Layout; } }

        internal override LayoutInfoBase CreateLayoutInfo()
        {
            return new LayoutInfo(this);
        }

        internal class LayoutInfo : LayoutInfoBase
        {
            /// <summary>
            /// Always the origin, and never relative to a parent node.
            /// </summary>
            public override Point Location { get { return Point.Empty; } }
            public override int Width { get { return 12; } }
            public override int Height { get { return 12; } }

            public LayoutInfo(TreeDesignerButton owner)
                : base(owner)
            {
            }
        }

    }
}
