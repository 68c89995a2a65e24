namespace ELMEVEX.UI.Forms.Screens
{
	partial class WaitScreen
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			this.PB_Image = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.PB_Image)).BeginInit();
			this.SuspendLayout();
			// 
			// PB_Image
			// 
			this.PB_Image.BackColor = System.Drawing.Color.Transparent;
			this.PB_Image.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PB_Image.Name = "PB_Image";
			this.PB_Image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PB_Image.TabIndex = 0;
			this.PB_Image.TabStop = false;
			// 
			// WaitScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Red;
			this.ClientSize = new System.Drawing.Size(120, 80);
			this.ControlBox = false;
			this.Controls.Add(this.PB_Image);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitScreen";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "WaitScreen";
			this.TransparencyKey = System.Drawing.Color.Red;
			((System.ComponentModel.ISupportInitialize)(this.PB_Image)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.PictureBox PB_Image;
	}
}
