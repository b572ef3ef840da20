/*
 * Builds the login window in code and drives one sign-in attempt at a time. Load restores the
 * remembered user name and may sign in automatically. DoLogin checks the fields and calls
 * Main.Login. Results come back through the ILoginForm methods, which queue their work onto the UI
 * thread with BeginInvoke. The cancelled flag makes a result that arrives after Cancel do nothing.
 * On success the form hides behind the tray icon and opens the PopupForm. ResetLog brings the form
 * back.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DallaTix.App_Code;
using DallaTix.Properties;

namespace DallaTix
{
    /// <summary>
    /// The login form of the common skin (SkinConfig.LoginFormName). It signs in through Main.Login, then hides
    /// itself behind the tray icon and slides in the menu; it also offers a newer version found by Main.CheckVersion.
    /// </summary>
    public class LoginForm_Common : Form, ILoginForm
    {
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox();
        private readonly PictureBox picUser = new PictureBox();
        private readonly PictureBox picPassword = new PictureBox();
        private readonly Label chkRemember = new Label();
        private readonly Label btnLogin = new Label();
        private readonly Label btnCancel = new Label();
        private readonly Label lblMessage = new Label();
        private readonly PictureBox picLoading = new PictureBox();
        private readonly NotifyIcon notifyIcon = new NotifyIcon();
        /// <summary>
        /// remember is the state of the label-drawn check box; UpdateImages paints it. cancelled is
        /// set by Cancel and cleared by each new DoLogin.
        /// </summary>
        private bool remember;
        private bool cancelled;

        public LoginForm_Common()
        {
            Text = "DallaTix";
            Icon = Resources.red_owl;
            ClientSize = new Size(320, 330);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // A bg.png in the program folder, when present, replaces the built-in background.
            string bg = Application.StartupPath + "\\bg.png";
            BackgroundImage = File.Exists(bg) ? Image.FromFile(bg) : Resources.Login_Form_Panel;
            BackgroundImageLayout = ImageLayout.None;
            BackColor = SkinConfig.panel_BackColor;

            picUser.SetBounds(40, 178, 16, 16);
            txtUser.SetBounds(62, 175, 220, 20);
            picPassword.SetBounds(40, 208, 16, 16);
            txtPassword.SetBounds(62, 205, 220, 20);
            txtPassword.PasswordChar = '*';
            chkRemember.SetBounds(40, 236, 200, 20);
            chkRemember.ImageAlign = ContentAlignment.MiddleLeft;
            chkRemember.Text = "     记住用户名";
            lblMessage.SetBounds(20, 262, 280, 20);
            lblMessage.ForeColor = Color.Red;
            btnLogin.SetBounds(60, 285, 200, 32);
            btnLogin.Text = "登录";
            // Cancel sits at the same bounds as Login. SetBusy shows exactly one of them, so they
            // swap in place during a sign-in.
            btnCancel.SetBounds(60, 285, 200, 32);
            btnCancel.Text = "取消";
            btnCancel.BackgroundImage = Resources.Button_Login_Enable;
            btnCancel.Visible = false;
            foreach (Label button in new[] { btnLogin, btnCancel })
            {
                button.ForeColor = Color.White;
                button.TextAlign = ContentAlignment.MiddleCenter;
                button.Cursor = Cursors.Hand;
            }
            picLoading.SetBounds(144, 60, 32, 32);
            picLoading.Image = SkinConfig.MessageLoading;
            picLoading.Visible = false;
            Controls.AddRange(new Control[] { picUser, txtUser, picPassword, txtPassword, chkRemember, lblMessage, btnLogin, btnCancel, picLoading });

            notifyIcon.Icon = Resources.red_owl;
            notifyIcon.Text = "DallaTix";
            notifyIcon.MouseClick += (s, e) => PopupForm.Instance().ShowUI();

            txtUser.TextChanged += (s, e) => UpdateImages();
            txtPassword.TextChanged += (s, e) => UpdateImages();
            txtPassword.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) DoLogin(); };
            chkRemember.Click += (s, e) => { remember = !remember; UpdateImages(); };
            btnLogin.Click += (s, e) => DoLogin();
            btnCancel.Click += (s, e) =>
            {
                // Main.Login is not stopped. Only the flag is set, so ShowSucceed or ShowError
                // later return without acting.
                cancelled = true;
                SetBusy(false);
                lblMessage.Text = Resources.LogForm_button1_Click_CancelLogin;
            };
            Load += LoginForm_Load;
            // The tray icon is hidden on close, so no icon is left behind after the form goes
            // away.
            FormClosed += (s, e) => notifyIcon.Visible = false;
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            remember = ReadConfig.SetRememberCheckBoxChecked();
            if (remember)
            {
                txtUser.Text = ReadConfig.GetLoginUserName();
            }
            UpdateImages();
            // When auto sign-in applies to SystemConfig.activeindex, the credentials in Main.uid
            // and Main.pwd are filled in and submitted at once, with no user input.
            if (Main.CheckAuto(SystemConfig.activeindex))
            {
                txtUser.Text = Main.uid;
                txtPassword.Text = Main.pwd;
                DoLogin();
            }
        }

        private void UpdateImages()
        {
            // The user name is trimmed and the password is not, so a password made only of spaces
            // still counts as entered.
            bool ready = txtUser.Text.Trim() != "" && txtPassword.Text != "";
            picUser.Image = txtUser.Text.Trim() != "" ? Resources.User_Enable : Resources.User_Disable;
            picPassword.Image = txtPassword.Text != "" ? Resources.Password_Enable : Resources.Password_Disable;
            btnLogin.BackgroundImage = ready ? Resources.Button_Login_Enable : Resources.Button_Login_Disable;
            chkRemember.Image = remember ? SkinConfig.Login_Checkbox_Checked : SkinConfig.Login_Checkbox_Unchecked;
        }

        private void DoLogin()
        {
            if (txtUser.Text.Trim() == "" || txtPassword.Text == "")
            {
                lblMessage.Text = "请输入用户名和密码";
                return;
            }
            // The flag is cleared before each attempt; otherwise an earlier Cancel would swallow
            // this attempt's result.
            cancelled = false;
            lblMessage.Text = "";
            SetBusy(true);
            Main.SecondLogin = false;
            Main.Login(txtUser.Text.Trim(), txtPassword.Text, "");
        }

        private void SetBusy(bool busy)
        {
            picLoading.Visible = busy;
            btnCancel.Visible = busy;
            btnLogin.Visible = !busy;
            txtUser.Enabled = !busy;
            txtPassword.Enabled = !busy;
        }

        public void ShowSucceed(string message)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                if (cancelled) return;
                SetBusy(false);
                // The checkbox state is passed as bool.ToString(), which gives "True" or "False".
                // The user name is saved only when remember is on.
                ReadConfig.chkRemember(remember.ToString());
                if (remember)
                {
                    ReadConfig.SaveLoginUserName(txtUser.Text.Trim());
                }
                ClientAppConfig.Instance.UserId = txtUser.Text.Trim();
                ClientAppConfig.Instance.UserPwd = txtPassword.Text;
                PopupForm popup = PopupForm.Instance();
                popup.UserName = txtUser.Text.Trim();
                popup.Password = txtPassword.Text;
                // The tray icon is shown before the form hides, so the app stays reachable;
                // clicking the icon reopens the popup.
                notifyIcon.Visible = true;
                Hide();
                popup.ShowUI();
            }));
        }

        public void ShowError(string message)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                if (cancelled) return;
                SetBusy(false);
                lblMessage.Text = message;
            }));
        }

        public void ResetLog()
        {
            // ResetLog does not check cancelled. It clears only the password, so the user name
            // stays for the next sign-in.
            BeginInvoke(new MethodInvoker(() =>
            {
                notifyIcon.Visible = false;
                txtPassword.Text = "";
                Show();
            }));
        }

        public void SetUpdate(string version, bool forced, string text)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                // A forced update skips the question. Otherwise anything but Yes leaves the app
                // running unchanged.
                if (!forced && Utility.ShowQuestion(string.Format("发现新版本 {0}\r\n{1}\r\n是否现在更新？", version, text), "更新") != DialogResult.Yes)
                {
                    return;
                }
                try
                {
                    ClientAppConfig config = ClientAppConfig.Instance;
                    config.InitialSystemConfig();
                    // When ServerIp is set, the update address is pointed at that host before the
                    // update data is fetched.
                    config.AutoUpdateData.HttpAutoUpdateUrl = ServerAddress.Apply(config.AutoUpdateData.HttpAutoUpdateUrl);
                    AutoUpdate update = new AutoUpdate(config.AutoUpdateData.UpdateMode);
                    update.GetAutoUpdateXML();
                    // The path written by ToFile is quoted, so a folder with spaces still reaches
                    // AutoUpdater.exe as one argument. The app then exits.
                    Process.Start(Path.Combine(Application.StartupPath, "AutoUpdater.exe"), "\"" + update.ToFile() + "\"");
                    notifyIcon.Visible = false;
                    Application.Exit();
                }
                catch (Exception ex)
                {
                    // Any failure in the update steps is logged and shown, and the app keeps
                    // running.
                    DallaTix.Log.LogUtility.LogError(ex.Message, ex);
                    Utility.ShowError(ex.Message);
                }
            }));
        }
    }
}
