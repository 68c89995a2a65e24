/*
 * Configures a property shown as a list. It covers editing, find, menu and details options, view
 * and selection modes, and tree members. It also names the properties bound to find text, focused,
 * selected and checked rows, the add, add-child, delete and enter commands, and a link resolver
 * type.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Property)]
    public class UIListAttribute : UIDataTypeAttribute {
        public UIListAttribute() {
        }
        /// <summary>
        /// ReadOnly and ShowFind start false, while Editable, ShowMenu and ShowDetails start true.
        /// </summary>
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Each obsolete member from here on is a compile error when used and is hidden from
        /// IntelliSense, and each only forwards to a current member. CollectionReadOnly maps to
        /// ReadOnly and CollectionEditable to Editable. CurrentItemProperty maps to
        /// FocusedRowProperty and SelectedItemsProperty to SelectedRowsProperty. InsertCommandName,
        /// DeleteCommandName and EnterCommandName map to AddCommand, DeleteCommand and
        /// EnterCommand.
        /// </summary>
        [Obsolete("Use FocusedRowProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public bool CollectionReadOnly {
            get {
                return this.ReadOnly;
            }
            set {
                this.ReadOnly = value;
            }
        }
        [Obsolete("Use FocusedRowProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public bool CollectionEditable {
            get {
                return this.Editable;
            }
            set {
                this.Editable = value;
            }
        }
        public bool ShowFind { get; set; }
        public bool Editable { get; set; } = true;
        public bool ShowMenu { get; set; } = true;
        public bool ShowDetails { get; set; } = true;
        public UIListViewType ViewType { get; set; }
        public UIListSelectMode SelectMode { get; set; }
        /// <summary>
        /// True only when ParentMember is set together with KeyMember or ChildNodesMember.
        /// ParentMember "ParentId" with KeyMember "Id" gives true, while KeyMember alone gives
        /// false.
        /// </summary>
        public bool IsTreeMode { get { return !string.IsNullOrEmpty(ParentMember) && (!string.IsNullOrEmpty(KeyMember) || !string.IsNullOrEmpty(ChildNodesMember)); } }
        public string KeyMember { get; set; }
        public string ParentMember { get; set; }
        public string ChildNodesMember { get; set; }
        public string FindFilterTextProperty { get; set; }
        public string FocusedRowProperty { get; set; }
        public string SelectedRowsProperty { get; set; }
        public string CheckedRowsProperty { get; set; }
        [Obsolete("Use FocusedRowProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public string CurrentItemProperty {
            get {
                return FocusedRowProperty;
            }
            set {
                this.FocusedRowProperty = value;
            }
        }
        [Obsolete("Use SelectedRowsProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public string SelectedItemsProperty {
            get {
                return SelectedRowsProperty;
            }
            set {
                SelectedRowsProperty = value;
            }
        }
        public string AddCommand { get; set; }
        public string AddChildCommand { get; set; }
        public string DeleteCommand { get; set; }
        [Obsolete("Use FocusedRowProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public string InsertCommandName {
            get {
                return AddCommand;
            }
            set {
                AddCommand = value;
            }
        }
        [Obsolete("Use SelectedRowsProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public string DeleteCommandName {
            get {
                return DeleteCommand;
            }
            set {
                DeleteCommand = value;
            }
        }
        public string EnterCommand { get; set; }
        [Obsolete("Use SelectedRowsProperty instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public string EnterCommandName {
            get {
                return EnterCommand;
            }
            set {
                EnterCommand = value;
            }
        }
        public Type LinkResolverType { get; set; }
        /// <summary>
        /// Creates a new resolver on each call and returns null when no type is set. The explicit
        /// cast throws InvalidCastException for a type not implementing ILinkResolver.
        /// </summary>
        public virtual ILinkResolver GetLinkResolver() {
            return LinkResolverType == null ? null : (ILinkResolver)Activator.CreateInstance(LinkResolverType);
        }
    }
}
