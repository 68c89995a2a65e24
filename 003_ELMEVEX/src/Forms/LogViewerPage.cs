using System;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.Diagnostics;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Page that lists logger messages of one type. While it is the current page it receives the
    /// messages from <see cref="Logger"/> itself; <see cref="LogMessage"/> adds one message
    /// directly. <see cref="LoggerUserMessage"/> entries are shown in their own colours and font
    /// style.
    /// </summary>
    public class LogViewerPage : Page
    {
        private readonly Type m_messageType;
        private readonly RichTextBox RTB_Log;

        /// <summary>Creates a page that shows messages of <paramref name="messageType"/> (all messages when null).</summary>
        public LogViewerPage(Type messageType)
        {
            m_messageType = messageType;

            RTB_Log = new RichTextBox()
            {
                ReadOnly = true,
                BackColor = Color.White,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill
            };
            Controls.Add(RTB_Log);
        }

        /// <summary>
        /// Appends a message to the list. A message wrapped by the logger in a
        /// <see cref="LogPoint"/> is unwrapped; messages of another type are ignored.
        /// </summary>
        public void LogMessage(object log)
        {
            var point = log as LogPoint;
            if (point != null)
                log = point.Log;

            if (log == null || (m_messageType != null && !m_messageType.IsInstanceOfType(log)))
                return;

            var msg = log as LoggerUserMessage;

            RTB_Log.SelectionStart = RTB_Log.TextLength;
            RTB_Log.SelectionLength = 0;
            RTB_Log.SelectionColor = msg != null && !msg.FontColor.IsEmpty ? msg.FontColor : RTB_Log.ForeColor;
            RTB_Log.SelectionBackColor = msg != null && !msg.BackColor.IsEmpty ? msg.BackColor : RTB_Log.BackColor;
            RTB_Log.SelectionFont = new Font(RTB_Log.Font, msg != null ? msg.FontStyle : FontStyle.Regular);
            RTB_Log.AppendText(log + Environment.NewLine);
            RTB_Log.ScrollToCaret();
        }

        /// <summary>Starts listening to the logger when the page is shown.</summary>
        protected override void OnPageLoad()
        {
            base.OnPageLoad();
            Logger.OnMessage += Logger_OnMessage;
        }

        /// <summary>Stops listening to the logger when the page is left.</summary>
        protected override void OnPageClosed()
        {
            Logger.OnMessage -= Logger_OnMessage;
            base.OnPageClosed();
        }

        private void Logger_OnMessage(object log)
        {
            // Messages come from any thread; they are added on the page's thread.
            if (IsHandleCreated)
                BeginInvoke(new Action<object>(LogMessage), log);
        }
    }
}
