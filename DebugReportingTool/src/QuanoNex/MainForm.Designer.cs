namespace QuanoNex
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLanchDallatix = new System.Windows.Forms.Button();
            this.btnSendInfo = new System.Windows.Forms.Button();
            this.progressBox = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.issue = new System.Windows.Forms.TextBox();
            this.helpdeskId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.description = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnShowReport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.progressBox)).BeginInit();
            this.SuspendLayout();
            // 
            // btnLanchDallatix
            // 
            this.btnLanchDallatix.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.btnLanchDallatix.Location = new System.Drawing.Point(12, 23);
            this.btnLanchDallatix.Name = "btnLanchDallatix";
            this.btnLanchDallatix.Size = new System.Drawing.Size(383, 23);
            this.btnLanchDallatix.TabIndex = 0;
            this.btnLanchDallatix.Text = "Launch Dallatix in Debug mode";
            this.btnLanchDallatix.UseVisualStyleBackColor = true;
            this.btnLanchDallatix.Click += new System.EventHandler(this.btnLanchDallatix_Click);
            // 
            // btnSendInfo
            // 
            this.btnSendInfo.Location = new System.Drawing.Point(12, 65);
            this.btnSendInfo.Name = "btnSendInfo";
            this.btnSendInfo.Size = new System.Drawing.Size(383, 23);
            this.btnSendInfo.TabIndex = 1;
            this.btnSendInfo.Text = "Generate Debug Report";
            this.btnSendInfo.UseVisualStyleBackColor = true;
            this.btnSendInfo.Click += new System.EventHandler(this.btnSendInfo_Click);
            // 
            // progressBox
            // 
            this.progressBox.Location = new System.Drawing.Point(12, 259);
            this.progressBox.Name = "progressBox";
            this.progressBox.Size = new System.Drawing.Size(50, 50);
            this.progressBox.TabIndex = 2;
            this.progressBox.TabStop = false;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(83, 262);
            this.statusLabel.MaximumSize = new System.Drawing.Size(310, 0);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 13);
            this.statusLabel.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 116);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Issue";
            // 
            // issue
            // 
            this.issue.Location = new System.Drawing.Point(114, 112);
            this.issue.Name = "issue";
            this.issue.Size = new System.Drawing.Size(281, 20);
            this.issue.TabIndex = 5;
            // 
            // helpdeskId
            // 
            this.helpdeskId.Location = new System.Drawing.Point(114, 140);
            this.helpdeskId.Name = "helpdeskId";
            this.helpdeskId.Size = new System.Drawing.Size(281, 20);
            this.helpdeskId.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 144);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Helpdesk ID";
            // 
            // description
            // 
            this.description.Location = new System.Drawing.Point(114, 166);
            this.description.Multiline = true;
            this.description.Name = "description";
            this.description.Size = new System.Drawing.Size(281, 82);
            this.description.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 170);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Problem Description";
            // 
            // btnShowReport
            // 
            this.btnShowReport.Location = new System.Drawing.Point(114, 310);
            this.btnShowReport.Name = "btnShowReport";
            this.btnShowReport.Size = new System.Drawing.Size(281, 23);
            this.btnShowReport.TabIndex = 10;
            this.btnShowReport.Text = "Open Containing Folder";
            this.btnShowReport.UseVisualStyleBackColor = true;
            this.btnShowReport.Click += new System.EventHandler(this.btnShowReport_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 345);
            this.Controls.Add(this.btnShowReport);
            this.Controls.Add(this.description);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.helpdeskId);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.issue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBox);
            this.Controls.Add(this.btnSendInfo);
            this.Controls.Add(this.btnLanchDallatix);
            this.MaximumSize = new System.Drawing.Size(423, 383);
            this.MinimumSize = new System.Drawing.Size(423, 383);
            this.Name = "MainForm";
            this.RightToLeftLayout = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Debug Reporting Tool";
            ((System.ComponentModel.ISupportInitialize)(this.progressBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnLanchDallatix;
        private System.Windows.Forms.Button btnSendInfo;
        private System.Windows.Forms.PictureBox progressBox;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox issue;
        private System.Windows.Forms.TextBox helpdeskId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox description;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnShowReport;
    }
}
