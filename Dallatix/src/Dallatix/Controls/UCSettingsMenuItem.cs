/*
 * One settings row: a title label, a picture-box button on the right and a splitter line. Focused
 * picks which of two images the button shows. Clicks on the button or the title toggle Focused
 * before raising OnButtonClick or OnMenuItemClick with the row as sender. In radio mode a focused
 * row ignores clicks, so it can only be unfocused from outside.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

namespace DallaTix.Controls
{
    public partial class UCSettingsMenuItem : UserControl
    {
        private bool _focused = false;
        public EventHandler OnButtonClick;
        public EventHandler OnMenuItemClick;

        public UCSettingsMenuItem()
        {
            InitializeComponent();
        }

        [Browsable(true), Category("CustomProperties"), Description("文本内容")]
        public string Content
        {
            get { return this.lblTitle.Text.Trim(); }
            // Three leading spaces indent the text, and the getter trims them, so Content returns
            // the value as set minus its outer whitespace.
            set { this.lblTitle.Text = String.Format("   {0}", value); }
        }

        [Browsable(true), Category("CustomProperties"), Description("是否显示按钮")]
        public bool ButtonVisible
        {
            get { return btnCommon.Visible; }
            set { btnCommon.Visible = value; }
        }

        [Browsable(true), Category("CustomProperties"), Description("焦点状态图片")]
        public Image FocusedImage { get; set; }

        [Browsable(true), Category("CustomProperties"), Description("普通状态图片")]
        public Image NormalImage { get; set; }

        [Browsable(true), Category("CustomProperties"), Description("设置焦点状态")]
        public bool Focused
        {
            get { return this._focused; }
            set
            {
                this._focused = value;
                // The image is chosen at assignment time, so FocusedImage and NormalImage must be
                // set before Focused for the right one to show.
                this.btnCommon.Image = this._focused ? FocusedImage : NormalImage;
            }
        }

        public bool IsRadioButton { get; set; }

        public List<UCSettingsMenuItem> ChildNodes { get; set; }


        private void UCSettingsMenuItem_Load(object sender, EventArgs e)
        {
            btnCommon.Image = NormalImage;
            this.lblTitle.Font = new System.Drawing.Font(SkinConfig.UCSettingsMenuItem_Font_FamilyName, SkinConfig.UCSettingsMenuItem_Font_Size);
            this.lblSpliter.BackColor = SkinConfig.panel_Spliter;
        }

        private void btnCommon_Click(object sender, EventArgs e)
        {
            if (IsRadioButton && Focused)
                return;
            Focused = !Focused;
            if (OnButtonClick != null)
                OnButtonClick(this, e);
        }

        private void lblTitle_Click(object sender, EventArgs e)
        {
            if (IsRadioButton && Focused)
                return;
            // With the button hidden, clicking the title only raises OnMenuItemClick and leaves
            // Focused unchanged.
            if (btnCommon.Visible)
                Focused = !Focused;
            if (OnMenuItemClick != null)
                OnMenuItemClick(this, e);
        }
    }
}
