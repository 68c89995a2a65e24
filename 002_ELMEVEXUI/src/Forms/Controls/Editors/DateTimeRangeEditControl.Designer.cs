namespace ELMEVEX.UI.Forms.Controls.Editors
{
    partial class DateTimeRangeEditControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DateTimePicker DTP_Start;
        private System.Windows.Forms.DateTimePicker DTP_End;
        private System.Windows.Forms.Button B_Range;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.DTP_Start = new System.Windows.Forms.DateTimePicker();
            this.DTP_End = new System.Windows.Forms.DateTimePicker();
            this.B_Range = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // DTP_Start
            // 
            this.DTP_Start.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DTP_Start.Location = new System.Drawing.Point(0, 0);
            this.DTP_Start.Name = "DTP_Start";
            this.DTP_Start.Size = new System.Drawing.Size(75, 20);
            this.DTP_Start.TabIndex = 0;
            this.DTP_Start.ValueChanged += new System.EventHandler(this.DTP_Start_ValueChanged);
            // 
            // DTP_End
            // 
            this.DTP_End.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.DTP_End.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DTP_End.Location = new System.Drawing.Point(103, 0);
            this.DTP_End.Name = "DTP_End";
            this.DTP_End.Size = new System.Drawing.Size(75, 20);
            this.DTP_End.TabIndex = 1;
            this.DTP_End.ValueChanged += new System.EventHandler(this.DTP_End_ValueChanged);
            // 
            // B_Range
            // 
            this.B_Range.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.B_Range.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.B_Range.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.B_Range.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.B_Range.Location = new System.Drawing.Point(78, 0);
            this.B_Range.Name = "B_Range";
            this.B_Range.Size = new System.Drawing.Size(23, 20);
            this.B_Range.TabIndex = 2;
            this.B_Range.Text = " -";
            this.B_Range.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.B_Range.UseVisualStyleBackColor = true;
            this.B_Range.Click += new System.EventHandler(this.B_Range_Click);
            // 
            // DateTimeRangeEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.B_Range);
            this.Controls.Add(this.DTP_End);
            this.Controls.Add(this.DTP_Start);
            this.MinimumSize = new System.Drawing.Size(178, 21);
            this.Name = "DateTimeRangeEditControl";
            this.Size = new System.Drawing.Size(178, 21);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
