using System;
using System.Windows.Forms;
using ELMEVEX.ComponentModel;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    /// <summary>
    /// Root of the element tree shown by a <see cref="TreeDesignerControl"/>: holds the top-level
    /// nodes, the selected item and the item being edited in place with its editor control.
    /// </summary>
    public class TreeDesignerSurface : TreeRelationObject
    {
        #region Properties.

        /// <summary>
        /// Gets or sets the designer control that shows the surface.
        /// </summary>
        public TreeDesignerControl Owner { get; set; }

        /// <summary>
        /// Gets the top-level nodes; any change lays the designer out again.
        /// </summary>
        public TreeDesignerNodeCollection Nodes
        {
            get
            {
                if (m_nodes == null)
                {
                    m_nodes = new TreeDesignerNodeCollection(this);
                    m_nodes.ListChanged += (s, e) => RecalculateOwnerLayout();
                }
                return m_nodes;
            }
        }

        /// <summary>
        /// Gets or sets the selected item. Moving the selection to another item closes the
        /// editor that is open on the previous one.
        /// </summary>
        public TreeDesignerNodeLineItem SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                if (m_selectedItem == value)
                    return;

                if (m_editItem != null && m_editItem != value)
                    CloseEditor();

                // The item belongs to its line; SetValue would try to adopt it as a child of the
                // surface, so the field is set directly.
                m_selectedItem = value;
                CallPropertyChanged("SelectedItem");

                if (Owner != null)
                    Owner.Invalidate();
            }
        }

        /// <summary>
        /// Gets the item whose editor is open; null when none is.
        /// </summary>
        public TreeDesignerNodeLineItemEditor EditItem
        {
            get { return m_editItem; }
        }

        /// <summary>
        /// Gets the editor control of <see cref="EditItem"/>; null when no editor is open.
        /// </summary>
        public Control EditControl
        {
            get { return m_editControl; }
        }

        #endregion Properties.
        #region Methods.

        /// <summary>
        /// Opens the given editor control over an item, closing any editor that is already open.
        /// The designer places the control over the item on its next layout; Enter or Escape in
        /// the editor closes it.
        /// </summary>
        /// <param name="item">Item to edit.</param>
        /// <param name="editor">Editor control.</param>
        public void OpenEditor(TreeDesignerNodeLineItemEditor item, Control editor)
        {
            Guard.ArgumentNotNull(item, nameof(item));
            Guard.ArgumentNotNull(editor, nameof(editor));

            CloseEditor();

            m_editItem = item;
            m_editControl = editor;
            m_editControl.KeyDown += EditControl_KeyDown;

            if (m_selectedItem != item)
                SelectedItem = item;

            // The line caches its width, which now comes from the editor.
            NeedLineRecalculateSize(item);
            RecalculateOwnerLayout();

            if (editor.Parent != null)
                editor.Focus();
            else
                editor.ParentChanged += Editor_ParentChanged;
        }

        /// <summary>
        /// Closes the open editor, if any: focus goes back to the designer so the editor's value
        /// is committed, then the editor control is removed and disposed.
        /// </summary>
        public void CloseEditor()
        {
            if (m_editItem == null)
                return;

            var item = m_editItem;
            var editor = m_editControl;

            m_editItem = null;
            m_editControl = null;

            editor.KeyDown -= EditControl_KeyDown;
            editor.ParentChanged -= Editor_ParentChanged;

            if (Owner != null && editor.ContainsFocus)
                Owner.Focus();

            editor.Dispose();

            NeedLineRecalculateSize(item);
            RecalculateOwnerLayout();
        }

        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape) && e.Modifiers == Keys.None)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                CloseEditor();
            }
        }

        /// <summary>
        /// The editor gets the focus once the designer has placed it.
        /// </summary>
        private void Editor_ParentChanged(object sender, EventArgs e)
        {
            var editor = (Control)sender;
            if (editor.Parent == null)
                return;

            editor.ParentChanged -= Editor_ParentChanged;
            editor.Focus();
        }

        private static void NeedLineRecalculateSize(TreeDesignerNodeLineItem item)
        {
            var line = item.Line;
            if (line != null)
                line.Layout.NeedRecalculateSize();
        }

        private void RecalculateOwnerLayout()
        {
            if (Owner != null && Owner.IsHandleCreated)
                Owner.RecalculateLayout();
        }

        #endregion Methods.
        #region M:Data.

        private TreeDesignerNodeCollection m_nodes;
        private TreeDesignerNodeLineItem m_selectedItem;
        private TreeDesignerNodeLineItemEditor m_editItem;
        private Control m_editControl;

        #endregion M:Data.
    }
}
