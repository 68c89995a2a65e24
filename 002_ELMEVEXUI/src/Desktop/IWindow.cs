/*
 * A toolkit-neutral window contract. It raises Prepare, Loaded, Closing and Closed events, exposes
 * state such as handle, activity, visibility and dialog result, and offers settable caption, icon,
 * position, size, window state and a position saver. Show and ShowDialog display it, and Invoke
 * and BeginInvoke run a delegate, with or without arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ELMEVEX.UI.Desktop {
    /// <summary>
    /// Declared in this namespace, so it is found before System.Windows.WindowState from the using
    /// directive, and IWindow.WindowState uses this enum.
    /// </summary>
    public enum WindowState {
        Normal,
        Minimized,
        Maximized
    }

    public interface IWindow : IDisposable {

        event EventHandler Prepare;

        event EventHandler Loaded;

        event EventHandler Closed;

        /// <summary>
        /// Closing uses CancelEventHandler, so a handler can set Cancel on its CancelEventArgs.
        /// </summary>
        event CancelEventHandler Closing;

        object Target { get; }

        IntPtr Handle { get; }

        bool IsActive { get; }

        bool IsLoaded { get; }

        bool IsDisposed { get; }

        bool IsVisible { get; }

        /// <summary>
        /// Nullable; ShowDialog returns the same bool? type.
        /// </summary>
        bool? DialogResult { get; }

        bool Topmost { get; set; }

        bool ShowInTaskbar { get; set; }

        string Caption { get; set; }

        object Icon { get; set; }

        /// <summary>
        /// Location, Size and RestoreBounds are nullable System.Windows types; RestoreBounds has no
        /// setter.
        /// </summary>
        Point? Location { get; set; }

        Size? Size { get; set; }

        Rect? RestoreBounds { get; }

        WindowState WindowState { get; set; }

        IWindowPositionSaver PositionSaver { get; set; }

        /// <summary>
        /// Services is an IList with no setter.
        /// </summary>
        IList<WindowService> Services { get; }

        bool Activate();

        void Close();

        void Hide();

        void Show();

        bool? ShowDialog();

        object Invoke(Delegate method);

        object Invoke(Delegate method, params object[] args);

        IAsyncResult BeginInvoke(Delegate method);

        IAsyncResult BeginInvoke(Delegate method, params object[] args);
    }
}
