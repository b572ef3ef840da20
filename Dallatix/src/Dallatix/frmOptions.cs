/*
 * An options dialog for a Windows CE device lets the user turn debug logging on or off and clear
 * the log file. On load, the checkbox mirrors InternalFunctions.isDebug. Apply writes the checkbox
 * state back to that flag, logs the change, stores it in applicationOptions with a licensing
 * version, saves, and closes with OK. Cancel closes with Cancel and changes nothing. Three picture
 * boxes act as buttons through pbButtonAddon wrappers, which share one image list.
 */
namespace Dallatix
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.WindowsCE.Forms;
    using System;
    using Device = System.Windows.Forms;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;
    using System.Runtime.CompilerServices;

    public class frmOptions : Device.Form
    {
        private Device.PictureBox _pbApply;
        private Device.PictureBox _pbClearLog;
        private Device.ImageList _ilButtons;
        private Device.PictureBox _pbBG;
        private InputPanel _InputPanel1;
        private Device.CheckBox _cbEnableLog;
        private Device.PictureBox _pbCancel;
        /// <summary>
        /// Each wrapper pairs one picture-box button with ilButtons at a different index (4, 0 and
        /// 2 for Clear Log, Apply and Cancel), set in the constructor.
        /// </summary>
        internal pbButtonAddon pbbClearLog;
        internal pbButtonAddon pbbApply;
        internal pbButtonAddon pbbCancel;
        internal virtual Device.CheckBox cbEnableLog
        {
            get
            {
                return this._cbEnableLog;
            }
            // The Synchronized attribute makes the setter lock on the form instance, so concurrent
            // assignments of this control run one at a time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._cbEnableLog != null)
                {
                }
                this._cbEnableLog = value;
                if (this._cbEnableLog != null)
                {
                }
            }
        }
        /// <summary>
        /// InitializeComponent must run before the wrappers are built, because it creates pbApply,
        /// pbCancel, pbClearLog and ilButtons; before that call they are null.
        /// </summary>
        public frmOptions()
        {
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.InitializeComponent();
            InternalFunctions.InputPanelUpdate(this.InputPanel1, false);
            this.pbbApply = new pbButtonAddon(this.pbApply, this.ilButtons, 0, pbButtonAddon.ImageType.ImageList);
            this.pbbCancel = new pbButtonAddon(this.pbCancel, this.ilButtons, 2, pbButtonAddon.ImageType.ImageList);
            this.pbbClearLog = new pbButtonAddon(this.pbClearLog, this.ilButtons, 4, pbButtonAddon.ImageType.ImageList);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        internal virtual Device.PictureBox pbBG
        {
            get
            {
                return this._pbBG;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._pbBG != null)
                {
                }
                this._pbBG = value;
                if (this._pbBG != null)
                {
                }
            }
        }
        internal virtual Device.PictureBox pbClearLog
        {
            get
            {
                return this._pbClearLog;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is unhooked from the old control before the swap and hooked to the
                // new one, so Clear Log stays wired to exactly one box. Assigning null just
                // detaches it.
                if (this._pbClearLog != null)
                {
                    this._pbClearLog.Click -= new System.EventHandler(this.bClearLog_Click);
                }
                this._pbClearLog = value;
                if (this._pbClearLog != null)
                {
                    this._pbClearLog.Click += new System.EventHandler(this.bClearLog_Click);
                }
            }
        }
        internal virtual Device.PictureBox pbApply
        {
            get
            {
                return this._pbApply;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._pbApply != null)
                {
                    this._pbApply.Click -= new System.EventHandler(this.bApply_Click);
                }
                this._pbApply = value;
                if (this._pbApply != null)
                {
                    this._pbApply.Click += new System.EventHandler(this.bApply_Click);
                }
            }
        }
        internal virtual Device.PictureBox pbCancel
        {
            get
            {
                return this._pbCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._pbCancel != null)
                {
                    this._pbCancel.Click -= new System.EventHandler(this.bCancel_Click);
                }
                this._pbCancel = value;
                if (this._pbCancel != null)
                {
                    this._pbCancel.Click += new System.EventHandler(this.bCancel_Click);
                }
            }
        }
        internal virtual InputPanel InputPanel1
        {
            get
            {
                return this._InputPanel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._InputPanel1 != null)
                {
                }
                this._InputPanel1 = value;
                if (this._InputPanel1 != null)
                {
                }
            }
        }
        internal virtual Device.ImageList ilButtons
        {
            get
            {
                return this._ilButtons;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._ilButtons != null)
                {
                }
                this._ilButtons = value;
                if (this._ilButtons != null)
                {
                }
            }
        }
        /// <summary>
        /// Controls are assigned through their properties rather than the backing fields, so the
        /// button setters attach the Click handlers here. pbBG is added last, which puts it at the
        /// bottom of the z-order behind the other controls. ControlBox is false, so the dialog can
        /// only be closed through the picture-box buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmOptions));
            this.cbEnableLog = new System.Windows.Forms.CheckBox();
            this.pbBG = new System.Windows.Forms.PictureBox();
            this.pbClearLog = new System.Windows.Forms.PictureBox();
            this.pbApply = new System.Windows.Forms.PictureBox();
            this.pbCancel = new System.Windows.Forms.PictureBox();
            this.InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.ilButtons = new System.Windows.Forms.ImageList();
            this.cbEnableLog.Font = new System.Drawing.Font("Tahoma", 7f, System.Drawing.FontStyle.Regular);
            this.cbEnableLog.Location = new System.Drawing.Point(32, 110);
            this.cbEnableLog.Size = new System.Drawing.Size(115, 15);
            this.cbEnableLog.Text = "Enable Logging";
            this.pbBG.Image = (System.Drawing.Image)resources.GetObject("pbBG.Image");
            this.pbBG.Size = new System.Drawing.Size(240, 294);
            this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbClearLog.Image = (System.Drawing.Image)resources.GetObject("pbClearLog.Image");
            this.pbClearLog.Location = new System.Drawing.Point(32, 129);
            this.pbClearLog.Size = new System.Drawing.Size(113, 17);
            this.pbClearLog.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbApply.Image = (System.Drawing.Image)resources.GetObject("pbApply.Image");
            this.pbApply.Location = new System.Drawing.Point(19, 264);
            this.pbApply.Size = new System.Drawing.Size(60, 17);
            this.pbApply.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCancel.Image = (System.Drawing.Image)resources.GetObject("pbCancel.Image");
            this.pbCancel.Location = new System.Drawing.Point(161, 264);
            this.pbCancel.Size = new System.Drawing.Size(60, 17);
            this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource1"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource2"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource3"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource4"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource5"));
            this.ilButtons.ImageSize = new System.Drawing.Size(113, 17);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.pbApply);
            this.Controls.Add(this.pbClearLog);
            this.Controls.Add(this.cbEnableLog);
            this.Controls.Add(this.pbBG);
            this.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
            this.MinimizeBox = false;
            this.Text = "Options";
        }
        /// <summary>
        /// Setting DialogResult closes a dialog opened with ShowDialog and returns Cancel to the
        /// caller.
        /// </summary>
        private void bCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        private void bApply_Click(object sender, System.EventArgs e)
        {
            // Enabling sets isDebug before logging, and disabling logs before clearing it. When
            // the state really changes, each message is therefore written while the flag is on.
            if (this.cbEnableLog.Checked)
            {
                InternalFunctions.isDebug = true;
                CommonFunctions.LogWrite("Options", "", "debug logging enabled");
            }
            else
            {
                CommonFunctions.LogWrite("Options", "", "debug logging disabled");
                InternalFunctions.isDebug = false;
            }
            // IIf evaluates both string arguments and returns an object, so StringType.FromObject
            // converts the chosen "on" or "off" to a string.
            InternalFunctions.applicationOptions.setValue("Debug", "Logging", "show", StringType.FromObject(Interaction.IIf(InternalFunctions.isDebug, "on", "off")));
            // The licensing version value 2 is written on every Apply, whether or not logging
            // changed.
            InternalFunctions.applicationOptions.setValue("Settings", "Licensing", "version", StringType.FromInteger(2));
            // The two setValue calls only stage the values; saveOptions persists them, so it must
            // come after both.
            InternalFunctions.applicationOptions.saveOptions();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private void bClearLog_Click(object sender, System.EventArgs e)
        {
            // Only a Yes answer clears the log; No leaves it untouched.
            if (Interaction.MsgBox("Are you sure to clear log file?\r\nPress Yes to clear log file", MsgBoxStyle.YesNo, null) == MsgBoxResult.Yes)
            {
                CommonFunctions.LogClear();
            }
        }
        private void frmOptions_Load(object sender, System.EventArgs e)
        {
            // The checkbox is reloaded from the flag each time the form loads, so a Cancel leaves
            // no unsaved checkbox state for the next showing.
            this.cbEnableLog.Checked = InternalFunctions.isDebug;
        }
    }
}
