using System.Windows.Forms;
namespace ELMEVEX.UI.Forms.Controls
{
    partial class LoadingControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.L_Status = new Label();
            this.PB_Loading = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PB_Loading)).BeginInit();
            this.SuspendLayout();
            // 
            // L_Status
            // 
            this.L_Status.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.L_Status.Location = new System.Drawing.Point(10, 85);
            this.L_Status.Margin = new System.Windows.Forms.Padding(10);
            this.L_Status.Name = "L_Status";
            this.L_Status.Size = new System.Drawing.Size(180, 55);
            this.L_Status.TabIndex = 11;
            this.L_Status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PB_Loading
            // 
            this.PB_Loading.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.PB_Loading.Image = global::ELMEVEX.UI.Resources.Icons.loading_64x64;
            this.PB_Loading.Location = new System.Drawing.Point(65, 10);
            this.PB_Loading.MinimumSize = new System.Drawing.Size(0, 70);
            this.PB_Loading.Name = "PB_Loading";
            this.PB_Loading.Size = new System.Drawing.Size(70, 70);
            this.PB_Loading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PB_Loading.TabIndex = 0;
            this.PB_Loading.TabStop = false;
            // 
            // LoadingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.PB_Loading);
            this.Controls.Add(this.L_Status);
            this.MinimumSize = new System.Drawing.Size(200, 150);
            this.Name = "LoadingControl";
            this.Size = new System.Drawing.Size(200, 150);
            ((System.ComponentModel.ISupportInitialize)(this.PB_Loading)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Label L_Status;
        private PictureBox PB_Loading;
    }
}
