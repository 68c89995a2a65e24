/*
 * Hosts a page-based application window. A Controller supplies the home page, the main and bottom
 * menus and the minimum page size, and Navigate swaps Page controls into the content panel while a
 * history stack records them for going back. On each navigation the top menu is rebuilt from the
 * page's menu alone, or from the controller's menu merged with the page's. Later edits to menu
 * models reach the widgets through DataChanged. A status bar shows a NavigatorState that can
 * auto-hide, show a progress bar or hold file-transfer rows. Static events from ProgressState,
 * FileTransferStatus and Logger are marshalled to the window with Invoke, and validation results
 * become per-control tooltips and styles.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using ELMEVEX.Data;
using ELMEVEX.Diagnostics;
using ELMEVEX.Drawing;
using ELMEVEX.UI;
using ELMEVEX.User;
using ELMEVEX.IO;
using ELMEVEX.Threading;
using ELMEVEX.Reflection;

namespace ELMEVEX.Forms
{
    /// <summary>Okno aplikacji</summary>
    public partial class Navigator : Form, IExceptionHandler, IMessageHandler
    {        
        /// <summary>Zdarzenie w momencie otwarcia okna Navigatora</summary>
        public static event EventHandler NavigatorOpened;

        /// <summary>Zdarzenie w momencie zamknięcia okna Navigatora</summary>
        public static event EventHandler<EventArgs<CloseReason>> NavigatorClosed;
        
        /// <summary>Zwraca aktywny navigator</summary>
        public static Navigator ActiveNavigator
        {
            get 
            {
                // The active form is used when it is a Navigator; otherwise the first open
                // Navigator is used, or null when none is open. Monitor locks are re-entrant, so
                // taking s_locker again inside OpenNavigators on the same thread does not block.
                lock (s_locker)
                {
                    return ActiveForm as Navigator ?? OpenNavigators.FirstOrDefault(); 
                }
            }
        }

        /// <summary>Zwraca listę otwartych navigatorów</summary>
        public static IEnumerable<Navigator> OpenNavigators
        {
            get
            {
                // This is an iterator, so the lock is taken when enumeration starts and is held
                // across each yield until the caller finishes or disposes the enumerator.
                lock (s_locker)
                {
                    // Application.OpenForms is walked by index and filtered by type, so other open
                    // forms are skipped.
                    for (int i = 0; i < Application.OpenForms.Count; i++)
                        if (Application.OpenForms[i] is Navigator)
                            yield return (Navigator)Application.OpenForms[i];
                }
            }
        }

        /// <summary>Ikona dla Navigatora</summary>
        public static Icon DefaultIcon { get; set; }

        /// <summary>Domyślny kolor tła</summary>
        public static Color DefaultBackColor { get; set; }

        /// <summary>Domyślny kolor czcionki</summary>
        public static Color DefaultForeColor { get; set; }

        /// <summary>Domyślna czcionk</summary>
        public static Font DefaultFont { get; set; }

        static Navigator()
        {
            // These statics are read once per window in the instance constructor, so changing them
            // affects only Navigators created afterwards. DefaultForeColor is never assigned here
            // and stays at the default Color value.
            DefaultFont = Form.DefaultFont;
            DefaultBackColor = Form.DefaultBackColor;
            DefaultIcon = ImageHelper.CreateIcon(Resources.Icons.elmevex_32x32);
        }
   
        
        /// <summary>
        /// Shared by ActiveNavigator and OpenNavigators, which read the application-wide form list.
        /// </summary>
        private static readonly object s_locker = new object();
        /// <summary>
        /// Guards the current page, progress, controller and state properties of this window.
        /// </summary>
        private readonly object m_locker = new object();

        /// <summary>
        /// Page instances created by Navigate&lt;P&gt;() and kept for reuse. The list is cleared
        /// whenever a different controller is assigned.
        /// </summary>
        private readonly List<Page> m_pages = new List<Page>();
        /// <summary>
        /// Navigation history. Its top is always the page just navigated to, so going back needs at
        /// least two entries.
        /// </summary>
        private readonly Stack<Page> m_history = new Stack<Page>();
        /// <summary>
        /// Maps each top-menu model to the tool strip item built for it. MenuItem_DataChanged uses
        /// it to push model changes, and SetMenu uses it to unsubscribe the models before a
        /// rebuild.
        /// </summary>
        private readonly Dictionary<NavigatorMenuItemBase, ToolStripItem> m_menuItems = new Dictionary<NavigatorMenuItemBase, ToolStripItem>();
        /// <summary>
        /// Same role as m_menuItems, for the buttons of the bottom menu.
        /// </summary>
        private readonly Dictionary<NavigatorMenuItemBase, Button> m_bottomMenuItems = new Dictionary<NavigatorMenuItemBase, Button>();

        /// <summary>
        /// Fires after a state's AutoHideTimeInSeconds and clears the status bar unless the mouse
        /// is over it.
        /// </summary>
        private readonly Timer m_autoStateHide = new Timer();
        /// <summary>
        /// Delays the manual tooltip for disabled controls by 300 ms so that a passing mouse does
        /// not pop it up at once.
        /// </summary>
        private readonly Timer m_tipDealyTimer = new Timer();
        private Point m_currentToolTipPoint = Point.Empty;

        /// <summary>
        /// Controls that HandleDataError marked with a tooltip and a style.
        /// ClearControlsTipsAndState resets them and empties the list.
        /// </summary>
        private readonly List<Control> m_dateStateControls = new List<Control>();

        private Page _currentPage;
        private ProgressState _currentProgress;
        private Controller _controller;
        private NavigatorState _state;

        /// <summary>
        /// Window state saved when entering full screen and restored when leaving it.
        /// </summary>
        private FormWindowState m_lastWinState;

        private bool _allowGoBack = true;
        private bool _capatureProgress = true;

        /// <summary>
        /// Set when the auto-hide timer fires while the mouse is over the status label, so that the
        /// label clears on mouse leave instead.
        /// </summary>
        private bool m_hideStateOnMouseLeave = false;
        private bool m_mouseOverState = false;

        /// <summary>
        /// The next three fields hold the tooltip, control and caption chosen in
        /// Control_MouseMoveForTip until TipDealyTimer_Tick shows them.
        /// </summary>
        private ToolTip m_currentToolTip = null;
        private Control m_currentToolTipControl = null;
        private string m_currentToolTipCaption = null;

        /// <summary>
        /// Set when a log message during a running process opens a LogViewerPage. FinishedProgress
        /// then goes back one page and resets it.
        /// </summary>
        private bool m_progressNavigateToLogViewer = false;

        /// <summary>Aktualna strona</summary>
        public Page CurrentPage
        {
            get { lock (m_locker) return _currentPage; }
            private set { lock (m_locker) _currentPage = value; }
        }

        /// <summary>Aktualny postęp</summary>
        public ProgressState CurrentProgress
        {
            get { lock (m_locker) return _currentProgress; }
            private set { lock (m_locker) _currentProgress = value; }
        }

        /// <summary>Aktualnie obsługiwany kontroler</summary>
        public Controller Controller
        {
            get { lock (m_locker) return _controller; }
            set
            {
                // The whole switch runs under m_locker. Navigate reads Controller again on the
                // same thread, which the re-entrant lock allows.
                lock (m_locker)
                {
                    if (_controller != value)
                    {
                        if (_controller != null)
                        {
                            // The old controller is detached and told it closed before the new one
                            // is wired. Its pages and history are dropped so Navigate<P>() and
                            // ClosePage cannot reach pages of the previous controller.
                            _controller.Navigator = null;
                            _controller.Navigator_OnControllerClosed();
                            _controller = null;
                        }

                        m_pages.Clear();
                        m_history.Clear();

                        _controller = value;
                        _controller.Navigator = this;

                        // The load hook runs before the home page is requested, so the controller
                        // can prepare its menus and home page first.
                        _controller.Navigator_OnControllerLoad();
                        Navigate(_controller.Navigator_GetHomePage());
                    }
                }
            }
        }

        /// <summary>Aktualny status okna</summary>
        public NavigatorState State
        {
            get { lock (m_locker) return _state; }
            set
            {
                // SetState applies the new value to the status bar before the field is stored. It
                // runs only when the value differs from the current one.
                lock (m_locker)
                {
                    if (_state != value)
                    {
                        SetState(value);
                        _state = value;
                    }
                }
            }
        }

        /// <summary>Okna czy menu powinno być widoczne</summary>
        [System.ComponentModel.Browsable(false)]
        public bool ShowMainMenu
        {
            get { return MS_MainMenu.Visible; }
            set { MS_MainMenu.Visible = value; }
        }

        /// <summary>Czy okno  jest w trybie pełnoekranowym</summary>
        [System.ComponentModel.Browsable(false)]
        public bool FullScreen
        {
            get
            {
                // Full screen is recognised only by the combination of no border and maximized;
                // either alone reads as false.
                return FormBorderStyle == FormBorderStyle.None && WindowState == FormWindowState.Maximized;
            }
            set
            {
                // Entering full screen saves the window state before maximizing, so leaving it
                // restores that state. Leaving always sets a sizable border, whatever border the
                // window had before.
                if (value)
                {
                    //zapamietaj stan okna
                    m_lastWinState = WindowState;
                    //okno ma być na wierzchu pozostałych
                    this.TopMost = true;
                    //zmień rozmiar okna
                    this.FormBorderStyle = FormBorderStyle.None;
                    //maksymalizuj okno
                    this.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    //zmień rozmiar okna
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    //przywróć poprzedni stan okna
                    this.WindowState = m_lastWinState;
                    //nie mam być na wierzchu wszyskiego
                    this.TopMost = false;
                }
            }
        }

        /// <summary>Czy ma być widoczny przycisk powrotu</summary>
        public bool AllowGoBack 
        { 
            get 
            {
                return _allowGoBack;
            }
            set 
            {
                if (_allowGoBack != value)
                {
                    _allowGoBack = value;
                    // The button needs a second history entry because the top entry is the page
                    // currently shown.
                    B_Back.Visible = _allowGoBack && m_history.Count >= 2;
                }
            }
        }

        /// <summary>Czy możliwy jest powrót do poprzedniej strony</summary>
        public bool CanNavigateBack 
        {
            get { return AllowGoBack && m_history.Count >= 2; }
        }

        /// <summary>Czy ma być przechwytywany postęp wykonywanych operacji</summary>
        public bool CapatureProgress
        {
            get { return _capatureProgress; }
            set 
            {
                // Only ProgressState_ProcessCreated reads this flag, so turning it off does not
                // release a process already being tracked.
                if (_capatureProgress != value)
                {
                    _capatureProgress = value;
                }
            }
        }

        /// <summary>Otwiera okno Navigatora</summary>
        public Navigator()
        {
            // These handlers are attached before InitializeComponent so that every designer
            // control added to the form gets the tooltip mouse handler too.
            this.ControlAdded += new ControlEventHandler(MainForm_ControlAdded);
            this.ControlRemoved += new ControlEventHandler(MainForm_ControlRemoved);
            InitializeComponent();

            Icon = DefaultIcon;
            this.BackColor = DefaultBackColor;
            this.ForeColor = DefaultForeColor;
            this.Font = DefaultFont;

            // These are static events, so they keep this window referenced until OnHandleDestroyed
            // removes the handlers.
            ProgressState.ProcessCreated += new EventHandler(ProgressState_ProcessCreated);
            FileTransferStatus.BeginTransfer += new EventHandler(FileTransferStatus_BeginTransfer);
            FileTransferStatus.FinishTransfer += new EventHandler(FileTransferStatus_FinishTransfer);
            ELMEVEX.Diagnostics.Logger.OnMessage += new LoggerEventHandler(Logger_OnMessage);

            m_autoStateHide.Tick += new EventHandler(AutoStateHide_Tick);
            
            m_tipDealyTimer.Tick += new EventHandler(TipDealyTimer_Tick);
            // Interval is in milliseconds. The timer is one-shot because TipDealyTimer_Tick
            // disables it after showing the tip.
            m_tipDealyTimer.Interval = 300;

            AllowGoBack = true;
        }

        /// <summary>Metoda wywoływana w momencie załadowania okna</summary>
        protected override void OnLoad(EventArgs e)
        {            
            // Styles are applied before base.OnLoad raises the Load event, so Load handlers
            // already see the styled controls.
            OnApplyControlsStyles();
            base.OnLoad(e);

            if (NavigatorOpened != null)
                NavigatorOpened(this, new EventArgs<Navigator>(this));
        }

        /// <summary>Metoda wywoływana w momencie zamknięcia okna</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // NavigatorClosed receives only the close reason, wrapped in EventArgs<CloseReason>.
            base.OnFormClosed(e);

            if (NavigatorClosed != null)
                NavigatorClosed(this, new EventArgs<CloseReason>(e.CloseReason));
        }

        /// <summary>Metoda wywoływana w momencie usuwania okna</summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // Removing the handlers from the static events stops them from invoking this window
            // after its handle is gone. Newly created delegates for the same method compare equal,
            // so the removal matches the added handlers.
            ELMEVEX.Threading.ProgressState.ProcessCreated -= new EventHandler(ProgressState_ProcessCreated);
            FileTransferStatus.BeginTransfer -= new EventHandler(FileTransferStatus_BeginTransfer);
            FileTransferStatus.FinishTransfer -= new EventHandler(FileTransferStatus_FinishTransfer);
            ELMEVEX.Diagnostics.Logger.OnMessage -= new LoggerEventHandler(Logger_OnMessage);

            // The menu strips and the drop-downs of their overflow buttons are disposed explicitly
            // here.
            if (MainMenuStrip != null)
            {
                if (MainMenuStrip.OverflowButton != null && MainMenuStrip.OverflowButton.DropDown != null)
                    MainMenuStrip.OverflowButton.DropDown.Dispose();
                MainMenuStrip.Dispose();
            }

            if (MS_MainMenu.OverflowButton != null && MS_MainMenu.OverflowButton.DropDown != null)
                MS_MainMenu.OverflowButton.DropDown.Dispose();
            MS_MainMenu.Dispose();

            if (CMS_State.OverflowButton != null && CMS_State.OverflowButton.DropDown != null)
                CMS_State.OverflowButton.DropDown.Dispose();
            CMS_State.Dispose();
        }

        /// <summary>Metoda wywoływana w momencie zmiany rozmiaru okna</summary>
        protected override void OnMaximizedBoundsChanged(EventArgs e)
        {
            base.OnMaximizedBoundsChanged(e);
        }
       
        /// <summary>Porobienie wybranych klawiszy wciśniętych na klawiaturze</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //zamknij okno przyciskiem escape - tryb prezenracyjny
            if (keyData == Keys.Escape)
                if (IsHandleCreated && Application.OpenForms.Count > 1 && Application.OpenForms[0] != this)
                    this.Close();
            // Escape closes this window only when more than one form is open and this is not the
            // first of them. The key is still passed on to the base handling afterwards.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>Zdarzenie dla obsługi wyglądu kontroli</summary>
        public static event EventHandler<EventArgs<Control>> ApplyControlsStyles;
        /// <summary>Metoda wywoływana w momencie załadowania okna</summary>
        protected virtual void OnApplyControlsStyles()
        {
            try
            {
                // The handler is invoked once per control in the whole tree, children included. An
                // exception from any handler is logged and stops the rest of the loop.
                if (ApplyControlsStyles != null)
                    foreach (var c in Controls.AllWithChilds())
                        ApplyControlsStyles(this, new EventArgs<Control>(c));
            }
            catch (Exception ex)
            {                
                ELMEVEX.Diagnostics.Logger.Log(ex, true);
            }
        }
        
        #region Menu

        private void SetMenu(NavigatorMenu menu)
        {
            // Refresh is called on the menu model before it is read. The old widgets and their
            // DataChanged subscriptions are then dropped, so a rebuilt menu never updates stale
            // items.
            if (menu != null)
                menu.Refresh();

            MS_MainMenu.Items.Clear();

            foreach (var i in m_menuItems)
                i.Key.DataChanged -= MenuItem_DataChanged;

            m_menuItems.Clear();
            
            if (menu == null)
            {
                // With no menu the panel stays visible only to host the back button.
                P_Menu.Visible = CanNavigateBack;
                return;
            }

            FillMenu(menu.Items, MS_MainMenu.Items);
            P_Menu.Visible = MS_MainMenu.Items.Count > 0 || CanNavigateBack;
        }

        private void MergeMenu(NavigatorMenu menu)
        {
            // Unlike SetMenu, nothing is cleared, so the page items are merged into the items the
            // controller menu just produced.
            if (menu != null)
                menu.Refresh();

            FillMenu(menu.Items, MS_MainMenu.Items);
            P_Menu.Visible = MS_MainMenu.Items.Count > 0 || CanNavigateBack;
        }

        /// <summary>
        /// Builds tool strip items from menu models into an existing collection. An item whose Id,
        /// or else whose Text, matches an existing non-separator entry replaces that entry in
        /// place, and its submenu absorbs the existing sub-items. New items go right after the last
        /// inserted one. The collection is finally sorted by Priority.
        /// </summary>
        private void FillMenu(NavigatorMenuItemCollection items, ToolStripItemCollection container)
        {
            // Position of the last item placed in the container, or -1 before anything is placed.
            // It decides where new items and separators go.
            int lastInsert = -1;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                if (item is NavigatorMenuItemSeparator)
                {
                    // A leading separator goes to the front and takes the next model item as its
                    // Tag, so it has a Priority for the sort below. A later separator goes right
                    // after the last placed item and takes that item's Tag.
                    if (lastInsert == -1)
                    {
                        var sep = new ToolStripSeparator() { Tag = i + 1 < items.Count ? items[i + 1] : null };
                        lastInsert = 0;
                        container.Insert(lastInsert, sep);
                    }
                    else
                    {
                        var sep = new ToolStripSeparator() { Tag = container[lastInsert].Tag };
                        container.Insert(lastInsert = lastInsert + 1, sep);
                    }
                }
                else
                {
                    var curr = new ToolStripMenuItem() { Tag = item};
                    // Lookup by Id first. Text is the fallback, and separators are never matched.
                    int index = !string.IsNullOrEmpty(item.Id)  ? container.IndexOfKey(item.Id) : -1;
                    if (index == -1)
                    {
                        for (int c = 0; c < container.Count; c++)
                            if (item.Text == container[c].Text && !(container[c] is ToolStripSeparator))
                            {
                                index = c;
                                break;
                            }
                    }

                    if (item.Items.Count > 0)
                    {
                        if (index != -1)
                        {
                            var subMenu = container[index] as ToolStripDropDownItem;
                            if (subMenu != null)
                            {
                                // Walking backwards while inserting at 0 keeps the original order.
                                // For example, existing sub-items [X, Y] are inserted as Y and
                                // then X in front, which gives [X, Y]. FillMenu then merges the
                                // new sub-items into them.
                                for (int c = subMenu.DropDownItems.Count - 1; c >= 0; c--)
                                    curr.DropDownItems.Insert(0, subMenu.DropDownItems[c]);
                            }
                        }

                        FillMenu(item.Items, curr.DropDownItems);
                    }

                    curr.Name = item.Id;
                    curr.Text = item.Text;
                    curr.Image = item.Icon;
                    curr.ForeColor = item.ForeColor;
                    curr.Enabled = item.Enabled;
                    curr.Visible = item.Visible;
                    curr.ShortcutKeys = item.Shortcut;
                    curr.Click += new EventHandler(MenuItem_Click);
                    // The widget reads the model's properties once here. Later changes arrive
                    // through MenuItem_DataChanged.
                    item.DataChanged += new EventHandler(MenuItem_DataChanged);

                    m_menuItems.Add(item, curr);

                    
                    if (index != -1)
                    {
                        // The merged widget takes the exact position of the entry it replaces, so
                        // the controller's order is kept for overridden items.
                        container.RemoveAt(index);
                        container.Insert(index, curr);
                        lastInsert = index;
                    }
                    else if (lastInsert != -1)
                        container.Insert(lastInsert = lastInsert + 1, curr);
                    else
                    {
                        container.Add(curr);
                        lastInsert = container.Count - 1;
                    }
                }
            }

            // Selection sort by ascending Priority. Priorities [3, 1, 2] become [1, 3, 2] when i =
            // 0 and [1, 2, 3] when i = 1. The strict < keeps the earlier of two equal priorities
            // in front. Every Tag must be a NavigatorMenuItem for the casts.
            for (int i = 0; i < container.Count; i++)
            {
                int max = ((NavigatorMenuItem)container[i].Tag).Priority;
                int maxIndex = i;
                for (int c = i + 1; c < container.Count; c++)
                {
                    int curr = ((NavigatorMenuItem)container[c].Tag).Priority;

                    if (curr < max)
                    {
                        max = curr;
                        maxIndex = c;
                    }
                }

                if (i != maxIndex)
                {
                    var ctr = container[maxIndex];
                    container.RemoveAt(maxIndex);
                    container.Insert(i, ctr);
                }
            }
        }

        private void RemoveAdditionalMenuSeparators(ToolStripItemCollection container)
        {
            // Walking from the end, a separator directly after another separator is removed, so
            // runs of any length collapse to one.
            for (int i = container.Count - 1; i >= 1; i--)
                if (container[i] is ToolStripSeparator && container[i - 1] is ToolStripSeparator)
                    container.RemoveAt(i);

            // A separator left at either end of the list is also removed, and the same cleanup
            // then runs on every submenu.
            if (container.Count > 0 && container[0] is ToolStripSeparator)
                container.RemoveAt(0);

            if (container.Count > 0 && container[container.Count - 1] is ToolStripSeparator)
                container.RemoveAt(container.Count - 1);

            foreach (var item in container)
                if (item is ToolStripMenuItem)
                    RemoveAdditionalMenuSeparators(((ToolStripMenuItem)item).DropDownItems);
        }

        private void SetBottomMenu(ButtonMenu menu)
        {
            // The old buttons are removed and the models unsubscribed before the new menu is
            // built. The panel is hidden when the menu is null or has no items.
            CP_BottomMenu.Controls.Clear();
            foreach (var i in m_bottomMenuItems)
                i.Key.DataChanged -= MenuItem_DataChanged;
            m_bottomMenuItems.Clear();

            CP_BottomMenu.Visible = menu != null && menu.Items.Count > 0;
            if (menu == null)
                return;

            FillBottomMenu(menu.Items, CP_BottomMenu.Controls);
        }

        private void FillBottomMenu(ButtonMenuItemCollection items, Control.ControlCollection controllCollection)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                if (item is ButtonMenuItemSeparator)
                {
                    // Separators are added only between items. One at the first or last position
                    // adds nothing. The spacer copies the Dock of the control at position i - 1.
                    if (i != 0 && i != items.Count - 1)
                    {
                        controllCollection.Add(new Panel()
                        {
                            Width = 5,
                            Dock = controllCollection[i - 1].Dock
                        });
                    }
                }
                else
                {
                    var button = new Button()
                    {
                        AutoSize = true,
                        Dock = item.DockLeft ? DockStyle.Left : DockStyle.Right,
                        Name = item.Id,
                        Text = item.Text,
                        Enabled = item.Enabled,
                        Visible = item.Visible,
                        Image = item.Icon,
                        ForeColor = item.ForeColor,
                        Tag = item
                    };

                    // Bottom buttons call the model's MouseClick handler directly instead of going
                    // through MenuItem_Click.
                    button.Click += item.MouseClick;
                    item.DataChanged += new EventHandler(MenuItem_DataChanged);

                    m_bottomMenuItems.Add(item, button);

                    controllCollection.Add(button);
                    // Every button is followed by a 5-pixel spacer docked to the same side.
                    controllCollection.Add(
                        new Panel()
                        {
                            Width = 5,
                            Dock = button.Dock
                        });
                }
            }
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            // Both the Button and the ToolStripItem forms are accepted. The model is read from
            // Tag, where FillMenu stored it.
            var btn = sender as Button;
            var item = sender as ToolStripItem;

            NavigatorMenuItem menuItem;
            if (btn != null)
                menuItem = btn.Tag as NavigatorMenuItem;
            else if (item != null)
                menuItem = item.Tag as NavigatorMenuItem;
            else
                return;

            // A model without a click handler does nothing when clicked.
            if (menuItem.MouseClick != null)
                menuItem.MouseClick(this, EventArgs.Empty);
        }

        private void MenuItem_DataChanged(object sender, EventArgs e)
        {
            var menuItem = sender as NavigatorMenuItemBase;
            if (menuItem == null)
                return;

            ToolStripItem prev;
            Button prevBottom;
            // The model is looked up first among the top-menu items and then among the bottom
            // buttons. Only top-menu items carry shortcut keys.
            if (m_menuItems.TryGetValue(menuItem, out prev))
            {
                prev.Text = menuItem.Text;
                prev.Image = menuItem.Icon;
                prev.ForeColor = menuItem.ForeColor;
                prev.Enabled = menuItem.Enabled;
                prev.Visible = menuItem.Visible;
                ((ToolStripMenuItem)prev).ShortcutKeys = menuItem.Shortcut;
            }
            else if (m_bottomMenuItems.TryGetValue(menuItem, out prevBottom))
            {
                prevBottom.Text = menuItem.Text;
                prevBottom.Image = menuItem.Icon;
                prevBottom.ForeColor = menuItem.ForeColor;
                prevBottom.Enabled = menuItem.Enabled;
                prevBottom.Visible = menuItem.Visible;
            }
        }
        #endregion

        #region Menu events
        private void B_Minimalzie_Click(object sender, EventArgs e)
        {
            // Focus moves to the page container before the window is hidden or closed.
            CP_PageContainer.Focus();
            this.Hide();
        }

        private void B_Exit_Click(object sender, EventArgs e)
        {
            CP_PageContainer.Focus();
            this.Close();
        }
        #endregion

        #region Navigation
        /// <summary>Nawiguje do określonej strony</summary>
        /// <param name="page">Typ obiektu dla strony</param>
        /// <returns>Strona nawigacji</returns>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> przyjmuje wartość null.</exception>
        public P Navigate<P>() where P : Page
        {
            P page = null;

            // The newest page of type P is reused. When none exists, one is created through its
            // parameterless constructor and kept in m_pages.
            for (int i = m_pages.Count - 1; i >= 0; i--)
                if (m_pages[i] is P)
                {
                    page = (P)m_pages[i];
                    break;
                }

            if (page == null)
            {
                page = Activator.CreateInstance<P>();
                m_pages.Add(page);
            }

            Navigate(page);
            return page;
        }
      
        /// <summary>Nawiguje do określonej strony</summary>
        /// <param name="page">Obiekt dla strony</param>
        /// <returns>Strona nawigacji</returns>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> przyjmuje wartość null.</exception>
        public P Navigate<P>(P page) where P : Page
        {
            // A controller is required because the menus, bottom menu and size limits fall back to
            // it.
            if (Controller == null)
                throw new Exception("Can not navigate to page without controller!");

            if (page == null)
                throw new ArgumentNullException("page");

            // Navigating to the page already shown returns at once, so it is not pushed onto the
            // history twice.
            if (CurrentPage == page)
                return page;
            
            if (CurrentPage != null)
            {
                // The old page is told it closed and detached before the new page is wired.
                CurrentPage.Navigator_OnPageClosed();
                CurrentPage.Navigator = null;
            }

            page.Navigator = this;

            // The page either replaces the controller's menu or has its items merged into it. The
            // separator cleanup runs after the merge, because merging can leave separators next to
            // each other.
            if (page.ReplaceControllerMenu)
            {
                SetMenu(page.Menu);
                RemoveAdditionalMenuSeparators(MS_MainMenu.Items);
            }
            else
            {
                SetMenu(Controller.Menu);
                MergeMenu(page.Menu);
                RemoveAdditionalMenuSeparators(MS_MainMenu.Items);
            }

            // A page with an empty bottom menu shows the controller's bottom menu instead.
            if (page.BottomMenu.Items.Count > 0)
                SetBottomMenu(page.BottomMenu);
            else
                SetBottomMenu(Controller.BottomMenu);

            // The page is placed and sized before it becomes CurrentPage and gets its load hook.
            // It is pushed onto the history last, so the back button reflects the new count.
            SetPage(page);            
            CurrentPage = page;
            CurrentPage.Focus();
            page.Navigator_OnPageLoad();

            m_history.Push(CurrentPage);
            B_Back.Visible = AllowGoBack && m_history.Count >= 2;

            return page;
        }

        internal bool ClosePage()
        {
            // With only the current page in the history, going back closes the window. The
            // FormClosing handler then decides whether the close proceeds.
            if (m_history.Count < 2)
            {
                this.Close();
                return true;
            }

            // The page may veto leaving, and then nothing changes.
            if (!CurrentPage.Navigator_OnPageClosing())
                return false;

            // The current page is popped, and the previous one is popped and pushed again by
            // Navigate. For example, history [A, B, C] with C on top becomes [A, B] with B shown.
            m_history.Pop();
            Navigate(m_history.Pop());
            return true;
        }

        /// <summary>Czyści historię nawigacji</summary>
        public void ClearHistory()
        {
            // The back button is hidden because no previous page remains.
            m_history.Clear();
            B_Back.Visible = false;
        }

        /// <summary>Ustawia aktualną stronę</summary>
        protected virtual void SetPage(Page page)
        {
            CP_PageContainer.SuspendLayout();
            CP_PageContainer.Controls.Clear();
            // The page is docked to fill the container, which shows only this page.
            page.Dock = DockStyle.Fill;
            CP_PageContainer.Controls.Add(page);

            // The window title falls back to the controller title when the page has none.
            Text = (page != null ? page.Title : null) ?? (Controller != null ? Controller.Title : null);

            // minumum
            var minimum = new Size(
                DataHelper.Max(Controller.PageMinimumSize.Width, page.MinimumSize.Width, 100),
                DataHelper.Max(Controller.PageMinimumSize.Height, page.MinimumSize.Height, 100));
            // The minimum size is the largest of the controller minimum, the page minimum and 100
            // pixels, and is then capped by any page maximum. For example, controller 300x200 with
            // page minimum 0x150 gives 300x200, and a page maximum width of 250 lowers the width
            // to 250.
            if (page.MaximumSize.Width > 0)
                if (minimum.Width > page.MaximumSize.Width) minimum.Width = page.MaximumSize.Width;
            if (page.MaximumSize.Height > 0)
                if (minimum.Height > page.MaximumSize.Height) minimum.Height = page.MaximumSize.Height;

            //maximum
            MaximizeBox = page.MaximumSize.IsEmpty;
            // The maximize and minimize boxes appear only when the page sets no maximum size.
            MinimizeBox = page.MaximumSize.IsEmpty;

            //Ustaw ograniczenie na minimalny i maksymalny rozmiar okna
            this.MinimumSize = new Size(minimum.Width + this.Width - CP_PageContainer.Width, minimum.Height + this.Height - CP_PageContainer.Height);
            // Limits are converted from page size to window size by adding the window's chrome,
            // the difference between the window and container sizes. With a window width of 800
            // and a container width of 780, a 300-pixel page minimum becomes 320. A page maximum
            // of 0 leaves that window dimension unlimited.
            this.MaximumSize = new Size(
                page.MaximumSize.Width == 0 ? 0 : page.MaximumSize.Width + this.Width - CP_PageContainer.Width,
                page.MaximumSize.Height == 0 ? 0 : page.MaximumSize.Height + this.Height - CP_PageContainer.Height);

            //Dostosowne State do nowej strony
            if (State != null)
            {
                //Jeżeli to nowa strona bez postępu, to ustaw State na wartość null
                if (CurrentProgress == null || !State.IsProgress)
                    State = null;
            }

            // The styling handlers run after the new page is in place, so its controls are styled
            // too.
            CP_PageContainer.ResumeLayout();

            OnApplyControlsStyles();
        }

        /// <summary>Ustawia stan okna</summary>
        protected virtual void SetState(NavigatorState state)
        {
            // Any running auto-hide is cancelled first, so every new state starts its own timer.
            m_autoStateHide.Enabled = false;
            m_hideStateOnMouseLeave = false;

            if (state == null)
            {
                P_Status.Visible = false;
                return;
            }

            P_Status.Visible = true;
            P_Progress.Visible = state.IsProgress;

            L_Status.Text = state.Text;
            // An empty state colour keeps the panel's current colour. For the background this can
            // be a colour an earlier state set.
            L_Status.ForeColor = state.ForeColor.IsEmpty ? P_Status.ForeColor : state.ForeColor;
            P_Status.BackColor = state.BackColor.IsEmpty ? P_Status.BackColor : state.BackColor;

            if (state.IsProgress)
            {
                // ProgressMax -1 selects marquee mode with no value. Otherwise the bar shows
                // Progress out of ProgressMax.
                if (state.ProgressMax != -1)
                {
                    PB_Progress.Maximum = state.ProgressMax;
                    PB_Progress.Value = state.Progress;
                    PB_Progress.Style = ProgressBarStyle.Blocks;
                }
                else
                    PB_Progress.Style = ProgressBarStyle.Marquee;
            }

            if (state.AutoHideTimeInSeconds > 0)
            {
                // The interval is in milliseconds. For example, 5 seconds gives 5000.
                m_autoStateHide.Interval = state.AutoHideTimeInSeconds * 1000;
                m_autoStateHide.Enabled = true;
            }
        }

        private void AutoStateHide_Tick(object sender, EventArgs e)
        {
            // The status is never cleared while the mouse is over it. Clearing waits until
            // L_Status_MouseLeave.
            if (m_mouseOverState)
            {
                m_hideStateOnMouseLeave = true;
                return;
            }

            this.State = null;
        }

        private void L_Status_MouseEnter(object sender, EventArgs e)
        {
            m_mouseOverState = true;
        }

        private void L_Status_MouseLeave(object sender, EventArgs e)
        {
            m_mouseOverState = false;
            if (m_hideStateOnMouseLeave)
                State = null;
        }

        private void TSMI_CopyStateToClipboard_Click(object sender, EventArgs e)
        {
            // Available from the status label's context menu.
            Clipboard.SetText(L_Status.Text);
        }
        #endregion
        
        #region Transfer
        private void FileTransferStatus_BeginTransfer(object sender, EventArgs e)
        {
            // Transfer events can come from any thread, so the work is marshalled with Invoke. The
            // event is ignored while the window has no handle.
            if (IsHandleCreated)
            {
                //zarejestruj przekazywanie plików
                Invoke(new Action(() =>
                {
                    var c = new ELMEVEX.Controls.FileTransferStateControl()
                    {
                        State = sender as FileTransferStatus,
                        Dock = DockStyle.Bottom
                    };
                    P_Status.Controls.Add(c);
                    // Each transfer row is a control docked at the bottom of the status panel and
                    // placed at child index 1.
                    P_Status.Controls.SetChildIndex(c, 1);
                    CP_PageContainer.Refresh();
                }));
            }
        }

        private void FileTransferStatus_FinishTransfer(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                //odznacz postęp wskazany przez sendera
                Invoke(new Action(() =>
                {
                    Control toRemove = null;
                    // The row is found by comparing its State with the event sender by reference.
                    // An unknown sender removes nothing.
                    foreach (var c in P_Status.Controls)
                        if (c is Controls.FileTransferStateControl && ((Controls.FileTransferStateControl)c).State == sender)
                        {
                            toRemove = (Control)c;
                            break;
                        }

                    if (toRemove != null)
                        P_Status.Controls.Remove(toRemove);
                }));
            }
        }
        #endregion

        #region Helpers        
        /// <summary>Ustawianie tooltipa odpowidającego typowi danych</summary>
        public virtual void SetToolTip(Control ctrl, string caption, DataStateType type)
        {
            ToolTip tt = null;
            // Priority order is Error > Warning > Information > None. A lower level is set only
            // when no higher-level tooltip exists, and a higher level clears all the lower ones.
            switch (type)
            {
                case DataStateType.Error:
                    tt = TT_Error;
                    TT_Warning.SetToolTip(ctrl, null);
                    TT_Information.SetToolTip(ctrl, null);
                    TT_None.SetToolTip(ctrl, null);
                    break;
                case DataStateType.Warning:
                    if (String.IsNullOrEmpty(TT_Error.GetToolTip(ctrl)))
                    {
                        tt = TT_Warning;
                        TT_Information.SetToolTip(ctrl, null);
                        TT_None.SetToolTip(ctrl, null);
                    }
                    break;
                case DataStateType.Information:
                    if (String.IsNullOrEmpty(TT_Error.GetToolTip(ctrl)) && String.IsNullOrEmpty(TT_Warning.GetToolTip(ctrl)))
                    {
                        tt = TT_Information;
                        TT_None.SetToolTip(ctrl, null);
                    }
                    break;
                case DataStateType.None:
                    if (String.IsNullOrEmpty(TT_Error.GetToolTip(ctrl)) && String.IsNullOrEmpty(TT_Warning.GetToolTip(ctrl)) && String.IsNullOrEmpty(TT_Information.GetToolTip(ctrl)))
                        tt = TT_None;
                    break;
            }

            // When a higher-level tooltip already exists, tt stays null and the call changes
            // nothing. For example, Warning on a control with an Error caption is ignored.
            if (tt != null)
                tt.SetToolTip(ctrl, caption);
        }

        /// <summary>Usuwanie tooltipa odpowiadającego typowi danych</summary>
        public virtual void RemoveToolTip(Control ctrl, DataStateType type)
        {
            switch (type)
            {
                case DataStateType.Error:
                    TT_Error.SetToolTip(ctrl, null);
                    break;
                case DataStateType.Warning:
                    TT_Warning.SetToolTip(ctrl, null);
                    break;
                case DataStateType.Information:
                    TT_Information.SetToolTip(ctrl, null);
                    break;
                case DataStateType.None:
                    TT_None.SetToolTip(ctrl, null);
                    break;
                // Any other value clears all four tooltips.
                default:
                    TT_Error.SetToolTip(ctrl, null);
                    TT_Warning.SetToolTip(ctrl, null);
                    TT_Information.SetToolTip(ctrl, null);
                    TT_None.SetToolTip(ctrl, null);
                    break;
            }
        }

        private void Control_MouseMoveForTip(object sender, MouseEventArgs e)
        {
            // Disabled controls do not receive mouse events, so the parent's MouseMove locates the
            // child under the cursor. The tip is shown manually for disabled children only.
            var ctrl = sender as Control;
            ctrl = ctrl.GetChildAtPoint(e.Location);
            // Error, Warning and Information are checked in that order, and the first non-empty
            // caption wins. TT_None is not shown this way.
            var tts = new[] { TT_Error, TT_Warning, TT_Information };

            if (ctrl != null)
            {
                if (!ctrl.Enabled && m_currentToolTipControl != ctrl)
                {
                    foreach (var tt in tts)
                    {
                        var caption = tt.GetToolTip(ctrl);
                        if (!string.IsNullOrEmpty(caption))
                        {
                            m_currentToolTip = tt;
                            m_currentToolTipControl = ctrl;
                            m_currentToolTipCaption = caption;
                            m_tipDealyTimer.Enabled = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Moving onto empty space hides the tip of the remembered control and stops the
                // pending timer.
                if (m_currentToolTipControl != null)
                {
                    foreach (var tt in tts)
                        tt.Hide(m_currentToolTipControl);
                    m_currentToolTipControl = null;
                    m_tipDealyTimer.Enabled = false;
                }
            }
        }

        private void TipDealyTimer_Tick(object sender, EventArgs e)
        {
            // The tip is placed one pixel below the control's bottom edge, in the control's own
            // coordinates.
            var location = new Point(0, m_currentToolTipControl.Height + 1);
            if (m_currentToolTipControl != null)
                m_currentToolTip.Show(m_currentToolTipCaption, m_currentToolTipControl, location);

            m_tipDealyTimer.Enabled = false;
        }
        #endregion 

        /// <summary>Zgłoszenie wyjątku</summary>
        public void HandleException(object context, Exception exception)
        {
            HandleError(exception);
        }
        
        /// <summary>Sprawdzenie obiektów typu <see cref="IValidatable"/> oraz wyświetlenie na nich informacji o stanie i liście błędów</summary>
        public virtual bool CheckModels(params IValidatable[] models)
        {
            // Each model is validated, and the results are combined into one ModelState. Old
            // markings are cleared before the new ones are applied. The result is true unless the
            // combined state is Error.
            var msg = new ModelState(models.Select<IValidatable, ModelState>(i => i.Validate()));
            ClearControlsTipsAndState();
            HandleDataError(msg);
            return msg.State != DataStateType.Error;
        }

        /// <summary>Obsługa wyjątków</summary>
        public virtual void HandleError(params Exception[] exceptions)
        {
            if (exceptions == null || exceptions.Length == 0)
                return;

            // A single AggregateException is unwrapped one level into its inner exceptions. Any
            // other input is used as given.
            var exp = (exceptions.Length == 1 && exceptions[0] is AggregateException ?
                ((AggregateException)exceptions[0]).InnerExceptions.ToArray() : exceptions);

            if (exp == null || exp.Length == 0)
                return;

            //dostosowana obsługa wyjątków dla pojedyńczego wyjątku
            if (exp.Length == 1)
            {
                //jeżeli wyjątek jest spowodowany anulowaniem wykonanoewgo zadania asynchronicznego to go ignorujemy
                if (exp[0] is ProgressStateCancelException)
                    return;
                //jeżeli wyjątek został stworzony bez podawania wyjątku wewnętrznego
                //lub jest wyjątek użytkownika
                //lub ma atrybut "userexceptioattribute" ustawiony na wartość true
                //to stwórz stan błędu
                else if (exp[0].InnerException == null || exp[0] is UserException || exp[0].GetType().TryGetFirstAttribute<UserExceptionAttribute>(true) != null)
                {
                    // Such errors only show an error message in the status bar. Every other case,
                    // including any set of two or more exceptions, opens an ErrorPage.
                    State = NavigatorState.CreateErrorState(exp[0].Message);
                    return;
                }
            }

            //w normalnym trybie utwórz strone z informacją o błędach
            Navigate(new ErrorPage(exp));
        }

        /// <summary>Obsługa stanu danych</summary>
        public virtual bool HandleDataError(params IDataState[] state)
        {
            return HandleDataError((ICollection<IDataState>)state);
        }

        /// <summary>Obsługa stanu danych</summary>
        public virtual bool HandleDataError(ICollection<IDataState> states)
        {
            var vr = new ModelState(states);
            return HandleDataError(vr);
        }

        /// <summary>Obsługa stanu danych</summary>
        public virtual bool HandleDataError(ModelState state)
        {
            var toState = new List<IDataState>();
            bool error = false;
            foreach (var i in state.DataStates)
            {
                // Each data state is matched to a control on the current page bound to its data
                // object and first member. Matched controls get a tooltip and a style and are
                // remembered for clearing.
                var ctrl = GetBindingControl(i.Data, i.DataMembers.FirstOrDefault());

                // Any single Error makes the overall result an error.
                error |= i.State == DataStateType.Error;

                if (ctrl != null)
                {
                    SetToolTip(ctrl, i.Message, i.State);
                    ctrl.SetStyleForDataState(i.State);
                    m_dateStateControls.Add(ctrl);
                }
                else
                {
                    toState.Add(i);
                }
            }

            // States with no bound control are reported in the status bar, and only the first
            // message is shown. It is shown as an error state even when its level is lower.
            if (toState.Count > 0)
            {
                State = NavigatorState.CreateErrorState(toState.First().Message);
            }
            else if (error)
            {
                State = NavigatorState.CreateErrorState("Wprowadzone dane są nieprawidłowe.");
            }
            // The return value comes from the combined state, not from the status bar choice.
            return state.State != DataStateType.Error;
        }

        /// <summary>Czysci tooltipy i style kontroli mających błędne dane</summary>
        public virtual void ClearControlsTipsAndState()
        {
            // All four tooltip levels and the data-state style are reset on each remembered
            // control.
            foreach (var ctrl in m_dateStateControls)
            {
                RemoveToolTip(ctrl, DataStateType.Error);
                RemoveToolTip(ctrl, DataStateType.Warning);
                RemoveToolTip(ctrl, DataStateType.Information);
                RemoveToolTip(ctrl, DataStateType.None);
                ctrl.SetStyleForDataState(DataStateType.None);
            }
            m_dateStateControls.Clear();
        }
        
        /// <summary>Zwraca kontrolkę dla aktualnej strony, która jest przywiązana do zmiennej o podanej nazwie</summary>
        protected Control GetBindingControl(object dataSource, string dataMember)
        {
            // Depth-first search from the current page. The first control with a binding to the
            // same data source object and field is returned, or null when there is none.
            var ctrls = new Stack<Control>();
            ctrls.Push(CurrentPage);
            while (ctrls.Count > 0)
            {
                Control c = ctrls.Pop();
                foreach (Binding i in c.DataBindings)
                    if (i.DataSource == dataSource)
                        if (i.BindingMemberInfo.BindingField == dataMember)
                            return c;

                foreach (Control ctrl in c.Controls)
                    ctrls.Push(ctrl);
            }
            return null;
        }

        /// <summary>Obsługa wiadomości</summary>
        public void HandleMessage(object context, DataStateType type, string messge, string title)
        {
            // Information, warning and error messages auto-hide after 5 seconds. Any other type
            // shows an OK state for 2 seconds.
            switch (type)
            {
                case DataStateType.Information:
                    State = NavigatorState.CreateOkState(messge, 5);
                    break;
                case DataStateType.Warning:
                    State = NavigatorState.CreateWarningState(messge, 5);
                    break;
                case DataStateType.Error:
                    State = NavigatorState.CreateErrorState(messge, 5);
                    break;
                default:
                    State = NavigatorState.CreateOkState(messge, 2);
                    break;
            }
        }

        #region ProcessCapture
        /// <summary>
        /// Reads and writes the same field as CurrentProgress, so both properties expose the one
        /// tracked process.
        /// </summary>
        private ProgressState CurrentProcess
        {
            get { lock (m_locker) return _currentProgress; }
            set { lock (m_locker) _currentProgress = value; }
        }

        private bool IsProcessActive { get { return CurrentProcess != null; } }
        
        private ProgressState _currentProcess;
        /// <summary>
        /// Count of controls that currently have the tooltip mouse handler. SetEvents raises and
        /// lowers it.
        /// </summary>
        private int m_controls;
        
        private void ProgressState_ProcessCreated(object sender, EventArgs e)
        {
            // Only one process is tracked at a time. Processes created while one is active, or
            // while capture is off, are ignored.
            if (CurrentProcess != null || !CapatureProgress)
                return;

            CurrentProcess = sender as ProgressState;

            CurrentProcess.OnStepBegin += new EventHandler(Progress_OnStep);
            CurrentProcess.OnFinished += new EventHandler(Progress_OnFinished);

            m_progressNavigateToLogViewer = false;

            // The process can be created on another thread, so the refresh is marshalled to the
            // window thread.
            if (IsHandleCreated)
                Invoke(new Action(RefreshProgress));
        }

        private void RefreshProgress()
        {
            SuspendLayout();
            // The page stays usable during a process only when it is a log viewer or does not ask
            // to be disabled. The menu is always disabled.
            CP_PageContainer.Enabled = (CurrentPage is LogViewerPage) || !CurrentPage.DisablePageOnProcess;
            P_Menu.Enabled = false;

            string text = String.IsNullOrEmpty(CurrentProcess.CurrentStepTitle) ? CurrentProcess.ProcessName : CurrentProcess.CurrentStepTitle;
            // A pending cancellation replaces the step or process name with a waiting message.
            L_Status.Text = text = CurrentProcess.CancellationPending ? "Oczekiwanie na przerwanie operacji" : text;

            // Marquee mode is used when the step count is unknown (-1), when the current step is
            // past the maximum, or when a cancel is pending. For example, MaxSteps 10 and step 4
            // show 4 of 10, while MaxSteps 3 and step 5 show a marquee.
            if (CurrentProcess.MaxSteps == -1 || CurrentProcess.MaxSteps < CurrentProcess.CurrentStep || CurrentProcess.CancellationPending)
            {
                PB_Progress.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                PB_Progress.Style = ProgressBarStyle.Blocks;
                PB_Progress.Maximum = CurrentProcess.MaxSteps;
                PB_Progress.Value = CurrentProcess.CurrentStep;
            }

            // Because a progress state is set, SetPage keeps it across navigation while
            // CurrentProcess is non-null. A ProgressMax of -1 keeps the marquee chosen above.
            State = new NavigatorState()
            {
                Text = text,
                IsProgress = true,
                Progress = CurrentProcess.CurrentStep,
                ProgressMax = PB_Progress.Style == ProgressBarStyle.Marquee ? -1 : CurrentProcess.MaxSteps
            };
            ResumeLayout();
        }

        private void FinishedProgress()
        {
            // Clearing the process before the state lets SetPage drop a progress state on the next
            // navigation. The window is then made usable again.
            CurrentProcess = null;

            State = null;
            CP_PageContainer.Enabled = true;
            P_Menu.Enabled = true;

            // If a log viewer was opened during the process, going back returns to the page shown
            // before it.
            if (m_progressNavigateToLogViewer)
            {
                ClosePage();
                m_progressNavigateToLogViewer = false;
            }
        }

        private void Progress_OnStep(object sender, EventArgs e)
        {
            // Step and finish events are marshalled to the window thread, and are ignored while
            // the window has no handle.
            if (IsHandleCreated)
                Invoke(new Action(RefreshProgress));
        }

        private void Progress_OnFinished(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                Invoke(new Action(FinishedProgress));
        }

        private void B_ProcessAbort_Click(object sender, EventArgs e)
        {
            // Only requests cancellation. The next refresh shows the waiting message, and
            // OnFinished ends tracking.
            if (CurrentProcess != null)
                CurrentProcess.Cancel();
        }        
        #endregion
        
        #region Logger

        private void Logger_OnMessage(object log)
        {
            if (IsHandleCreated)
                Invoke(new Action(() =>
                {
                    // A LogPoint is unwrapped to its log. Anything that is not a LoggerUserMessage
                    // is ignored.
                    var logMsg = (log is LogPoint ? ((LogPoint)log).Log : log) as LoggerUserMessage;

                    if (logMsg == null)
                        return;

                    // During a process the first user message opens a log viewer and passes the
                    // original log object to it. Later messages do not open another viewer while
                    // one is shown.
                    if (IsProcessActive)
                    {
                        //navigate to log viewer, if current page is not log viewer
                        if (!(CurrentPage is LogViewerPage))
                        {
                            var page = new LogViewerPage(typeof(LoggerUserMessage));
                            Navigate(page);
                            page.LogMessage(log);
                            m_progressNavigateToLogViewer = true; //when proccess finished, navigate back to where the page before log viewer
                            // RefreshProgress may have disabled the page container, so it is
                            // enabled again here to keep the log viewer usable.
                            CP_PageContainer.Enabled = true;
                        }
                    }
                    else
                    {
                        // Outside a process the message appears in the status bar for 5 seconds.
                        State = new NavigatorState() { Text = logMsg.ToString(), AutoHideTimeInSeconds = 5 };
                    }
                }));
        }
            #endregion
                
        #region Chidren Controls
        
        /// <summary>Zwalnia zasoby używane przez okno</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void MainForm_ControlAdded(object sender, ControlEventArgs e)
        {
            // The handler is attached to the added control and to every control below it.
            // SetEvents also hooks ControlAdded on each of them, so controls nested later get the
            // handler too.
            OnChildControls(e.Control, x => SetEvents(x, true));
        }

        private void MainForm_ControlRemoved(object sender, ControlEventArgs e)
        {
            OnChildControls(e.Control, x => SetEvents(x, false));
        }

        private void OnChildControls(Control ctrl, Action<Control> action)
        {
            // Iterative depth-first walk. Children are pushed before the action runs on their
            // parent.
            var stack = new Stack<Control>();
            stack.Push(ctrl);
            while (stack.Count > 0)
            {
                ctrl = stack.Pop();

                foreach (Control item in ctrl.Controls)
                    stack.Push(item);

                action(ctrl);
            }
        }

        private void SetEvents(Control ctrl, bool add)
        {
            if (add)
            {
                m_controls++;
                ctrl.MouseMove += new MouseEventHandler(Control_MouseMoveForTip);
                ctrl.ControlAdded += new ControlEventHandler(MainForm_ControlAdded);
                ctrl.ControlRemoved += new ControlEventHandler(MainForm_ControlRemoved);
            }
            else
            {
                m_controls--;
                ctrl.MouseMove -= new MouseEventHandler(Control_MouseMoveForTip);
                ctrl.ControlAdded -= new ControlEventHandler(MainForm_ControlAdded);
                ctrl.ControlRemoved -= new ControlEventHandler(MainForm_ControlRemoved);
            }
        }
        
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing while an error page is shown goes back instead, when a previous page exists.
            // Otherwise the page and then the controller can veto the close.
            if (CurrentPage is ErrorPage && CanNavigateBack)
            {
                e.Cancel = true;
                ClosePage();
            }
            else if (!CurrentPage.Navigator_OnPageClosing())
                e.Cancel = true;
            else if (!Controller.Navigator_OnControllerClosing())
                e.Cancel = true;
            else if (IsProcessActive)
            {
                // A running process needs confirmation. Yes requests cancellation and lets the
                // window close, and No keeps the window open.
                if (MessageBox.Show(
                    "Czy przerwać wykonywaną operację?",
                    "Uwaga",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (CurrentProcess != null)
                        CurrentProcess.Cancel();
                }
                else
                    e.Cancel = true;
            }
        }

        private void Navigator_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The page and the controller get their closed hooks after the window has closed.
            CurrentPage.Navigator_OnPageClosed();
            Controller.Navigator_OnControllerClosed();
        }
        #endregion

        private void B_Back_Click(object sender, EventArgs e)
        {
            // Going back asks the page first and closes the window when no previous page exists.
            ClosePage();
        }
    }
}
