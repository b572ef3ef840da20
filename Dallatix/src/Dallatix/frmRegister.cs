/*
 * Shows the device identifier for the active unlock-code version and lets the user type an unlock
 * code. Pressing the unlock picture compares the trimmed, upper-cased input with the entries keyed
 * 1 and 2 in the shared UnlockCodes collection. On a match it saves the active version's code and
 * device ID to two registration files, marks the copy registered, hides the main form's register
 * button and closes. On a mismatch it logs only the count and lengths of the stored codes and
 * leaves the form open for another try.
 */
namespace Dallatix {
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.WindowsCE.Forms;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class frmRegister : Form {
        [AccessedThroughProperty("txtUnlockCode")]
        private TextBox _txtUnlockCode;
        [AccessedThroughProperty("pbUnlock")]
        private PictureBox _pbUnlock;
        [AccessedThroughProperty("MainMenu1")]
        private MainMenu _MainMenu1;
        [AccessedThroughProperty("pbBG")]
        private PictureBox _pbBG;
        [AccessedThroughProperty("pbMainMenu")]
        private PictureBox _pbMainMenu;
        [AccessedThroughProperty("lblMachineId")]
        private Label _lblMachineId;
        [AccessedThroughProperty("ilButtons")]
        private ImageList _ilButtons;
        [AccessedThroughProperty("ipanel")]
        private InputPanel _ipanel;
        internal pbButtonAddon pbbMainMenu;
        internal pbButtonAddon pbbUnlock;
        private bool ShowReport;

        public frmRegister() {
            this.Load += new EventHandler(this.frmReports_Load);
            this.Closing += new CancelEventHandler(this.frmReports_Closing);
            this.Deactivate += new EventHandler(this.frmRegister_Deactivate);
            // InitializeComponent must run before the next lines, because ipanel, pbMainMenu,
            // pbUnlock and ilButtons are still null until it assigns them.
            this.InitializeComponent();
            InternalFunctions.InputPanelUpdate(this.ipanel, false);
            // Both wrappers draw from ilButtons, which InitializeComponent fills with four images;
            // this one uses index 0 and the unlock button uses index 2.
            this.pbbMainMenu = new pbButtonAddon(this.pbMainMenu, this.ilButtons, 0, pbButtonAddon.ImageType.TextOnly);
            this.pbbUnlock = new pbButtonAddon(this.pbUnlock, this.ilButtons, 2, pbButtonAddon.ImageType.TextOnly);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        internal virtual InputPanel ipanel {
            get {
                return this._ipanel;
            }
            // Synchronized on an instance accessor locks on the form itself, so concurrent sets of
            // any of these properties are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._ipanel != null) {
                }
                this._ipanel = value;
                if (this._ipanel != null) {
                }
            }
        }

        internal virtual Label lblMachineId {
            get {
                return this._lblMachineId;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._lblMachineId != null) {
                }
                this._lblMachineId = value;
                if (this._lblMachineId != null) {
                }
            }
        }

        internal virtual TextBox txtUnlockCode {
            get {
                return this._txtUnlockCode;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._txtUnlockCode != null) {
                }
                this._txtUnlockCode = value;
                if (this._txtUnlockCode != null) {
                }
            }
        }

        internal virtual PictureBox pbBG {
            get {
                return this._pbBG;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._pbBG != null) {
                }
                this._pbBG = value;
                if (this._pbBG != null) {
                }
            }
        }

        internal virtual PictureBox pbMainMenu {
            get {
                return this._pbMainMenu;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                // The setter moves the Click subscription from the old picture box to the new one,
                // so reassigning keeps exactly one btnExit_Click handler; the assignment in
                // InitializeComponent is what wires the exit click.
                if (this._pbMainMenu != null) {
                    this._pbMainMenu.Click -= new EventHandler(this.btnExit_Click);
                }
                this._pbMainMenu = value;
                if (this._pbMainMenu != null) {
                    this._pbMainMenu.Click += new EventHandler(this.btnExit_Click);
                }
            }
        }

        internal virtual ImageList ilButtons {
            get {
                return this._ilButtons;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._ilButtons != null) {
                }
                this._ilButtons = value;
                if (this._ilButtons != null) {
                }
            }
        }

        internal virtual PictureBox pbUnlock {
            get {
                return this._pbUnlock;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                // Same pattern as pbMainMenu: the unlock click handler follows whichever picture
                // box is assigned here.
                if (this._pbUnlock != null) {
                    this._pbUnlock.Click -= new EventHandler(this.btnUnlock_Click);
                }
                this._pbUnlock = value;
                if (this._pbUnlock != null) {
                    this._pbUnlock.Click += new EventHandler(this.btnUnlock_Click);
                }
            }
        }

        internal virtual MainMenu MainMenu1 {
            get {
                return this._MainMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (this._MainMenu1 != null) {
                }
                this._MainMenu1 = value;
                if (this._MainMenu1 != null) {
                }
            }
        }

        /// <summary>
        /// Builds the controls, places them at fixed pixel coordinates (hex literals, e.g. 0xac =
        /// 172) and loads their images from the form's resources. ilButtons' 0x40 x 0x11 image size
        /// matches pbUnlock's size. pbBG is added to Controls last, which in Windows Forms puts it
        /// at the back of the z-order behind the other controls.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent() {
            ResourceManager manager = new ResourceManager(typeof(frmRegister));
            this.txtUnlockCode = new TextBox();
            this.lblMachineId = new Label();
            this.ipanel = new InputPanel();
            this.pbBG = new PictureBox();
            this.pbMainMenu = new PictureBox();
            this.pbUnlock = new PictureBox();
            this.ilButtons = new ImageList();
            this.MainMenu1 = new MainMenu();
            this.txtUnlockCode.Location = new Point(30, 0x93);
            this.txtUnlockCode.Size = new Size(0xb0, 0x14);
            this.txtUnlockCode.Text = "";
            this.lblMachineId.Font = new Font("Tahoma", 9f, FontStyle.Bold);
            this.lblMachineId.ForeColor = Color.FromArgb(0xcc, 0, 0);
            this.lblMachineId.Location = new Point(0x20, 0x74);
            this.lblMachineId.Size = new Size(0xb0, 0xd);
            this.lblMachineId.Text = "DeviceID";
            this.lblMachineId.TextAlign = ContentAlignment.TopCenter;
            this.pbBG.Image = (Image) manager.GetObject("pbBG.Image");
            this.pbBG.Size = new Size(240, 0x126);
            this.pbBG.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbMainMenu.Image = (Image) manager.GetObject("pbMainMenu.Image");
            this.pbMainMenu.Location = new Point(0x98, 0xac);
            this.pbMainMenu.Size = new Size(0x38, 0x11);
            this.pbMainMenu.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbUnlock.Image = (Image) manager.GetObject("pbUnlock.Image");
            this.pbUnlock.Location = new Point(30, 0xac);
            this.pbUnlock.Size = new Size(0x40, 0x11);
            this.pbUnlock.SizeMode = PictureBoxSizeMode.StretchImage;
            this.ilButtons.Images.Add((Image) manager.GetObject("resource"));
            this.ilButtons.Images.Add((Image) manager.GetObject("resource1"));
            this.ilButtons.Images.Add((Image) manager.GetObject("resource2"));
            this.ilButtons.Images.Add((Image) manager.GetObject("resource3"));
            this.ilButtons.ImageSize = new Size(0x40, 0x11);
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(240, 0x127);
            this.Controls.Add(this.pbUnlock);
            this.Controls.Add(this.pbMainMenu);
            this.Controls.Add(this.txtUnlockCode);
            this.Controls.Add(this.lblMachineId);
            this.Controls.Add(this.pbBG);
            this.MaximizeBox = false;
            this.Menu = this.MainMenu1;
            this.MinimizeBox = false;
            this.Text = "Dallatix";
        }

        private void btnExit_Click(object sender, EventArgs e) {
            base.Close();
        }

        /// <summary>
        /// If the lookup or conversion throws, the message is shown and the label keeps its
        /// designer text "DeviceID".
        /// </summary>
        private void frmReports_Load(object sender, EventArgs e) {
            try {
                this.lblMachineId.Text = StringType.FromObject(InternalFunctions.DeviceIDs[InternalFunctions.ActiveUnlockCodeVersion]);
            }
            catch (Exception exception1) {
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                MessageBox.Show(exception.Message);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Runs on every close path, including both Close calls in this form, and never cancels, so
        /// the main form always reappears.
        /// </summary>
        private void frmReports_Closing(object sender, CancelEventArgs e) {
            InternalFunctions.MainForm.Show();
        }

        /// <summary>
        /// Any failure while disabling the input panel is swallowed silently.
        /// </summary>
        private void frmRegister_Deactivate(object sender, EventArgs e) {
            try {
                this.ipanel.Enabled = false;
            }
            catch (Exception exception1) {
                ProjectData.SetProjectError(exception1);
                Exception exception = exception1;
                ProjectData.ClearProjectError();
            }
        }

        private void btnUnlock_Click(object sender, EventArgs e) {
            // Normalizes the typed code: " ab12 " becomes "AB12".
            string text = this.txtUnlockCode.Text.Trim().ToUpper();
            // Logs both the raw upper-cased text and the normalized text with their lengths, e.g.
            // (6/4) for the example above, so stray whitespace shows up in the log.
            CommonFunctions.LogWrite("Unlock", "", "Unlocking using [" + this.txtUnlockCode.Text.ToUpper() + "]/[" + text + "] unlock code (" + this.txtUnlockCode.Text.Length.ToString() + "/" + text.Length.ToString() + ")");
            // The stored codes are upper-cased too, so case is ignored on both sides; the
            // non-short-circuit | evaluates both lookups even when the first one matches.
            if (StringType.FromObject(InternalFunctions.UnlockCodes[1]).ToUpper().Equals(text) | StringType.FromObject(InternalFunctions.UnlockCodes[2]).ToUpper().Equals(text)) {
                CommonFunctions.LogWrite("Unlock", "", "Unlock successfull");
                CommonFunctions.LogWrite("Unlock", "", "Storing userkey");
                // Writes the stored code for ActiveUnlockCodeVersion, not the typed text, joined
                // to that version's device ID with "|"; the same record then goes to the second
                // registration file.
                CommonFunctions.WriteFile(StringType.FromObject(InternalFunctions.UnlockCodes[InternalFunctions.ActiveUnlockCodeVersion]) + "|" + StringType.FromObject(InternalFunctions.DeviceIDs[InternalFunctions.ActiveUnlockCodeVersion]), InternalFunctions.registration_file);
                CommonFunctions.WriteFile(StringType.FromObject(InternalFunctions.UnlockCodes[InternalFunctions.ActiveUnlockCodeVersion]) + "|" + StringType.FromObject(InternalFunctions.DeviceIDs[InternalFunctions.ActiveUnlockCodeVersion]), InternalFunctions.registration_file_old);
                // Shared flag read elsewhere; setting it together with hiding pbRegister keeps the
                // main form consistent before this form closes.
                InternalFunctions.RegisteredCopy = true;
                InternalFunctions.MainForm.pbRegister.Visible = false;
                MessageBox.Show("You have successfully registered your copy of Dallatix.", "Dallatix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                base.Close();
            }
            else {
                CommonFunctions.LogWrite("Unlock", "", "Unlock failed");
                // On failure the log records only how many codes are held and each one's length,
                // never the code values.
                CommonFunctions.LogWrite("Unlock", "", "UCC:" + InternalFunctions.UnlockCodes.Count.ToString());
                IEnumerator enumerator = default(IEnumerator);
                try {
                    enumerator = InternalFunctions.UnlockCodes.Keys.GetEnumerator();
                    while (enumerator.MoveNext()) {
                        // Keys are converted to int because UnlockCodes is indexed by integer
                        // version numbers, matching the lookups at keys 1 and 2 above.
                        int now = IntegerType.FromObject(enumerator.Current);
                        CommonFunctions.LogWrite("Unlock", "", "UC(" + now.ToString() + "):[" + InternalFunctions.UnlockCodes[now].ToString().Length.ToString() + "]");
                    }
                }
                finally {
                    // Disposes the enumerator only when it implements IDisposable, even if logging
                    // throws partway through.
                    if (enumerator is IDisposable) {
                        ((IDisposable) enumerator).Dispose();
                    }
                }
                // Clears the registered flag even if it was true before, so one failed attempt
                // leaves the copy marked unregistered.
                InternalFunctions.RegisteredCopy = false;
                MessageBox.Show("Invalid unlock code. Please make sure you are entering unlock code correctly", "Dallatix", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }
    }
}
