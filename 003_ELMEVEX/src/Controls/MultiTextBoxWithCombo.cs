using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ELMEVEX.Controls
{
    /// <summary>
    /// TextBox and ComboBox Control,
    /// It display Diffrent Value according to Selected item of Combobox.
    /// </summary>
    public class MultiTextBoxWithCombo : UserControl
    {
        private string _selectedKey;
        private IContainer components;
        private TextBox TB_Value;
        private ColorPanel CP_ComboBoxPanel;
        private ComboBox CB_SelectedItem;
        private ColorPanel CP_Value;
        private ColorPanel colorPanel1;

        /// <summary>
        /// Raises when Value of SelectedItem is Changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets Collection of Items. A item has a Key and Value, A Key displays in combobox And Value displays in textbox when user selects it in combobox.
        /// </summary>
        [Browsable(true)]
        public ItemsCollection Items { get; private set; }

        /// <summary>
        /// Get or Set the Key of Selected Item.
        /// </summary>
        [DefaultValue(0)]
        public string SelectedKey
        {
            get
            {
                return _selectedKey;
            }
            set
            {
                Select(value);
            }
        }

        /// <summary>
        /// Get or Set the Value of Selected Item.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                if (SelectedKey == null) return null;
                return Items[SelectedKey];
            }
            set
            {
                if (SelectedKey != null) Items[SelectedKey] = value;
            }
        }

        /// <summary>
        /// Gets or Sets value whether the control is read-only.
        /// </summary>
        [Browsable(true), DefaultValue(false)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or Sets value whether textbox is Multiline or not.
        /// </summary>
        [Localizable(true), DefaultValue(false)]
        public bool Multiline
        {
            get
            {
                return TB_Value.Multiline;
            }
            set
            {
                TB_Value.Multiline = value;
            }
        }

        /// <summary>
        /// Gets or Sets the BackColor of TextBox.
        /// </summary>
        [Browsable(true), DefaultValue(typeof(Color), "White")]
        public Color ValueBackColor
        {
            get
            {
                return TB_Value.BackColor;
            }
            set
            {
                TB_Value.BackColor = value;
                CP_Value.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or Sets the BackColor of ComboBox.
        /// </summary>
        [Browsable(true), DefaultValue(typeof(Color), "White")]
        public Color KeyBackColor
        {
            get
            {
                return CB_SelectedItem.BackColor;
            }
            set
            {
                CB_SelectedItem.BackColor = value;
                CP_ComboBoxPanel.BackColor = value;
            }
        }

        private int _comboWidth = 58;
        /// <summary>
        /// Gets or Sets Width of Combobox.
        /// </summary>
        [Browsable(true), DefaultValue(58)]
        public int ComboWidth
        {
            get
            {
                return _comboWidth;
            }
            set
            {
                // Values below 58 are ignored without error, so the combo panel is never narrower
                // than 58.
                if (value >= 58)
                {
                    CP_ComboBoxPanel.Width = _comboWidth = value;
                }
            }
        }

        /// <summary>
        /// Initialize a new instance of MultiTextBoxWithCombo.
        /// </summary>
        public MultiTextBoxWithCombo()
        {
            InitializeComponent();
            Items = new ItemsCollection(this);
        }

        /// <summary>
        /// Select the item by key.
        /// </summary>
        /// <param name="key">Key of the item to select.</param>
        public void Select(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                _selectedKey = null;
                // The handler is detached while the text is cleared so clearing the display is not
                // written back into Items and does not raise ValueChanged.
                TB_Value.TextChanged -= TB_Value_TextChanged;
                TB_Value.Text = "";
                TB_Value.TextChanged += TB_Value_TextChanged;
                // With no selection the text box is disabled, so the user cannot type a value that
                // has no key to go to.
                TB_Value.Enabled = false;
                // Setting -1 raises SelectedIndexChanged, but that handler returns early on a
                // negative index, so this does not recurse into Select.
                CB_SelectedItem.SelectedIndex = -1;
                return;
            }
            if (!Items.ContainsKey(key))
            {
                // An unknown key throws instead of selecting nothing; callers should check
                // ContainsKey first.
                throw new Exception();
            }
            _selectedKey = key;
            // Assigning the index raises SelectedIndexChanged, which calls Select again with the
            // same key; that repeat only reloads the same text.
            CB_SelectedItem.SelectedIndex = CB_SelectedItem.Items.IndexOf(key);
            // The handler is detached so loading the stored value does not write it back into
            // Items or raise ValueChanged; only user edits should do that.
            TB_Value.TextChanged -= TB_Value_TextChanged;
            TB_Value.Text = Items[key];
            TB_Value.TextChanged += TB_Value_TextChanged;
            TB_Value.Enabled = true;
        }

        //This is Called when a new item is added to Items.
        private void AddedKey(string key)
        {
            CB_SelectedItem.Items.Add(key);
        }

        //This is Called when a item is Removed from Items.
        private void RemovedKey(string key)
        {
            CB_SelectedItem.Items.Remove(key);
            if (key == SelectedKey)
            {
                // Removing the selected key clears the selection, so SelectedKey never names a key
                // that is no longer in Items.
                Select(null);
            }
        }

        //This is Called when all items is Cleared from Items.
        private void RemovedAll()
        {
            // The selection is reset before the combo items are cleared, so the text box is
            // emptied and disabled while no item exists.
            Select(null);
            CB_SelectedItem.Items.Clear();
        }

        //This is Called When a Value in Item is Changed.
        private void EditedValue(string key)
        {
            // Only the displayed item needs refreshing; values of other keys are shown when they
            // are next selected.
            if (SelectedKey == key)
            {
                // The handler is detached here because it would call the indexer again, which
                // calls back into this method and loops.
                TB_Value.TextChanged -= TB_Value_TextChanged;
                TB_Value.Text = Items[key];
                TB_Value.TextChanged += TB_Value_TextChanged;
            }
        }

        //When Text of TextBox is Changed Value of current Item will be set to New Text (TB_Value).
        private void TB_Value_TextChanged(object sender, EventArgs e)
        {
            if (SelectedKey != null)
            {
                // This assignment goes through the indexer, which calls EditedValue; EditedValue
                // detaches this handler before it resets the text, so it does not come back here.
                Items[SelectedKey] = TB_Value.Text;
            }
            if (ValueChanged != null)
            {
                // Raised with null sender and null args, so subscribers cannot use either
                // argument.
                ValueChanged(null, null);
            }
        }

        //When a item is selected from Combobox Select() method is called to do its job.
        private void CB_SelectedItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CB_SelectedItem.SelectedIndex < 0) return;
            Select((string)CB_SelectedItem.Items[CB_SelectedItem.SelectedIndex]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.CP_Value = new ColorPanel();
            this.TB_Value = new TextBox();
            this.CP_ComboBoxPanel = new ColorPanel();
            this.CB_SelectedItem = new ComboBox();
            this.colorPanel1 = new ColorPanel();
            this.CP_Value.SuspendLayout();
            this.CP_ComboBoxPanel.SuspendLayout();
            this.colorPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CP_Value
            // 
            this.CP_Value.BackColor = Color.White;
            this.CP_Value.Controls.Add(this.TB_Value);
            this.CP_Value.Dock = DockStyle.Fill;
            this.CP_Value.Location = new Point(51, 1);
            this.CP_Value.Name = "CP_Value";
            this.CP_Value.Padding = new Padding(5, 3, 2, 1);
            this.CP_Value.Size = new Size(277, 20);
            this.CP_Value.TabIndex = 2;
            // 
            // TB_Value
            // 
            this.TB_Value.BackColor = Color.White;
            this.TB_Value.BorderStyle = BorderStyle.None;
            this.TB_Value.Dock = DockStyle.Fill;
            this.TB_Value.Enabled = false;
            this.TB_Value.Location = new Point(6, 4);
            this.TB_Value.Multiline = true;
            this.TB_Value.Name = "TB_Value";
            this.TB_Value.Size = new Size(268, 14);
            this.TB_Value.TabIndex = 1;
            this.TB_Value.TextChanged += new EventHandler(this.TB_Value_TextChanged);
            // 
            // CP_ComboBoxPanel
            // 
            this.CP_ComboBoxPanel.BackColor = Color.White;
            this.CP_ComboBoxPanel.Controls.Add(this.CB_SelectedItem);
            this.CP_ComboBoxPanel.Dock = DockStyle.Left;
            this.CP_ComboBoxPanel.BorderEdgeStyle = BorderEdgeStyle.None;
            this.CP_ComboBoxPanel.Location = new Point(1, 1);
            this.CP_ComboBoxPanel.MinimumSize = new Size(50, 0);
            this.CP_ComboBoxPanel.Name = "CP_ComboBoxPanel";
            this.CP_ComboBoxPanel.Size = new Size(50, 20);
            this.CP_ComboBoxPanel.TabIndex = 0;
            // 
            // CB_SelectedItem
            // 
            this.CB_SelectedItem.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CB_SelectedItem.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CB_SelectedItem.FlatStyle = FlatStyle.Flat;
            this.CB_SelectedItem.FormattingEnabled = true;
            this.CB_SelectedItem.Location = new Point(0, -2);
            this.CB_SelectedItem.Name = "CB_SelectedItem";
            this.CB_SelectedItem.RightToLeft = RightToLeft.Yes;
            this.CB_SelectedItem.Size = new Size(49, 21);
            this.CB_SelectedItem.TabIndex = 0;
            this.CB_SelectedItem.SelectedIndexChanged += new EventHandler(this.CB_SelectedItem_SelectedIndexChanged);
            // 
            // colorPanel1
            // 
            this.colorPanel1.BackColor = Color.Transparent;
            this.colorPanel1.Controls.Add(this.CP_Value);
            this.colorPanel1.Controls.Add(this.CP_ComboBoxPanel);
            this.colorPanel1.Dock = DockStyle.Fill;
            this.colorPanel1.Location = new Point(0, 0);
            this.colorPanel1.Name = "colorPanel1";
            this.colorPanel1.Size = new Size(329, 22);
            this.colorPanel1.TabIndex = 3;
            // 
            // MultiTextBoxWithCombo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.colorPanel1);
            this.Name = "MultiTextBoxWithCombo";
            this.Size = new Size(329, 22);
            this.CP_Value.ResumeLayout(false);
            this.CP_Value.PerformLayout();
            this.CP_ComboBoxPanel.ResumeLayout(false);
            this.colorPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Collection of Keys and Values.
        /// </summary>
        public class ItemsCollection : IEnumerable<KeyValuePair<string, string>>
        {
            private readonly MultiTextBoxWithCombo owner;

            private readonly Dictionary<string, string> items = new Dictionary<string, string>();
            /// <summary>
            /// This list is never filled or read; keys and values live only in the dictionary.
            /// </summary>
            private readonly List<string> values = new List<string>();

            internal ItemsCollection(MultiTextBoxWithCombo owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Gets Collection of Keys.
            /// </summary>
            public ICollection<string> Keys
            {
                get
                {
                    return items.Keys;
                }
            }

            /// <summary>
            /// Gets Collection of Values.
            /// </summary>
            public ICollection<string> Values
            {
                get
                {
                    return items.Values;
                }
            }

            /// <summary>
            /// Get or Set a Value of item base on its Key.
            /// </summary>
            /// <param name="key">The Key of item.</param>
            public string this[string key]
            {
                get
                {
                    return items[key];
                }
                set
                {
                    // The indexer only edits existing keys; new keys must come in through Add so
                    // the combo box gets them too.
                    if (!items.ContainsKey(key))
                        throw new Exception();
                    items[key] = value;
                    // The owner is told after the store so that the text box reads the new value.
                    owner.EditedValue(key);
                }
            }
            
            /// <summary>
            /// Adds The Key to Items with Empty string Value("").
            /// </summary>
            /// <param name="key">The key for new item.</param>
            public void Add(string key)
            {
                Add(key, "");
            }

            /// <summary>
            /// Adds The Key and Value to Items.
            /// </summary>
            /// <param name="key">The key for new item.</param>
            /// <param name="value">The value for new item.</param>
            public void Add(string key, string value)
            {
                // Dictionary.Add throws on a duplicate or null key before the combo box is
                // touched, so the two stay in step.
                items.Add(key, value);
                owner.AddedKey(key);
            }

            /// <summary>
            /// Remove the Key and it's Value from Items. 
            /// </summary>
            /// <param name="key">The key of item to remove.</param>
            /// <returns>Return true if exsits. else false.</returns>
            public bool Remove(string key)
            {
                if (items.Remove(key))
                {
                    owner.RemovedKey(key);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Remove All Items from Items.
            /// </summary>
            public void Clear()
            {
                items.Clear();
                owner.RemovedAll();
            }

            /// <summary>
            /// Set value "" to all Items's value.
            /// </summary>
            public void ClearValues()
            {
                // The keys are copied first because writing to the dictionary while enumerating
                // its Keys would throw.
                string[] keys = new string[items.Keys.Count];
                items.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    // Values are written straight to the dictionary, not through the indexer, so
                    // EditedValue is not called for each key; the text box is cleared once below
                    // instead.
                    items[keys[i]] = "";
                }
                // The handler is detached so clearing the display does not raise ValueChanged.
                owner.TB_Value.TextChanged -= owner.TB_Value_TextChanged;
                owner.TB_Value.Text = "";
                owner.TB_Value.TextChanged += owner.TB_Value_TextChanged;
            }

            /// <summary>
            /// Check whether the Items contains the key. 
            /// </summary>
            /// <param name="key">The key.</param>
            /// <returns>Return true if exsits.</returns>
            public bool ContainsKey(string key)
            {
                return items.ContainsKey(key);
            }

            /// <summary>
            /// Try to get the value of the key.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="value">The value of the key.</param>
            /// <returns>Return true if exsits.</returns>
            public bool TryGetValue(string key, out string value)
            {
                return items.TryGetValue(key, out value);
            }

            /// <summary>
            /// Gets the number of current items in the Item.
            /// </summary>
            public int Count
            {
                get { return items.Count; }
            }

            /// <summary>
            /// Indicate whether the Items was read-only.
            /// </summary>
            /// <returns>Return false.</returns>
            public bool IsReadOnly
            {
                get { return false; }
            }

            #region IEnumerable<KeyValuePair<string,string>> Members

            public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
            {
                return items.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }
    }
}
