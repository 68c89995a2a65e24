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
        /// Makes the value the host's single content in place of the current one and returns it;
        /// null leaves the host empty. Any other value than a Control throws
        /// <see cref="ArgumentException"/>.
        /// </summary>
        public static Control ReplaceContent(this Control host, Control current, object value)
        {
            if (value != null && !(value is Control))
                throw new ArgumentException("The content must be a Control.", nameof(value));
            if (ReferenceEquals(current, value))
                return current;

            host.SuspendLayout();
            try
            {
                if (current != null)
                    host.Controls.Remove(current);
                if (value != null)
                    host.Controls.Add((Control)value);
            }
            finally
            {
                host.ResumeLayout(true);
            }
            return (Control)value;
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
