namespace DallaTix.Controls
{
    partial class UCSettings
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
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.menuAutoRun = new DallaTix.Controls.UCSettingsMenuItem();
            this.menuAutoLogin = new DallaTix.Controls.UCSettingsMenuItem();
            this.menuUserCenterGuide = new DallaTix.Controls.UCSettingsMenuItem();
            this.menuLoginParameters = new DallaTix.Controls.UCSettingsMenuItem();
            this.menuBrowser = new DallaTix.Controls.UCSettingsMenuItem();
            this.btnExit = new System.Windows.Forms.Label();
            this.lblSpliter = new System.Windows.Forms.Label();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSettings
            // 
            this.pnlSettings.AutoScroll = true;
            this.pnlSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.pnlSettings.Controls.Add(this.menuAutoRun);
            this.pnlSettings.Controls.Add(this.menuAutoLogin);
            this.pnlSettings.Controls.Add(this.menuUserCenterGuide);
            this.pnlSettings.Controls.Add(this.menuLoginParameters);
            this.pnlSettings.Controls.Add(this.menuBrowser);
            this.pnlSettings.Font = new System.Drawing.Font("宋体", 9F);
            this.pnlSettings.Location = new System.Drawing.Point(0, 0);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(240, 363);
            this.pnlSettings.TabIndex = 4;
            // 
            // menuAutoRun
            // 
            this.menuAutoRun.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.menuAutoRun.ButtonVisible = true;
            this.menuAutoRun.ChildNodes = null;
            this.menuAutoRun.Content = "开机自动运行";
            this.menuAutoRun.FocusedImage = global::DallaTix.Properties.Resources.Settings_Checkbox_Checked;
            this.menuAutoRun.IsRadioButton = false;
            this.menuAutoRun.Location = new System.Drawing.Point(1, 82);
            this.menuAutoRun.Name = "menuAutoRun";
            this.menuAutoRun.NormalImage = global::DallaTix.Properties.Resources.Settings_Checkbox_Unchecked;
            this.menuAutoRun.Size = new System.Drawing.Size(238, 40);
            this.menuAutoRun.TabIndex = 0;
            // 
            // menuAutoLogin
            // 
            this.menuAutoLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.menuAutoLogin.ButtonVisible = true;
            this.menuAutoLogin.ChildNodes = null;
            this.menuAutoLogin.Content = "自动登录";
            this.menuAutoLogin.FocusedImage = global::DallaTix.Properties.Resources.Settings_Checkbox_Checked;
            this.menuAutoLogin.IsRadioButton = false;
            this.menuAutoLogin.Location = new System.Drawing.Point(1, 42);
            this.menuAutoLogin.Name = "menuAutoLogin";
            this.menuAutoLogin.NormalImage = global::DallaTix.Properties.Resources.Settings_Checkbox_Unchecked;
            this.menuAutoLogin.Size = new System.Drawing.Size(238, 40);
            this.menuAutoLogin.TabIndex = 0;
            // 
            // menuUserCenterGuide
            // 
            this.menuUserCenterGuide.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.menuUserCenterGuide.ButtonVisible = false;
            this.menuUserCenterGuide.ChildNodes = null;
            this.menuUserCenterGuide.Content = "各系统授权说明";
            this.menuUserCenterGuide.Cursor = System.Windows.Forms.Cursors.Hand;
            this.menuUserCenterGuide.FocusedImage = global::DallaTix.Properties.Resources.Settings_Collapsed;
            this.menuUserCenterGuide.IsRadioButton = false;
            this.menuUserCenterGuide.Location = new System.Drawing.Point(1, 162);
            this.menuUserCenterGuide.Name = "menuUserCenterGuide";
            this.menuUserCenterGuide.NormalImage = global::DallaTix.Properties.Resources.Settings_DropDown;
            this.menuUserCenterGuide.Size = new System.Drawing.Size(238, 40);
            this.menuUserCenterGuide.TabIndex = 0;
            // 
            // menuLoginParameters
            // 
            this.menuLoginParameters.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.menuLoginParameters.ButtonVisible = false;
            this.menuLoginParameters.ChildNodes = null;
            this.menuLoginParameters.Content = "设置验证参数";
            this.menuLoginParameters.Cursor = System.Windows.Forms.Cursors.Hand;
            this.menuLoginParameters.FocusedImage = global::DallaTix.Properties.Resources.Settings_Collapsed;
            this.menuLoginParameters.IsRadioButton = false;
            this.menuLoginParameters.Location = new System.Drawing.Point(1, 122);
            this.menuLoginParameters.Name = "menuLoginParameters";
            this.menuLoginParameters.NormalImage = global::DallaTix.Properties.Resources.Settings_DropDown;
            this.menuLoginParameters.Size = new System.Drawing.Size(238, 40);
            this.menuLoginParameters.TabIndex = 0;
            // 
            // menuBrowser
            // 
            this.menuBrowser.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.menuBrowser.ButtonVisible = true;
            this.menuBrowser.ChildNodes = null;
            this.menuBrowser.Content = "选择默认浏览器";
            this.menuBrowser.FocusedImage = global::DallaTix.Properties.Resources.Settings_Collapsed;
            this.menuBrowser.IsRadioButton = false;
            this.menuBrowser.Location = new System.Drawing.Point(1, 0);
            this.menuBrowser.Name = "menuBrowser";
            this.menuBrowser.NormalImage = global::DallaTix.Properties.Resources.Settings_DropDown;
            this.menuBrowser.Size = new System.Drawing.Size(238, 40);
            this.menuBrowser.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(223)))), ((int)(((byte)(247)))));
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnExit.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.btnExit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(142)))), ((int)(((byte)(235)))));
            this.btnExit.Location = new System.Drawing.Point(0, 366);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(240, 39);
            this.btnExit.TabIndex = 5;
            this.btnExit.Text = "退出";
            this.btnExit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblSpliter
            // 
            this.lblSpliter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(216)))), ((int)(((byte)(220)))));
            this.lblSpliter.Location = new System.Drawing.Point(1, 365);
            this.lblSpliter.Name = "lblSpliter";
            this.lblSpliter.Size = new System.Drawing.Size(238, 1);
            this.lblSpliter.TabIndex = 5;
            this.lblSpliter.Visible = false;
            // 
            // UCSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lblSpliter);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.pnlSettings);
            this.Name = "UCSettings";
            this.Size = new System.Drawing.Size(240, 405);
            this.pnlSettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlSettings;
        private System.Windows.Forms.Label btnExit;
        private UCSettingsMenuItem menuBrowser;
        private UCSettingsMenuItem menuLoginParameters;
        private UCSettingsMenuItem menuAutoLogin;
        private UCSettingsMenuItem menuAutoRun;
        private System.Windows.Forms.Label lblSpliter;
        private UCSettingsMenuItem menuUserCenterGuide;
    }
}
