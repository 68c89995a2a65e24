namespace ELMEVEX.UI.Forms.Screens
{
    partial class ProgressScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			this.colorPanel1 = new ELMEVEX.Controls.ColorPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.B_Cancel = new System.Windows.Forms.Button();
			this.L_StepTitle = new System.Windows.Forms.Label();
			this.L_StepState = new System.Windows.Forms.Label();
			this.colorPanel1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// colorPanel1
			// 
			this.colorPanel1.BackColor = System.Drawing.Color.Transparent;
			this.colorPanel1.Controls.Add(this.tableLayoutPanel1);
			this.colorPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.colorPanel1.Location = new System.Drawing.Point(0, 0);
			this.colorPanel1.Name = "colorPanel1";
			this.colorPanel1.Padding = new System.Windows.Forms.Padding(10);
			this.colorPanel1.ShowBorder = true;
			this.colorPanel1.Size = new System.Drawing.Size(495, 132);
			this.colorPanel1.TabIndex = 12;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.16432F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.83568F));
			this.tableLayoutPanel1.Controls.Add(this.B_Cancel, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.L_StepTitle, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.L_StepState, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 11);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(473, 110);
			this.tableLayoutPanel1.TabIndex = 11;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.B_Cancel.Location = new System.Drawing.Point(333, 86);
			this.B_Cancel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
			this.B_Cancel.Name = "B_Cancel";
			this.B_Cancel.Size = new System.Drawing.Size(137, 23);
			this.B_Cancel.TabIndex = 10;
			this.B_Cancel.Text = "Cancel";
			this.B_Cancel.Visible = false;
			this.B_Cancel.Click += new System.EventHandler(this.B_Cancel_Click);
			// 
			// L_StepTitle
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.L_StepTitle, 2);
			this.L_StepTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.L_StepTitle.Location = new System.Drawing.Point(3, 0);
			this.L_StepTitle.Name = "L_StepTitle";
			this.L_StepTitle.Size = new System.Drawing.Size(467, 28);
			this.L_StepTitle.TabIndex = 7;
			this.L_StepTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// L_StepState
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.L_StepState, 2);
			this.L_StepState.Dock = System.Windows.Forms.DockStyle.Fill;
			this.L_StepState.Location = new System.Drawing.Point(3, 31);
			this.L_StepState.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.L_StepState.Name = "L_StepState";
			this.L_StepState.Size = new System.Drawing.Size(467, 15);
			this.L_StepState.TabIndex = 10;
			// 
			// ProgressScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(495, 132);
			this.Controls.Add(this.colorPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProgressScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Form1";
			this.colorPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

		#endregion
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button B_Cancel;
		private System.Windows.Forms.Label L_StepTitle;
		private System.Windows.Forms.Label L_StepState;
		private ELMEVEX.Controls.ColorPanel colorPanel1;
	}
}
