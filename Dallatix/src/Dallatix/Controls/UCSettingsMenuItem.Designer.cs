namespace DallaTix.Controls
{
    partial class UCSettingsMenuItem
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

        private void InitializeComponent()
        {
            this.btnCommon = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblSpliter = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.btnCommon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCommon
            // 
            this.btnCommon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCommon.BackColor = System.Drawing.Color.Transparent;
            this.btnCommon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCommon.Location = new System.Drawing.Point(202, 4);
            this.btnCommon.Name = "btnCommon";
            this.btnCommon.Size = new System.Drawing.Size(30, 30);
            this.btnCommon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnCommon.TabIndex = 3;
            this.btnCommon.TabStop = false;
            this.btnCommon.Click += new System.EventHandler(this.btnCommon_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(238, 39);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            // 
            // lblSpliter
            // 
            this.lblSpliter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(216)))), ((int)(((byte)(220)))));
            this.lblSpliter.Location = new System.Drawing.Point(0, 39);
            this.lblSpliter.Name = "lblSpliter";
            this.lblSpliter.Size = new System.Drawing.Size(238, 1);
            this.lblSpliter.TabIndex = 4;
            // 
            // UCSettingsMenuItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.Controls.Add(this.lblSpliter);
            this.Controls.Add(this.btnCommon);
            this.Controls.Add(this.lblTitle);
            this.Name = "UCSettingsMenuItem";
            this.Size = new System.Drawing.Size(238, 40);
            this.Load += new System.EventHandler(this.UCSettingsMenuItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnCommon)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox btnCommon;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblSpliter;
    }
}
