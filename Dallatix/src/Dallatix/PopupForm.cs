/*
 * Runs a borderless popup that grows upward from the bottom-right of the screen, lists menu
 * entries from Main under Common, Release and Test tabs plus a search view, and opens the chosen
 * entry's link in a browser. ShowUI starts a state machine over InformStyle, timerUIControl_Tick
 * advances it, and Deactivate and NavigateToUrl hide the form and reset it to Vanish. Common
 * entries are kept in _commonList and in CommonMenus.xml beside the executable, and each toggle
 * updates the list, the file and pnlCommon together. A click opens the entry at once when
 * Main.IsKeyValid holds; otherwise the link waits in _waitingUrl while Main.Login runs, and
 * SecondLoginSucceed opens it when it receives status 10.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DallaTix.Controls;
using System.IO;
using log4net;
using System.Web;
using System.Linq;
using DallaTix.App_Code;

namespace DallaTix
{
    public partial class PopupForm : Form
    {

        /// <summary>
        /// Animation states. Vanish is hidden and idle, Displaying grows the form on each 15 ms
        /// tick, Display is fully shown and waiting for the pointer to leave, and Vanishing is
        /// reached once the timer has been stopped after the pointer left.
        /// </summary>
        protected enum InformStyle
        {
            Vanish,
            Display,
            Displaying,
            Vanishing,
        };

        /// <summary>
        /// Tick interval in milliseconds while the form grows; also the polling interval once the
        /// first hide check has run.
        /// </summary>
        private const int INTERVAL_SHOW = 15;
        /// <summary>
        /// Delay in milliseconds, after the form is fully shown or ShowUI is called again, before
        /// the pointer is first checked.
        /// </summary>
        private const int INTERVAL_HIDE = 3000;
        /// <summary>
        /// Pixels added to the height and taken from the top on each animation tick.
        /// </summary>
        private const int FORM_INCREACE_STEP = 30;
        private const int MARGIN = 0;
        private const int LEFT = 0;
        private const int TOP = 0;

        private const string TEST_STRING = "测试";

        private PopupForm.InformStyle InfoStyle;
        /// <summary>
        /// Final bounds of the fully shown form, computed once in the constructor from the working
        /// area of the screen the form is on.
        /// </summary>
        private Rectangle Rect;
        /// <summary>
        /// Set by MouseMove on the form or on pnlCommon and cleared by the form's MouseLeave; while
        /// it is true the Display tick never moves to Vanishing.
        /// </summary>
        private bool isMouseMove;
        /// <summary>
        /// Tab label that is currently highlighted; null while search results are shown, which
        /// PopupForm_MouseWheel uses to scroll pnlSearch.
        /// </summary>
        private LabelEx _activedTab;
        /// <summary>
        /// Backing field for Instance; it is static, so one form is shared for the whole process.
        /// </summary>
        private static PopupForm _frmPopup = null;
        /// <summary>
        /// Menu item last right-clicked, read and then cleared by menuOpen_Click.
        /// </summary>
        private UCMenuItem _currentMenu;
        /// <summary>
        /// Waiting window that shows the pending link while a second login runs; SecondLoginSucceed
        /// hides it again.
        /// </summary>
        private Message _msgform = new Message();

        /// <summary>
        /// Link held back until SecondLoginSucceed reports status 10; reset to null once it has
        /// been opened.
        /// </summary>
        private string _waitingUrl = string.Empty;
        /// <summary>
        /// Browser executable chosen from the item context menu; when it is empty, NavigateToUrl
        /// falls back to the configured browser path.
        /// </summary>
        private string _waitingBrowsers = string.Empty;

        protected InformStyle InfoState
        {
            get { return this.InfoStyle; }
            set { this.InfoStyle = value; }
        }

        /// <summary>
        /// Credentials passed to Main.Login when a click needs a fresh login.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Item widths used by ChangePanelItemSize: 240 when there is no scrollbar and 220 to leave
        /// room for one. Only Width is applied.
        /// </summary>
        private Size NormalSize = new Size(240, 39);
        private Size ScollSize = new Size(220, 39);
        /// <summary>
        /// Common entries in memory, the same NavigateEx objects held in Main's release and test
        /// dictionaries, compared by trimmed upper-case ProjectName.
        /// </summary>
        private List<NavigateEx> _commonList = new List<NavigateEx>();

        public PopupForm()
        {
            InitializeComponent();

            // Links each tab label to its panel. lblSettings keeps a null AttachedPanel, so
            // SettingsTab_Click raises ucSettings itself.
            this.lblCommon.AttachedPanel = this.pnlCommon;
            this.lblRelease.AttachedPanel = this.pnlRelease;
            this.lblTest.AttachedPanel = this.pnlTest;
            this.lblCommon.Click += new EventHandler(Tab_Click);
            this.lblRelease.Click += new EventHandler(Tab_Click);
            this.lblTest.Click += new EventHandler(Tab_Click);
            this.lblSettings.Click += new EventHandler(SettingsTab_Click);
            this.ucSettings.OnUserCenterGuideClick += new EventHandler(UserCenterGuid_Click);

            // SkinConfig values replace the colours, images and fonts set in InitializeComponent,
            // so the designer values only hold until this point.
            this.BackgroundImage = SkinConfig.PopupForm_BackgroundImage;
            this.pnlTop.BackColor = SkinConfig.pnlTop_BackColor;
            this.btnSearch.BackColor = SkinConfig.btnSearch_BackColor;
            this.btnSearch.Image = SkinConfig.btnSearch_Image;
            this.lblCover.BackColor = SkinConfig.lblCover_BackColor;
            this.lblCover.ForeColor = SkinConfig.lblCover_ForeColor;
            this.lblCover.Font = new Font(SkinConfig.lblCover_Font_FamilyName, SkinConfig.lblCover_Font_Size);
            this.txtSearch.BackColor = SkinConfig.txtSearch_BackColor;
            this.txtSearch.ForeColor = SkinConfig.txtSearch_ForeColor;
            this.txtSearch.Font = new Font(SkinConfig.txtSearch_Font_FamilyName, SkinConfig.txtSearch_Font_Size);
            this.lblCommon.Font = new Font(SkinConfig.LabelEx_Font_FamilyName, SkinConfig.LabelEx_Font_Size);
            this.lblCommon.BackColor = SkinConfig.LabelEx_NormalBackColor;
            this.lblCommon.ForeColor = SkinConfig.LabelEx_ForeColor;
            this.lblRelease.Font = new Font(SkinConfig.LabelEx_Font_FamilyName, SkinConfig.LabelEx_Font_Size);
            this.lblRelease.BackColor = SkinConfig.LabelEx_NormalBackColor;
            this.lblRelease.ForeColor = SkinConfig.LabelEx_ForeColor;
            this.lblTest.Font = new Font(SkinConfig.LabelEx_Font_FamilyName, SkinConfig.LabelEx_Font_Size);
            this.lblTest.BackColor = SkinConfig.LabelEx_NormalBackColor;
            this.lblTest.ForeColor = SkinConfig.LabelEx_ForeColor;
            this.lblSettings.BackColor = SkinConfig.LabelEx_NormalBackColor;
            this.lblSettings.Image = SkinConfig.LabelEx_NormalImage;
            this.lblSettings.NormalImage = SkinConfig.LabelEx_NormalImage;
            this.lblSettings.FocusedImage = SkinConfig.LabelEx_FocusedImage;
            this.pnlSearch.BackColor = SkinConfig.panel_BackColor;
            this.pnlCommon.BackColor = SkinConfig.panel_BackColor;
            this.pnlTest.BackColor = SkinConfig.panel_BackColor;
            this.pnlRelease.BackColor = SkinConfig.panel_BackColor;
            this.ucSettings.BackColor = SkinConfig.panel_BackColor;

            // Keeps the animation idle until ShowUI starts it.
            this.timerUIControl.Stop();
            // Anchors the popup one pixel inside the bottom-right corner of the working area. For
            // example, a working area with Right 1920 and Bottom 1040 and a 242x490 form gives
            // Rect at (1677, 549).
            Rectangle workingArea = System.Windows.Forms.Screen.GetWorkingArea(this);
            this.Rect = new Rectangle(workingArea.Right - this.Width - 1, workingArea.Bottom - this.Height - 1, this.Width, this.Height);

            // Wheel scrolling is routed by hand to the visible panel in PopupForm_MouseWheel.
            this.MouseWheel += new MouseEventHandler(PopupForm_MouseWheel);

            // Clips each tooltip to the region PictureUtility.GetRegion derives from its
            // background image.
            ucToolTip1.Region = PictureUtility.GetRegion(ucToolTip1.BackgroundImage);
            ucToolTip2.Region = PictureUtility.GetRegion(ucToolTip2.BackgroundImage);
        }

        /// <summary>
        /// Creates the popup on the first call and returns that same instance afterwards; hiding
        /// the form does not cause it to be recreated.
        /// </summary>
        public static PopupForm Instance()
        {
            if (_frmPopup == null)
            {
                _frmPopup = new PopupForm();
            }
            return _frmPopup;
        }

        private void PopupForm_Load(object sender, EventArgs e)
        {
            this.TopMost = true;
            this.ucToolTip2.SendToBack();
            // Copies the startup options from Main into the settings view.
            this.ucSettings.AutoRun = Main.IsAutorun;
            this.ucSettings.AutoLogin = Main.IsAutoLogin;
            // Common is the starting tab.
            lblCommon.Focused = true;
            this._activedTab = lblCommon;
            if (Main.browsers != null)
            {
                for (int i = 0; i < Main.browsers.Count; i++)
                {
                    try
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem();
                        // Tag carries the browser path that menuOpen_Click copies into
                        // _waitingBrowsers.
                        item.Tag = Main.browsers[i].path;
                        item.Text = "用" + Main.browsers[i].name + "打开";
                        item.Click += new EventHandler(menuOpen_Click);
                        // Inserting at index 1 keeps the designer's menuOpen first. Because each
                        // insert goes to index 1, the browsers end up in reverse order of
                        // Main.browsers; for example, browsers A and B give menuOpen, B, A.
                        this.menuItemsShortcuts.Items.Insert(1, item);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            // The flag is cleared before the first load, so SecondLoginSucceed reloads the panels
            // only if it becomes true again later.
            Main.UpdateUI = false;
            LoadReleaseMenuItems();
            LoadTestMenuItems();
            // Common entries come from CommonMenus.xml and mark the matching shared NavigateEx
            // objects as Focused.
            LoadCommonMenuItemsFromXML();
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // An empty box disables itself, brings the cover label back in front and sends the
            // search results behind the tab panels.
            if (string.IsNullOrEmpty(this.txtSearch.Text))
            {
                this.txtSearch.Enabled = false;
                this.lblCover.Visible = true;
                this.lblCover.BringToFront();
                this.pnlSearch.SendToBack();
                return;
            }

            // Search mode drops the tab highlight and sets _activedTab to null so that wheel
            // events target pnlSearch.
            if (this._activedTab != null)
            {
                this._activedTab.Focused = false;
            }
            this._activedTab = null;
            this.pnlSearch.BackColor = SkinConfig.panel_BackColor;

            // Case-insensitive substring match on ProjectName with the query trimmed; for example,
            // typing " ab" finds "MyABC" but not "A-B". The panel is rebuilt on every keystroke.
            var finds = Main.allMenuList.Where(X => X.ProjectName.ToUpper().Contains(this.txtSearch.Text.Trim().ToUpper())).ToList();
            this.LoadMenuItemsToPanel(this.pnlSearch, finds);
            this.pnlSearch.BringToFront();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            if (Utility.ShowQuestion("是否要退出程序？", "退出") == DialogResult.Yes)
            {
                // After the user confirms, ExitThread ends the message loop of the calling thread.
                Application.ExitThread();
            }
        }

        private void PopupForm_MouseWheel(object sender, MouseEventArgs e)
        {
            // Converts the event position to screen coordinates by adding the form's location. The
            // form has no border, so its client origin and its location coincide.
            Point point = new Point(e.X, e.Y);
            Point screenLocation = this.Location;
            point.Offset(screenLocation.X, this.Location.Y);
            if (this._activedTab == null)
            {
                // The pointer position matters only while searching; otherwise the wheel scrolls
                // the active tab's panel wherever the pointer is.
                if (this.pnlSearch.RectangleToScreen(this.pnlSearch.DisplayRectangle).Contains(point))
                {
                    // AutoScrollPosition is set with a positive offset built from the current
                    // VerticalScroll.Value. For example, a value of 200 with a wheel delta of 120
                    // scrolls to 80.
                    this.pnlSearch.AutoScrollPosition = new Point(this.pnlSearch.AutoScrollPosition.X, this.pnlSearch.VerticalScroll.Value - e.Delta);
                    return;
                }
            }

            // When the Settings tab is active, none of these branches match and the wheel does
            // nothing.
            if (this.lblCommon.Focused)
            {
                this.pnlCommon.AutoScrollPosition = new Point(this.pnlCommon.AutoScrollPosition.X, this.pnlCommon.VerticalScroll.Value - e.Delta);
            }
            else if (this.lblRelease.Focused)
            {
                this.pnlRelease.AutoScrollPosition = new Point(this.pnlRelease.AutoScrollPosition.X, this.pnlRelease.VerticalScroll.Value - e.Delta);
            }
            else if (this.lblTest.Focused)
            {
                this.pnlTest.AutoScrollPosition = new Point(this.pnlTest.AutoScrollPosition.X, this.pnlTest.VerticalScroll.Value - e.Delta);
            }
        }

        /// <summary>
        /// Shared by the Common, Release and Test labels: it unhighlights the old tab and
        /// highlights the clicked one.
        /// </summary>
        private void Tab_Click(object sender, EventArgs e)
        {
            if (this._activedTab != null)
            {
                this._activedTab.Focused = false;
            }
            this._activedTab = sender as LabelEx;
            this._activedTab.Focused = true;
        }

        private void SettingsTab_Click(object sender, EventArgs e)
        {
            if (this._activedTab != null)
            {
                this._activedTab.Focused = false;
            }
            this._activedTab = sender as LabelEx;
            this._activedTab.Focused = true;
            // lblSettings has no attached panel, so the settings control is brought forward here.
            this.ucSettings.BringToFront();
        }

        private void lblCover_Click(object sender, EventArgs e)
        {
            // Swaps the cover label for the live text box. The box is enabled before Focus is
            // called, because a disabled control cannot take focus.
            this.lblCover.Visible = false;
            this.txtSearch.Enabled = true;
            this.txtSearch.Text = string.Empty;
            this.btnSearch.Enabled = true;
            this.txtSearch.Focus();
        }

        //*0:vanish,
        //*1:display
        public void ShowUI()
        {
            // Calls made while Displaying or Vanishing match no case and change nothing.
            switch (this.InfoState)
            {
                case PopupForm.InformStyle.Vanish:
                    this.InfoState = PopupForm.InformStyle.Displaying;
                    // Starts at the bottom edge of Rect with zero height; timerUIControl_Tick then
                    // grows the form upward.
                    this.SetBounds(this.Rect.X, this.Rect.Y + this.Rect.Height, this.Rect.Width, 0);
                    this.TopMost = true;
                    this.timerUIControl.Interval = PopupForm.INTERVAL_SHOW;
                    this.timerUIControl.Start();
                    this.Show();
                    break;
                case PopupForm.InformStyle.Display:
                    // When the form is already shown, this restarts the 3000 ms wait so the hide
                    // check is put off.
                    this.timerUIControl.Stop();
                    this.timerUIControl.Interval = PopupForm.INTERVAL_HIDE;
                    this.timerUIControl.Start();
                    break;
            }
        }
        #region 紧耦合代码
        //紧耦合代码
        private void LoadReleaseMenuItems()
        {
            // Builds the grouped Release view from Main's group names and menu dictionary.
            this.LoadMenuItemsToPanel(this.pnlRelease, Main.releaseGroupList, Main.releaseMenuDic);
        }
        private void LoadTestMenuItems()
        {
            this.LoadMenuItemsToPanel(this.pnlTest, Main.testGroupList, Main.testMenuDic);
        }
        //紧耦合代码
        /// <summary>
        /// 加载最新收藏
        /// </summary>
        private void LoadCommonMenuItemsFromXML()
        {
            // Entries are read from CommonMenus.xml in the startup folder. Each MenuItem node
            // holds index, name and url children, so child 1 is the name written by
            // AddCommonMenuItem2Xml.
            string xmlPath = Path.Combine(Application.StartupPath, "CommonMenus.xml");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            XmlElement xmlEle = xmlDoc.DocumentElement;
            foreach (XmlNode node in xmlEle.ChildNodes)
            {
                // Reading stops at the first node that has no children; any later nodes are
                // ignored.
                if (node.ChildNodes.Count == 0)
                {
                    break;
                }
                NavigateEx itemMenu = null;
                string name = node.ChildNodes[1].InnerText;
                // A release entry wins when a name is in both dictionaries, and names found in
                // neither are skipped. Focused = true marks the shared entry as common, which
                // btnCommon_MouseMove and MenuItemCommonChanged both read.
                if (Main.releaseMenuDic.ContainsKey(name))
                {
                    itemMenu = Main.releaseMenuDic[name];
                    itemMenu.Focused = true;
                }
                else if (Main.testMenuDic.ContainsKey(name))
                {
                    itemMenu = Main.testMenuDic[name];
                    itemMenu.Focused = true;
                }
                // _commonList is not cleared on reload, so this check keeps a second load from
                // adding entries twice; for example, "Abc " and "ABC" count as one.
                if (itemMenu != null && !_commonList.Exists(m => m.ProjectName.Trim().ToUpper() == itemMenu.ProjectName.Trim().ToUpper()))
                {
                    _commonList.Add(itemMenu);
                }
            }
            this.LoadMenuItemsToPanel(this.pnlCommon, _commonList);
        }

        /// <summary>
        /// 加载列表常用菜单
        /// </summary>
        /// <param name="pnl"></param>
        /// <param name="menus"></param>
        private void LoadMenuItemsToPanel(Panel pnl, List<NavigateEx> menus)
        {
            //Release_Common_pnl
            foreach (Control ctr in pnl.Controls.Cast<Control>().ToList())
            {
                // Iterating a copied list lets each child be detached and disposed without
                // changing the collection being enumerated; Clear then empties whatever remains.
                ctr.Parent = null;
                ctr.Dispose();
            }
            pnl.Controls.Clear();
            int _number = 0;
            UCMenuItem ucMenu;
            foreach (var item in menus)
            {
                ucMenu = new UCMenuItem(item);
                ucMenu.Name = item.ProjectName;
                ucMenu.UCMenuItem_MouseLeave_BackColor = pnl.BackColor;
                // Every item shares menuItemsShortcuts, and MenuItemRightMouse_Click records which
                // item was right-clicked so the menu knows its target.
                ucMenu.ContextMenuStrip = this.menuItemsShortcuts;

                // Items are stacked at their own height times their index; if each item is 39
                // high, the third one sits at y 78.
                ucMenu.Location = new Point(0, ucMenu.Height * _number);
                ucMenu.OnMenuItemCommonChanged += new UCMenuItem.MenuItemCommonChanged(MenuItemCommonChanged);
                ucMenu.OnMenuItemClick += new EventHandler(MenuItem_Click);
                ucMenu.OnRightMouseButtonsClick += new EventHandler(MenuItemRightMouse_Click);
                ucMenu.btnCommon.MouseMove += new MouseEventHandler(btnCommon_MouseMove);
                ucMenu.btnCommon.MouseLeave += new EventHandler(btnCommon_MouseLeave);
                pnl.Controls.Add(ucMenu);
                _number++;
            }
            // After all items are added, their widths are fitted to whether the panel's vertical
            // scrollbar is showing.
            this.ChangePanelItemSize(pnl);
        }

        private void LoadMenuItemsToPanel(Panel pnl, List<string> groups, Dictionary<string, NavigateEx> menus)
        {
            //Release_Group_pnl
            foreach (Control ctr in pnl.Controls.Cast<Control>().ToList())
            {
                ctr.Parent = null;
                ctr.Dispose();
            }
            pnl.Controls.Clear();
            int i = 0;
            // Each group adds a 40 px header and, right after it, a hidden container. Because i is
            // incremented before the container is placed, the next header takes the same y as the
            // hidden container. For example, group A with three items and group B give header A at
            // y 0, container A at y 40 with height 121, header B at y 40 and container B at y 80.
            int itemGroupHeight = 40;
            foreach (var groupName in groups)
            {
                var groupMenu = new UCSettingsMenuItem();
                groupMenu.Location = new Point(0, itemGroupHeight * i);
                groupMenu.BackColor = pnl.BackColor;
                groupMenu.NormalImage = SkinConfig.groupMenuItem_NormalImage;
                groupMenu.FocusedImage = SkinConfig.groupMenuItem_FocusedImage;
                groupMenu.Height = itemGroupHeight;
                groupMenu.Content = groupName;
                // Both the header's button and its body toggle the group.
                groupMenu.OnButtonClick += new EventHandler(groupMenu_Click);
                groupMenu.OnMenuItemClick += new EventHandler(groupMenu_Click);
                pnl.Controls.Add(groupMenu);
                i++;

                var containerPanel = new Panel();
                pnl.Controls.Add(containerPanel);
                int j = 0;
                int itemHeight = 40;
                // Items whose GroupName matches no listed group do not appear in this panel; order
                // follows the dictionary's Values enumeration.
                foreach (var item in menus.Values.Where(X => X.GroupName == groupName))
                {
                    var ucMenu = new UCMenuItem(item);
                    ucMenu.Location = new Point(0, itemHeight * j);
                    ucMenu.UCMenuItem_MouseLeave_BackColor = SkinConfig.groupUCMenuItem_MouseMove_BackColor;
                    ucMenu.Name = item.ProjectName;
                    ucMenu.Height = itemHeight;
                    ucMenu.ContextMenuStrip = this.menuItemsShortcuts;
                    ucMenu.OnMenuItemCommonChanged += new UCMenuItem.MenuItemCommonChanged(MenuItemCommonChanged);
                    ucMenu.OnMenuItemClick += new EventHandler(MenuItem_Click);
                    ucMenu.OnRightMouseButtonsClick += new EventHandler(MenuItemRightMouse_Click);
                    ucMenu.btnCommon.MouseMove += new MouseEventHandler(btnCommon_MouseMove);
                    ucMenu.btnCommon.MouseLeave += new EventHandler(btnCommon_MouseLeave);
                    containerPanel.Controls.Add(ucMenu);
                    j++;
                }
                var lblSpliter = new Label();
                lblSpliter.BackColor = SkinConfig.panel_Spliter;
                // A 1 px splitter sits under the last item, and the container height covers the
                // items plus this line, 40*j+1.
                lblSpliter.Location = new Point(0, itemHeight * j);
                lblSpliter.Height = 1;
                containerPanel.Controls.Add(lblSpliter);
                // The container is named after its group so that groupMenu_Click can find it
                // through the header's Content.
                containerPanel.Name = groupName;
                containerPanel.Location = new Point(0, itemGroupHeight * i);
                containerPanel.Height = itemHeight * j + lblSpliter.Height;
                // Groups start collapsed.
                containerPanel.Visible = false;
            }
            this.ChangePanelItemSize(pnl);
        }
        #endregion

        private void btnCommon_MouseLeave(object sender, EventArgs e)
        {
            // Hides both tooltips behind the other controls once the pointer leaves a common
            // button.
            ucToolTip1.SendToBack();
            ucToolTip2.SendToBack();
        }

        private void btnCommon_MouseMove(object sender, MouseEventArgs e)
        {
            // The sender is the btnCommon PictureBox inside a UCMenuItem; its entry's Focused flag
            // picks the tooltip text.
            var pctBox = sender as PictureBox;
            var ucMenu = pctBox.Parent as UCMenuItem;
            var point = this.PointToClient(pctBox.PointToScreen(pctBox.Location));
            int mousePointY = point.Y;
            // In the top 100 px of the form the first tooltip is placed 28 px below the button;
            // elsewhere the second one is placed 32 px above it.
            if (mousePointY < 100)
            {
                this.ucToolTip1.Location = new Point(pctBox.Location.X - 46, mousePointY + 28);
                this.ucToolTip1.LaTipString.Text = ucMenu.Datasource.Focused ? "取消常用" : "添加常用";
                this.ucToolTip1.SetLaTipString_Y(12);
                this.ucToolTip1.BringToFront();
            }
            else
            {
                this.ucToolTip2.Location = new Point(pctBox.Location.X - 46, mousePointY - 32);
                this.ucToolTip2.LaTipString.Text = ucMenu.Datasource.Focused ? "取消常用" : "添加常用";
                this.ucToolTip2.SetLaTipString_Y(7);
                this.ucToolTip2.BringToFront();
            }
        }

        /// <summary>
        /// Items in every panel raise this with their shared entry, but only pnlCommon and
        /// CommonMenus.xml are updated.
        /// </summary>
        private void MenuItemCommonChanged(NavigateEx datasource)
        {
            if (datasource.Focused)
            {
                // The duplicate check ignores case and surrounding spaces, so adding an entry that
                // is already common only refits the widths.
                if (!_commonList.Exists(X => X.ProjectName.Trim().ToUpper() == datasource.ProjectName.Trim().ToUpper()))
                {
                    _commonList.Add(datasource);
                    this.AddCommonMenuItem2Xml(datasource);
                    var ucMenu = new UCMenuItem(datasource);
                    ucMenu.Name = datasource.ProjectName;
                    if (this.pnlCommon.Controls.Count == 0)
                    {
                        ucMenu.Location = new Point(0, 0);
                    }
                    else
                    {
                        // Appends the item below the last control, at that control's y plus the
                        // new item's height; for example, a last item at 78 with height 39 gives
                        // 117.
                        ucMenu.Location = new Point(0, this.pnlCommon.Controls[this.pnlCommon.Controls.Count - 1].Location.Y + ucMenu.Height);
                    }
                    ucMenu.UCMenuItem_MouseLeave_BackColor = this.pnlCommon.BackColor;
                    ucMenu.ContextMenuStrip = this.menuItemsShortcuts;
                    ucMenu.OnMenuItemCommonChanged += new UCMenuItem.MenuItemCommonChanged(MenuItemCommonChanged);
                    ucMenu.OnMenuItemClick += new EventHandler(MenuItem_Click);
                    ucMenu.OnRightMouseButtonsClick += new EventHandler(MenuItemRightMouse_Click);
                    ucMenu.btnCommon.MouseMove += new MouseEventHandler(btnCommon_MouseMove);
                    ucMenu.btnCommon.MouseLeave += new EventHandler(btnCommon_MouseLeave);
                    this.pnlCommon.Controls.Add(ucMenu);
                }
                this.ChangePanelItemSize(pnlCommon);
            }
            else
            {
                // Removal drops every match from the list, removes the first matching XML node,
                // and then closes the gap in pnlCommon.
                this._commonList.RemoveAll(X => X.ProjectName.Trim().ToUpper() == datasource.ProjectName.Trim().ToUpper());
                this.RemoveCommonMenuItem2Xml(datasource);
                Control ctr = null;
                // Once the control named after the entry is found, every later control moves up by
                // its height. This match uses the exact ProjectName, unlike the case-insensitive
                // list check.
                for (int i = 0; i < this.pnlCommon.Controls.Count; i++)
                {
                    if (ctr != null)
                    {
                        this.pnlCommon.Controls[i].Location = new Point(this.pnlCommon.Controls[i].Location.X, this.pnlCommon.Controls[i].Location.Y - ctr.Height);
                    }
                    else if (this.pnlCommon.Controls[i].Name == datasource.ProjectName)
                    {
                        ctr = this.pnlCommon.Controls[i];
                    }
                }
                this.pnlCommon.Controls.Remove(ctr);
                ctr.Dispose();
                // Sends the lower tooltip back once its item is gone.
                this.ucToolTip2.SendToBack();
            }
        }

        /// <summary>
        /// Toggles a group's container, taking groupMenu.Focused as the new expanded state.
        /// </summary>
        private void groupMenu_Click(object sender, EventArgs e)
        {
            int height = 0;
            var groupMenu = sender as UCSettingsMenuItem;
            var pnl = groupMenu.Parent as Panel;
            // Walks the controls in the order they were added. Nothing before the matching
            // container moves; every control after it shifts by the container height, down when
            // expanding and up when collapsing. Expanding A in the earlier layout moves header B
            // from y 40 to 161.
            foreach (Control ctr in pnl.Controls)
            {
                if (height == 0)
                {
                    if (ctr.Name == groupMenu.Content)
                    {
                        height = ctr.Height;
                        ctr.Visible = groupMenu.Focused;
                    }
                }
                else
                {
                    if (groupMenu.Focused)
                    {
                        ctr.Location = new Point(ctr.Location.X, ctr.Location.Y + height);
                    }
                    else
                    {
                        ctr.Location = new Point(ctr.Location.X, ctr.Location.Y - height);
                    }
                }
            }
            this.ChangePanelItemSize(pnl);
        }

        /// <summary>
        /// 元素高度随着中间区域的VerticalScroll显示变化而变化
        /// </summary>
        /// <param name="pnl"></param>
        private void ChangePanelItemSize(Panel pnl)
        {
            if (pnl == null)
            {
                return;
            }
            // Only the top level and one nested level of panels are resized; deeper controls keep
            // their widths.
            var size = pnl.VerticalScroll.Visible ? ScollSize : NormalSize;

            foreach (Control ctr in pnl.Controls)
            {
                ctr.Width = size.Width;
                if (ctr is Panel)
                {
                    foreach (Control item in ctr.Controls)
                    {
                        item.Width = size.Width;
                    }
                }
            }
        }

        /// <summary>
        /// With a valid key the link opens at once; otherwise the login is queued through
        /// BeginInvoke and the link is kept for SecondLoginSucceed.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            var uc = sender as UCMenuItem;
            string url = uc.Datasource.ProjectLink;
            if (Main.IsKeyValid)
            {
                this.NavigateToUrl(url);
                // Clearing _waitingBrowsers here means a browser picked from the context menu
                // applies to this one navigation only.
                _waitingUrl = null;
                _waitingBrowsers = null;
                return;
            }
            // _waitingBrowsers is left untouched on this path, so a browser chosen through
            // menuOpen_Click still applies when SecondLoginSucceed opens the link.
            this.BeginInvoke(new MethodInvoker(delegate
            {
                _waitingUrl = url;
                _msgform.ShowUrl(url);
                Main.SecondLogin = true;
                Main.Login(this.UserName, this.Password, "");
            }));
        }

        /// <summary>
        /// Follows the same flow as MenuItem_Click, using a fixed user-center address instead of an
        /// item's link.
        /// </summary>
        private void UserCenterGuid_Click(object sender, EventArgs e)
        {
            string url = "http://user.portal.example/index";
            if (Main.IsKeyValid)
            {
                this.NavigateToUrl(url);
                _waitingUrl = null;
                _waitingBrowsers = null;
                return;
            }
            this.BeginInvoke(new MethodInvoker(delegate
            {
                _waitingUrl = url;
                _msgform.ShowUrl(url);
                Main.SecondLogin = true;
                Main.Login(this.UserName, this.Password, "");
            }));
        }

        private void MenuItemRightMouse_Click(object sender, EventArgs e)
        {
            _currentMenu = sender as UCMenuItem;
        }

        /// <summary>
        /// Opens the right-clicked item. The designer's menuOpen item has no Tag, which gives an
        /// empty browser path and therefore the configured browser; the items added in
        /// PopupForm_Load carry a browser path.
        /// </summary>
        private void menuOpen_Click(object sender, EventArgs e)
        {
            if (this._currentMenu == null)
            {
                return;
            }

            var item = sender as ToolStripMenuItem;
            this._waitingBrowsers = item.Tag == null ? string.Empty : item.Tag.ToString();
            this.MenuItem_Click(this._currentMenu, null);
            this._currentMenu = null;
        }

        private void menuUserCenterGuide_Click(object sender, EventArgs e)
        {
            this.UserCenterGuid_Click(sender, e);
        }

        private void OnSystemExit(object sender, EventArgs e)
        {
            if (Utility.ShowQuestion("是否要退出程序？", "退出") == DialogResult.Yes)
            {
                Application.ExitThread();
            }
        }

        /// <summary>
        /// Can be called from any thread; it reposts itself to the UI thread with BeginInvoke
        /// before touching controls.
        /// </summary>
        public void SecondLoginSucceed(int loginStatus, string message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<int, string>(SecondLoginSucceed), loginStatus, message);
                return;
            }

            // Status 10 is the only status that proceeds; any other status shows the message and
            // hides the waiting window.
            if (loginStatus == 10)
            {
                _msgform.Hide();
                if (!string.IsNullOrWhiteSpace(_waitingUrl))
                {
                    this.NavigateToUrl(_waitingUrl);
                    _waitingUrl = null;
                    _waitingBrowsers = null;
                    // Reloads all three panels when the update flag is set, and does so only after
                    // a successful navigation.
                    if (Main.UpdateUI)
                    {
                        Main.UpdateUI = false;
                        this.LoadReleaseMenuItems();
                        this.LoadTestMenuItems();
                        this.LoadCommonMenuItemsFromXML();
                    }
                }
                else
                {
                    MessageBox.Show("点击的网址为空，请重新登录系统！");
                }
            }
            else
            {
                MessageBox.Show("请稍后再尝试，可能出现短暂网络不良\r\n" + message);
                this._msgform.Hide();
            }
        }

        private void NavigateToUrl(string url)
        {
            try
            {
                // The link is wrapped into SystemConfig.LogPath, with the session and the target
                // both URL-encoded.
                var path = SystemConfig.LogPath + "?session=" + HttpUtility.UrlEncode(Main.Session) + "&url=" + HttpUtility.UrlEncode(url);

                // A browser picked from the context menu takes precedence over the configured one.
                // With neither, Process.Start hands the address to the shell's default handler.
                var browserPath = string.IsNullOrEmpty(this._waitingBrowsers) ? ReadConfig.GetBrowserPath() : this._waitingBrowsers;
                if (string.IsNullOrEmpty(browserPath))
                {
                    System.Diagnostics.Process.Start(path);
                }
                else
                {
                    System.Diagnostics.Process.Start(browserPath, path);
                }
                // On success the popup hides and resets to Vanish so the next ShowUI animates
                // again; on failure it stays visible.
                this.timerUIControl.Stop();
                this.InfoState = PopupForm.InformStyle.Vanish;
                this.Hide();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("打开浏览器错误：{0}", ex.Message));
            }

            // Main.InvalidKey runs after both outcomes, success or failure.
            Main.InvalidKey();
        }


        /// <summary>
        /// Removes the first node whose name child matches, ignoring case and surrounding spaces,
        /// then saves and stops. The break is needed because the collection being enumerated has
        /// just changed.
        /// </summary>
        private void RemoveCommonMenuItem2Xml(NavigateEx datasource)
        {
            try
            {
                string xmlPath = Path.Combine(Application.StartupPath, "CommonMenus.xml");
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlPath);
                XmlElement xmlEle = xmlDoc.DocumentElement;
                foreach (XmlNode node in xmlEle.ChildNodes)
                {
                    // As in the loader, nodes after the first childless one are never checked.
                    if (node.ChildNodes.Count == 0)
                    {
                        break;
                    }
                    else if (string.Compare(node.ChildNodes[1].InnerText.Trim(), datasource.ProjectName.Trim(), true) == 0)
                    {
                        xmlEle.RemoveChild(node);
                        xmlDoc.Save(xmlPath);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Appends a MenuItem holding an empty index, the name and the url, in the child order
        /// LoadCommonMenuItemsFromXML reads. If the name already exists, it returns without saving.
        /// </summary>
        private void AddCommonMenuItem2Xml(NavigateEx datasource)
        {
            try
            {
                string xmlPath = Path.Combine(Application.StartupPath, "CommonMenus.xml");
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlPath);
                XmlElement xmlEle = xmlDoc.DocumentElement;
                foreach (XmlNode node in xmlEle.ChildNodes)
                {
                    if (node.ChildNodes.Count == 0)
                    {
                        break;
                    }
                    else if (string.Compare(node.ChildNodes[1].InnerText.Trim(), datasource.ProjectName.Trim(), true) == 0)
                    {
                        return;
                    }
                }

                XmlNode newMenuTitle = xmlDoc.CreateElement("MenuItem");
                XmlNode indexNode = xmlDoc.CreateElement("index");
                newMenuTitle.AppendChild(indexNode);
                XmlNode nameNode = xmlDoc.CreateElement("name");
                nameNode.InnerText = datasource.ProjectName;
                newMenuTitle.AppendChild(nameNode);
                XmlNode urlNode = xmlDoc.CreateElement("url");
                urlNode.InnerText = datasource.ProjectLink;
                newMenuTitle.AppendChild(urlNode);
                xmlEle.AppendChild(newMenuTitle);
                xmlDoc.Save(xmlPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void timerUIControl_Tick(object sender, EventArgs e)
        {
            switch (this.InfoState)
            {
                case PopupForm.InformStyle.Displaying:
                    // Grows by 30 px per tick while a full step still fits, then snaps to Rect.
                    // For a Rect height of 490 starting from 0, the heights go 30, 60, ..., 480,
                    // and the next tick snaps to 490.
                    if (this.Height <= this.Rect.Height - PopupForm.FORM_INCREACE_STEP)
                    {
                        this.SetBounds(this.Rect.X, this.Top - PopupForm.FORM_INCREACE_STEP,
                            this.Rect.Width, this.Height + PopupForm.FORM_INCREACE_STEP);
                        return;
                    }
                    this.timerUIControl.Stop();
                    this.SetBounds(this.Rect.X, this.Rect.Y, this.Rect.Width, this.Rect.Height);
                    this.InfoState = PopupForm.InformStyle.Display;
                    // After the 3000 ms wait, the Display branch polls every 15 ms.
                    this.timerUIControl.Interval = PopupForm.INTERVAL_HIDE;
                    this.timerUIControl.Start();
                    break;
                case PopupForm.InformStyle.Display:
                    this.timerUIControl.Stop();
                    this.timerUIControl.Interval = PopupForm.INTERVAL_SHOW;
                    // Leaves Display only when no mouse move has been flagged and the cursor is
                    // outside the form's bounds.
                    if (!this.isMouseMove)
                    {
                        if (!this.Bounds.Contains(Control.MousePosition))
                        {
                            this.InfoState = PopupForm.InformStyle.Vanishing;
                        }
                    }
                    this.timerUIControl.Start();
                    break;
                // Vanishing only stops the timer; the form stays where it is until Deactivate or
                // NavigateToUrl hides it and resets it to Vanish.
                case PopupForm.InformStyle.Vanishing:
                    this.timerUIControl.Stop();
                    break;
            }
        }

        private void PopupForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Once set, this flag stays true until the pointer leaves the form itself.
            this.isMouseMove = true;
        }

        private void PopupForm_MouseLeave(object sender, EventArgs e)
        {
            this.isMouseMove = false;
        }

        /// <summary>
        /// Losing activation while visible hides the form at once and resets it to Vanish, skipping
        /// any animation.
        /// </summary>
        private void PopupForm_Deactivate(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.timerUIControl.Stop();
                this.InfoState = PopupForm.InformStyle.Vanish;
                this.Hide();
            }
        }
    }
}
