/*
 * Adapts a WinForms Form to the IWindow interface. It translates dialog results, window state,
 * points and sizes between the interface's types and the form's, and forwards invoke, show, hide,
 * close and dispose calls to the form. Before Show or ShowDialog on a form that has no handle yet,
 * it raises Prepare, lets an optional PositionSaver load saved bounds, and then chooses a manual
 * or centred start position. The saver stores the bounds again when the form closes. Loaded,
 * Closed and Closing subscriptions go to the form's events through a ProxyEventProvider.
 */
using System;
using System.Windows.Forms;
using ELMEVEX.UI.Desktop;
using System.Windows;
using ELMEVEX.ComponentModel;
using System.Collections.Generic;
using ELMEVEX;
using ELMEVEX.Reflection;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms
{
    public class FormWindowProxy : IWindow, IDisposable
    {
        private readonly ProxyEventProvider m_events;
        private readonly Form m_form;
        /// <summary>
        /// These flags are set when a caller supplies an explicit location or size. They let the
        /// getters report the value before the form is created, and m_customLocation tells
        /// PrepareSizeAndLocation whether to keep the location.
        /// </summary>
        private bool m_customLocation;
        private bool m_customSize;
        private object m_icon;

        public event EventHandler Prepare;

        public event EventHandler Loaded
        {
            // The form is subscribed with the delegate that m_events returns rather than with the
            // caller's handler. Removal likewise detaches the delegate returned by
            // RemoveEventHandler.
            add { m_form.Load += (EventHandler)m_events.AddEventHandler(value); }
            remove { m_form.Load -= (EventHandler)m_events.RemoveEventHandler(value); }
        }

        public event EventHandler Closed
        {
            add { m_form.Closed += (EventHandler)m_events.AddEventHandler(value); }
            remove { m_form.Closed -= (EventHandler)m_events.RemoveEventHandler(value); }
        }

        public event System.ComponentModel.CancelEventHandler Closing
        {
            add { m_form.Closing += (System.ComponentModel.CancelEventHandler)m_events.AddEventHandler(value); }
            remove { m_form.Closing -= (System.ComponentModel.CancelEventHandler)m_events.RemoveEventHandler(value); }
        }

        public object Target
        {
            get { return m_form; }
        }

        public Form Form
        {
            get { return m_form; }
        }

        public IntPtr Handle
        {
            get { return m_form.Handle; }
        }

        public IList<WindowService> Services { get; }

        public bool IsLoaded
        {
            get { return m_form.Created; }
        }

        public bool IsActive 
        { 
            get { return m_form.ContainsFocus; }
        }

        public bool IsDisposed
        {
            get { return m_form.IsDisposed; }
        }

        public bool IsVisible 
        { 
            get { return m_form.Visible; }
        }

        public bool? DialogResult
        {
            get
            {
                // OK maps to true and Cancel to false; any other form result maps to null. The
                // setter maps null back to None.
                if (m_form.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    return true;
                }
                else if (m_form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    m_form.DialogResult = System.Windows.Forms.DialogResult.None;
                }
                else if (value.Value)
                {
                    m_form.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    m_form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
        }

        public bool Topmost
        {
            get { return m_form.TopMost; }
            set { m_form.TopMost = value; }
        }

        public bool ShowInTaskbar
        {
            get { return m_form.ShowInTaskbar; }
            set { m_form.ShowInTaskbar = value; }
        }

        public string Caption
        {
            get { return m_form.Text; }
            set { m_form.Text = value; }
        }

        public object Icon
        {
            get { return m_icon;}
            set
            {
                // Assigning the same reference is ignored. A non-null value that
                // ImageHelper.CreateIcon cannot convert throws NotSupportedException and leaves
                // the stored value unchanged. Null only clears the stored value and leaves the
                // form's icon as it was.
                if (m_icon != value)
                {
                    if (value != null)
                    {
                        var icon = ELMEVEX.Drawing.ImageHelper.CreateIcon(value);

                        if (icon == null)
                        {
                            throw new NotSupportedException(string.Format("Icon format '{0}' is not supported.", value.GetType().GetGenericName()));
                        }

                        Form.Icon = icon;
                    }

                    m_icon = value;
                }
            }
        }

        public Desktop.WindowState WindowState
        {
            // Both casts rely on Desktop.WindowState and FormWindowState sharing numeric values.
            get { return (Desktop.WindowState)this.Form.WindowState; }
            set { this.Form.WindowState = (FormWindowState)value; }
        }

        public Point? Location
        {
            get
            {
                if (m_form.Created || m_customLocation)
                {
                    return new Point(m_form.Location.X, m_form.Location.Y);
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    // Clearing only drops the flag: the form keeps its current Location, but the
                    // getter returns null until the form is created.
                    m_customLocation = false;
                }
                else
                {
                    // Coordinates are truncated to int, so 10.7 becomes 10. Manual start position
                    // makes WinForms use this location when the form is shown.
                    m_form.Location = new System.Drawing.Point((int)value.Value.X, (int)value.Value.Y);
                    m_form.StartPosition = FormStartPosition.Manual;

                    m_customLocation = true;
                }
            }
        }

        public Size? Size
        {
            get
            {
                if (m_form.Created || m_customSize)
                {
                    return new Size(m_form.Size.Width, m_form.Size.Height);
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    m_customSize = false;
                }
                else
                {
                    m_form.Size = new System.Drawing.Size((int)value.Value.Width, (int)value.Value.Height);

                    m_customSize = true;
                }
            }
        }

        public Rect? RestoreBounds
        {
            get
            {
                if (!m_form.Created)
                {
                    return null;
                }

                // When the form is minimized or maximized, RestoreBounds gives its normal-state
                // bounds. In the normal state, DesktopBounds gives the current bounds.
                System.Drawing.Rectangle bounds = this.m_form.WindowState != System.Windows.Forms.FormWindowState.Normal ? this.m_form.RestoreBounds : this.m_form.DesktopBounds;

                return new System.Windows.Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        public IWindowPositionSaver PositionSaver { get; set; }

        public FormWindowProxy(Form form)
        {
            Guard.ArgumentNotNull(form, "form");

            m_form = form;

            m_form.Load += Form_Load;
            m_form.FormClosed += Form_FormClosed;

            m_events = new ProxyEventProvider(this);

            this.Services = new WindowServiceCollection(this);
        }

        public bool Activate()
        {
            m_form.Activate();
            
            // Reports whether the form contains the focus after the activation request, not
            // whether the request was made.
            return this.IsActive;
        }

        public void Close()
        {
            m_form.Close();
        }

        public void Hide()
        {
            m_form.Hide();
        }

        public virtual void Show()
        {
            // Preparation runs only while the form has no handle, so a form that has been shown
            // and then hidden is not repositioned when shown again.
            if (!m_form.Created)
            {
                Prepare?.Invoke(this, EventArgs.Empty);
                OnWindowShow();
            }

            m_form.Show();
        }

        public virtual bool? ShowDialog()
        {
            if (!m_form.Created)
            {
                Prepare?.Invoke(this, EventArgs.Empty);
                OnWindowShow();
            }

            // ShowDialog blocks until the dialog closes; its result is then read back through the
            // DialogResult mapping.
            m_form.ShowDialog();

            return this.DialogResult;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // If no icon was set, the icon associated with the entry assembly's file is used. The
            // assignment goes through the Icon setter, which converts it with
            // ImageHelper.CreateIcon.
            if (Icon == null)
            {
                // set default icon
                var icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location);

                if (icon != null)
                {
                    Icon = icon;
                }
            }
        }
        
        private void Form_FormClosed(object sender, FormClosedEventArgs formClosedEventArgs)
        {
            var positionSaver = this.PositionSaver;

            if (positionSaver != null)
            {
                positionSaver.Save(this);
            }
        }

        private void OnWindowShow()
        {
            var positionSaver = this.PositionSaver;

            if (positionSaver != null)
            {
                // Saved bounds are loaded before PrepareSizeAndLocation, so any location the saver
                // applies is already in place when the start position is chosen.
                positionSaver.Load(this);
            }

            PrepareSizeAndLocation();
        }

        private void PrepareSizeAndLocation()
        {
            // A custom location is kept only when more than half of the window's area lies within
            // the screens' working areas. For example, an 800×600 window (480000) with 200000
            // visible gives 0.42 and is centred, while 300000 visible gives 0.625 and keeps its
            // place. A window with no custom location, or with zero area, is centred.
            if (m_customLocation)
            {
                var windowRect = new System.Drawing.Rectangle(m_form.Location, m_form.Size);

                var windowSize = windowRect.Width * windowRect.Height;

                if (windowSize > 0)
                {
                    var visibleSize = GetVisibleSizeOnScreens(windowRect);

                    // visibleSize is a double, so this division is floating point even though
                    // windowSize is an int.
                    var visibleSizeRate = visibleSize / windowSize;

                    if(visibleSizeRate > 0.5)
                    {
                        m_form.StartPosition = FormStartPosition.Manual;

                        return;
                    }
                }
            }

            m_form.StartPosition = FormStartPosition.CenterScreen;
        }

        private double GetVisibleSizeOnScreens(System.Drawing.Rectangle rect)
        {
            double size = 0;

            foreach (Screen screen in Screen.AllScreens)
            {
                var intersectRect = screen.WorkingArea;

                // A screen the rectangle does not touch contributes 0, because Intersect leaves an
                // empty rectangle.
                intersectRect.Intersect(rect);

                size += intersectRect.Width * intersectRect.Height;
            }

            return size;
        }

        public Object Invoke(Delegate method)
        {
            // Runs the delegate synchronously on the form's UI thread; the BeginInvoke overloads
            // below queue it and return at once.
            return Form.Invoke(method);
        }

        public Object Invoke(Delegate method, params Object[] args)
        {
            return Form.Invoke(method, args);
        }

        public IAsyncResult BeginInvoke(Delegate method)
        {
            return Form.BeginInvoke(method);
        }

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            return Form.BeginInvoke(method, args);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Disposing the proxy disposes the wrapped form.
            m_form.Dispose();
        }

        #endregion
    }
}
