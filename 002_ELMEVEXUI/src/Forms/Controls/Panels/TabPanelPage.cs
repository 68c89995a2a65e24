using System;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Forms.Helpers;

namespace ELMEVEX.UI.Forms.Controls.Panels
{
    /// <summary>
    /// Represents one page of a <see cref="TabPanel"/>: a tab page with a caption and a single
    /// content control.
    /// </summary>
    public class TabPanelPage : TabPage, ITabbedPage
    {
        #region Nested types

        /// <summary>
        /// Layout whose visibility shows or hides the page's tab in the owning panel. A tab page's
        /// own Visible flag only tells whether it is the selected tab, so it cannot be used.
        /// </summary>
        private sealed class TabPanelPageLayout : Helpers.ControlLayout
        {
            private readonly TabPanelPage _page;

            public TabPanelPageLayout(TabPanelPage page)
                : base(page)
            {
                _page = page;
            }

            public override bool IsVisible
            {
                get { return _page.IsPageVisible; }
                set { _page.IsPageVisible = value; }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Built on first access through IControl.Layout and reused afterwards.
        /// </summary>
        private IControlLayout _layout;

        private Control _content;
        private bool _isPageVisible = true;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="IsPageVisible"/> property changed.
        /// </summary>
        public event EventHandler IsPageVisibleChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TabPanelPage"/> class.
        /// </summary>
        public TabPanelPage()
        {
            UseVisualStyleBackColor = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text shown on the page's tab. Null is shown as an empty caption.
        /// </summary>
        public string Caption
        {
            get { return this.Text; }
            set { this.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the control shown on the page. The previous content is removed from the
        /// page; null leaves the page empty. Any other value than a Control throws
        /// <see cref="ArgumentException"/>.
        /// </summary>
        public object Content
        {
            get { return _content; }
            set { _content = this.ReplaceContent(_content, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page has a tab in its panel. A hidden page
        /// stays in the panel's page list and keeps its place there.
        /// </summary>
        public bool IsPageVisible
        {
            get { return _isPageVisible; }
            set
            {
                if (_isPageVisible == value)
                {
                    return;
                }

                _isPageVisible = value;
                IsPageVisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Implementation of IControl

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new TabPanelPageLayout(this)); }
        }

        object IControl.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        #endregion
    }
}
