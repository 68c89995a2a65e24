using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Helpers
{
    public static class ControllExtensions
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetFocus();

        /// <summary>
        /// Resolves the native focus window; where user32 is missing (Mono on Linux) it falls back
        /// to the innermost active control of the given form.
        /// </summary>
        static Control FromFocus(Func<IntPtr, Control> fromHandle, Form form)
        {
            try { return fromHandle(GetFocus()); }
            catch (TypeLoadException) { return form?.FindFocusedControl(); }
        }

        /// <summary>
        /// Returns null when the focused window is not a managed control, or when focus belongs to
        /// another thread.
        /// </summary>
        public static Control GetFocusedControl()
        {
            return FromFocus(Control.FromHandle, Form.ActiveForm);
        }

        /// <summary>
        /// FromChildHandle walks up the window parents, so a native child such as a combo box edit
        /// part resolves to its owning control. The argument only gives the form for the fallback.
        /// </summary>
        public static Control GetFocusedControl(Control control)
        {
            return FromFocus(Control.FromChildHandle, control.FindForm());
        }

        /// <summary>
        /// Follows the active controls down from the container; returns the innermost one, or null
        /// when nothing inside has focus.
        /// </summary>
        public static Control FindFocusedControl(this ContainerControl container)
        {
            Control control = container.ActiveControl;
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                control = ((ContainerControl)control).ActiveControl;
            return control;
        }

        /// <summary>
        /// Uses a public ReadOnly property found by reflection when one can be read and written;
        /// otherwise it falls back to disabling the control.
        /// </summary>
        public static void SetControlReadOnly(this Control control, bool readOnly)
        {
            // GetProperty throws AmbiguousMatchException if the type declares more than one
            // property named ReadOnly.
            var property = control.GetType().GetProperty("ReadOnly");
            if (property != null && property.CanRead && property.CanWrite)
                property.SetValue(control, readOnly, null);
            else
                control.Enabled = !readOnly;
        }
    }
}
