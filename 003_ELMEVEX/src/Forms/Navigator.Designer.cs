namespace ELMEVEX.Forms
{
    partial class Navigator
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ELMEVEX.Controls.ColorPanel CP_PageContainer;
        private ELMEVEX.Controls.ColorPanel P_Status;
        private System.Windows.Forms.Label L_Status;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel P_Progress;
        private System.Windows.Forms.ProgressBar PB_Progress;
        private System.Windows.Forms.ToolTip TT_Error;
        private System.Windows.Forms.ToolTip TT_Warning;
        private System.Windows.Forms.ToolTip TT_Information;
        private System.Windows.Forms.Button B_ProcessAbort;
        private System.Windows.Forms.ContextMenuStrip CMS_State;
        private System.Windows.Forms.ToolStripMenuItem TSMI_CopyStateToClipboard;
        private System.Windows.Forms.Panel P_Menu;
        private System.Windows.Forms.MenuStrip MS_MainMenu;
        private System.Windows.Forms.Button B_Back;
        private ELMEVEX.Controls.ColorPanel CP_BottomMenu;
        private System.Windows.Forms.ToolTip TT_None;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Navigator));
            this.CMS_State = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TSMI_CopyStateToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.TT_Error = new System.Windows.Forms.ToolTip(this.components);
            this.TT_Warning = new System.Windows.Forms.ToolTip(this.components);
            this.TT_Information = new System.Windows.Forms.ToolTip(this.components);
            this.P_Menu = new System.Windows.Forms.Panel();
            this.B_Back = new System.Windows.Forms.Button();
            this.MS_MainMenu = new System.Windows.Forms.MenuStrip();
            this.TT_None = new System.Windows.Forms.ToolTip(this.components);
            this.CP_PageContainer = new ELMEVEX.Controls.ColorPanel();
            this.P_Status = new ELMEVEX.Controls.ColorPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.L_Status = new System.Windows.Forms.Label();
            this.P_Progress = new System.Windows.Forms.Panel();
            this.B_ProcessAbort = new System.Windows.Forms.Button();
            this.PB_Progress = new System.Windows.Forms.ProgressBar();
            this.CP_BottomMenu = new ELMEVEX.Controls.ColorPanel();
            this.CMS_State.SuspendLayout();
            this.P_Menu.SuspendLayout();
            this.P_Status.SuspendLayout();
            this.panel2.SuspendLayout();
            this.P_Progress.SuspendLayout();
            this.SuspendLayout();
            // 
            // CMS_State
            // 
            this.CMS_State.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSMI_CopyStateToClipboard});
            this.CMS_State.Name = "CMS_State";
            resources.ApplyResources(this.CMS_State, "CMS_State");
            // 
            // TSMI_CopyStateToClipboard
            // 
            this.TSMI_CopyStateToClipboard.Name = "TSMI_CopyStateToClipboard";
            resources.ApplyResources(this.TSMI_CopyStateToClipboard, "TSMI_CopyStateToClipboard");
            this.TSMI_CopyStateToClipboard.Click += new System.EventHandler(this.TSMI_CopyStateToClipboard_Click);
            // 
            // TT_Error
            // 
            this.TT_Error.AutomaticDelay = 100;
            this.TT_Error.AutoPopDelay = 10000;
            this.TT_Error.InitialDelay = 100;
            this.TT_Error.ReshowDelay = 20;
            this.TT_Error.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Error;
            this.TT_Error.ToolTipTitle = "Nieprawidłowa wartość";
            // 
            // TT_Warning
            // 
            this.TT_Warning.AutomaticDelay = 100;
            this.TT_Warning.AutoPopDelay = 10000;
            this.TT_Warning.InitialDelay = 100;
            this.TT_Warning.ReshowDelay = 20;
            this.TT_Warning.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            this.TT_Warning.ToolTipTitle = "Uwaga";
            // 
            // TT_Information
            // 
            this.TT_Information.AutomaticDelay = 100;
            this.TT_Information.AutoPopDelay = 10000;
            this.TT_Information.InitialDelay = 100;
            this.TT_Information.ReshowDelay = 20;
            this.TT_Information.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.TT_Information.ToolTipTitle = "Informacja";
            // 
            // P_Menu
            // 
            this.P_Menu.BackColor = System.Drawing.Color.WhiteSmoke;
            this.P_Menu.Controls.Add(this.B_Back);
            this.P_Menu.Controls.Add(this.MS_MainMenu);
            resources.ApplyResources(this.P_Menu, "P_Menu");
            this.P_Menu.Name = "P_Menu";
            // 
            // B_Back
            // 
            resources.ApplyResources(this.B_Back, "B_Back");
            this.B_Back.Cursor = System.Windows.Forms.Cursors.Hand;
            this.B_Back.FlatAppearance.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.B_Back.FlatAppearance.BorderSize = 0;
            this.B_Back.FlatAppearance.MouseDownBackColor = System.Drawing.Color.WhiteSmoke;
            this.B_Back.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.B_Back.Name = "B_Back";
            this.B_Back.TabStop = false;
            this.B_Back.UseVisualStyleBackColor = true;
            this.B_Back.Click += new System.EventHandler(this.B_Back_Click);
            // 
            // MS_MainMenu
            // 
            resources.ApplyResources(this.MS_MainMenu, "MS_MainMenu");
            this.MS_MainMenu.Name = "MS_MainMenu";
            // 
            // TT_None
            // 
            this.TT_None.AutomaticDelay = 100;
            this.TT_None.AutoPopDelay = 10000;
            this.TT_None.InitialDelay = 100;
            this.TT_None.ReshowDelay = 20;
            // 
            // CP_PageContainer
            // 
            resources.ApplyResources(this.CP_PageContainer, "CP_PageContainer");
            this.CP_PageContainer.BackColor = System.Drawing.Color.White;
            this.CP_PageContainer.BorderEdgeStyle = ELMEVEX.Controls.BorderEdgeStyle.Top;
            this.CP_PageContainer.Name = "CP_PageContainer";
            // 
            // P_Status
            // 
            this.P_Status.BackColor = System.Drawing.Color.WhiteSmoke;
            this.P_Status.BorderEdgeStyle = ELMEVEX.Controls.BorderEdgeStyle.Top;
            this.P_Status.Controls.Add(this.panel2);
            this.P_Status.Controls.Add(this.P_Progress);
            resources.ApplyResources(this.P_Status, "P_Status");
            this.P_Status.Name = "P_Status";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.L_Status);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // L_Status
            // 
            this.L_Status.AutoEllipsis = true;
            this.L_Status.ContextMenuStrip = this.CMS_State;
            resources.ApplyResources(this.L_Status, "L_Status");
            this.L_Status.Name = "L_Status";
            this.L_Status.MouseEnter += new System.EventHandler(this.L_Status_MouseEnter);
            this.L_Status.MouseLeave += new System.EventHandler(this.L_Status_MouseLeave);
            // 
            // P_Progress
            // 
            this.P_Progress.Controls.Add(this.B_ProcessAbort);
            this.P_Progress.Controls.Add(this.PB_Progress);
            resources.ApplyResources(this.P_Progress, "P_Progress");
            this.P_Progress.Name = "P_Progress";
            // 
            // B_ProcessAbort
            // 
            this.B_ProcessAbort.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.B_ProcessAbort, "B_ProcessAbort");
            this.B_ProcessAbort.FlatAppearance.BorderSize = 0;
            this.B_ProcessAbort.Image = global::ELMEVEX.Properties.Resources.cross_16x16;
            this.B_ProcessAbort.Name = "B_ProcessAbort";
            this.B_ProcessAbort.UseVisualStyleBackColor = true;
            this.B_ProcessAbort.Click += new System.EventHandler(this.B_ProcessAbort_Click);
            // 
            // PB_Progress
            // 
            resources.ApplyResources(this.PB_Progress, "PB_Progress");
            this.PB_Progress.Name = "PB_Progress";
            this.PB_Progress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // CP_BottomMenu
            // 
            this.CP_BottomMenu.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CP_BottomMenu.BorderEdgeStyle = ELMEVEX.Controls.BorderEdgeStyle.Top;
            resources.ApplyResources(this.CP_BottomMenu, "CP_BottomMenu");
            this.CP_BottomMenu.Name = "CP_BottomMenu";
            // 
            // Navigator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CP_PageContainer);
            this.Controls.Add(this.P_Status);
            this.Controls.Add(this.P_Menu);
            this.Controls.Add(this.CP_BottomMenu);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.MainMenuStrip = this.MS_MainMenu;
            this.Name = "Navigator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Navigator_FormClosed);
            this.CMS_State.ResumeLayout(false);
            this.P_Menu.ResumeLayout(false);
            this.P_Menu.PerformLayout();
            this.P_Status.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.P_Progress.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
