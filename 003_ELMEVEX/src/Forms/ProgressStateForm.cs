using System;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.Threading;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Dialog that follows one <see cref="ProgressState"/>: it shows the current step (or the
    /// process name), a progress bar and a cancel button, and closes itself when the process
    /// finishes.
    /// </summary>
    public class ProgressStateForm : Form
    {
        private readonly ProgressState m_state;
        private readonly Label L_Status;
        private readonly ProgressBar PB_Progress;
        private readonly Button B_Cancel;

        /// <summary>Creates a dialog for <paramref name="state"/>.</summary>
        public ProgressStateForm(ProgressState state)
        {
            m_state = state;

            Text = state.ProcessName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 90);

            L_Status = new Label()
            {
                AutoEllipsis = true,
                Location = new Point(12, 9),
                Size = new Size(376, 20)
            };
            PB_Progress = new ProgressBar()
            {
                Location = new Point(12, 32),
                Size = new Size(376, 18)
            };
            B_Cancel = new Button()
            {
                Text = Core.Resources.Names.Cancel,
                Location = new Point(313, 57),
                Size = new Size(75, 23)
            };
            B_Cancel.Click += B_Cancel_Click;

            Controls.Add(L_Status);
            Controls.Add(PB_Progress);
            Controls.Add(B_Cancel);

            m_state.OnStepBegin += State_Changed;
            m_state.OnStepFinisthed += State_Changed;
            m_state.OnFinished += State_Finished;
        }

        /// <summary>Shows the current state; closes at once when the process has already finished.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (m_state.Finished)
                Close();
            else
                RefreshProgress();
        }

        /// <summary>Stops following the process.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_state.OnStepBegin -= State_Changed;
            m_state.OnStepFinisthed -= State_Changed;
            m_state.OnFinished -= State_Finished;

            base.OnFormClosed(e);
        }

        private void RefreshProgress()
        {
            // The step title is preferred; the process name is shown before the first titled step.
            string text = String.IsNullOrEmpty(m_state.CurrentStepTitle) ? m_state.ProcessName : m_state.CurrentStepTitle;
            L_Status.Text = m_state.CancellationPending ? "Oczekiwanie na przerwanie operacji" : text;

            // A marquee is used when the total is unknown, when the step count exceeds the maximum
            // or while cancellation is pending.
            if (m_state.MaxSteps == -1 || m_state.MaxSteps < m_state.CurrentStep || m_state.CancellationPending)
            {
                PB_Progress.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                PB_Progress.Style = ProgressBarStyle.Blocks;
                PB_Progress.Maximum = m_state.MaxSteps;
                PB_Progress.Value = m_state.CurrentStep;
            }

            B_Cancel.Enabled = !m_state.CancellationPending;
        }

        private void State_Changed(object sender, EventArgs e)
        {
            // The process reports from its own thread.
            if (IsHandleCreated)
                BeginInvoke(new Action(RefreshProgress));
        }

        private void State_Finished(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(Close));
        }

        private void B_Cancel_Click(object sender, EventArgs e)
        {
            m_state.Cancel();
            RefreshProgress();
        }
    }
}
