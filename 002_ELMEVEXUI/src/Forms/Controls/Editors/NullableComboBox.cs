using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using ELMEVEX.UI;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Utils;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    /// <summary>
    /// Represents a drop-down list editor that picks a value from a data source. When
    /// <see cref="AllowNull" /> is set, an empty first entry stands for null.
    /// </summary>
    public class NullableComboBox : ComboBox, IComboBoxEditControl
    {
        #region Nested type: Entry

        /// <summary>
        /// One list entry: the value it stands for and the text shown for it.
        /// </summary>
        private sealed class Entry
        {
            public Entry(object value, string text)
            {
                this.Value = value;
                this.Text = text;
            }

            public object Value { get; }

            public string Text { get; }

            public override string ToString()
            {
                return this.Text;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Names the entries when no <see cref="DisplayProvider" /> is set.
        /// </summary>
        private static readonly IDisplayProvider DefaultProvider = new DefaultDisplayProvider();

        /// <summary>
        /// Built lazily through IControl.Layout and kept for the life of the control.
        /// </summary>
        private IControlLayout _layout;

        private object _dataSource;

        /// <summary>
        /// The list read from the data source, kept to stop listening to its changes.
        /// </summary>
        private IEnumerable _list;

        private string _displayMember;

        private string _valueMember;

        private IDisplayProvider _displayProvider;

        private bool _allowNull;

        /// <summary>
        /// The current value. It is kept even when no entry matches it, for example while the data
        /// source has not been set yet, so a model value is never lost.
        /// </summary>
        private object _value;

        /// <summary>
        /// Set while the entries or the selection are changed in code, so the selection change is
        /// not taken as a choice of the user.
        /// </summary>
        private bool _updating;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when value changed.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        /// <summary>
        /// Gets or sets the items to pick from: any enumerable, or an <see cref="IListSource" />.
        /// Changes of an <see cref="IBindingList" /> or <see cref="INotifyCollectionChanged" />
        /// source are shown at once.
        /// </summary>
        public new object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource == value)
                    return;

                this.DetachList();
                _dataSource = value;
                this.AttachList();
                this.FillItems();
            }
        }

        /// <summary>
        /// Gets or sets the item property shown as the entry text; empty shows the item itself.
        /// </summary>
        public new string DisplayMember
        {
            get { return _displayMember; }
            set
            {
                _displayMember = value;
                this.FillItems();
            }
        }

        /// <summary>
        /// Gets or sets the item property that gives the value; empty makes the item itself the
        /// value.
        /// </summary>
        public new string ValueMember
        {
            get { return _valueMember; }
            set
            {
                _valueMember = value;
                this.FillItems();
            }
        }

        /// <summary>
        /// Gets or sets the provider that names the shown member; without one, enum values show
        /// their display names and other objects their string form.
        /// </summary>
        public IDisplayProvider DisplayProvider
        {
            get { return _displayProvider; }
            set
            {
                _displayProvider = value;
                this.FillItems();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an empty entry for null is offered.
        /// </summary>
        public bool AllowNull
        {
            get { return _allowNull; }
            set
            {
                if (_allowNull == value)
                    return;

                _allowNull = value;
                this.FillItems();
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected entry.
        /// </summary>
        /// <returns>
        /// The value, or null when the empty entry is selected.
        /// </returns>
        public object Value
        {
            get { return _value; }
            set
            {
                if (object.Equals(_value, value))
                    return;

                _value = value;
                this.SelectValue();
                this.OnValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can be modified by the user.
        /// </summary>
        /// <returns>
        /// true if the control can be modified by the user; otherwise, false.
        /// </returns>
        public bool ReadOnly
        {
            // A drop-down list has no read-only mode, so read-only is mapped to Enabled.
            get { return !this.Enabled; }
            set { this.Enabled = !value; }
        }

        object IEditControl.Color { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NullableComboBox" /> class.
        /// </summary>
        public NullableComboBox()
        {
            // Only entries of the list can be picked; no free text.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        #endregion

        #region Methods

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            if (_updating)
                return;

            var entry = this.SelectedItem as Entry;
            if (entry == null || object.Equals(_value, entry.Value))
                return;

            _value = entry.Value;
            this.OnValueChanged();
        }

        private void OnValueChanged()
        {
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds the entries from the data source and selects the one of the current value.
        /// </summary>
        private void FillItems()
        {
            _updating = true;
            this.BeginUpdate();
            try
            {
                this.Items.Clear();

                if (this.AllowNull)
                    this.Items.Add(new Entry(null, string.Empty));

                if (_list != null)
                {
                    foreach (object item in _list)
                    {
                        this.Items.Add(new Entry(this.GetItemValue(item), this.GetItemText(item)));
                    }
                }
            }
            finally
            {
                this.EndUpdate();
                _updating = false;
            }

            this.SelectValue();
        }

        /// <summary>
        /// Selects the entry whose value equals the current value, or none when no entry does.
        /// </summary>
        private void SelectValue()
        {
            int index = -1;
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (object.Equals(((Entry)this.Items[i]).Value, _value))
                {
                    index = i;
                    break;
                }
            }

            _updating = true;
            try
            {
                this.SelectedIndex = index;
            }
            finally
            {
                _updating = false;
            }
        }

        private object GetItemValue(object item)
        {
            return string.IsNullOrEmpty(_valueMember) ? item : GetMemberValue(item, _valueMember);
        }

        private string GetItemText(object item)
        {
            object display = string.IsNullOrEmpty(_displayMember) ? item : GetMemberValue(item, _displayMember);
            return (_displayProvider ?? DefaultProvider).GetName(display) ?? string.Empty;
        }

        /// <summary>
        /// Reads a property of an item through its type description, so data rows and other
        /// custom descriptors work too. A missing property gives null.
        /// </summary>
        private static object GetMemberValue(object item, string memberName)
        {
            if (item == null)
                return null;

            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(memberName, true);
            return property != null ? property.GetValue(item) : null;
        }

        private void AttachList()
        {
            var listSource = _dataSource as IListSource;
            _list = listSource != null ? listSource.GetList() : _dataSource as IEnumerable;

            var bindingList = _list as IBindingList;
            if (bindingList != null)
            {
                bindingList.ListChanged += this.List_ListChanged;
                return;
            }

            var notifyList = _list as INotifyCollectionChanged;
            if (notifyList != null)
                notifyList.CollectionChanged += this.List_CollectionChanged;
        }

        private void DetachList()
        {
            var bindingList = _list as IBindingList;
            if (bindingList != null)
                bindingList.ListChanged -= this.List_ListChanged;

            var notifyList = _list as INotifyCollectionChanged;
            if (notifyList != null)
                notifyList.CollectionChanged -= this.List_CollectionChanged;

            _list = null;
        }

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.FillItems();
        }

        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.FillItems();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.DetachList();

            base.Dispose(disposing);
        }

        #endregion

        #region Implementation of IControl

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
