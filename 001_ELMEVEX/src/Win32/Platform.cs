using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;


namespace ELMEVEX.Win32
{
    /// <summary>
    /// Reports when the keyboard or mouse was last used.
    /// </summary>
    public class Hardware
    {
        [DllImport("User32.dll")]
        private static extern Boolean GetLastInputInfo(ref LASTINPUTINFO plii);

        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        /// <summary>
        /// One shared buffer, prepared once in the static constructor. The call only rewrites
        /// dwTime.
        /// </summary>
        private static LASTINPUTINFO lastInPutNfo;

        public static Int32 LastInputTicks
        {
            get
            {
                // dwTime is a tick count in milliseconds. The cast to Int32 keeps the same bits as
                // Environment.TickCount, so their difference stays correct across wraparound.
                if (!GetLastInputInfo(ref lastInPutNfo))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                else
                    return (Int32) lastInPutNfo.dwTime;
            }
        }

        public static DateTime LastInputDateTime
        {
            get
            {
                // Example: TickCount 5000 and last input 2000 give 3000 ms, so the result is three
                // seconds before now, in local time.
                Int32 msSinceLastInput = Environment.TickCount - LastInputTicks;
                TimeSpan tsSinceLastInput = TimeSpan.FromMilliseconds(msSinceLastInput);
                return DateTime.Now.AddMilliseconds(-tsSinceLastInput.TotalMilliseconds);
            }
        }

        static Hardware()
        {
            lastInPutNfo = new LASTINPUTINFO();
            // GetLastInputInfo fails unless cbSize holds the structure size, which is 8 bytes
            // here.
            lastInPutNfo.cbSize = (uint) Marshal.SizeOf(lastInPutNfo);
        }
    }

    /// <summary>
    ///     Provides additional data for the OnMouseDown, OnMouseUp and OnMouseMove methods used in
    ///     MouseHook event handlers.
    /// </summary>
    public class MouseEventExtArgs : MouseEventArgs
    {
        /// <summary>
        /// Defaults to false, so the event passes through unless a handler sets it.
        /// </summary>
        private bool m_Handled;

        /// <summary>
        ///     This constructor allows for an instance of the MouseEventExtArgs class
        ///     which allows for the suppression of the MouseEvent (Handled = true).
        /// </summary>
        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the MouseEventExtArgs class using the supplied MouseEventArgs.
        /// </summary>
        internal MouseEventExtArgs(MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        /// <summary>
        ///     If Handled == true then the MouseEvent is suppressed.
        /// </summary>
        public bool Handled
        {
            get { return m_Handled; }
            set { m_Handled = value; }
        }
    }

    public static class Win32Native
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        private static extern uint GetTempFileName(
            string tmpPath,
            string prefix,
            uint uniqueIdOrZero,
            [Out] StringBuilder tmpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, BestFitMapping = true)]
        private static extern int FormatMessage(
            int dwFlags,
            IntPtr lpSource,
            int dwMessageId,
            int dwLanguageId,
            [Out] StringBuilder lpBuffer,
            int nSize,
            IntPtr va_list_arguments);

        [DllImport("User32")]
        private static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        public static int GetGuiResourcesGdiCount()
        {
            // Flag 0 returns this process's GDI object count, and flag 1 below returns its USER
            // object count.
            return GetGuiResources(Process.GetCurrentProcess().Handle, 0);
        }

        public static int GetGuiResourcesUserCount()
        {
            return GetGuiResources(Process.GetCurrentProcess().Handle, 1);
        }

        public static string GetMessage(int errorCode)
        {
            var buf = new StringBuilder(512);
            // A nonzero result is the number of characters written. Zero means no text was
            // produced, so the fallback names the code. Output is capped at the 512-character
            // capacity, and the text is returned untrimmed.
            if (FormatMessage(0x3200, IntPtr.Zero, errorCode, 0, buf, buf.Capacity, IntPtr.Zero) != 0)
                return buf.ToString();
            return string.Format("Unknown error code: {0}.", errorCode);
        }
    }
}
