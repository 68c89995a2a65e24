/*
 * A WinForms editor for a TimeSpan, split into day, hour, minute and optional second text boxes
 * plus a clickable sign label. Typing in any box re-reads all boxes into one tick total and passes
 * it to SetValue. SetValue truncates the value to the shown precision, passes it through
 * ValueToRange with Minimum and Maximum, rewrites the boxes with their TextChanged handlers
 * detached, and raises ValueChanged. Arrow keys move between boxes or step the value by Increment,
 * and the minus/plus keys or the sign label change the sign. Changing Minimum or Maximum adjusts
 * the other bound and re-applies the current value.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Attributes;
using ELMEVEX.Controls;
using ELMEVEX.Drawing;
using ELMEVEX.UI.Desktop.Controls.Editors;
using System.ComponentModel;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
    public partial class TimeSpanEditControl : UserControl, ITimeSpanEditControl
    {
        /// <summary>
        /// Order is days, hours, minutes, seconds, and arrow-key navigation follows this index
        /// order. It stays null until the constructor body runs, so the color overrides that may
        /// run during base construction check it for null.
        /// </summary>
        private readonly TextBox[] m_inputs;
        private TimeSpan m_value;
        /// <summary>
        /// Default range is ±18250 days (50 × 365).
        /// </summary>
        private TimeSpan _minimum = new TimeSpan(-50 * 365, 0, 0, 0);
        private TimeSpan _maximum = new TimeSpan(50 * 365, 0, 0, 0);
        /// <summary>
        /// Step used by the Up and Down keys.
        /// </summary>
        private TimeSpan _increment = new TimeSpan(0, 30, 0);
        private bool _showSeconds = true;

        private IControlLayout _layout;

        IControlLayout IControl.Layout
        {
            // Created on first access and cached.
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IControl.Tag
        {
            get { return Tag; }
            set { Tag = value; }
        }

        public TimeSpanEditControl()
        {
            InitializeComponent();
            DoubleBuffered = true;

            // Must follow InitializeComponent, which creates the boxes.
            m_inputs = new[] { TB_Days, TB_Hours, TB_Minutes, TB_Seconds };

            // One empty menu is shared by all four boxes in place of the text box's own edit menu.
            var cm = new ContextMenu();
            foreach (var input in m_inputs) input.ContextMenu = cm;
        }

        object IEditControl.Value
        {
            get { return Value; }
            // A null value reaches the setter as null and becomes Minimum. Any non-TimeSpan object
            // throws on this unboxing cast.
            set { Value = (TimeSpan?)value; }
        }

        [Category("Appearance")]
        public TimeSpan? Value
        {
            get
            {
                // Never returns null. A null assigned to the setter is stored as Minimum, and
                // AllowNull is not consulted.
                return m_value;
            }
            set
            {
                SetValue(value ?? Minimum, false);
            }
        }

        [Category("Data")]
        public TimeSpan Minimum
        {
            get { return _minimum; }
            set
            {
                // After the bounds change, the value is re-assigned through Value so it is
                // truncated, fitted to the new range and reported.
                if (_minimum != value)
                {
                    _minimum = value;
                    _maximum = DataHelper.Max(new[] { _minimum, _maximum });
                    Value = (Value ?? _minimum).ValueToRange(_minimum, _maximum);

                    // The sign label and its 20 px column show only for a negative minimum. For
                    // example, Minimum = -1 h shows "+"/"-", while Minimum = 0 collapses the
                    // column to width 0.
                    L_Sign.Visible = value < TimeSpan.Zero;
                    tableLayoutPanel1.ColumnStyles[0].Width = (value < TimeSpan.Zero) ? 20 : 0;
                }
            }
        }

        [Category("Data")]
        public TimeSpan Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    _minimum = DataHelper.Min(new[] { _minimum, _maximum });
                    Value = (Value ?? _minimum).ValueToRange(_minimum, _maximum);
                }
            }
        }

        [Category("Data")]
        public UITimeSpanPrecision Precision
        {
            // Derived from ShowSeconds and has no field of its own.
            get { return ShowSeconds ? UITimeSpanPrecision.Seconds : UITimeSpanPrecision.Minutes; }
            set { ShowSeconds = (value == UITimeSpanPrecision.Seconds); }
        }

        [Category("Data")]
        public TimeSpan Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        [Category("Data")]
        public bool ShowSeconds
        {
            get
            {
                return _showSeconds;
            }
            set
            {
                if (_showSeconds != value)
                {
                    _showSeconds = value;

                    // Suspending layout makes the visibility and column changes relayout only
                    // once.
                    tableLayoutPanel1.SuspendLayout();

                    TB_Seconds.Visible = value;
                    L_Seconds.Visible = value;

                    // The designer defines 9 columns, and the seconds box and label sit in the
                    // last two. Hiding them removes the last two styles, the higher index first so
                    // the second index stays valid. Showing them appends new 20 px and 13 px
                    // styles.
                    if (value)
                    {
                        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));
                        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 13));
                    }
                    else
                    {
                        var count = tableLayoutPanel1.ColumnStyles.Count;
                        tableLayoutPanel1.ColumnStyles.RemoveAt(count - 1);
                        tableLayoutPanel1.ColumnStyles.RemoveAt(count - 2);
                    }

                    tableLayoutPanel1.ResumeLayout();
                }
            }
        }

        public bool AllowNull { get; set; }

        public event EventHandler ValueChanged;

        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (base.BackColor != value)
                {
                    base.BackColor = value;

                    // Null while the base constructor runs, before m_inputs is assigned.
                    if (m_inputs != null)
                    {
                        foreach (var input in m_inputs)
                            input.BackColor = value;
                    }
                }
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (base.ForeColor != value)
                {
                    base.ForeColor = value;

                    if (m_inputs != null)
                    {
                        foreach (var input in m_inputs)
                            input.ForeColor = value;

                        // Unit and sign labels get the text color blended halfway toward white.
                        value = value.Lerp(Color.White, 0.5f);

                        L_Sign.ForeColor = value;
                        L_Days.ForeColor = value;
                        L_Hours.ForeColor = value;
                        L_Minutes.ForeColor = value;
                        L_Seconds.ForeColor = value;
                    }
                }
            }
        }

        public bool ReadOnly
        {
            // Reads only the first box, because the setter keeps all four boxes the same.
            get { return m_inputs[0].ReadOnly; }
            set
            {
                if (ReadOnly != value)
                {
                    foreach (var input in m_inputs)
                        input.ReadOnly = value;
                }
            }
        }

        object IEditControl.Color
        {
            get;
            set;
        }

        #region methods

        /// <summary>
        /// Truncates toward zero, because C# % keeps the dividend's sign. With ShowSeconds off,
        /// 1:02:45.5 loses its remainder modulo 600,000,000 ticks and becomes 1:02:00. With seconds
        /// shown, -90.5 s becomes -90 s.
        /// </summary>
        private void SetValue(TimeSpan value, bool force)
        {
            value = ShowSeconds ? new TimeSpan(value.Ticks - (value.Ticks % TimeSpan.TicksPerSecond)) : new TimeSpan(value.Ticks - (value.Ticks % (TimeSpan.TicksPerMillisecond * 60000)));
            value = value.ValueToRange(Minimum, Maximum);

            // force is true from typing, so ValueChanged fires on every edit even when the value
            // is unchanged.
            if ((m_value != value) | force)
            {
                m_value = value;

                // Detached so writing the box texts does not re-enter TB_Time_TextChanged.
                foreach (var input in m_inputs)
                    input.TextChanged -= TB_Time_TextChanged;

                L_Sign.Text = (m_value.Ticks >= 0) ? "+" : "-";
                // Boxes hold magnitudes only, and the sign lives in L_Sign. For -1.12:30,
                // TotalDays is -1.52, truncated to 1, and Hours is -12, shown as 12.
                SetItemValue(TB_Days, Math.Abs((int)m_value.TotalDays));
                SetItemValue(TB_Hours, Math.Abs(m_value.Hours));
                SetItemValue(TB_Minutes, Math.Abs(m_value.Minutes));
                SetItemValue(TB_Seconds, Math.Abs(m_value.Seconds));

                foreach (var input in m_inputs)
                    input.TextChanged += TB_Time_TextChanged;

                ValueChanged.Call(this);
            }
        }

        private void SetItemValue(TextBox textBox, int value)
        {
            // A box the user has emptied stays empty while its part is 0, so it is not refilled
            // with "0" mid-edit. TB_Time_Leave fills it later.
            if ((textBox.TextLength > 0) || value != 0)
                textBox.Text = value.ToString();
        }

        #endregion

        #region events
        #region UI

        private void TB_Time_TextChanged(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            // The edited box's number, read before SetValue rewrites the box text.
            var oldValue = DataHelper.TryParseDefault(textBox.Text, 0);

            // The boxes carry no sign, so the current value's sign is reused.
            int sign = ((Value ?? Minimum).Ticks < 0) ? -1 : 1;
            // Decimal arithmetic avoids overflow before the result is clamped to the long range.
            // For example, days "2" and hours "3" with sign -1 give -(2×864,000,000,000 +
            // 3×36,000,000,000) = -1,083,600,000,000 ticks, which is -2.03:00.
            var timeSpan = new TimeSpan((long)Math.Max(long.MinValue, Math.Min(long.MaxValue,
                sign * (DataHelper.TryParseDefault(TB_Days.Text, 0) * (decimal)TimeSpan.TicksPerDay +
                DataHelper.TryParseDefault(TB_Hours.Text, 0) * (decimal)TimeSpan.TicksPerHour +
                DataHelper.TryParseDefault(TB_Minutes.Text, 0) * (decimal)TimeSpan.TicksPerMinute +
                (ShowSeconds ? DataHelper.TryParseDefault(TB_Seconds.Text, 0) : 0) * (decimal)TimeSpan.TicksPerSecond))));

            SetValue(timeSpan, true);

            // If the value was normalized, the box text is selected so the next digit replaces it.
            // For example, typing 75 minutes carries over to 1 h 15 m, and a clamped value is
            // rewritten the same way.
            if (textBox.TextLength > 0 && textBox.Text != oldValue.ToString())
                textBox.SelectAll();
        }

        private void TB_Time_KeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            var index = m_inputs.IndexOf(textBox);

            // navigate with arrows
            if (e.KeyCode == Keys.Left)
            {
                // Leaves the box only when the caret sits at the start with nothing selected.
                // Otherwise the key moves the caret inside the box.
                if (index > 0 && textBox.SelectionStart == 0 && textBox.SelectionLength == 0)
                {
                    var prev = m_inputs[index - 1];
                    prev.Focus();
                    prev.Select(prev.TextLength, 0);
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (index < m_inputs.Length - 1 && textBox.SelectionStart == textBox.TextLength)
                {
                    var next = m_inputs[index + 1];
                    next.Focus();
                    next.Select(0, 0);
                }
            }

            // inc/dec value
            else if (e.KeyCode == Keys.Up)
            {
                // Goes through the Value setter, so truncation and the range are applied.
                Value = (Value + Increment);
            }
            else if (e.KeyCode == Keys.Down)
            {
                Value = (Value - Increment);
            }

            // sign
            else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus)
            {
                // Sign keys act only when negative values are allowed.
                if (Minimum.Ticks < 0)
                    Value = (-Value);
            }
            else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus)
            {
                if (Minimum.Ticks < 0)
                    Value = new TimeSpan(Math.Abs((Value ?? Minimum).Ticks));
            }

            // Keys other than digits, Back, Delete, Left and Right have their key press
            // suppressed, even after being handled above. This keeps letters, '+' and '-' out of
            // the text.
            if (
                !((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
                (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) ||
                e.KeyCode == Keys.Back ||
                e.KeyCode == Keys.Delete ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right))
            {
                e.SuppressKeyPress = true;
            }
        }

        private void TB_Time_Leave(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            // Restores "0" without re-parsing. The value was already recomputed while the box was
            // empty.
            if (textBox.TextLength == 0)
            {
                textBox.TextChanged -= TB_Time_TextChanged;
                textBox.Text = "0";
                textBox.TextChanged += TB_Time_TextChanged;
            }
        }

        private void L_Sign_Click(object sender, EventArgs e)
        {
            // Uses the Value setter, so the negated value is truncated and fitted to the range
            // like any other assignment.
            Value = -Value;
        }

        private void TB_Hours_SizeChanged(object sender, EventArgs e)
        {
            // Control height follows the hour box. It is 21 plus however much the box exceeds 13
            // px, so a 16 px box gives 24.
            var height = TB_Hours.Height;
            var h = height - 13;

            var total = 21 + h;
            if (total != Height)
            {
                // Pins the minimum and maximum height to the new total. A maximum width of 0
                // leaves the width unrestricted.
                this.MaximumSize = this.MinimumSize = new Size(0, total);
                this.Size = new Size(Width, total);
            }
        }

        #endregion
        #endregion
    }
}
