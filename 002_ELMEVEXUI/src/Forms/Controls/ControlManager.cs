/*
 * Implements ControlManagerBase for Windows Forms by casting each object argument to Control and
 * mapping visibility, enable state, parent lookup, focus and child insertion onto Control members.
 * Focus handling works as a pair: GetFocusState records the focused component and a text box's
 * selection, and RestoreFocusState later focuses that component again. When the recorded instance
 * is no longer inside the container, RestoreFocusState searches for it by name.
 * GetChildLayoutInfoDefault and InsertChildDefault form the same kind of pair for layout, so a
 * removed child can be reinserted with its anchor, dock, bounds and child index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Forms.Helpers;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls
{
    public class ControlManager : Desktop.Controls.ControlManagerBase
    {

        /// <summary>
        /// The field starts with an instance and the setter rejects null through Guard, so Default
        /// is never null.
        /// </summary>
        private static ControlManager _default = new ControlManager();
        public static ControlManager Default
        {
            get { return _default; }
            set
            {
                Guard.ArgumentNotNull(value, nameof(value));
                _default = value;
            }
        }

        private Func<object, object, bool> m_getState;

        public override void BeginInvoke(object control, Delegate handler, object[] args)
        {
           ((Control)control).BeginInvoke(handler, args);
        }
        /// <summary>
        /// Counts ancestors. A control with no parent is level 0, and a text box inside a panel on
        /// a form is level 2.
        /// </summary>
        public override int GetControlLevel(object control)
        {
            var level = 0;
            var parent = ((Control)control).Parent;
            while (parent != null)
            {
                level++;
                parent = parent.Parent;
            }

            return level;
        }
        public override object GetParentControl(object control)
        {
            return ((Control)control).Parent;
        }
        public override bool GetIsVisibleForUserDefault(object control)
        {
            return ((Control)control).Visible;
        }
        public override bool GetIsVisibleDefault(object control)
        {
            return ControlLayout.StateGetter(control, 2);
        }
        public override void SetIsVisibleDefault(object control, bool value)
        {
            ((Control)control).Visible = value;
        }

        public override bool GetIsEnabledForUserDefault(object control)
        {
            return ((Control)control).Enabled;
        }
        public override bool GetIsEnabledDefault(object control)
        {
            return ControlLayout.StateGetter(control, 4);
        }
        public override void SetIsEnabledDefault(object control, bool value)
        {
            ((Control)control).Enabled = value;
        }


        #region Focus

        public override object GetFocusControl(object container)
        {
            // The focused window is resolved for the whole application, not just this container,
            // which is why GetFocusState checks containment afterwards.
            return ControllExtensions.GetFocusedControl((Control)container);    
        }
        /// <summary>
        /// Maps a focused inner control to the framed wrapper around it. The recorded control is
        /// therefore the component that GetComponentFocusControl can later unwrap.
        /// </summary>
        protected virtual Control GetComponentControl(Control componentFocusControl)
        {

            if (componentFocusControl.Parent is IFramedContentControl)
            {
                return componentFocusControl.Parent;
            }

            return componentFocusControl;
        }

        /// <summary>
        /// Reverse of GetComponentControl: a framed control is focused through its Content, which
        /// must be a Control for the cast to succeed.
        /// </summary>
        protected virtual Control GetComponentFocusControl(Control componentControl)
        {
            if (componentControl is IFramedContentControl)
            {
                return (Control)((IFramedContentControl)componentControl).Content;
            }
           
            return componentControl;
        }

        public override IViewFocusState GetFocusState(object container)
        {
            int selectionStart = 0;
            int selectionLength = 0;
            string text = null;
            var focusControl = GetFocusControl(container);
            if (focusControl != null)
            {
                // If focus is somewhere else in the application, this container yields no state.
                if (!((Control)container).Contains((Control)focusControl))
                    return null;

                // Only text boxes record a selection and text; other controls are recorded with
                // zeros and null text.
                var textControl = focusControl as TextBoxBase;
                if (textControl != null)
                {
                    selectionStart = textControl.SelectionStart;
                    selectionLength = textControl.SelectionLength;
                    text = textControl.Text;
                }
            }

           

            if (focusControl == null)
                return null;

            return new FocusState(GetComponentControl((Control)focusControl), selectionStart, selectionLength, text);
        }

        public override void RestoreFocusState(object container, IViewFocusState focusState)
        {
            var focusStateItem = focusState as FocusState;
            if (focusStateItem == null)
                return;


            var containterControl = (Control)container;
            Control control = null;
            // The same instance is reused while it still sits anywhere under the container.
            // Otherwise a recursive search by the saved name takes the first match, which finds a
            // rebuilt view's new control with the same name.
            if (containterControl.Contains(focusStateItem.Control))
            {
                control = focusStateItem.Control;
            }
            else
            {
                 if(!string.IsNullOrEmpty(focusStateItem.ControlName))
                    control = containterControl.Controls.Find(focusStateItem.ControlName, true).FirstOrDefault();
            }

            if (control != null)
            {
                // A framed component is unwrapped to its content before it is focused.
                control = GetComponentFocusControl(control);
                control.Focus();
                var textBox = control as TextBoxBase;
                if (textBox != null)
                {
                    var text = focusStateItem.Text ?? string.Empty;
                    var filter = textBox.Text ?? string.Empty;
                    // The selection is restored only when the text is unchanged and the range
                    // still fits, with null texts compared as empty. For example, text "abc" with
                    // start 1 and length 2 ends at 3 and is restored. If the text is now "ab", the
                    // caret goes to position 2 instead.
                    if (text == filter && focusStateItem.SelectionStart + focusStateItem.SelectionLength <= filter.Length)
                    {
                        textBox.Select(focusStateItem.SelectionStart, focusStateItem.SelectionLength);
                    }
                    else
                    {
                        textBox.Select(filter.Length, 0);
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Snapshot for one restore. ControlName is read from the control when the snapshot is
        /// taken, so the control can still be found by name after the instance has left the
        /// container.
        /// </summary>
        protected class FocusState : IViewFocusState
        {
            public Control Control { get; }
            public string ControlName { get; }

            public int SelectionStart { get; }
            public int SelectionLength { get; }
            public string Text { get; }


            object IViewFocusState.Control => Control;

            public FocusState(Control control, int selectionStart, int selectionLength, string text)
            {
                Control = control;
                ControlName = control.Name;
                SelectionStart = selectionStart;
                SelectionLength = selectionLength;
                Text = text;
            }
        }

        /// <summary>
        /// The constructor reads child.Parent to get the index, so the child must still be attached
        /// when the snapshot is taken.
        /// </summary>
        protected class ChildLayoutInfo
        {
            public System.Windows.Forms.AnchorStyles Anchor { get; }
            public System.Windows.Forms.DockStyle Dock{ get; }
            public System.Drawing.Point Location { get; }
            public System.Drawing.Size Size { get; }
            public int Index { get; }

            public ChildLayoutInfo(Control child)
            {
                Anchor = child.Anchor;
                Dock = child.Dock;
                Location = child.Location;
                Size = child.Size;    
                Index = child.Parent.Controls.IndexOf(child);   
            }
        }

        public override object GetChildLayoutInfoDefault(object container, object child)
        {
            var parent = ((Control)container);
            // Only direct children are captured; a deeper descendant yields null, and
            // InsertChildDefault then re-adds it with a plain Add.
            if (parent.Controls.Contains((Control)child))
            {
                return new ChildLayoutInfo((Control)child);
            }
            
            return null;
        }
        public override void InsertChildDefault(object container, object child, object childLayoutInfo)
        {
            var container2 = ((Control)container);

            var childLayoutInfo2 = childLayoutInfo as ChildLayoutInfo;
            if (childLayoutInfo2 != null)
            {
                var child2 = (Control)child;
                child2.Anchor = childLayoutInfo2.Anchor;
                child2.Dock = childLayoutInfo2.Dock;
                child2.Location = childLayoutInfo2.Location;
                child2.Size = childLayoutInfo2.Size;
                container2.Controls.Add(child2);
                // The saved index is clamped to the current range. For example, an index of 5 in a
                // container that holds 3 controls after the Add becomes 2. TabIndex receives the
                // same clamped value.
                container2.Controls.SetChildIndex(child2, DataHelper.ValueToRange(childLayoutInfo2.Index, 0, container2.Controls.Count - 1));
                ((Control)child).TabIndex = DataHelper.ValueToRange(childLayoutInfo2.Index, 0, container2.Controls.Count - 1);
            }
            else
            {
                container2.Controls.Add((Control)child);
            }
        }

        public override void RemoveChildDefault(object container, object child)
        {
            ((Control)container).Controls.Remove((Control)child);
        }
    }
}
