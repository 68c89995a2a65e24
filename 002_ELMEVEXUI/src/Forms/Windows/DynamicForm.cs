/*
 * Top-level window that hosts dynamic views through its own DynamicViewManager and routes shortcut
 * keys through shared helpers.
 */
using System.Windows.Forms;
using ELMEVEX.UI.Forms.Helpers;

namespace ELMEVEX.UI.Forms.Windows
{
    internal class DynamicForm : Form, IDynamicViewContainer
    {
        #region Interface implementation
        /// <summary>
        /// Null marks the form as a root container with no parent.
        /// </summary>
        public IDynamicViewContainer ParentContainer { get { return null; } }
        public DynamicViewManager Manager { get; }
        #endregion
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Composited painting double-buffers child controls; it is skipped in WPF
                // compatibility mode.
                if (!DynamicView.WpfCompatibilityMode)
                {
                    cp.ExStyle |= 0x02000000;  // WS_EX_COMPOSITED;
                }
                return cp;
            }
        }

        public DynamicForm()
        {
            Manager = new DynamicViewManager(this);
        }
        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // Runs after base handling and detaches the root view from its context once the handle
            // is gone.
            this.Manager.Root.ViewContext = null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The helper sees keys first, then WinForms, then the after-helper; true stops further
            // processing.
            if (DynamicWindowHelper.ProcessWindowCmdKey(this, Manager, keyData))
            {
                return true;
            }
            if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }
            return DynamicWindowHelper.ProcessWindowCmdKeyAfter(this, Manager, keyData);
        }
    }
}
