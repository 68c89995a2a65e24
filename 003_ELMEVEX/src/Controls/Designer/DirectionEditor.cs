/*
 * Provides a property-grid drop-down for editing a BorderEdgeStyle flags value through four toggle
 * buttons along the top, left, right and bottom edges of a small panel. EditValue creates one
 * DirectionUI the first time it is needed and reuses it. For each edit it calls Start to load the
 * incoming value into the buttons, blocks in DropDownControl while the user works, then reads
 * Value and calls End to clear the service and value. Each click rebuilds the flags from the four
 * Checked states, and arrow, Tab and Return keys move focus between the buttons or toggle them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ELMEVEX.Controls.Designer
{
    public sealed class DirectionEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a provider or an editor service, the incoming value is returned unchanged
            // and no drop-down is shown.
            if (provider != null)
            {
                IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (service != null)
                {
                    if (m_directionUI == null)
                    {
                        // Built once and kept in m_directionUI, so later edits reuse the same
                        // control and Start resets its state.
                        m_directionUI = new DirectionUI(this);
                    }

                    m_directionUI.Start(service, value);

                    // DropDownControl is a blocking call that doesn't return until the drop down is closed.
                    service.DropDownControl(m_directionUI);

                    // If the user closes the drop-down without clicking, Value is still the object
                    // Start stored, so the original value comes back.
                    value = m_directionUI.Value;
                    // End clears the service and Value, so the reused control keeps no references
                    // between edits.
                    m_directionUI.End();
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        DirectionUI m_directionUI;

        /// <summary>
        /// Every click recomputes Value from all four buttons, so the result always matches what is
        /// shown when the drop-down closes.
        /// </summary>
        private class DirectionUI : Control
        {
            /// <summary>
            /// Set by Start to the incoming value and replaced by OnClick with a boxed
            /// BorderEdgeStyle.
            /// </summary>
            public object Value
            {
                get;
                private set;
            }

            /// <summary>
            /// Sunken panel that fills the control and hosts the four edge buttons.
            /// </summary>
            readonly ContainerPlaceholder m_container = new ContainerPlaceholder();

            readonly CheckBox CB_Left = new DirectionEditorCheckBox();
            readonly CheckBox CB_Right = new DirectionEditorCheckBox();
            readonly CheckBox CB_Top = new DirectionEditorCheckBox();
            readonly CheckBox CB_Bottom = new DirectionEditorCheckBox();

            DirectionEditor m_editor;
            /// <summary>
            /// Held only between Start and End.
            /// </summary>
            IWindowsFormsEditorService m_editorService;

            public DirectionUI(DirectionEditor editor)
            {
                m_editor = editor;

                // The CheckBox fields are initialised before this constructor body runs, so these
                // arrays already hold real instances.
                m_upDownOrder = new[] { CB_Top, CB_Bottom };
                m_leftRightOrder = new[] { CB_Left, CB_Right };
                m_tabOrder = new[] { CB_Top, CB_Left, CB_Right, CB_Bottom };

                InitializeComponent();
            }

            private class ContainerPlaceholder : Control
            {
                protected override void OnPaint(PaintEventArgs e)
                {
                    var rect = ClientRectangle;
                    // Draws a pushed button frame over the whole client area, which makes the
                    // panel look sunken.
                    ControlPaint.DrawButton(e.Graphics, rect, ButtonState.Pushed);
                }

                public ContainerPlaceholder()
                {
                    BackColor = SystemColors.Control;
                    // Keeps keyboard focus off the panel so it lands only on the buttons.
                    TabStop = false;
                }
            }

            /// <summary>
            /// Sizes the control to 94 by 116, fills it with the panel, and docks each 20-pixel
            /// toggle-style check box to one panel edge. All four buttons share the OnClick and
            /// OnKeyDown handlers.
            /// </summary>
            private void InitializeComponent()
            {
                SetBounds(0, 0, 94, 90+26);

                BackColor = SystemColors.Control;
                ForeColor = SystemColors.ControlText;

                m_container.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_container.Location = new Point(2, 2);
                m_container.Size = new Size(90, 90);
                m_container.Dock = DockStyle.Fill;

                CB_Right.Dock = DockStyle.Right;
                CB_Right.Size = new Size(20, 20);
                CB_Right.TabIndex = 4;
                CB_Right.TabStop = true;
                CB_Right.Text = " ";
                CB_Right.Appearance = Appearance.Button;
                CB_Right.Click += OnClick;
                CB_Right.KeyDown += OnKeyDown;

                CB_Left.Dock = DockStyle.Left;
                CB_Left.Size = new Size(20, 20);
                CB_Left.TabIndex = 2;
                CB_Left.TabStop = true;
                CB_Left.Text = " ";
                CB_Left.Appearance = Appearance.Button;
                CB_Left.Click += OnClick;
                CB_Left.KeyDown += OnKeyDown;

                CB_Top.Dock = DockStyle.Top;
                CB_Top.Size = new Size(20, 20);
                CB_Top.TabIndex = 1;
                CB_Top.TabStop = true;
                CB_Top.Text = " ";
                CB_Top.Appearance = Appearance.Button;
                CB_Top.Click += OnClick;
                CB_Top.KeyDown += OnKeyDown;

                CB_Bottom.Dock = DockStyle.Bottom;
                CB_Bottom.Size = new Size(20, 20);
                CB_Bottom.TabIndex = 5;
                CB_Bottom.TabStop = true;
                CB_Bottom.Text = " ";
                CB_Bottom.Appearance = Appearance.Button;
                CB_Bottom.Click += OnClick;
                CB_Bottom.KeyDown += OnKeyDown;

                Controls.Clear();
                Controls.AddRange(new Control[] { m_container });

                m_container.Controls.Clear();
                m_container.Controls.AddRange(new Control[] { CB_Left, CB_Right, CB_Top, CB_Bottom });
            }

            public void Start(IWindowsFormsEditorService editorService, object value)
            {
                m_editorService = editorService;
                Value = value;

                // For example, Top|Left (1|4 = 5) checks CB_Top and CB_Left and leaves the other
                // two unchecked.
                if (value is BorderEdgeStyle)
                {
                    var direction = (BorderEdgeStyle)value;

                    CB_Top.Checked = (direction & BorderEdgeStyle.Top) == BorderEdgeStyle.Top;
                    CB_Left.Checked = (direction & BorderEdgeStyle.Left) == BorderEdgeStyle.Left;
                    CB_Right.Checked = (direction & BorderEdgeStyle.Right) == BorderEdgeStyle.Right;
                    CB_Bottom.Checked = (direction & BorderEdgeStyle.Bottom) == BorderEdgeStyle.Bottom;
                }
                else
                {
                    CB_Top.Checked = false;
                    CB_Left.Checked = false;
                    CB_Right.Checked = false;
                    CB_Bottom.Checked = false;
                }
            }

            public void End()
            {
                m_editorService = null;
                Value = null;
            }

            private class DirectionEditorCheckBox : CheckBox
            {
                protected override bool ShowFocusCues
                {
                    // Focus rectangles are always drawn, even when the system would otherwise hide
                    // keyboard cues.
                    get { return true; }
                }

                protected override bool IsInputKey(Keys keyData)
                {
                    // Return and the arrow keys Left through Down count as input keys, so they
                    // reach OnKeyDown instead of being used for dialog navigation.
                    return keyData == Keys.Return || (keyData >= Keys.Left && keyData <= Keys.Down) || base.IsInputKey(keyData);
                }
            }

            /// <summary>
            /// For example, Top and Right checked gives 1|8 = 9, and all four checked gives 15, the
            /// same as All.
            /// </summary>
            private BorderEdgeStyle GetDirection()
            {
                var direction = BorderEdgeStyle.None;

                if (CB_Top.Checked)
                {
                    direction |= BorderEdgeStyle.Top;
                }
                if (CB_Left.Checked)
                {
                    direction |= BorderEdgeStyle.Left;
                }
                if (CB_Right.Checked)
                {
                    direction |= BorderEdgeStyle.Right;
                }
                if (CB_Bottom.Checked)
                {
                    direction |= BorderEdgeStyle.Bottom;
                }

                return direction;
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);

                // Moves focus to the first checked button in Top, Left, Right, Bottom order; if
                // none is checked, focus stays on this control.
                var count = m_tabOrder.Length;
                for (var i = 0; i < count; i++)
                {
                    var control = m_tabOrder[i];
                    if (control.Checked)
                    {
                        control.Focus();
                        break;
                    }
                }
            }

            private void OnClick(object sender, EventArgs eventargs)
            {
                var direction = GetDirection();

                // The drop-down stays open, and this value is read only after it closes.
                Value = direction;
            }

            private void OnKeyDown(object sender, KeyEventArgs e)
            {
                var key = e.KeyCode;
                Control targetControl = null;

                switch (key)
                {
                    case Keys.Tab:
                        for (var i = 0; i < m_tabOrder.Length; i++)
                        {
                            if (m_tabOrder[i] == sender)
                            {
                                // Tab moves forward and Shift+Tab moves backward, wrapping around.
                                // From CB_Bottom (index 3), Tab gives 4 % 4 = 0, CB_Top; from
                                // CB_Top, Shift+Tab gives -1 + 4 = 3, CB_Bottom.
                                i += (e.Modifiers & Keys.Shift) == 0 ? 1 : -1;
                                i = i < 0 ? i + m_tabOrder.Length : i % m_tabOrder.Length;
                                targetControl = m_tabOrder[i];
                                break;
                            }
                        }
                        break;

                    case Keys.Left:
                    case Keys.Right:
                        {
                            var count = m_leftRightOrder.Length - 1;
                            for (var i = 0; i <= count; i++)
                            {
                                if (m_leftRightOrder[i] == sender)
                                {
                                    if (key == Keys.Left)
                                    {
                                        // Clamped at the ends instead of wrapping, so Left on
                                        // CB_Left targets CB_Left again.
                                        targetControl = m_leftRightOrder[Math.Max(i - 1, 0)];
                                    }
                                    else
                                    {
                                        targetControl = m_leftRightOrder[Math.Min(i + 1, count)];
                                    }
                                    break;
                                }
                            }
                        }
                        break;

                    case Keys.Up:
                    case Keys.Down:
                        {
                            // Only CB_Top and CB_Bottom are in this table; Up or Down on a side
                            // button finds no match and leaves targetControl null.
                            var count = m_upDownOrder.Length - 1;
                            for (var i = 0; i <= count; i++)
                            {
                                if (m_upDownOrder[i] == sender)
                                {
                                    if (key == Keys.Up)
                                    {
                                        targetControl = m_upDownOrder[Math.Max(i - 1, 0)];
                                    }
                                    else
                                    {
                                        targetControl = m_upDownOrder[Math.Min(i + 1, count)];
                                    }
                                    break;
                                }
                            }
                        }
                        break;

                    case Keys.Return:
                        // Toggles the focused button as a mouse click would, so OnClick recomputes
                        // Value. This returns before the key is marked handled.
                        InvokeOnClick((CheckBox)sender, EventArgs.Empty);
                        return;

                    default:
                        // Unlisted keys are left unhandled for default processing.
                        return;
                }

                e.Handled = true;
                // Focus is left alone when nothing matched or a clamped move lands on the sender
                // itself, but the key still counts as handled.
                if (targetControl != null && targetControl != sender)
                {
                    targetControl.Focus();
                }
            }

            void Teardown()
            {
                m_editorService.CloseDropDown();
            }

            /// <summary>
            /// Navigation tables for arrow and Tab keys, filled in the constructor.
            /// </summary>
            private readonly CheckBox[] m_upDownOrder;
            private readonly CheckBox[] m_leftRightOrder;
            private readonly CheckBox[] m_tabOrder;
        }
    }
}

namespace ELMEVEX.Controls
{
    /// <summary>
    /// Flags enum whose members combine bitwise; the Editor attribute names DirectionEditor by type
    /// name so property grids open the drop-down for it.
    /// </summary>
    [Editor("ELMEVEX.Controls.Designer.DirectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [Flags]
    public enum BorderEdgeStyle
    {
        /// <summary>
        /// No Border
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Border上边线条
        /// </summary>
        Top = 0x00000001,

        /// <summary>
        /// Border下边线条
        /// </summary>
        Bottom = 0x00000002,

        /// <summary>
        /// Border左边线条
        /// </summary>
        Left = 0x00000004,

        /// <summary>
        /// Border右边线条
        /// </summary>
        Right = 0x00000008,

        /// <summary>
        /// Top | Bottom | Left | Right = 1 | 2 | 4 | 8 = 15.
        /// </summary>
        All = (Top | Bottom | Left | Right)
    }
}
