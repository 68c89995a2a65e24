/*
 * Wraps a WinForms control tree in view models for an object-browser editor. ControlTreeViewModel
 * exposes the root control through Model. ControlViewModel enumerates child controls as fresh
 * ControlViewModel instances. ControlInfoViewModel reads type, visibility, size, text, depth and
 * child counts live from the control on every access.
 */
using System;
using ELMEVEX.UI.Forms.Controls.Views;
using System.Windows.Forms;
using ELMEVEX.UI.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace ELMEVEX.UI.Forms
{
    internal class ControlTreeViewModel
    {
        /// <summary>
        /// These attributes show Model in an ObjectBrowserControl with no label, in an auto-sized
        /// row, with non-public and static members hidden.
        /// </summary>
        [UILayout(RowSizeMode = SizeMode.AutoSize)]
        [UILabel(Show = false)]
        [UIEditor(typeof(ObjectBrowserControl))]
        [UIEditorSetting("IncludeNonPublicMembers", false)]
        [UIEditorSetting("IncludeStaticMembers", false)]
        public ControlViewModel Model { get; set; }

        public ControlTreeViewModel(Control control)
        {
            Model = new ControlViewModel(control);
        }

        public override string ToString()
        {
            return Model.ToString();
        }

        public class ControlViewModel : IEnumerable<ControlViewModel>
        {
            Control Control { get; }

            public ControlInfoViewModel Info { get; }

            public ControlViewModel(Control control)
            {
                Control = control;
                Info = new ControlInfoViewModel(control);
            }

            public IEnumerator<ControlViewModel> GetEnumerator()
            {
                // Children are wrapped anew on each enumeration, so the tree reflects the current
                // Controls collection and no wrapper is cached.
                return Control.Controls.Cast<Control>().Select(x => new ControlViewModel(x)).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public override string ToString()
            {
                return string.Format("{0}: {1}", this.Control, this.Control.Text ?? string.Empty);
            }
        }

        public class ControlInfoViewModel
        {
            public Control Control { get; }

            public string Type
            {
                get { return Control.GetType().Name; }
            }

            public bool Visible
            {
                get { return Control.Visible; }
            }

            public string Size
            {
                get { return Control.Size.ToString(); }
            }

            public string Text
            {
                get { return Control.Text; }
            }

            public int Level
            {
                // Counts the controls reached by following Parent links, starting from the direct
                // parent.
                get { return Control.Parent.GetRecursive(x => x.Parent).Count(); }
            }

            public int ChildrenCount
            {
                get { return Control.Controls.Count; }
            }

            public int AllChildrenCount
            {
                // Counts descendants at every depth, not just the direct children counted by
                // ChildrenCount.
                get { return Control.Controls.Cast<Control>().GetRecursive(x => x.Controls.Cast<Control>()).Count(); }
            }

            public ControlInfoViewModel(Control control)
            {
                this.Control = control;
            }

            public override string ToString()
            {
                // Uses the control's text and falls back to the control's own ToString when that
                // text is null or empty.
                return DataHelper.FirstNotNullOrEmpty(Control.Text, Control.ToString());
            }
        }
    }
}
