/*
 * Shows one file transfer as a caption with the file name, size and speed labels, a progress bar
 * and an abort button. Assigning State fills in the fixed parts and starts a 500 ms Windows Forms
 * timer. Each tick copies the status object's changing size text, speed text and received amount
 * into the labels and the bar on the UI thread. Assigning null stops the timer and clears the
 * display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELMEVEX.IO;
using ELMEVEX.Forms;
using ELMEVEX.Diagnostics;
using System.IO;

namespace ELMEVEX.Controls
{
    [DefaultEvent("StateChanged")]
    public class FileTransferStateControl : UserControl
    {
        private IContainer components;
        private ColorPanel CP_Main;
        private Panel panel4;
        private Label L_FileName;
        private Panel panel5;
        private Label L_SizeInfo;
        private ProgressBar PB_Progress;
        private Label L_TransferInfo;
        private Button B_ProcessAbort;

        public FileTransferStateControl()
        {
            InitializeComponent();

            m_timer.Interval = 500;
            m_timer.Tick += Timer_Tick;
            m_timer.Enabled = false;
        }

        [DefaultValue(BorderEdgeStyle.All)]
        public BorderEdgeStyle BorderEdgeStyle { get => CP_Main.BorderEdgeStyle; set => CP_Main.BorderEdgeStyle = value; }

        private FileTransferStatus _state { get; set; }

        public FileTransferStatus State
        {
            get { return _state; }
            set
            {
                // Null stops polling and blanks the name and size labels.
                if (value == null)
                {
                    m_timer.Enabled = false;

                    _state = value;
                    L_FileName.Text = "";
                    L_SizeInfo.Text = "";
                    PB_Progress.Visible = false;
                    return;
                }

                // Assigning the same object again does nothing, so progress is not reset.
                if (_state == value)
                    return;

                _state = value;
                m_timer.Enabled = true;
                B_ProcessAbort.Visible = value.AllowCancel;
                L_FileName.Text = (value.Mode == FileTransferMode.Upload ? "Wysyłanie pliku: " : "Pobieranie pliku: ") + value.FileName;
                L_SizeInfo.Text = value.SizeInfo;
                // A Size of -1 marks an unknown total, which is shown as a marquee.
                PB_Progress.Style = value.Size != -1 ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
                PB_Progress.Value = 0;
                PB_Progress.Visible = true;
            }
        }

        private readonly Timer m_timer = new Timer();

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (State == null)
                return;

            L_SizeInfo.Text = State.SizeInfo;
            L_TransferInfo.Text = State.TransferInfo;

            // Maps the received amount onto the bar's 0..1000 range; a Size of 0 is skipped so
            // there is no division by zero. Example: 250 received out of 1000 gives 250 * 1000 /
            // 1000 = 250.
            if (State.Size != -1 && State.Size != 0)
                PB_Progress.Value = (int)(State.Recived * PB_Progress.Maximum / State.Size);
        }

        /// <summary>
        /// Aborts the transfer thread, then deletes the destination file after 1000 ms and ignores
        /// any delete error. An exception from the abort step itself is logged.
        /// </summary>
        private void B_ProcessAbort_Click(object sender, EventArgs e)
        {
            try
            {
                State.Thread.Abort();
                //zabijam mu plik...
                MainThreadManager.RunAfter(1000, x =>
                {
                    try
                    {
                        File.Delete(x);
                    }
                    catch { }
                }, State.Destination);
            }
            catch (Exception x)
            {
                Logger.Log(x, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CP_Main = new ColorPanel();
            panel4 = new Panel();
            L_FileName = new Label();
            panel5 = new Panel();
            L_TransferInfo = new Label();
            L_SizeInfo = new Label();
            PB_Progress = new ProgressBar();
            B_ProcessAbort = new Button();
            CP_Main.SuspendLayout();
            panel4.SuspendLayout();
            panel5.SuspendLayout();
            SuspendLayout();
            // 
            // CP_Main
            // 
            CP_Main.BackColor = Color.WhiteSmoke;
            CP_Main.Controls.Add(panel4);
            CP_Main.Controls.Add(panel5);
            CP_Main.Controls.Add(B_ProcessAbort);
            CP_Main.Dock = DockStyle.Fill;
            CP_Main.Location = new Point(0, 0);
            CP_Main.Name = "CP_Main";
            CP_Main.Size = new Size(400, 35);
            CP_Main.TabIndex = 3;
            // 
            // panel4
            // 
            panel4.Controls.Add(L_FileName);
            panel4.Dock = DockStyle.Fill;
            panel4.Location = new Point(1, 1);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(2);
            panel4.Size = new Size(177, 33);
            panel4.TabIndex = 7;
            // 
            // L_FileName
            // 
            L_FileName.AutoEllipsis = true;
            L_FileName.Dock = DockStyle.Fill;
            L_FileName.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            L_FileName.Location = new Point(2, 2);
            L_FileName.Name = "L_FileName";
            L_FileName.Size = new Size(173, 29);
            L_FileName.TabIndex = 0;
            L_FileName.Text = "FileName";
            L_FileName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel5
            // 
            panel5.Controls.Add(L_TransferInfo);
            panel5.Controls.Add(L_SizeInfo);
            panel5.Controls.Add(PB_Progress);
            panel5.Dock = DockStyle.Right;
            panel5.Location = new Point(178, 1);
            panel5.Name = "panel5";
            panel5.Padding = new Padding(4);
            panel5.Size = new Size(200, 33);
            panel5.TabIndex = 8;
            // 
            // L_TransferInfo
            // 
            L_TransferInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            L_TransferInfo.AutoEllipsis = true;
            L_TransferInfo.Font = new Font("Microsoft Sans Serif", 7.25F, FontStyle.Bold);
            L_TransferInfo.Location = new Point(107, 16);
            L_TransferInfo.Name = "L_TransferInfo";
            L_TransferInfo.Size = new Size(91, 13);
            L_TransferInfo.TabIndex = 3;
            L_TransferInfo.Text = "1000,00 kb/s";
            L_TransferInfo.TextAlign = ContentAlignment.MiddleRight;
            // 
            // L_SizeInfo
            // 
            L_SizeInfo.AutoEllipsis = true;
            L_SizeInfo.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            L_SizeInfo.Location = new Point(4, 17);
            L_SizeInfo.Name = "L_SizeInfo";
            L_SizeInfo.Size = new Size(110, 13);
            L_SizeInfo.TabIndex = 2;
            L_SizeInfo.Text = "1000,00 kb/1000,00 kb";
            L_SizeInfo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PB_Progress
            // 
            PB_Progress.Location = new Point(5, 5);
            PB_Progress.Maximum = 1000;
            PB_Progress.Name = "PB_Progress";
            PB_Progress.Size = new Size(191, 10);
            PB_Progress.Step = 1;
            PB_Progress.Style = ProgressBarStyle.Continuous;
            PB_Progress.TabIndex = 1;
            // 
            // B_ProcessAbort
            // 
            B_ProcessAbort.Cursor = Cursors.Hand;
            B_ProcessAbort.Dock = DockStyle.Right;
            B_ProcessAbort.FlatAppearance.BorderSize = 0;
            B_ProcessAbort.FlatStyle = FlatStyle.Flat;
            B_ProcessAbort.Image = Properties.Resources.cross_16x16;
            B_ProcessAbort.Location = new Point(378, 1);
            B_ProcessAbort.Name = "B_ProcessAbort";
            B_ProcessAbort.Size = new Size(21, 33);
            B_ProcessAbort.TabIndex = 9;
            B_ProcessAbort.UseVisualStyleBackColor = true;
            B_ProcessAbort.Click += B_ProcessAbort_Click;
            // 
            // FileTransferStateControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CP_Main);
            Name = "FileTransferStateControl";
            Size = new Size(400, 35);
            CP_Main.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel5.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
