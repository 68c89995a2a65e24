using System.Collections.Generic;
using System.Windows.Forms;
using ELMEVEX.Data;
using ELMEVEX.UI;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Helpers for WinForms controls used by the Navigator.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Returns every control of the collection together with all its nested children, each
        /// parent before its children.
        /// </summary>
        public static IEnumerable<Control> AllWithChilds(this Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                yield return control;

                foreach (var child in control.Controls.AllWithChilds())
                    yield return child;
            }
        }

        /// <summary>
        /// Colours the control's background for the given data state (the fill colours of
        /// <see cref="ModelStateStyles"/>); <see cref="DataStateType.None"/> restores the default
        /// background. Container controls are left as they are.
        /// </summary>
        public static void SetStyleForDataState(this Control control, DataStateType state)
        {
            if (control is ContainerControl)
                return;

            if (state == DataStateType.None)
                control.ResetBackColor();
            else
                control.BackColor = ModelStateStyles.GetModeStateFillColor(state, false);
        }
    }
}
