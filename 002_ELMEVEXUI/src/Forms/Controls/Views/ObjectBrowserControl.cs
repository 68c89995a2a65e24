using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Views;

namespace ELMEVEX.UI.Forms.Controls.Views
{
    /// <summary>
    /// Represents an object browser: a tree of the members of <see cref="Value"/> and of each
    /// named item in <see cref="Items"/>, built from <see cref="ObjectNode"/>s. Child nodes are
    /// read when their parent is first expanded.
    /// </summary>
    [DefaultProperty("Value")]
    public class ObjectBrowserControl : TreeView, IObjectBrowserControl
    {
        #region Nested types

        /// <summary>
        /// Item list that rejects null items and rebuilds the tree of its owner on every change.
        /// </summary>
        private sealed class ObjectBrowserItemCollection : Collection<ObjectBrowserItem>
        {
            private readonly ObjectBrowserControl _owner;

            public ObjectBrowserItemCollection(ObjectBrowserControl owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, ObjectBrowserItem item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                base.InsertItem(index, item);
                _owner.RebuildTree();
            }

            protected override void SetItem(int index, ObjectBrowserItem item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                base.SetItem(index, item);
                _owner.RebuildTree();
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                _owner.RebuildTree();
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                _owner.RebuildTree();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Longest value text shown in a node; longer texts are cut and end with "...".
        /// </summary>
        private const int MaxValueTextLength = 256;

        /// <summary>
        /// Text of the stand-in child that makes an unread node expandable.
        /// </summary>
        private const string PendingNodeText = "...";

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        private readonly ObjectBrowserItemCollection _items;

        private object _value;
        private bool _includeNonPublicMembers = true;
        private bool _includeStaticMembers = true;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="Value"/> property changed.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectBrowserControl"/> class.
        /// </summary>
        public ObjectBrowserControl()
        {
            _items = new ObjectBrowserItemCollection(this);

            DoubleBuffered = true;
            HideSelection = false;
            ShowNodeToolTips = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the browsed object. It is shown as the first root node, already expanded;
        /// null shows no node for it.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return _value; }
            set
            {
                if (ReferenceEquals(_value, value))
                {
                    return;
                }

                _value = value;
                RebuildTree();

                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the named objects shown as further root nodes after <see cref="Value"/>. Changes
        /// to the list rebuild the tree; null items are rejected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ObjectBrowserItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether non-public fields and properties are shown.
        /// </summary>
        [DefaultValue(true)]
        public bool IncludeNonPublicMembers
        {
            get { return _includeNonPublicMembers; }
            set
            {
                if (_includeNonPublicMembers != value)
                {
                    _includeNonPublicMembers = value;
                    RebuildTree();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Static members" node of a type is shown.
        /// </summary>
        [DefaultValue(true)]
        public bool IncludeStaticMembers
        {
            get { return _includeStaticMembers; }
            set
            {
                if (_includeStaticMembers != value)
                {
                    _includeStaticMembers = value;
                    RebuildTree();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the browsed values may be changed. The browser
        /// never changes values, so the flag is only kept; the tree stays usable either way.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }

        #endregion

        #region Methods

        private void RebuildTree()
        {
            BeginUpdate();
            try
            {
                Nodes.Clear();

                if (_value != null)
                {
                    var root = new ObjectNode(_value);
                    TreeNode rootNode = CreateTreeNode(root, root.Name);
                    Nodes.Add(rootNode);
                    rootNode.Expand();
                }

                foreach (ObjectBrowserItem item in _items)
                {
                    Nodes.Add(CreateTreeNode(new ObjectNode(item.Value), item.Name));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Builds the tree node of an object node. A node that may have children gets a stand-in
        /// child, replaced by the real ones when the node is first expanded.
        /// </summary>
        private TreeNode CreateTreeNode(ObjectNode node, string name)
        {
            var treeNode = new TreeNode
            {
                Text = GetNodeText(node, name),
                ToolTipText = node.TypeName,
                Tag = node
            };

            if (MayHaveChildren(node))
            {
                treeNode.Nodes.Add(new TreeNode(PendingNodeText));
            }

            return treeNode;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);

            TreeNode treeNode = e.Node;
            if (e.Cancel || !(treeNode.Tag is ObjectNode node) || treeNode.Nodes.Count != 1 || treeNode.Nodes[0].Tag != null)
            {
                return;
            }

            BeginUpdate();
            try
            {
                treeNode.Nodes.Clear();
                foreach (ObjectNode child in node.Children.Where(IsShown))
                {
                    treeNode.Nodes.Add(CreateTreeNode(child, child.Name));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private bool IsShown(ObjectNode node)
        {
            switch (node.NodeType)
            {
                case ObjectNodeType.Field:
                case ObjectNodeType.Property:
                    return _includeNonPublicMembers || node.AccessType == ObjectNodeAccessType.Public;
                case ObjectNodeType.StaticMembersViewRoot:
                    return _includeStaticMembers;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Simple values (primitives, enums, strings, decimals) and null have no members; the
        /// view roots always list something.
        /// </summary>
        private static bool MayHaveChildren(ObjectNode node)
        {
            if (node.NodeType == ObjectNodeType.StaticMembersViewRoot || node.NodeType == ObjectNodeType.ResultsViewRoot)
            {
                return true;
            }

            object value = node.Value;
            if (value == null)
            {
                return false;
            }

            Type type = value.GetType();
            return !(type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal));
        }

        /// <summary>
        /// View roots show only their name; every other node shows "name = value", with strings
        /// quoted and other objects in braces, as a debugger does.
        /// </summary>
        private static string GetNodeText(ObjectNode node, string name)
        {
            if (node.NodeType == ObjectNodeType.StaticMembersViewRoot || node.NodeType == ObjectNodeType.ResultsViewRoot)
            {
                return name;
            }

            return name + " = " + FormatValue(node.Value);
        }

        private static string FormatValue(object value)
        {
            if (value == null)
            {
                return "null";
            }

            string text;
            try
            {
                text = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
            }
            catch (Exception ex)
            {
                text = ex.GetType().Name + ": " + ex.Message;
            }

            // A node shows one line.
            text = text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            if (text.Length > MaxValueTextLength)
            {
                text = text.Substring(0, MaxValueTextLength) + "...";
            }

            Type type = value.GetType();
            if (type == typeof(string))
            {
                return "\"" + text + "\"";
            }

            if (type == typeof(char))
            {
                return "'" + text + "'";
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
            {
                return text;
            }

            return "{" + text + "}";
        }

        #endregion

        #region Implementation of IControl

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
