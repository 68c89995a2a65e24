/*
 * Implements a search field that holds any Value object and shows it as text, with a "..." button
 * and an "x" button beside it. Lookups are delegated to a SearchBoxDataSelector. Enter sends the
 * typed text to Search, "..." opens ShowSelectDialog, and "x" clears Value; a non-null lookup
 * result becomes the new Value. Both lookups are queued on the current thread's Dispatcher, so
 * they run after the key or mouse handler has returned. While the control has focus the box holds
 * the search string; otherwise it shows the value text or NullValueText. Without a selector both
 * buttons are hidden and the text is read-only.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Drawing;

namespace ELMEVEX.Controls
{
    [DefaultProperty("Value")]
    public class SearchBox : UserControl
    {
        public event EventHandler ValueChanged;

        /// <summary>
        /// Any object may be stored; null means empty, and DBNull is converted to null before
        /// storing.
        /// </summary>
        object _value = null;
        string _nullValueText = null;
        SearchBoxDataSelector _dataSelector = null;

        /// <summary>
        /// One pair of flags is shared by both button labels, so the "..." and "x" buttons track
        /// hover and press together.
        /// </summary>
        bool m_mouseOver = false;
        bool m_mouseDown = false;

        #region Public Properties ===========================================

        ///<summary>
        ///Возвращает или задает значение. Если контрол ничего не содержит следует использовать null или DBNull.Value
        ///</summary>
        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // DBNull is treated as null, so both empty forms compare equal to an empty box.
                if (value is DBNull) value = null;
                // This is a reference comparison on object: two separately boxed 5s count as
                // different and still raise ValueChanged.
                if (_value != value)
                {
                    _value = value;

                    // The text and buttons are updated before subscribers are notified, so
                    // handlers see the new state.
                    RefreshText(true);
                    RefreshControls();

                    ValueChanged.Call(this);
                }
            }
        }

        ///<summary>
        ///Возвращает или задает текст пустого выбранного значения
        ///</summary>
        public string NullValueText
        {
            get
            {
                return _nullValueText;
            }
            set
            {
                if (_nullValueText != value)
                {
                    _nullValueText = value;

                    // The refresh is not forced: while the control has focus, the new text appears
                    // only after focus leaves.
                    RefreshText();
                }
            }
        }

        ///<summary>
        ///Разрешение очистки результата поиска
        ///</summary>
        public bool AcceptEmpty { get; set; }

        ///<summary>
        ///Способ выбора данных
        ///</summary>
        public SearchBoxDataSelector DataSelector
        {
            get
            {
                return _dataSelector;
            }
            set
            {
                // Only a different selector instance refreshes the button visibility and the
                // read-only state.
                if (!ReferenceEquals(_dataSelector, value))
                {
                    _dataSelector = value;
                    RefreshControls();
                }
            }
        }

        #endregion Public Properties


        #region Constructors & Destructor ===================================

        public SearchBox()
        {
            InitializeComponent();

            // The height is fixed now, and again after handle creation and on every resize.
            CorrectSize();

            // события текстбокса
            TB_Text.PreviewKeyDown += TB_Text_PreviewKeyDown;
            TB_Text.GotFocus += TB_Text_GotFocus;
            TB_Text.LostFocus += TB_Text_LostFocus;

            // события первой кнопки
            L_Button.MouseEnter += L_Button_MouseEnter;
            L_Button.MouseLeave += L_Button_MouseLeave;
            L_Button.MouseDown += L_Button_MouseDown;
            L_Button.MouseUp += L_Button_MouseUp;
            // This handler is attached after the style handler, so it runs after the label's
            // colour reset; it fires on release of any mouse button.
            L_Button.MouseUp += (s, e) => OnButtonPressed();


            // события второй кнопки
            L_Clear.MouseEnter += L_Button_MouseEnter;
            L_Clear.MouseLeave += L_Button_MouseLeave;
            L_Clear.MouseDown += L_Button_MouseDown;
            L_Clear.MouseUp += L_Button_MouseUp;
            // Clearing also hides the "x" panel, through RefreshControls in the Value setter.
            L_Clear.MouseUp += (s, e) => Value = null;

            // A forced refresh rewrites the text even while focused; KillFocus's two toggles both
            // pass through here.
            EnabledChanged += (s, e) => RefreshText(true);
            // Keeps the text panel and the text box the same colour as the control.
            BackColorChanged += (s, e) => P_TextBox.BackColor = TB_Text.BackColor = this.BackColor;

            RefreshControls();
        }

        #endregion Constructors & Destructor


        #region Virtual =====================================================

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Repeated after handle creation, so the height follows the text box's final height.
            CorrectSize();
        }

        ///<summary>
        ///Возвращает строку запрошенную для поиска
        ///</summary>
        protected virtual string GetValueSearchString()
        {
            // This text is put into the box when it gains focus; by default it matches the display
            // text.
            return GetValueText();
        }

        ///<summary>
        ///Возвращает человеческое представление данных (может быть переопределено в потомках для изменения формата).
        ///</summary>
        protected virtual string GetValueText()
        {
            // Null gives null, and RefreshText then shows NullValueText instead.
            if (Value == null)
            {
                return null;
            }

            return Value.ToString();
        }

        #endregion Virtual


        #region Private Methods =============================================

        private void OnButtonPressed()
        {
            if (this.DataSelector == null)
            {
                return;
            }

            // The dialog opens after the current mouse handlers have finished; a null result
            // leaves Value and the text unchanged.
            Dispatcher.CurrentDispatcher.BeginInvoke
            (
                (Action)delegate()
                {
                    object val = this.DataSelector.ShowSelectDialog(null);

                    if (val != null)
                    {
                        this.Value = val;
                        // The explicit refresh covers a result that is the same reference as the
                        // current Value, where the setter does nothing. Focus and select-all let
                        // the user type over the text at once.
                        this.RefreshText(true);
                        this.TB_Text.Focus();
                        this.TB_Text.SelectAll();
                    }
                }
            );
        }

        private void OnSearch()
        {
            if (DataSelector == null) return;

            Dispatcher.CurrentDispatcher.BeginInvoke
            (
                (Action)delegate()
                {
                    // The text is read when the queued delegate runs, not when Enter was pressed.
                    string val = TB_Text.Text;

                    if (string.IsNullOrEmpty(val))
                    {
                        // Empty text clears Value only when AcceptEmpty is set; otherwise nothing
                        // changes and the box stays empty until focus leaves.
                        if (AcceptEmpty)
                        {
                            Value = null;
                            RefreshText(true);
                            KillFocus();
                        }
                    }
                    else
                    {
                        // A null result leaves Value unchanged and the typed text in place.
                        object res = DataSelector.Search(val);

                        if (res != null)
                        {
                            Value = res;
                            // Same-reference results still get their text rewritten, and KillFocus
                            // moves focus away so the display text returns.
                            RefreshText(true);
                            KillFocus();
                        }
                    }
                }
            );
        }

        private void RefreshText(bool force = false)
        {
            // Without force, nothing is written while focus is anywhere inside the control, so
            // typing is not overwritten; value changes always force the refresh.
            if (!ContainsFocus || force)
            {
                TB_Text.Text = Value == null ? NullValueText : GetValueText();
            }
        }

        private void RefreshControls()
        {
            // "..." needs a selector, "x" needs a selector and a value, and typing is allowed only
            // with a selector.
            P_Button.Visible = DataSelector != null;
            P_Clear.Visible = DataSelector != null && Value != null;
            TB_Text.ReadOnly = DataSelector == null;
            // Keeps P_Clear at position 1 in the Controls list, between P_TextBox and P_Button.
            // The docking pass uses this order, which puts "x" to the left of "...".
            this.P_Clear.Parent.Controls.SetChildIndex(this.P_Clear, 1);
        }

        private void KillFocus()
        {
            // Switching Enabled off and on pushes focus out of the control; it is skipped when the
            // control is already disabled. Each switch raises EnabledChanged and forces a text
            // refresh.
            if (Enabled)
            {
                Enabled = false;
                Enabled = true;
            }
        }

        #endregion Private Methods


        #region Event Handlers ==============================================

        private void TB_Text_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnSearch();
                // Marking Return as an input key lets the text box receive it normally, instead of
                // it being processed as a dialog key such as the form's accept button.
                e.IsInputKey = true;
            }
        }

        private void TB_Text_GotFocus(object sender, EventArgs e)
        {
            // The NullValueText placeholder is cleared on focus; an existing value is replaced by
            // its search string, fully selected for overwriting.
            if (Value == null)
            {
                TB_Text.Text = string.Empty;
            }
            else
            {
                TB_Text.Text = GetValueSearchString();
                TB_Text.SelectAll();
            }
        }

        private void TB_Text_LostFocus(object sender, EventArgs e)
        {
            // The refresh is not forced, so it applies only once focus has left the whole control;
            // typed text that was never submitted is replaced by the display text.
            RefreshText();
        }

        private void L_Button_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a press, and MouseUp ignores releases that had no
            // recorded press.
            if (e.Button != MouseButtons.Left) return;

            m_mouseDown = true;
            ChangeStyle(sender as Control);
        }

        private void L_Button_MouseUp(object sender, MouseEventArgs e)
        {
            if (!m_mouseDown) return;

            m_mouseDown = false;
            ChangeStyle(sender as Control);
        }

        private void L_Button_MouseEnter(object sender, EventArgs e)
        {
            m_mouseOver = true;
            ChangeStyle(sender as Control);
        }

        private void L_Button_MouseLeave(object sender, EventArgs e)
        {
            m_mouseOver = false;
            ChangeStyle(sender as Control);
        }

        private void ChangeStyle(Control control)
        {
            if (control == null) return;
            // A press outranks hover; otherwise the label returns to P_Button's colour, which both
            // button panels share.
            if (m_mouseDown)
            {
                control.BackColor = Color.FromArgb(207, 230, 252);
            }
            else if (m_mouseOver)
            {
                control.BackColor = Color.FromArgb(254, 254, 254);
            }
            else
            {
                control.BackColor = P_Button.BackColor;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CorrectSize();
        }

        #endregion Event Handlers


        private void CorrectSize()
        {
            // Locks the height by making minimum and maximum height equal to the text box height
            // plus 7, so a 13 px text box gives 20 px; widths stay unchanged.
            var minHeight = TB_Text.Height + 7;
            MinimumSize = new Size(MinimumSize.Width, minHeight);
            MaximumSize = new Size(MaximumSize.Width, minHeight);
        }


        #region Component =======================

        private System.ComponentModel.IContainer components;
        private ColorPanel P_TextBox;
        private TextBox TB_Text;
        private ColorPanel P_Button;
        private Label L_Button;
        private ColorPanel P_Clear;
        private Label L_Clear;

        /// <summary>
        /// Disposes the components container before the base control and its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fill-docked text panel and two 25 px right-docked button panels. They are added
        /// as text, clear, button, and docking runs from the last added, so "..." sits outermost on
        /// the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.P_TextBox = new ColorPanel();
            this.TB_Text = new TextBox();
            this.P_Button = new ColorPanel();
            this.L_Button = new Label();
            this.P_Clear = new ColorPanel();
            this.L_Clear = new Label();
            this.P_TextBox.SuspendLayout();
            this.P_Button.SuspendLayout();
            this.P_Clear.SuspendLayout();
            this.SuspendLayout();
            // 
            // P_TextBox
            // 
            this.P_TextBox.Controls.Add(this.TB_Text);
            this.P_TextBox.Dock = DockStyle.Fill;
            this.P_TextBox.Location = new Point(0, 0);
            this.P_TextBox.BackColor = Color.White;
            this.P_TextBox.Name = "P_TextBox";
            this.P_TextBox.Padding = new Padding(3);
            this.P_TextBox.Size = new Size(100, 21);
            this.P_TextBox.TabIndex = 0;
            // 
            // TB_Text
            // 
            this.TB_Text.BorderStyle = BorderStyle.None;
            this.TB_Text.Dock = DockStyle.Fill;
            this.TB_Text.Location = new Point(4, 4);
            this.TB_Text.BackColor = Color.White;
            this.TB_Text.Name = "TB_Text";
            this.TB_Text.Size = new Size(92, 13);
            this.TB_Text.TabIndex = 2;
            // 
            // P_Button
            // 
            this.P_Button.BackColor = Color.FromArgb(240, 240, 240);
            this.P_Button.BorderEdgeStyle = BorderEdgeStyle.Top | BorderEdgeStyle.Bottom | BorderEdgeStyle.Right;
            this.P_Button.Controls.Add(this.L_Button);
            this.P_Button.Dock = DockStyle.Right;
            this.P_Button.Location = new Point(125, 0);
            this.P_Button.Name = "P_Button";
            this.P_Button.Size = new Size(25, 21);
            this.P_Button.TabIndex = 1;
            // 
            // L_Button
            // 
            this.L_Button.Dock = DockStyle.Fill;
            this.L_Button.ForeColor = Color.Gray;
            this.L_Button.Location = new Point(0, 1);
            this.L_Button.Name = "L_Button";
            this.L_Button.Size = new Size(24, 19);
            this.L_Button.TabIndex = 0;
            this.L_Button.Text = "...";
            this.L_Button.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // P_Clear
            // 
            this.P_Clear.BackColor = Color.FromArgb(240, 240, 240);
            this.P_Clear.BorderEdgeStyle = BorderEdgeStyle.Top | BorderEdgeStyle.Bottom | BorderEdgeStyle.Right;
            this.P_Clear.Controls.Add(this.L_Clear);
            this.P_Clear.Dock = DockStyle.Right;
            this.P_Clear.Location = new Point(100, 0);
            this.P_Clear.Name = "P_Clear";
            this.P_Clear.Size = new Size(25, 21);
            this.P_Clear.TabIndex = 2;
            // 
            // L_Clear
            // 
            this.L_Clear.Dock = DockStyle.Fill;
            this.L_Clear.ForeColor = Color.Gray;
            this.L_Clear.Location = new Point(0, 1);
            this.L_Clear.Name = "L_Clear";
            this.L_Clear.Padding = new Padding(0, 0, 0, 2);
            this.L_Clear.Size = new Size(24, 19);
            this.L_Clear.TabIndex = 0;
            this.L_Clear.Text = "x";
            this.L_Clear.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // SearchBox
            // 
            this.Controls.Add(this.P_TextBox);
            this.Controls.Add(this.P_Clear);
            this.Controls.Add(this.P_Button);
            this.BackColor = Color.White;
            this.Name = "SearchBox";
            this.Size = new Size(150, 21);
            this.P_TextBox.ResumeLayout(false);
            this.P_TextBox.PerformLayout();
            this.P_Button.ResumeLayout(false);
            this.P_Clear.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }


    ///<summary>
    ///Класс выбора данных для SearchBox
    ///</summary>
    public abstract class SearchBoxDataSelector
    {
        ///<summary>
        ///Возвращает искомый объект или null (id или наименование)
        ///</summary>
        public abstract object Search(string code);

        ///<summary>
        ///Возвращает выбранны объект или null (презентация задается классом объекта)
        ///</summary>
        public abstract object ShowSelectDialog(string filter);
    }
}
