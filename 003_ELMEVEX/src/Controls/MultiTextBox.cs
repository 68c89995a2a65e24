/*
 * Edits a list of strings one at a time. A text box shows the selected string, back and next
 * buttons move through the list, add and remove buttons change it, and a label shows the position
 * as n/count. Items wraps a List<string>, and after an insert, removal or edit it calls
 * AddedValue, RemovedValue or EditedValue so the selection, text box and buttons follow the list.
 * Typing flows the other way: TB_Value_TextChanged writes the text box into the selected item.
 * When code sets the text box without wanting that write-back, it detaches the handler around the
 * assignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELMEVEX.Controls
{
    public class MultiTextBox : UserControl
    {
        /// <summary>
        /// Insert, RemoveAt and the indexer call back into the owning MultiTextBox to keep its
        /// display in step; Clear and Fill set the owner's controls directly instead.
        /// </summary>
        public class ItemsCollection : ICollection<string>
        {
            private readonly MultiTextBox owner;

            public int Count
            {
                get { return items.Count; }
            }
            public bool IsReadOnly
            {
                get { return false; }
            }
            public string this[int index]
            {
                get
                {
                    // Reading index 0 of an empty collection yields an empty string instead of
                    // throwing; any other out-of-range index still throws from the list.
                    if (Count == 0 && index == 0)
                    { return ""; }
                    return items[index];
                }
                set
                {
                    if (index < 0 || index >= items.Count)
                    { throw new Exception(); }
                    // EditedValue then refreshes the text box only if the edited index is the one
                    // shown.
                    items[index] = value;
                    owner.EditedValue(index);
                }
            }
            private readonly List<string> items = new List<string>();

            internal ItemsCollection(MultiTextBox owner)
            {
                this.owner = owner;
            }

            public void Add(string item)
            {
                Insert(Count, item);
            }
            /// <summary>
            /// List.Insert rejects an index outside 0..Count; AddedValue then starts or shifts the
            /// selection.
            /// </summary>
            public void Insert(int index, string item)
            {
                items.Insert(index, item);
                owner.AddedValue(index);
            }
            public bool Remove(string item)
            {
                int index = items.IndexOf(item);
                if (index != -1)
                {
                    RemoveAt(index);
                    return true;
                }
                return false;
            }
            public void RemoveAt(int index)
            {
                if (index < 0 || index >= Count)
                { throw new Exception(); }
                items.RemoveAt(index);
                owner.RemovedValue(index);
            }
            /// <summary>
            /// Resets to the no-selection state of -1. The text box is blanked with TextChanged
            /// detached so the handler does not write the blank back into the list. The label then
            /// reads 0/0, and navigation and remove are disabled.
            /// </summary>
            public void Clear()
            {
                owner._selectedIndex = -1;
                owner.TB_Value.TextChanged -= owner.TB_Value_TextChanged;
                owner.TB_Value.Text = "";
                items.Clear();
                owner.TB_Value.TextChanged += owner.TB_Value_TextChanged;
                owner.L_SelectedItem.Text = string.Format("{0}/{1}", owner.SelectedIndex + 1, Count);
                owner.B_Remove.Enabled = owner.B_Back.Enabled = owner.B_Next.Enabled = false;
            }
            /// <summary>
            /// Replaces every string without per-item callbacks, then selects the first. An empty
            /// array still leaves one empty string so Select(0) has an item; for example, an empty
            /// array gives Count 1 and label 1/1.
            /// </summary>
            public void Fill(string[] array)
            {
                owner.TB_Value.TextChanged -= owner.TB_Value_TextChanged;
                owner.TB_Value.Text = "";
                items.Clear();
                if (array.Length != 0)
                {
                    foreach (var item in array)
                    {
                        items.Add(item);
                    }
                }
                else { items.Add(""); }
                owner.TB_Value.TextChanged += owner.TB_Value_TextChanged;
                owner.Select(0);
            }
            public int IndexOf(string item)
            {
                return items.IndexOf(item);
            }
            public bool Contains(string item)
            {
                return IndexOf(item) != -1;
            }
            public void CopyTo(string[] array, int arrayIndex)
            {
                this.items.CopyTo(array, arrayIndex);
            }

            public IEnumerator<string> GetEnumerator()
            {
                return items.GetEnumerator();
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private IContainer components;
        private TextBox TB_Value;
        private ImageButton B_Back;
        private ImageButton B_Next;
        private Label L_SelectedItem;
        private ColorPanel colorPanel1;
        private ImageButton B_Add;
        private ImageButton B_Remove;
        private ColorPanel CP_Value;
        private Label L_Text;

        private bool _allowEmptyValues;
        [DefaultValue(false)]
        [Browsable(true)]
        public bool AllowEmptyValues
        {
            get { return _allowEmptyValues; }
            set
            {
                _allowEmptyValues = value;
                // Adding is blocked while the text box is empty unless empty values are allowed.
                B_Add.Enabled = _allowEmptyValues || !string.IsNullOrEmpty(TB_Value.Text);
            }
        }
        [Localizable(true)]
        [DefaultValue(false)]
        public bool Multiline
        {
            get { return TB_Value.Multiline; }
            set { this.TB_Value.Multiline = value; }
        }
        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        public Color ValueBackColor
        {
            get { return this.TB_Value.BackColor; }
            set
            {
                this.TB_Value.BackColor = value;
                this.CP_Value.BackColor = value;
            }
        }
        [Browsable(true)]
        public ItemsCollection Items { get; }

        /// <summary>
        /// -1 means nothing is selected; AddedValue turns it into 0 when the first item arrives.
        /// </summary>
        private int _selectedIndex = -1;
        [Browsable(false)]
        [DefaultValue(0)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Setting the current index does nothing, and an out-of-range value throws rather
                // than being clamped.
                if (value == _selectedIndex)
                { return; }
                if (value < 0 || value >= Items.Count)
                { throw new Exception(); }
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    Select(_selectedIndex);
                }
            }
        }
        [Browsable(false)]
        public string SelectedItem
        {
            get
            {
                // With no items, reading gives null and writing is ignored; otherwise both go
                // through the indexer, so a write also refreshes the text box.
                if (Items.Count == 0)
                { return null; }
                return Items[SelectedIndex];
            }
            set
            {
                if (Items.Count == 0)
                { return; }
                Items[SelectedIndex] = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Editor(
        "System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, " +
               "Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
        typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(
             DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return this.TB_Value.AutoCompleteCustomSource; }
            set { this.TB_Value.AutoCompleteCustomSource = value; }
        }
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return this.TB_Value.AutoCompleteMode; }
            set { this.TB_Value.AutoCompleteMode = value; }
        }
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return this.TB_Value.AutoCompleteSource; }
            set { this.TB_Value.AutoCompleteSource = value; }
        }

        [SettingsBindable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            // Text is the caption label above the value box, not a value; values are read through
            // Items or SelectedItem.
            get { return L_Text.Text; }
            set { this.L_Text.Text = value; }
        }

        public MultiTextBox()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint
                | System.Windows.Forms.ControlStyles.ResizeRedraw
                | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor
                | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
                | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            // Items must exist before InitializeComponent wires TB_Value.TextChanged, because that
            // handler reads and writes Items.
            Items = new ItemsCollection(this);
            this.InitializeComponent();
        }
        /// <summary>
        /// _selectedIndex is set before the text box because assigning Text with the handler
        /// attached runs TB_Value_TextChanged, which writes the text into Items[SelectedIndex]. In
        /// the reverse order the old item would be overwritten with the new one's text.
        /// </summary>
        public void Select(int index)
        {
            if (index < 0 || index >= Items.Count)
            { throw new Exception(); }
            _selectedIndex = index;
            TB_Value.Text = Items[index];
            L_SelectedItem.Text = string.Format("{0}/{1}", SelectedIndex + 1, Items.Count);
            B_Back.Enabled = SelectedIndex > 0;
            B_Next.Enabled = SelectedIndex + 1 < Items.Count;
        }
        /// <summary>
        /// For the first item the selection goes from -1 to 0, and its text is shown with
        /// TextChanged detached so it is not written straight back.
        /// </summary>
        private void AddedValue(int index)
        {
            if (_selectedIndex == -1)
            {
                _selectedIndex = 0;
                TB_Value.TextChanged -= TB_Value_TextChanged;
                TB_Value.Text = Items[_selectedIndex];
                TB_Value.TextChanged += TB_Value_TextChanged;
                B_Add.Enabled = AllowEmptyValues || !string.IsNullOrEmpty(TB_Value.Text);
            }
            // An item inserted at or before the selection moves the selection along with its item.
            else if (index <= _selectedIndex)
                _selectedIndex++;

            // Label and navigation buttons are refreshed in every case because Count changed even
            // when the selection did not.
            L_SelectedItem.Text = string.Format("{0}/{1}", SelectedIndex + 1, Items.Count);
            B_Next.Enabled = SelectedIndex + 1 < Items.Count;
            B_Back.Enabled = SelectedIndex > 0;
        }
        private void RemovedValue(int index)
        {
            // When the selected item is removed, the selection moves to the item before it. At
            // index 0 the same index is kept and shows the item that moved up. Removing the only
            // item clears the box; removing one before the selection keeps the selected item.
            if (Items.Count == 0)
                Items.Clear();
            else if (index == SelectedIndex)
            {
                // For example, with [a, b, c] and c selected, removing index 2 selects index 1 and
                // shows b. With a selected, removing index 0 reselects index 0, which now shows b.
                if (SelectedIndex == 0)
                {
                    this.Select(SelectedIndex);
                }
                else SelectedIndex = SelectedIndex - 1;
            }
            else if (index < SelectedIndex)
                this.Select(SelectedIndex - 1);
            // Also covers a removal after the selection, which changes only Count.
            L_SelectedItem.Text = string.Format("{0}/{1}", SelectedIndex + 1, Items.Count);
        }
        private void EditedValue(int index)
        {
            if (this.SelectedIndex == index)
            {
                TB_Value.Text = Items[index];
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Holds the height at 37 pixels or more, the same as the MinimumSize set in
            // InitializeComponent.
            if (Height < 37) { Height = 37; }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Typing into an empty list creates the first item, which AddedValue then selects;
        /// otherwise the text replaces the selected item. Remove is enabled only with more than one
        /// item, so that button cannot empty the list.
        /// </summary>
        private void TB_Value_TextChanged(object sender, EventArgs e)
        {
            if (Items.Count == 0)
            { Items.Add(TB_Value.Text); }
            else { Items[SelectedIndex] = TB_Value.Text; }
            B_Remove.Enabled = Items.Count > 1;
            B_Add.Enabled = AllowEmptyValues || !string.IsNullOrEmpty(TB_Value.Text);
        }
        private void B_Back_Click(object sender, EventArgs e)
        {
            if (SelectedIndex > 0)
            {
                Select(SelectedIndex - 1);
            }
        }
        private void B_Next_Click(object sender, EventArgs e)
        {
            if (SelectedIndex + 1 < Items.Count)
            {
                Select(SelectedIndex + 1);
            }
        }
        private void B_Add_Click(object sender, EventArgs e)
        {
            // Uses the same test that enables B_Add. An empty string is appended and selected, so
            // the text box clears for the new value; for example, with 2 items the label becomes
            // 3/3.
            if (!string.IsNullOrEmpty(TB_Value.Text) || AllowEmptyValues)
            {
                Items.Add("");
                Select(Items.Count - 1);
            }
        }
        private void B_Remove_Click(object sender, EventArgs e)
        {
            // RemovedValue then moves the selection off the removed item.
            Items.RemoveAt(SelectedIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TB_Value sits borderless inside the padded CP_Value panel, and the navigation, add and
        /// remove buttons are anchored top-right. All four buttons start disabled until the
        /// selection and text handlers enable them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MultiTextBox));
            this.L_Text = new Label();
            this.CP_Value = new ColorPanel();
            this.TB_Value = new TextBox();
            this.B_Remove = new ImageButton();
            this.B_Add = new ImageButton();
            this.colorPanel1 = new ColorPanel();
            this.L_SelectedItem = new Label();
            this.B_Next = new ImageButton();
            this.B_Back = new ImageButton();
            this.CP_Value.SuspendLayout();
            this.colorPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // L_Text
            // 
            this.L_Text.AutoSize = true;
            this.L_Text.Location = new Point(-3, 2);
            this.L_Text.Name = "L_Text";
            this.L_Text.Size = new Size(0, 13);
            this.L_Text.TabIndex = 11;
            // 
            // CP_Value
            // 
            this.CP_Value.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CP_Value.BackColor = Color.White;
            this.CP_Value.Controls.Add(this.TB_Value);
            this.CP_Value.Location = new Point(0, 19);
            this.CP_Value.Name = "CP_Value";
            this.CP_Value.Padding = new Padding(2);
            this.CP_Value.Size = new Size(315, 20);
            this.CP_Value.TabIndex = 10;
            // 
            // TB_Value
            // 
            this.TB_Value.BackColor = Color.White;
            this.TB_Value.BorderStyle = BorderStyle.None;
            this.TB_Value.Dock = DockStyle.Fill;
            this.TB_Value.Location = new Point(3, 3);
            this.TB_Value.Name = "TB_Value";
            this.TB_Value.Size = new Size(309, 14);
            this.TB_Value.TabIndex = 0;
            this.TB_Value.TextChanged += this.TB_Value_TextChanged;
            // 
            // B_Remove
            // 
            this.B_Remove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.B_Remove.BackColor = Color.Transparent;
            this.B_Remove.BackgroundImage = (Image)resources.GetObject("B_Remove.BackgroundImage");
            this.B_Remove.Enabled = false;
            this.B_Remove.ImageMouseDown = (Image)resources.GetObject("B_Remove.ImageMouseDown");
            this.B_Remove.ImageMouseEnter = (Image)resources.GetObject("B_Remove.ImageMouseEnter");
            this.B_Remove.ImageNormal = (Image)resources.GetObject("B_Remove.ImageNormal");
            this.B_Remove.ImageUnable = (Image)resources.GetObject("B_Remove.ImageUnable");
            this.B_Remove.Location = new Point(298, 1);
            this.B_Remove.Name = "B_Remove";
            this.B_Remove.Size = new Size(17, 17);
            this.B_Remove.TabIndex = 9;
            this.B_Remove.Text = "imageButton4";
            this.B_Remove.Click += this.B_Remove_Click;
            // 
            // B_Add
            // 
            this.B_Add.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.B_Add.BackColor = Color.Transparent;
            this.B_Add.BackgroundImage = (Image)resources.GetObject("B_Add.BackgroundImage");
            this.B_Add.Enabled = false;
            this.B_Add.ImageMouseDown = (Image)resources.GetObject("B_Add.ImageMouseDown");
            this.B_Add.ImageMouseEnter = (Image)resources.GetObject("B_Add.ImageMouseEnter");
            this.B_Add.ImageNormal = (Image)resources.GetObject("B_Add.ImageNormal");
            this.B_Add.ImageUnable = (Image)resources.GetObject("B_Add.ImageUnable");
            this.B_Add.Location = new Point(279, 1);
            this.B_Add.Name = "B_Add";
            this.B_Add.Size = new Size(17, 17);
            this.B_Add.TabIndex = 8;
            this.B_Add.Text = "imageButton3";
            this.B_Add.Click += this.B_Add_Click;
            // 
            // colorPanel1
            // 
            this.colorPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.colorPanel1.BackColor = Color.Transparent;
            this.colorPanel1.BorderColor = Color.FromArgb(173, 178, 181);
            this.colorPanel1.Controls.Add(this.L_SelectedItem);
            this.colorPanel1.Location = new Point(174, 1);
            this.colorPanel1.Name = "colorPanel1";
            this.colorPanel1.Size = new Size(73, 17);
            this.colorPanel1.TabIndex = 7;
            // 
            // L_SelectedItem
            // 
            this.L_SelectedItem.BackColor = Color.White;
            this.L_SelectedItem.Dock = DockStyle.Fill;
            this.L_SelectedItem.Location = new Point(1, 1);
            this.L_SelectedItem.Name = "L_SelectedItem";
            this.L_SelectedItem.Size = new Size(71, 15);
            this.L_SelectedItem.TabIndex = 6;
            this.L_SelectedItem.Text = "1/1";
            this.L_SelectedItem.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // B_Next
            // 
            this.B_Next.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.B_Next.BackColor = Color.Transparent;
            this.B_Next.BackgroundImage = (Image)resources.GetObject("B_Next.BackgroundImage");
            this.B_Next.Enabled = false;
            this.B_Next.ImageMouseDown = (Image)resources.GetObject("B_Next.ImageMouseDown");
            this.B_Next.ImageMouseEnter = (Image)resources.GetObject("B_Next.ImageMouseEnter");
            this.B_Next.ImageNormal = (Image)resources.GetObject("B_Next.ImageNormal");
            this.B_Next.ImageUnable = (Image)resources.GetObject("B_Next.ImageUnable");
            this.B_Next.Location = new Point(246, 1);
            this.B_Next.Name = "B_Next";
            this.B_Next.Size = new Size(17, 17);
            this.B_Next.TabIndex = 5;
            this.B_Next.Text = "imageButton2";
            this.B_Next.Click += this.B_Next_Click;
            // 
            // B_Back
            // 
            this.B_Back.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.B_Back.BackColor = Color.Transparent;
            this.B_Back.BackgroundImage = (Image)resources.GetObject("B_Back.BackgroundImage");
            this.B_Back.Enabled = false;
            this.B_Back.ImageMouseDown = (Image)resources.GetObject("B_Back.ImageMouseDown");
            this.B_Back.ImageMouseEnter = (Image)resources.GetObject("B_Back.ImageMouseEnter");
            this.B_Back.ImageNormal = (Image)resources.GetObject("B_Back.ImageNormal");
            this.B_Back.ImageUnable = (Image)resources.GetObject("B_Back.ImageUnable");
            this.B_Back.Location = new Point(158, 1);
            this.B_Back.Name = "B_Back";
            this.B_Back.Size = new Size(17, 17);
            this.B_Back.TabIndex = 4;
            this.B_Back.Text = "imageButton1";
            this.B_Back.Click += this.B_Back_Click;
            // 
            // MultiTextBox
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.L_Text);
            this.Controls.Add(this.CP_Value);
            this.Controls.Add(this.B_Remove);
            this.Controls.Add(this.B_Add);
            this.Controls.Add(this.colorPanel1);
            this.Controls.Add(this.B_Next);
            this.Controls.Add(this.B_Back);
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.MinimumSize = new Size(127, 37);
            this.Name = "MultiTextBox";
            this.Size = new Size(315, 39);
            this.CP_Value.ResumeLayout(false);
            this.CP_Value.PerformLayout();
            this.colorPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
