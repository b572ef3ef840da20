using System.Windows.Forms;
using System.Drawing;
using DallaTix.Properties;
using DallaTix.Controls;
namespace DallaTix
{
    partial class PopupForm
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
            this.components = new System.ComponentModel.Container();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.timerUIControl = new System.Windows.Forms.Timer(this.components);
            this.pnlRelease = new System.Windows.Forms.Panel();
            this.pnlTest = new System.Windows.Forms.Panel();
            this.pnlCommon = new System.Windows.Forms.Panel();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblCover = new System.Windows.Forms.Label();
            this.menuFormShortcuts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuUserCenterGuide2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuClose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuUserCenterGuide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemsShortcuts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ucToolTip2 = new DallaTix.Controls.UCToolTip();
            this.lblSettings = new DallaTix.Controls.LabelEx();
            this.lblTest = new DallaTix.Controls.LabelEx();
            this.lblRelease = new DallaTix.Controls.LabelEx();
            this.lblCommon = new DallaTix.Controls.LabelEx();
            this.ucSettings = new DallaTix.Controls.UCSettings();
            this.ucToolTip1 = new DallaTix.Controls.UCToolTip();
            this.pnlTop.SuspendLayout();
            this.menuFormShortcuts.SuspendLayout();
            this.menuItemsShortcuts.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSearch
            // 
            this.pnlSearch.AutoScroll = true;
            this.pnlSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.pnlSearch.Location = new System.Drawing.Point(1, 85);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(240, 405);
            this.pnlSearch.TabIndex = 3;
            // 
            // timerUIControl
            // 
            this.timerUIControl.Interval = 15;
            this.timerUIControl.Tick += new System.EventHandler(this.timerUIControl_Tick);
            // 
            // pnlRelease
            // 
            this.pnlRelease.AutoScroll = true;
            this.pnlRelease.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.pnlRelease.Font = new System.Drawing.Font("宋体", 9F);
            this.pnlRelease.Location = new System.Drawing.Point(1, 85);
            this.pnlRelease.Name = "pnlRelease";
            this.pnlRelease.Size = new System.Drawing.Size(240, 405);
            this.pnlRelease.TabIndex = 3;
            // 
            // pnlTest
            // 
            this.pnlTest.AutoScroll = true;
            this.pnlTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.pnlTest.Location = new System.Drawing.Point(1, 85);
            this.pnlTest.Name = "pnlTest";
            this.pnlTest.Size = new System.Drawing.Size(240, 405);
            this.pnlTest.TabIndex = 3;
            // 
            // pnlCommon
            // 
            this.pnlCommon.AutoScroll = true;
            this.pnlCommon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(244)))), ((int)(((byte)(250)))));
            this.pnlCommon.Location = new System.Drawing.Point(1, 85);
            this.pnlCommon.Name = "pnlCommon";
            this.pnlCommon.Size = new System.Drawing.Size(240, 405);
            this.pnlCommon.TabIndex = 3;
            this.pnlCommon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PopupForm_MouseMove);
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(155)))), ((int)(((byte)(237)))));
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.txtSearch.ForeColor = System.Drawing.Color.White;
            this.txtSearch.Location = new System.Drawing.Point(1, 9);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(228, 18);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(155)))), ((int)(((byte)(237)))));
            this.btnSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSearch.Image = global::DallaTix.Properties.Resources.Button_Menu_Search;
            this.btnSearch.Location = new System.Drawing.Point(198, 2);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(32, 32);
            this.btnSearch.TabIndex = 15;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(155)))), ((int)(((byte)(237)))));
            this.pnlTop.Controls.Add(this.btnSearch);
            this.pnlTop.Controls.Add(this.lblCover);
            this.pnlTop.Controls.Add(this.txtSearch);
            this.pnlTop.Location = new System.Drawing.Point(4, 6);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(232, 36);
            this.pnlTop.TabIndex = 0;
            // 
            // lblCover
            // 
            this.lblCover.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCover.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(155)))), ((int)(((byte)(237)))));
            this.lblCover.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.lblCover.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.lblCover.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(241)))), ((int)(((byte)(230)))));
            this.lblCover.Location = new System.Drawing.Point(1, 8);
            this.lblCover.Name = "lblCover";
            this.lblCover.Size = new System.Drawing.Size(195, 19);
            this.lblCover.TabIndex = 16;
            this.lblCover.Text = "搜索";
            this.lblCover.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCover.Click += new System.EventHandler(this.lblCover_Click);
            // 
            // menuFormShortcuts
            // 
            this.menuFormShortcuts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuUserCenterGuide2,
            this.toolStripSeparator3,
            this.menuClose});
            this.menuFormShortcuts.Name = "menuFormShortcuts";
            this.menuFormShortcuts.Size = new System.Drawing.Size(161, 54);
            // 
            // menuUserCenterGuide2
            // 
            this.menuUserCenterGuide2.Name = "menuUserCenterGuide2";
            this.menuUserCenterGuide2.Size = new System.Drawing.Size(160, 22);
            this.menuUserCenterGuide2.Text = "各系统授权说明";
            this.menuUserCenterGuide2.Click += new System.EventHandler(this.menuUserCenterGuide_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(157, 6);
            // 
            // menuClose
            // 
            this.menuClose.Name = "menuClose";
            this.menuClose.Size = new System.Drawing.Size(160, 22);
            this.menuClose.Text = "退出";
            this.menuClose.Click += new System.EventHandler(this.OnSystemExit);
            // 
            // menuOpen
            // 
            this.menuOpen.Name = "menuOpen";
            this.menuOpen.Size = new System.Drawing.Size(172, 22);
            this.menuOpen.Text = "用设置浏览器打开";
            this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // menuUserCenterGuide
            // 
            this.menuUserCenterGuide.Name = "menuUserCenterGuide";
            this.menuUserCenterGuide.Size = new System.Drawing.Size(172, 22);
            this.menuUserCenterGuide.Text = "各系统授权说明";
            this.menuUserCenterGuide.Click += new System.EventHandler(this.menuUserCenterGuide_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(169, 6);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Size = new System.Drawing.Size(172, 22);
            this.menuExit.Text = "退出";
            this.menuExit.Click += new System.EventHandler(this.OnSystemExit);
            // 
            // menuItemsShortcuts
            // 
            this.menuItemsShortcuts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpen,
            this.toolStripSeparator1,
            this.menuUserCenterGuide,
            this.toolStripSeparator2,
            this.menuExit});
            this.menuItemsShortcuts.Name = "menuItemsShortcuts";
            this.menuItemsShortcuts.Size = new System.Drawing.Size(173, 82);
            // 
            // ucToolTip2
            // 
            this.ucToolTip2.BackColor = System.Drawing.SystemColors.Control;
            this.ucToolTip2.BackgroundImage = global::DallaTix.Properties.Resources.MenuTip2;
            this.ucToolTip2.Location = new System.Drawing.Point(130, 185);
            this.ucToolTip2.Name = "ucToolTip2";
            this.ucToolTip2.Size = new System.Drawing.Size(84, 33);
            this.ucToolTip2.TabIndex = 18;
            // 
            // lblSettings
            // 
            this.lblSettings.AttachedPanel = null;
            this.lblSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(142)))), ((int)(((byte)(235)))));
            this.lblSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSettings.FocusedImage = global::DallaTix.Properties.Resources.Settings_Tab_Focused;
            this.lblSettings.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblSettings.ForeColor = System.Drawing.Color.White;
            this.lblSettings.Image = global::DallaTix.Properties.Resources.Settings_Tab;
            this.lblSettings.Location = new System.Drawing.Point(180, 45);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.NormalImage = global::DallaTix.Properties.Resources.Settings_Tab_Normal;
            this.lblSettings.Size = new System.Drawing.Size(61, 40);
            this.lblSettings.TabIndex = 4;
            this.lblSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTest
            // 
            this.lblTest.AttachedPanel = null;
            this.lblTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(142)))), ((int)(((byte)(235)))));
            this.lblTest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTest.FocusedImage = null;
            this.lblTest.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblTest.ForeColor = System.Drawing.Color.White;
            this.lblTest.Location = new System.Drawing.Point(120, 45);
            this.lblTest.Name = "lblTest";
            this.lblTest.NormalImage = null;
            this.lblTest.Size = new System.Drawing.Size(60, 40);
            this.lblTest.TabIndex = 3;
            this.lblTest.Text = "测试";
            this.lblTest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRelease
            // 
            this.lblRelease.AttachedPanel = null;
            this.lblRelease.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(142)))), ((int)(((byte)(235)))));
            this.lblRelease.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRelease.FocusedImage = null;
            this.lblRelease.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblRelease.ForeColor = System.Drawing.Color.White;
            this.lblRelease.Location = new System.Drawing.Point(60, 45);
            this.lblRelease.Name = "lblRelease";
            this.lblRelease.NormalImage = null;
            this.lblRelease.Size = new System.Drawing.Size(60, 40);
            this.lblRelease.TabIndex = 2;
            this.lblRelease.Text = "正式";
            this.lblRelease.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCommon
            // 
            this.lblCommon.AttachedPanel = null;
            this.lblCommon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(142)))), ((int)(((byte)(235)))));
            this.lblCommon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCommon.FocusedImage = null;
            this.lblCommon.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblCommon.ForeColor = System.Drawing.Color.White;
            this.lblCommon.Location = new System.Drawing.Point(1, 45);
            this.lblCommon.Name = "lblCommon";
            this.lblCommon.NormalImage = null;
            this.lblCommon.Size = new System.Drawing.Size(60, 40);
            this.lblCommon.TabIndex = 1;
            this.lblCommon.Text = "常用";
            this.lblCommon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucSettings
            // 
            this.ucSettings.AutoLogin = false;
            this.ucSettings.AutoRun = false;
            this.ucSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.ucSettings.Location = new System.Drawing.Point(1, 85);
            this.ucSettings.Name = "ucSettings";
            this.ucSettings.Size = new System.Drawing.Size(240, 405);
            this.ucSettings.TabIndex = 17;
            // 
            // ucToolTip1
            // 
            this.ucToolTip1.BackColor = System.Drawing.SystemColors.Control;
            this.ucToolTip1.BackgroundImage = global::DallaTix.Properties.Resources.MenuTip1;
            this.ucToolTip1.Location = new System.Drawing.Point(129, 131);
            this.ucToolTip1.Name = "ucToolTip1";
            this.ucToolTip1.Size = new System.Drawing.Size(84, 33);
            this.ucToolTip1.TabIndex = 19;
            // 
            // PopupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = global::DallaTix.Properties.Resources.MenuForm_Background;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(242, 490);
            this.ContextMenuStrip = this.menuFormShortcuts;
            this.ControlBox = false;
            this.Controls.Add(this.ucToolTip1);
            this.Controls.Add(this.ucToolTip2);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.lblSettings);
            this.Controls.Add(this.lblTest);
            this.Controls.Add(this.lblRelease);
            this.Controls.Add(this.lblCommon);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.pnlCommon);
            this.Controls.Add(this.pnlRelease);
            this.Controls.Add(this.pnlTest);
            this.Controls.Add(this.ucSettings);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PopupForm";
            this.ShowInTaskbar = false;
            this.Text = "PopupForm";
            this.Deactivate += new System.EventHandler(this.PopupForm_Deactivate);
            this.Load += new System.EventHandler(this.PopupForm_Load);
            this.MouseLeave += new System.EventHandler(this.PopupForm_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PopupForm_MouseMove);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.menuFormShortcuts.ResumeLayout(false);
            this.menuItemsShortcuts.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Panel pnlSearch;
        private Timer timerUIControl;
        private LabelEx lblCommon;
        private Panel pnlRelease;
        private Panel pnlTest;
        private Panel pnlCommon;
        private TextBox txtSearch;
        private Label btnSearch;
        private Panel pnlTop;
        private Label lblCover;
        private UCSettings ucSettings;
        private LabelEx lblRelease;
        private LabelEx lblTest;
        private LabelEx lblSettings;
        private UCToolTip ucToolTip2;
        private UCToolTip ucToolTip1;
        private ContextMenuStrip menuFormShortcuts;
        private ToolStripMenuItem menuUserCenterGuide2;
        private ToolStripMenuItem menuClose;
        private ContextMenuStrip menuItemsShortcuts;
        private ToolStripMenuItem menuOpen;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuUserCenterGuide;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem menuExit;
        private ToolStripSeparator toolStripSeparator3;
    }
}
