/*
 * Builds the settings side panel: a browser picker that expands into radio-style rows, checkbox
 * rows for auto-login and auto-run, rows that open the parameter dialog or raise
 * OnUserCenterGuideClick, and an exit button. The constructor applies skin colors and images,
 * wires row clicks and the mouse wheel, then builds the browser rows once. Expanding or collapsing
 * adds or removes those rows from pnlSettings and shifts the rows below by the same amount. The
 * chosen browser's Tag is persisted through ReadConfig under a lock.
 */
using DallaTix.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DallaTix.App_Code;

namespace DallaTix.Controls
{
    public partial class UCSettings : UserControl
    {
        /// <summary>
        /// Vertical pitch of one row. It places the browser rows and is how far each lower row
        /// moves per browser row when the list expands or collapses.
        /// </summary>
        private const int ITEM_HEIGHT = 41;
        private const int START_X = 1;
        /// <summary>
        /// The first browser row sits at y=41, just below menuBrowser, which is 40 pixels tall at
        /// y=0.
        /// </summary>
        private const int START_Y = 41;

        private object token = new object(); 
        private List<UCSettingsMenuItem> _browserChildNodesList;
        private UCSettingsMenuItem _currentBrowser;
        private Size NormalSize = new Size(238, 40);
        /// <summary>
        /// 20 pixels narrower than NormalSize; every panel row uses it while the vertical scrollbar
        /// is visible.
        /// </summary>
        private Size ScollSize = new Size(218, 40);

        /// <summary>
        /// Raised with the clicked row as sender when the user-center guide row is clicked; when
        /// null, nothing is raised.
        /// </summary>
        public EventHandler OnUserCenterGuideClick;

        public UCSettings()
        {
            InitializeComponent();

            pnlSettings.BackColor = SkinConfig.pnlSettings_BackColor;
            menuBrowser.BackColor = pnlSettings.BackColor;
            menuAutoRun.BackColor = pnlSettings.BackColor;
            menuAutoLogin.BackColor = pnlSettings.BackColor;
            menuLoginParameters.BackColor = pnlSettings.BackColor;
            menuUserCenterGuide.BackColor = pnlSettings.BackColor;

            menuBrowser.NormalImage = SkinConfig.menuBrowser_NormalImage;
            menuBrowser.FocusedImage = SkinConfig.menuBrowser_FocusedImage;

            menuAutoRun.NormalImage = SkinConfig.menuAutoLogin_NormalImage;
            menuAutoRun.FocusedImage = SkinConfig.menuAutoLogin_FocusedImage;

            menuAutoLogin.NormalImage = SkinConfig.menuAutoLogin_NormalImage;
            menuAutoLogin.FocusedImage = SkinConfig.menuAutoLogin_FocusedImage;

            btnExit.BackColor = SkinConfig.btnExit_BackColor;
            btnExit.ForeColor = SkinConfig.btnExit_ForeColor;
            btnExit.Font = new Font(SkinConfig.btnExit_Font_FamilyName, SkinConfig.btnExit_Font_Size, FontStyle.Bold);


            menuBrowser.OnButtonClick += new EventHandler(menuBrowser_Click);
            menuBrowser.OnMenuItemClick += new EventHandler(menuBrowser_Click);
            menuAutoLogin.OnButtonClick += new EventHandler(menuAutoLogin_Click);

            menuAutoRun.OnButtonClick += new EventHandler(menuAutoRun_Click);
            menuLoginParameters.OnMenuItemClick += new EventHandler(menuLoginParameters_Click);
            menuUserCenterGuide.OnMenuItemClick += new EventHandler(menuUserCenterGuide_Click);

            this.MouseWheel += new MouseEventHandler(UCSettings_MouseWheel);
            _browserChildNodesList = new List<UCSettingsMenuItem>();
            // Runs after _browserChildNodesList exists, and reads the saved browser name to decide
            // the initially focused row.
            InitBrowserChildNodes();
        }

        /// <summary>
        /// Setting this only changes the checkbox image; Main.SaveAutoLog and RemoveAutoLog run
        /// only from the row's click event.
        /// </summary>
        public bool AutoLogin
        {
            get { return menuAutoLogin.Focused; }
            set { menuAutoLogin.Focused = value; }
        }

        public bool AutoRun
        {
            get { return menuAutoRun.Focused; }
            set { menuAutoRun.Focused = value; }
        }

        private void menuBrowser_Click(object sender, EventArgs e)
        {
            // The row toggles its own Focused state before raising the event, so true here means
            // expand and false means collapse.
            UCSettingsMenuItem menu = sender as UCSettingsMenuItem;
            if (_browserChildNodesList.Count == 0) return;

            if (menu.Focused)
            {
                int i = 0;
                foreach (UCSettingsMenuItem item in _browserChildNodesList)
                {
                    pnlSettings.Controls.Add(item);
                    if (item.Focused)
                    {
                        item.Focused = true;
                        // Remembers the selected browser row so SetDefinedBrowser can unfocus it
                        // when another row is picked.
                        _currentBrowser = item;
                    }
                    i++;
                }

                // Example: the default row plus two browsers gives i = 3, so menuAutoLogin moves
                // from y=42 to 42 + 41*3 = 165, clearing browser rows at 41, 82 and 123.
                menuAutoLogin.Location = new Point(menuAutoLogin.Location.X, menuAutoLogin.Location.Y + ITEM_HEIGHT * i);
                menuAutoRun.Location = new Point(menuAutoRun.Location.X, menuAutoRun.Location.Y + ITEM_HEIGHT * i);
                menuLoginParameters.Location = new Point(menuLoginParameters.Location.X, menuLoginParameters.Location.Y + ITEM_HEIGHT * i);
                menuUserCenterGuide.Location = new Point(menuUserCenterGuide.Location.X, menuUserCenterGuide.Location.Y + ITEM_HEIGHT * i);
            }
            else
            {
                int i = 0;
                foreach (UCSettingsMenuItem item in _browserChildNodesList)
                {
                    pnlSettings.Controls.Remove(item);
                    i++;
                }

                menuAutoLogin.Location = new Point(menuAutoLogin.Location.X, menuAutoLogin.Location.Y - ITEM_HEIGHT * i);
                menuAutoRun.Location = new Point(menuAutoRun.Location.X, menuAutoRun.Location.Y - ITEM_HEIGHT * i);
                menuLoginParameters.Location = new Point(menuLoginParameters.Location.X, menuLoginParameters.Location.Y - ITEM_HEIGHT * i);
                menuUserCenterGuide.Location = new Point(menuUserCenterGuide.Location.X, menuUserCenterGuide.Location.Y - ITEM_HEIGHT * i);
            }
            // Adding or removing rows can show or hide the scrollbar, so row widths are recomputed
            // afterwards.
            ChangePanelItemSize(pnlSettings);
        }

        private void menuAutoLogin_Click(object sender, EventArgs e)
        {
            UCSettingsMenuItem ucMenuItem = sender as UCSettingsMenuItem;
            if (ucMenuItem.Focused)
            {
                // When checked, saves the current uid and pwd for SystemConfig.activeindex; when
                // unchecked, removes that saved entry.
                Main.SaveAutoLog(Main.uid, Main.pwd, SystemConfig.activeindex);
                return;
            }
            else
                Main.RemoveAutoLog(SystemConfig.activeindex);
        }

        private void menuAutoRun_Click(object sender, EventArgs e)
        {
            UCSettingsMenuItem ucMenuItem = sender as UCSettingsMenuItem;
            Main.SetAutoRun(ucMenuItem.Focused);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Asks for confirmation, and only Yes ends the message loop.
            if (DallaTix.App_Code.Utility.ShowQuestion("是否要退出程序？", "退出") == DialogResult.Yes)
                Application.ExitThread();
        }

        private void menuLoginParameters_Click(object sender, EventArgs e)
        {
            // This row's button is hidden, so its Focused state never toggles and every click
            // opens the modal dialog.
            Param frm = new Param();
            frm.ShowDialog();
        }

        private void menuUserCenterGuide_Click(object sender, EventArgs e)
        {
            if (OnUserCenterGuideClick != null)
                OnUserCenterGuideClick(sender, e);
        }


        private void UCSettings_MouseWheel(object sender, MouseEventArgs e)
        {
            Point currentMousePoint = new Point(e.X, e.Y);
            Rectangle rect = this.Bounds;
            if (rect.Contains(Control.MousePosition)
                 || pnlSettings.RectangleToScreen(pnlSettings.DisplayRectangle).Contains(currentMousePoint))
            {
                // AutoScrollPosition is set with positive offsets, so the new offset is the
                // current scroll value minus Delta. A value of 200 with one notch up (Delta 120)
                // gives 80; one notch down (Delta -120) gives 320.
                pnlSettings.AutoScrollPosition = new Point(pnlSettings.AutoScrollPosition.X,
                    pnlSettings.VerticalScroll.Value - e.Delta);
            }
        }
       
        private void ChangePanelItemSize(Panel pnl)
        {
            // This covers every control in the panel, including the fixed menu rows; all become
            // 218x40 while the scrollbar shows.
            Size size = pnl.VerticalScroll.Visible ? ScollSize : NormalSize;
            foreach (Control ctl in pnl.Controls)
            {
                ctl.Size = size;
            }
        }

        private void InitBrowserChildNodes()
        {
            string originalBrowserName = GetOriginalBrowserName();
            int addIndex = 0;
            _browserChildNodesList.Clear();
            UCSettingsMenuItem itemDefault = new UCSettingsMenuItem();
            itemDefault.BackColor = SkinConfig.browsers_BackColor;
            itemDefault.ButtonVisible = true;
            // SetDefinedBrowser writes this empty Tag when the default-browser row is chosen.
            itemDefault.Tag = string.Empty;
            itemDefault.Content = "用默认浏览器打开";
            itemDefault.FocusedImage = SkinConfig.browsers_FocusedImage;
            itemDefault.NormalImage = SkinConfig.browsers_NormalImage;
            // addIndex++ advances after use, so the default row takes y=41 and later rows take 82,
            // 123 and so on.
            itemDefault.Location = new Point(START_X, START_Y + ITEM_HEIGHT * addIndex++);
            itemDefault.Size = NormalSize;
            itemDefault.OnButtonClick += new EventHandler(SetDefinedBrowser);
            // Focused only when the saved name is blank, including when reading it failed and
            // returned empty.
            itemDefault.Focused = String.IsNullOrEmpty(originalBrowserName.Trim());
            itemDefault.IsRadioButton = true;
            _browserChildNodesList.Add(itemDefault);

            if (Main.browsers == null) return;

            for (int i = 0; i < Main.browsers.Count; i++)
            {
                try
                {
                    UCSettingsMenuItem item = new UCSettingsMenuItem();
                    item.BackColor = SkinConfig.browsers_BackColor;
                    item.ButtonVisible = true;
                    item.Tag = Main.browsers[i].name;
                    item.Content = "用" + Main.browsers[i].name + "打开"; ;
                    item.FocusedImage = SkinConfig.browsers_FocusedImage;
                    item.NormalImage = SkinConfig.browsers_NormalImage;
                    item.Location = new Point(START_X, START_Y + ITEM_HEIGHT * addIndex++);
                    item.Size = NormalSize;
                    item.OnButtonClick += new EventHandler(SetDefinedBrowser);

                    // Matching is by substring of the saved name within the row text. When no name
                    // is saved, these rows stay unfocused.
                    if (!String.IsNullOrEmpty(originalBrowserName.Trim()))
                        item.Focused = item.Content.Contains(originalBrowserName.Trim()) ? true : false;
                    item.IsRadioButton = true;
                    _browserChildNodesList.Add(item);
                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Radio rows raise this only when they were unfocused, so the clicked row is now focused.
        /// Re-picking the current row (compared case-insensitively by text) does nothing; otherwise
        /// the previous row is unfocused and the new row's Tag is saved.
        /// </summary>
        private void SetDefinedBrowser(object sender, EventArgs e)
        {
            UCSettingsMenuItem menu = sender as UCSettingsMenuItem;
            if (_currentBrowser != null && String.Compare(_currentBrowser.Content, menu.Content, true) == 0)
                return;
            if (_currentBrowser != null) _currentBrowser.Focused = false;
            _currentBrowser = menu;
            WriteDefaultBrowserNameXml(menu.Tag.ToString().Trim());
        }

        private string GetOriginalBrowserName()
        {
            try
            {
                lock (token)
                {
                    return ReadConfig.GetBrowserName();
                }
            }
            catch (Exception exp)
            {
                // Errors are shown and turned into an empty name, which leaves the default row
                // focused.
                MessageBox.Show(exp.Message);
                return string.Empty;
            }
        }

        private void WriteDefaultBrowserNameXml(string browserName)
        {
            try
            {
                lock (token)
                {
                    ReadConfig.WriteDefaultBrowserNameXml(browserName);
                }
            }
            catch (Exception exp)
            {
                // Write errors are only shown, and the row stays selected on screen even if saving
                // failed.
                MessageBox.Show(exp.Message);
            }
        }
    }
}
