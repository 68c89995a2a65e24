namespace ELMEVEX.UI.Forms.Controls.Media
{
	partial class Player
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.L_Time = new System.Windows.Forms.Label();
			this.P_Time = new System.Windows.Forms.Panel();
			this.TB_Volume = new System.Windows.Forms.TrackBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.PB_PlayPause = new System.Windows.Forms.PictureBox();
			this.P_Time.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TB_Volume)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PB_PlayPause)).BeginInit();
			this.SuspendLayout();
			// 
			// L_Time
			// 
			this.L_Time.BackColor = System.Drawing.Color.White;
			this.L_Time.Dock = System.Windows.Forms.DockStyle.Fill;
			this.L_Time.Location = new System.Drawing.Point(1, 1);
			this.L_Time.Name = "L_Time";
			this.L_Time.Size = new System.Drawing.Size(230, 18);
			this.L_Time.TabIndex = 5;
			this.L_Time.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.L_Time.Paint += new System.Windows.Forms.PaintEventHandler(this.L_Name_Paint);
			this.L_Time.MouseMove += new System.Windows.Forms.MouseEventHandler(this.L_Name_MouseMove);
			this.L_Time.MouseUp += new System.Windows.Forms.MouseEventHandler(this.L_Name_MouseUp);
			// 
			// P_Time
			// 
			this.P_Time.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.P_Time.BackColor = System.Drawing.Color.Silver;
			this.P_Time.Controls.Add(this.L_Time);
			this.P_Time.Location = new System.Drawing.Point(28, 0);
			this.P_Time.Name = "P_Time";
			this.P_Time.Padding = new System.Windows.Forms.Padding(1);
			this.P_Time.Size = new System.Drawing.Size(232, 20);
			this.P_Time.TabIndex = 4;
			// 
			// TB_Volume
			// 
			this.TB_Volume.AutoSize = false;
			this.TB_Volume.BackColor = System.Drawing.Color.White;
			this.TB_Volume.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TB_Volume.LargeChange = 50;
			this.TB_Volume.Location = new System.Drawing.Point(1, 1);
			this.TB_Volume.Maximum = 1000;
			this.TB_Volume.Name = "TB_Volume";
			this.TB_Volume.Size = new System.Drawing.Size(84, 18);
			this.TB_Volume.TabIndex = 6;
			this.TB_Volume.TickStyle = System.Windows.Forms.TickStyle.None;
			this.TB_Volume.Value = 500;
			this.TB_Volume.Scroll += new System.EventHandler(this.TB_Volume_Scroll);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.Silver;
			this.panel1.Controls.Add(this.TB_Volume);
			this.panel1.Location = new System.Drawing.Point(265, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(1);
			this.panel1.Size = new System.Drawing.Size(86, 20);
			this.panel1.TabIndex = 6;
			// 
			// PB_PlayPause
			// 
			this.PB_PlayPause.BackColor = System.Drawing.Color.Transparent;
			this.PB_PlayPause.Cursor = System.Windows.Forms.Cursors.Hand;
			this.PB_PlayPause.Enabled = false;
			this.PB_PlayPause.Image = global::ELMEVEX.UI.Resources.Icons.play_16x16;
			this.PB_PlayPause.Location = new System.Drawing.Point(0, 0);
			this.PB_PlayPause.Name = "PB_PlayPause";
			this.PB_PlayPause.Size = new System.Drawing.Size(22, 20);
			this.PB_PlayPause.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PB_PlayPause.TabIndex = 1;
			this.PB_PlayPause.TabStop = false;
			this.PB_PlayPause.Click += new System.EventHandler(this.PB_PlayPause_Click);
			// 
			// Player
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.P_Time);
			this.Controls.Add(this.PB_PlayPause);
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(0, 20);
			this.Name = "Player";
			this.Size = new System.Drawing.Size(351, 20);
			this.P_Time.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TB_Volume)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PB_PlayPause)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.PictureBox PB_PlayPause;
		private System.Windows.Forms.Label L_Time;
		private System.Windows.Forms.Panel P_Time;
		private System.Windows.Forms.TrackBar TB_Volume;
		private System.Windows.Forms.Panel panel1;
	}
}
