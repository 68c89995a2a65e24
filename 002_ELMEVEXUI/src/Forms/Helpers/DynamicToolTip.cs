/*
 * A ToolTip whose title and icon follow the ModelState stored in the Tag of the control about to
 * show its tip. The title and icon belong to the ToolTip component and are shared by all of its
 * controls, so they are set again on every Popup.
 */
using ELMEVEX.Data;
using System.Windows.Forms;


namespace ELMEVEX.UI.Forms.Helpers
{
    class DynamicToolTip : ToolTip
    {
        public DynamicToolTip()
        {
            Popup += OnPopup;
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            var state = e.AssociatedControl.Tag as ModelState;
            if (state != null)
            {
                // Each state's icon is one step milder than its name: Warning shows the Info icon,
                // Weak the Warning icon, and Error the Error icon. Titles come from each state's
                // display name.
                switch (state.State)
                {
                    case DataStateType.Warning:
                        ToolTipTitle = UIMemberDescriptor.Create(DataStateType.Warning).DisplayName;
                        ToolTipIcon = ToolTipIcon.Info;
                        break;
                    case DataStateType.Weak:
                        ToolTipTitle = UIMemberDescriptor.Create(DataStateType.Weak).DisplayName;
                        ToolTipIcon = ToolTipIcon.Warning;
                        break;
                    case DataStateType.Error:
                        ToolTipTitle = UIMemberDescriptor.Create(DataStateType.Error).DisplayName;
                        ToolTipIcon = ToolTipIcon.Error;
                        break;
                    default:
                        ToolTipTitle = string.Empty;
                        ToolTipIcon = ToolTipIcon.None;
                        break;
                }
            }
            else
            {
                // Without a state only the icon is cleared, so a title set by an earlier popup
                // stays.
                ToolTipIcon = ToolTipIcon.None;
            }
        }
    }
}
