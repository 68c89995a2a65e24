using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Panels;

namespace ELMEVEX.UI.Forms.Controls.Panels
{
    /// <summary>
    /// Represents a tabbed panel. <see cref="Pages"/> holds every page in order; only the visible
    /// ones have a tab. Hidden pages are kept in an unshown holder control, so they always have a
    /// parent.
    /// </summary>
    public class TabPanel : TabControl, ITabbedControl, ITabbedControlEvents
    {
        #region Nested types

        /// <summary>
        /// Page list that keeps the tabs of the panel in step with its items.
        /// </summary>
        private sealed class TabPanelPageCollection : Collection<ITabbedPage>
        {
            private readonly TabPanel _owner;

            public TabPanelPageCollection(TabPanel owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, ITabbedPage item)
            {
                TabPage page = CheckPage(item);
                base.InsertItem(index, item);
                _owner.AttachPage(page);
                _owner.SyncTabPages();
            }

            protected override void SetItem(int index, ITabbedPage item)
            {
                TabPage page = CheckPage(item);
                TabPage oldPage = (TabPage)this[index];
                base.SetItem(index, item);
                _owner.DetachPage(oldPage);
                _owner.AttachPage(page);
                _owner.SyncTabPages();
            }

            protected override void RemoveItem(int index)
            {
                TabPage oldPage = (TabPage)this[index];
                base.RemoveItem(index);
                _owner.DetachPage(oldPage);
                _owner.SyncTabPages();
            }

            protected override void ClearItems()
            {
                var oldPages = new List<ITabbedPage>(this);
                base.ClearItems();
                foreach (ITabbedPage oldPage in oldPages)
                {
                    _owner.DetachPage((TabPage)oldPage);
                }
                _owner.SyncTabPages();
            }

            private TabPage CheckPage(ITabbedPage item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                TabPage page = item as TabPage;
                if (page == null)
                {
                    throw new ArgumentException("A page of " + _owner.GetType().Name + " must be a TabPage.", nameof(item));
                }

                if (Contains(item))
                {
                    throw new ArgumentException("The page is already in the panel.", nameof(item));
                }

                return page;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        private readonly TabPanelPageCollection _pages;

        /// <summary>
        /// Parent of the hidden pages; it is never shown.
        /// </summary>
        private readonly Control _hiddenPagesHost;

        private bool _syncingTabPages;

        #endregion

        #region Events

        /// <summary>
        /// Occurs after the <see cref="ActivePage"/> property changed.
        /// </summary>
        public event EventHandler ActivePageChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TabPanel"/> class.
        /// </summary>
        public TabPanel()
        {
            _pages = new TabPanelPageCollection(this);
            _hiddenPagesHost = new Control { Visible = false };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets every page of the panel, visible or not, in tab order. Items must be tab pages.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ITabbedPage> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Gets or sets the selected page. Null, a hidden page or a page of another panel is
        /// ignored.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITabbedPage ActivePage
        {
            get { return SelectedTab as ITabbedPage; }
            set
            {
                TabPage page = value as TabPage;
                if (page != null && TabPages.Contains(page))
                {
                    SelectedTab = page;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a page for this panel. The page is shown once it is added to
        /// <see cref="Pages"/>.
        /// </summary>
        public virtual ITabbedPage CreatePage()
        {
            return new TabPanelPage();
        }

        /// <summary>
        /// Called after the tabs or a tab caption changed.
        /// </summary>
        protected virtual void OnPagesChanged()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            // Moving tabs in or out while syncing may shift the index without changing the page.
            if (!_syncingTabPages)
            {
                ActivePageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void AttachPage(TabPage page)
        {
            if (page is TabPanelPage panelPage)
            {
                panelPage.IsPageVisibleChanged += Page_IsPageVisibleChanged;
            }
            page.TextChanged += Page_TextChanged;
        }

        private void DetachPage(TabPage page)
        {
            if (page is TabPanelPage panelPage)
            {
                panelPage.IsPageVisibleChanged -= Page_IsPageVisibleChanged;
            }
            page.TextChanged -= Page_TextChanged;

            if (page.Parent == this || page.Parent == _hiddenPagesHost)
            {
                page.Parent.Controls.Remove(page);
            }
        }

        private void Page_IsPageVisibleChanged(object sender, EventArgs e)
        {
            SyncTabPages();
        }

        private void Page_TextChanged(object sender, EventArgs e)
        {
            OnPagesChanged();
        }

        private static bool IsPageVisible(ITabbedPage page)
        {
            return !(page is TabPanelPage panelPage) || panelPage.IsPageVisible;
        }

        /// <summary>
        /// Puts the visible pages into the tabs in the order of <see cref="Pages"/> and the
        /// hidden ones into the holder. The selected page stays selected while it is visible.
        /// </summary>
        private void SyncTabPages()
        {
            TabPage selected = SelectedTab;

            _syncingTabPages = true;
            SuspendLayout();
            try
            {
                var visiblePages = new List<TabPage>();
                foreach (ITabbedPage item in _pages)
                {
                    TabPage page = (TabPage)item;
                    if (IsPageVisible(item))
                    {
                        visiblePages.Add(page);
                    }
                    else if (page.Parent != _hiddenPagesHost)
                    {
                        if (page.Parent == this)
                        {
                            TabPages.Remove(page);
                        }
                        _hiddenPagesHost.Controls.Add(page);
                    }
                }

                for (int i = 0; i < visiblePages.Count; i++)
                {
                    TabPage page = visiblePages[i];
                    if (i < TabPages.Count && TabPages[i] == page)
                    {
                        continue;
                    }

                    if (page.Parent == this)
                    {
                        TabPages.Remove(page);
                    }
                    else if (page.Parent == _hiddenPagesHost)
                    {
                        _hiddenPagesHost.Controls.Remove(page);
                    }

                    TabPages.Insert(i, page);
                }

                // Whatever follows the visible pages is no longer in the list.
                while (TabPages.Count > visiblePages.Count)
                {
                    TabPages.RemoveAt(TabPages.Count - 1);
                }
            }
            finally
            {
                ResumeLayout(true);
                _syncingTabPages = false;
            }

            if (selected != null && TabPages.Contains(selected))
            {
                if (SelectedTab != selected)
                {
                    SelectedTab = selected;
                }
            }
            else if (SelectedTab != selected)
            {
                ActivePageChanged?.Invoke(this, EventArgs.Empty);
            }

            OnPagesChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _hiddenPagesHost.Dispose();
            }

            base.Dispose(disposing);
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
