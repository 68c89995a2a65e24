/*
 * A user control that serves as one page inside a Navigator window, with its own menu, bottom
 * button menu and title. Show and ShowDialog wrap the page in a new Navigator run by a
 * OnePageController. The Navigator calls back through the internal Navigator_ methods on load, on
 * closing and after close. Apply marks the page as Applied, which ShowDialog returns. OK applies
 * and then closes, Apply only applies, and Cancel only closes.
 */
using System.Windows.Forms;
using System;
using ELMEVEX.User;
using System.ComponentModel;
using ELMEVEX.UI;

namespace ELMEVEX.Forms
{
    public class Page : UserControl, IExceptionHandler
    {
        /// <summary>
        /// Set by the Navigator code in this assembly. Close calls Navigator.ClosePage, so it needs
        /// the page to be hosted first.
        /// </summary>
        public Navigator Navigator { get; internal set; }

        public NavigatorMenu Menu { get; protected set; }

        public bool ReplaceControllerMenu { get; protected set; }
        
		public ButtonMenu BottomMenu { get; protected set; }

        [Localizable(true)]
        public string Title { get; set; }

        public bool DisablePageOnProcess { get; set; }

        /// <summary>
        /// Set only by the base Apply and never reset, so it stays true once Apply has run.
        /// </summary>
        public bool Applied { get; private set; }

        /// <summary>
        /// Updated only when Navigator.ClosePage returns true. Otherwise it keeps its earlier
        /// value, which starts as the enum default.
        /// </summary>
        public PageCloseAction CloseAction { get; private set; }

        public Page()
        {
            Menu = new NavigatorMenu();
            BottomMenu = new ButtonMenu();
            DisablePageOnProcess = true;
        }

        /// <summary>
        /// Returning false stops ApplyClose and the OK button from closing the page. An override
        /// that does not call base leaves Applied false, so ShowDialog returns false.
        /// </summary>
        protected virtual bool Apply()
        {
            Applied = true;

            return true;
        }

        protected bool ApplyClose()
        {
            if (Apply())
            {
                Close(PageCloseAction.Ok);

                return true;
            }
            return false;
        }

        protected virtual void OnPageLoad()
        { }

        public void Close()
        {
            Close(PageCloseAction.Unknown);
        }

        public void Close(PageCloseAction action)
        {
            // If ClosePage returns false, the page stays open and CloseAction keeps its old value.
            if (Navigator.ClosePage())
            {
                CloseAction = action;
            }
        }

        /// <summary>
        /// The Navigator reaches this through Navigator_OnPageClosing. The base version always
        /// allows the close.
        /// </summary>
        protected virtual bool OnPageClosing()
        {
            return true;
        }

        protected virtual void OnPageClosed()
        { }

        protected void InitalizeOkCancelBottomMenu()
        {
            ButtonMenuItem ok;
            ButtonMenuItem cancel;

            InitalizeOkCancelBottomMenu(out ok, out cancel);
        }

        /// <summary>
        /// Buttons are appended in call order, so OK comes before Cancel in BottomMenu.
        /// </summary>
        protected void InitalizeOkCancelBottomMenu(out ButtonMenuItem ok, out ButtonMenuItem cancel)
        {
            ok = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Ok);
            cancel = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Cancel);
        }

        protected void InitalizeOkApplayCancelBottomMenu()
        {
            ButtonMenuItem ok;
            ButtonMenuItem cancel;
            ButtonMenuItem apply;

            InitalizeOkApplayCancelBottomMenu(out ok, out cancel, out apply);
        }

        /// <summary>
        /// Adds OK and Cancel as well, but hands back only the Apply button.
        /// </summary>
        protected void InitalizeOkApplayCancelBottomMenu(out ButtonMenuItem apply)
        {
            InitalizeDefaultBottomMenuButton(PageDefaultButtons.Ok);
            InitalizeDefaultBottomMenuButton(PageDefaultButtons.Cancel);
            apply = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Apply);
        }

        protected void InitalizeOkApplayCancelBottomMenu(out ButtonMenuItem ok, out ButtonMenuItem cancel, out ButtonMenuItem apply)
        {
            ok = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Ok);
            cancel = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Cancel);
            apply = InitalizeDefaultBottomMenuButton(PageDefaultButtons.Apply);
        }

        /// <summary>
        /// Each call appends a new button, so calling it twice for the same value adds a duplicate.
        /// Any value other than the three handled ones throws NotSupportedException.
        /// </summary>
        protected ButtonMenuItem InitalizeDefaultBottomMenuButton(PageDefaultButtons button)
        {
            switch (button)
            {
                case PageDefaultButtons.Ok:
                    return BottomMenu.Items.Add(Core.Resources.Names.Ok, OnOkButton);

                case PageDefaultButtons.Cancel:
                    return BottomMenu.Items.Add(Core.Resources.Names.Cancel, OnCancelButton);

                case PageDefaultButtons.Apply:
                    return BottomMenu.Items.Add(Core.Resources.Names.Apply, OnApplyButton);

                default:
                    throw new NotSupportedException(button.ToString());
            }
        }

        /// <summary>
        /// Setting tool to true gives the window a sizable tool-window border. The owner, when
        /// given, is passed on to Navigator.Show.
        /// </summary>
        public void Show(bool tool = false, IWin32Window owner = null)
        {
            if (tool)
            {
                Show(x => x.FormBorderStyle = FormBorderStyle.SizableToolWindow, owner);
            }
            else
            {
                Show(null, owner);
            }
        }

        /// <summary>
        /// Creates a new Navigator on every call. The initializer runs after the controller is set
        /// and before the window appears, so it can still change the window.
        /// </summary>
        public void Show(Action<Navigator> initalizer, IWin32Window owner = null)
        {
            var navigator = new Navigator();
            navigator.Controller = new OnePageController(this);

            if (initalizer != null)
            {
                initalizer(navigator);
            }

            if (owner != null)
            {
                navigator.Show(owner);
            }
            else
            {
                navigator.Show();
            }
        }

        public bool ShowDialog(bool tool = false, IWin32Window owner = null)
        {
            if (!tool)
            {
                return ShowDialog(null, owner);
            }
            else
            {
                return ShowDialog(x => x.FormBorderStyle = FormBorderStyle.SizableToolWindow, owner);
            }
        }

        /// <summary>
        /// Blocks until the window closes, then returns Applied. Pressing Apply and then Cancel
        /// still returns true, because Applied is never cleared.
        /// </summary>
        public bool ShowDialog(Action<Navigator> initalizer, IWin32Window owner = null)
        {
            var navigator = new Navigator();
            navigator.Controller = new OnePageController(this);

            if (initalizer != null)
            {
                initalizer(navigator);
            }

            if (owner != null)
            {
                navigator.ShowDialog(owner);
            }
            else
            {
                navigator.ShowDialog();
            }

            return Applied;
        }

        /// <summary>
        /// Uses the hosting Navigator if there is one, otherwise UserMessageHelper's default
        /// handler. A null context is replaced by this page.
        /// </summary>
        public void HandleException(object context, Exception exception)
        {
            (Navigator ?? UserMessageHelper.DefaultExceptionHandler).HandleException(context ?? this, exception);
        }

        /// <summary>
        /// Closes with Ok only when Apply returns true, so a failed Apply keeps the page open for
        /// corrections.
        /// </summary>
        private void OnOkButton(object sender, EventArgs e)
        {
            if (Apply())
            {
                Close(PageCloseAction.Ok);
            }
        }

        private void OnApplyButton(object sender, EventArgs e)
        {
            Apply();
        }

        private void OnCancelButton(object sender, EventArgs e)
        {
            Close(PageCloseAction.Cancel);
        }

        /// <summary>
        /// These internal methods let the Navigator trigger the protected page hooks from outside
        /// the class.
        /// </summary>
        internal void Navigator_OnPageLoad()
        {
            OnPageLoad();
        }

        internal bool Navigator_OnPageClosing()
        {
            return OnPageClosing();
        }

        internal void Navigator_OnPageClosed()
        {
            OnPageClosed();
        }
    }
}
