namespace AutoUpdater
{
    partial class HttpStartUp
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HttpStartUp));
            this.label5 = new System.Windows.Forms.Label();
            this.lbNewVersion = new System.Windows.Forms.Label();
            this.lblMsg = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnDrop = new System.Windows.Forms.Button();
            this.lbDownInfo = new System.Windows.Forms.Label();
            this.prog = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.lbUpdateTime = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtUpdate = new System.Windows.Forms.RichTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(291, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 5;
            this.label5.Text = "最新版本：";
            // 
            // lbNewVersion
            // 
            this.lbNewVersion.AutoSize = true;
            this.lbNewVersion.Location = new System.Drawing.Point(349, 26);
            this.lbNewVersion.Name = "lbNewVersion";
            this.lbNewVersion.Size = new System.Drawing.Size(65, 12);
            this.lbNewVersion.TabIndex = 6;
            this.lbNewVersion.Text = "最新版本：";
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.ForeColor = System.Drawing.Color.Red;
            this.lblMsg.Location = new System.Drawing.Point(10, 177);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(215, 12);
            this.lblMsg.TabIndex = 7;
            this.lblMsg.Text = "为了更佳的体验，建议升级到最新版本!";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(233, 170);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "立即更新(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnDrop
            // 
            this.btnDrop.Location = new System.Drawing.Point(328, 170);
            this.btnDrop.Name = "btnDrop";
            this.btnDrop.Size = new System.Drawing.Size(91, 23);
            this.btnDrop.TabIndex = 9;
            this.btnDrop.Text = "暂不更新(&D)";
            this.btnDrop.UseVisualStyleBackColor = true;
            this.btnDrop.Click += new System.EventHandler(this.btnDrop_Click);
            // 
            // lbDownInfo
            // 
            this.lbDownInfo.Location = new System.Drawing.Point(4, 199);
            this.lbDownInfo.Name = "lbDownInfo";
            this.lbDownInfo.Size = new System.Drawing.Size(424, 12);
            this.lbDownInfo.TabIndex = 10;
            // 
            // prog
            // 
            this.prog.Location = new System.Drawing.Point(-1, 227);
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(429, 23);
            this.prog.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(129, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "更新说明：";
            // 
            // lbUpdateTime
            // 
            this.lbUpdateTime.AutoSize = true;
            this.lbUpdateTime.Location = new System.Drawing.Point(187, 26);
            this.lbUpdateTime.Name = "lbUpdateTime";
            this.lbUpdateTime.Size = new System.Drawing.Size(53, 12);
            this.lbUpdateTime.TabIndex = 15;
            this.lbUpdateTime.Text = "更新时间";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(129, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 14;
            this.label4.Text = "最新时间：";
            // 
            // txtUpdate
            // 
            this.txtUpdate.Location = new System.Drawing.Point(131, 59);
            this.txtUpdate.Name = "txtUpdate";
            this.txtUpdate.Size = new System.Drawing.Size(288, 105);
            this.txtUpdate.TabIndex = 16;
            this.txtUpdate.Text = "";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::AutoUpdater.Properties.Resources.Http1;
            this.pictureBox1.Location = new System.Drawing.Point(12, 26);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(96, 96);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // HttpStartUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 199);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtUpdate);
            this.Controls.Add(this.lbUpdateTime);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.prog);
            this.Controls.Add(this.lbDownInfo);
            this.Controls.Add(this.btnDrop);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lbNewVersion);
            this.Controls.Add(this.label5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "HttpStartUp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "更新程序";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lbNewVersion;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnDrop;
        private System.Windows.Forms.Label lbDownInfo;
        private System.Windows.Forms.ProgressBar prog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbUpdateTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RichTextBox txtUpdate;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
