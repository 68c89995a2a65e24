/*
 * Turns painting of a control off and back on with WM_SETREDRAW, sent straight to the default
 * window procedure; both calls do nothing until the control has a handle.
 */
using System;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Helpers
{
    public static class SuspendUpdateHelper
    {
        private const int WM_SETREDRAW = 0x000B;

        public static void Suspend(Control control)
        {
            if (control.IsHandleCreated)
            {
                // A wParam of 0 stops redrawing; Resume sends 1.
                var msgSuspendUpdate = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                var window = NativeWindow.FromHandle(control.Handle);
                window.DefWndProc(ref msgSuspendUpdate);
            }
        }

        public static void Resume(Control control, bool invalidate = true)
        {
            if (control.IsHandleCreated)
            {
                var wparam = new IntPtr(1);
                var msgResumeUpdate = Message.Create(control.Handle, WM_SETREDRAW, wparam, IntPtr.Zero);
                var window = NativeWindow.FromHandle(control.Handle);
                window.DefWndProc(ref msgResumeUpdate);

                // Repaints the control and its children, because changes made while redraw was off
                // were not painted.
                if (invalidate)
                    control.Invalidate(true);
            }
        }
    }
}
