/*
 * Implements the compact modal error box: it shows the exception message, an OK button, a details
 * link and an optional extra link that stays hidden by default. Both links raise their event and
 * then close the box, so the caller handles the follow-up after the box is gone. The details link
 * is shown only when ShowDetails has a subscriber by load time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ELMEVEX.Forms;
using ELMEVEX.UI.Resources;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Utils {

    internal sealed class ExceptionBox : Form {

        private IContainer components;
        private Panel      panel1;
        private Button     B_Ok;
        private Panel      panel2;
        private Label      L_Message;
        private LinkLabel  LL_Details;
        private LinkLabel  LL_Link;
        public event EventHandler ShowDetails;
        public event EventHandler LinkClicked;

        public Exception Exception { get; }

        public bool LinkVisible {
            get { return LL_Link.Visible;}
            set { LL_Link.Visible = value; }
        }

        public string LinkText {
            get { return LL_Link.Text; }
            // Null is stored as an empty string, so LinkText never returns null.
            set { LL_Link.Text = value ?? string.Empty; }
        }

        public ExceptionBox(Exception exception) {
            // A null exception is rejected before any controls are created.
            Guard.ArgumentNotNull(exception, nameof(exception));
            InitializeComponent();
            Font = System.Drawing.SystemFonts.MessageBoxFont;
            Icon = Navigator.DefaultIcon;
            Exception    = exception;
            L_Message.Text    = exception.Message;
            LL_Details.Text   = Names.ExceptionBox_ShowDetails;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Checked once at load, so ShowDetails handlers added later never make the link
            // appear.
            LL_Details.Visible = ShowDetails != null;
        }
        protected override bool ProcessDialogKey(Keys keyData) {
            // Escape closes the box only when no modifier key is held; other keys go to the
            // default dialog handling.
            if(ModifierKeys == Keys.None && keyData == Keys.Escape) {
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        private void B_Ok_Click(object sender, System.EventArgs e) {
            Close();
        }
        private void LL_Details_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            ShowDetails?.Invoke(this, EventArgs.Empty);
            Close();
        }
        private void LL_Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LinkClicked?.Invoke(this, EventArgs.Empty);
            Close();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            panel1 = new Panel();
            LL_Details = new LinkLabel();
            B_Ok = new Button();
            panel2 = new Panel();
            L_Message = new Label();
            LL_Link = new LinkLabel();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.SystemColors.ButtonFace;
            panel1.Controls.Add(LL_Link);
            panel1.Controls.Add(LL_Details);
            panel1.Controls.Add(B_Ok);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 67);
            panel1.MaximumSize = new System.Drawing.Size(0, 49);
            panel1.MinimumSize = new System.Drawing.Size(0, 49);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(9, 12, 18, 11);
            panel1.Size = new System.Drawing.Size(469, 49);
            panel1.TabIndex = 0;
            // 
            // LL_Details
            // 
            LL_Details.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Details.AutoSize = true;
            LL_Details.Dock = DockStyle.Left;
            LL_Details.LinkBehavior = LinkBehavior.HoverUnderline;
            LL_Details.LinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Details.Location = new System.Drawing.Point(9, 12);
            LL_Details.MinimumSize = new System.Drawing.Size(0, 26);
            LL_Details.Name = "LL_Details";
            LL_Details.Size = new System.Drawing.Size(42, 26);
            LL_Details.TabIndex = 1;
            LL_Details.TabStop = true;
            LL_Details.Text = "Details";
            LL_Details.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            LL_Details.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Details.LinkClicked += LL_Details_LinkClicked;
            // 
            // B_Ok
            // 
            B_Ok.Dock = DockStyle.Right;
            B_Ok.Location = new System.Drawing.Point(363, 12);
            B_Ok.Name = "B_Ok";
            B_Ok.Size = new System.Drawing.Size(88, 26);
            B_Ok.TabIndex = 0;
            B_Ok.Text = "OK";
            B_Ok.UseVisualStyleBackColor = true;
            B_Ok.Click += B_Ok_Click;
            // 
            // panel2
            // 
            panel2.AutoSize = true;
            panel2.Controls.Add(L_Message);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Margin = new Padding(3, 0, 3, 0);
            panel2.MinimumSize = new System.Drawing.Size(0, 67);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(9, 26, 9, 26);
            panel2.Size = new System.Drawing.Size(469, 67);
            panel2.TabIndex = 1;
            // 
            // L_Message
            // 
            L_Message.AutoSize = true;
            L_Message.Dock = DockStyle.Top;
            L_Message.Location = new System.Drawing.Point(9, 26);
            L_Message.MaximumSize = new System.Drawing.Size(436, 0);
            L_Message.MinimumSize = new System.Drawing.Size(436, 0);
            L_Message.Name = "L_Message";
            L_Message.Size = new System.Drawing.Size(436, 15);
            L_Message.TabIndex = 0;
            // 
            // LL_Link
            // 
            LL_Link.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Link.AutoSize = true;
            LL_Link.Dock = DockStyle.Left;
            LL_Link.LinkBehavior = LinkBehavior.HoverUnderline;
            LL_Link.LinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Link.Location = new System.Drawing.Point(51, 12);
            LL_Link.MinimumSize = new System.Drawing.Size(0, 26);
            LL_Link.Name = "LL_Link";
            LL_Link.Padding = new Padding(12, 0, 0, 0);
            LL_Link.Size = new System.Drawing.Size(41, 26);
            LL_Link.TabIndex = 2;
            LL_Link.TabStop = true;
            LL_Link.Text = "Link";
            LL_Link.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            LL_Link.Visible = false;
            LL_Link.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            LL_Link.LinkClicked += LL_Link_LinkClicked;
            // 
            // ExceptionBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackColor = System.Drawing.SystemColors.ControlLightLight;
            ClientSize = new System.Drawing.Size(469, 116);
            Controls.Add(panel1);
            Controls.Add(panel2);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(485, 155);
            Name = "ExceptionBox";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
