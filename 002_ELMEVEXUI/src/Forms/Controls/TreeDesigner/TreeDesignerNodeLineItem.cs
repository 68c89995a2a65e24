/*
 * Base for the items along a node line. A left click or a plain Enter key calls the OnClick hook
 * and marks the event handled. The layout places items left to right along the line, with widths
 * from an editor control or from measured text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    public abstract class TreeDesignerNodeLineItem : TreeDesignerElement
    {
        private Color _color;
        public TreeDesignerNodeLine Line { get { return Parent as TreeDesignerNodeLine; } }
        /// <summary>
        /// Subclasses override this to report true.
        /// </summary>
        public virtual bool IsStatic { get { return false; } }
        public virtual Color Color { get { return _color; } set { SetValue("Color", ref _color, value); } }
        
        public TreeDesignerNodeLineItem()
        {
            Color = Color.DarkGray;
        }

        protected internal virtual void OnClick()
        {
        }

        protected internal override void OnMouseDown(TreeDesignerElementMouseEventArgs e)
        {
            if (e.Mouse.Button == MouseButtons.Left)
            {
                OnClick();
                e.Handled = true;
            }
        }
        protected internal override void OnKeyDown(TreeDesignerElementKeyboardEventArgs e)
        {
            // Modifiers equal to zero means no Shift, Ctrl or Alt key is held.
            if (e.Keyboard.KeyCode == Keys.Return && e.Keyboard.Modifiers == 0)
            {
                OnClick();
                e.Handled = true;
            }
        }

        protected internal LayoutInfo Layout { get { return (LayoutInfo)base.Layout; } }
        internal override LayoutInfoBase CreateLayoutInfo()
        {
            return new LayoutInfo(this);
        }

        protected internal class LayoutInfo : LayoutInfoBase
        {
            public TreeDesignerNodeLineItem Owner { get { return (TreeDesignerNodeLineItem)base.Owner; } }

            /// <summary>
            /// Adds up the widths of the earlier items, plus a 2-pixel gap for each, and offsets
            /// the line's location by that sum. Example: with earlier widths 30 and 40, the third
            /// item sits at line X + 32 + 42 = 74.
            /// </summary>
            public override Point Location
            {
                get
                {
                    var x = 0;
                    for (var i = 0; i < Owner.Line.Items.Count; i++)
                    {
                        if (Owner.Line.Items[i] == Owner)
                        {
                            break;
                        }
                        x += Owner.Line.Items[i].Layout.Width + 2;
                    }
                    var point = Owner.Line.Layout.Location;
                    point.X += x;
                    return point;
                }
            }

            /// <summary>
            /// An editor item with an Editor control is sized to that control's width plus 2. Any
            /// other item measures its ToString text in the style's font, with a 400-pixel layout
            /// width, adds 2 and never goes below 5. So empty text gives 0 + 2, raised to 5.
            /// </summary>
            public override int Width
            {
                get
                {
                    var e = Owner as TreeDesignerNodeLineItemEditor;
                    if (e != null)
                    {
                        var ctrl = e.Editor;
                        if (ctrl != null)
                        {
                            return ctrl.Width + 2;
                        }
                    }
                    var style = Owner.Line.Node.Surface.Owner.Style;
                    var w = (int) style.StringMeasurer.MeasureString(Owner.ToString(), style.NodeItemFont, 400, style.NodeItemStringFormat).Width + 2;
                    return Math.Max(5, w);
                }
            }
            /// <summary>
            /// Every item has the same fixed height of 21 pixels.
            /// </summary>
            public override int Height { get { return 21; } }

            internal LayoutInfo(TreeDesignerNodeLineItem owner)
                : base(owner)
            {
            }
        }
    }
}
