/*
 * Shows a notice form built from designer labels that stay hidden, with their text drawn by
 * TransparentLabel overlays placed above a picture that fills the form. On load the device ID
 * overlay is filled from InternalFunctions.DeviceIDs. If the static StartUpMsg flag is set before
 * the form is shown, the OK button is disabled and counts down once per second from timerValue.
 * Closing the form sets DialogResult to OK and clears StartUpMsg.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.WindowsCE.Forms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Dallatix
{
	public class annMsgs : Form
	{
		private Button _btnOk;

		private Label _lDeviceID;

		private Label _lThank;

		private PictureBox _PictureBox1;

		private InputPanel _InputPanel1;

		private Label _lblMsg;

		private System.Windows.Forms.Timer _Timer1;

		private Label _lAddress;

		private Label _lToRegister;

		public static bool StartUpMsg;

		public int timerValue;

		internal TransparentLabel tlMsg;

		internal TransparentLabel tlMsg1;

		internal TransparentLabel tlMsg2;

		internal TransparentLabel tlMsg3;

		internal TransparentLabel tlDID;

		internal virtual Label lblMsg
		{
			get
			{
				return _lblMsg;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The handler is detached from the old label before being attached to the new one,
				// so reassigning lblMsg never leaves two subscriptions; the assignment in
				// InitializeComponent is what first wires TextChanged.
				EventHandler value2 = lblMsg_TextChanged;
				if (_lblMsg != null)
				{
					_lblMsg.TextChanged -= value2;
				}
				_lblMsg = value;
				if (_lblMsg != null)
				{
					_lblMsg.TextChanged += value2;
				}
			}
		}

		internal virtual System.Windows.Forms.Timer Timer1
		{
			get
			{
				return _Timer1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Tick reaches Timer1_Tick only because InitializeComponent assigns the timer
				// through this property rather than the backing field.
				EventHandler value2 = Timer1_Tick;
				if (_Timer1 != null)
				{
					_Timer1.Tick -= value2;
				}
				_Timer1 = value;
				if (_Timer1 != null)
				{
					_Timer1.Tick += value2;
				}
			}
		}

		public annMsgs()
		{
			base.Load += annMsgs_Load;
			base.Closing += annMsgs_Closing;
			// With Timer1.Interval at 1000 ms, a value of 10 gives a countdown of about ten
			// seconds.
			timerValue = 10;
			InitializeComponent();
			CommonFunctions.LogWrite("amsg", "178", "loading");
			InternalFunctions.InputPanelUpdate(InputPanel1, false);
			// Each designer label is hidden, so its text appears only through the TransparentLabel
			// built from it; the overlays must be created after InitializeComponent so that the
			// labels exist.
			tlMsg = new TransparentLabel(lblMsg);
			tlMsg.WordWrap = true;
			tlMsg1 = new TransparentLabel(lAddress);
			tlMsg1.WordWrap = true;
			tlMsg2 = new TransparentLabel(lToRegister);
			tlMsg2.WordWrap = true;
			tlMsg3 = new TransparentLabel(lThank);
			tlMsg3.WordWrap = true;
			tlDID = new TransparentLabel(lDeviceID);
			tlDID.WordWrap = true;
			base.Controls.Add(tlMsg);
			base.Controls.Add(tlMsg1);
			base.Controls.Add(tlMsg2);
			base.Controls.Add(tlMsg3);
			base.Controls.Add(tlDID);
			// BringToFront lifts the overlays above PictureBox1, which covers the whole 240x294
			// client area.
			tlMsg.BringToFront();
			tlMsg1.BringToFront();
			tlMsg2.BringToFront();
			tlMsg3.BringToFront();
			tlDID.BringToFront();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		internal virtual PictureBox PictureBox1
		{
			get
			{
				return _PictureBox1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		internal virtual Label lAddress
		{
			get
			{
				return _lAddress;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lAddress = value;
			}
		}

		internal virtual Label lToRegister
		{
			get
			{
				return _lToRegister;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lToRegister = value;
			}
		}

		internal virtual Label lThank
		{
			get
			{
				return _lThank;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lThank = value;
			}
		}

		internal virtual Label lDeviceID
		{
			get
			{
				return _lDeviceID;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lDeviceID = value;
			}
		}

		internal virtual Button btnOk
		{
			get
			{
				return _btnOk;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = btnOk_Click;
				if (_btnOk != null)
				{
					_btnOk.Click -= value2;
				}
				_btnOk = value;
				if (_btnOk != null)
				{
					_btnOk.Click += value2;
				}
			}
		}

		internal virtual InputPanel InputPanel1
		{
			get
			{
				return _InputPanel1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_InputPanel1 = value;
			}
		}

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(annMsgs));
			lblMsg = new System.Windows.Forms.Label();
			Timer1 = new System.Windows.Forms.Timer();
			PictureBox1 = new System.Windows.Forms.PictureBox();
			lAddress = new System.Windows.Forms.Label();
			lToRegister = new System.Windows.Forms.Label();
			lDeviceID = new System.Windows.Forms.Label();
			lThank = new System.Windows.Forms.Label();
			btnOk = new System.Windows.Forms.Button();
			InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			lblMsg.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			lblMsg.ForeColor = System.Drawing.Color.FromArgb(59, 107, 168);
			lblMsg.Location = new System.Drawing.Point(16, 94);
			lblMsg.Size = new System.Drawing.Size(216, 68);
			lblMsg.Text = "This software is currently in unregistered/ demo  mode meant to allow you to see if it works to your satisfaction on your Pocket PC.  If it works well and you like it, please purchase the full, limitation-free version at:";
			lblMsg.Visible = false;
			Timer1.Interval = 1000;
			PictureBox1.Image = (System.Drawing.Image)resourceManager.GetObject("PictureBox1.Image");
			PictureBox1.Size = new System.Drawing.Size(240, 294);
			lAddress.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold);
			lAddress.ForeColor = System.Drawing.Color.FromArgb(59, 107, 168);
			lAddress.Location = new System.Drawing.Point(16, 162);
			lAddress.Size = new System.Drawing.Size(216, 12);
			lAddress.Text = "www.vendor.example";
			lAddress.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			lAddress.Visible = false;
			lToRegister.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			lToRegister.ForeColor = System.Drawing.Color.FromArgb(59, 107, 168);
			lToRegister.Location = new System.Drawing.Point(16, 179);
			lToRegister.Size = new System.Drawing.Size(216, 25);
			lToRegister.Text = "To register the software, you will need your device ID, which is: ";
			lToRegister.Visible = false;
			lDeviceID.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold);
			lDeviceID.ForeColor = System.Drawing.Color.FromArgb(136, 0, 0);
			lDeviceID.Location = new System.Drawing.Point(112, 192);
			lDeviceID.Size = new System.Drawing.Size(112, 16);
			lDeviceID.Text = "SFL111111";
			lDeviceID.Visible = false;
			lThank.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Regular);
			lThank.ForeColor = System.Drawing.Color.FromArgb(59, 107, 168);
			lThank.Location = new System.Drawing.Point(16, 212);
			lThank.Size = new System.Drawing.Size(216, 27);
			lThank.Text = "The registration process is fast and secure. Thank you for trying Dallatix!";
			lThank.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			lThank.Visible = false;
			btnOk.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			btnOk.Location = new System.Drawing.Point(76, 246);
			btnOk.Size = new System.Drawing.Size(88, 22);
			btnOk.Text = "OK";
			this.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(btnOk);
			this.Controls.Add(lThank);
			this.Controls.Add(lDeviceID);
			this.Controls.Add(lToRegister);
			this.Controls.Add(lAddress);
			this.Controls.Add(lblMsg);
			this.Controls.Add(PictureBox1);
			this.Text = "Dallatix";
		}

		private void ShowCounter()
		{
			// With the control box hidden and OK disabled, the form cannot be closed until the
			// countdown ends.
			base.ControlBox = false;
			btnOk.Enabled = false;
			btnOk.Text = this.timerValue.ToString();
			Timer1.Enabled = true;
		}

		private void HideCounter()
		{
			btnOk.Text = "Ok";
			btnOk.Enabled = true;
		}

		private void annMsgs_Load(object sender, EventArgs e)
		{
			try
			{
				CommonFunctions.LogWrite("amsg", "", "getting DID");
				// The DeviceIDs entry keyed by ActiveUnlockCodeVersion replaces the designer's
				// placeholder text; if this throws, the error is logged and shown, and the
				// countdown is skipped, so OK stays enabled.
				tlDID.Text = Conversions.ToString(InternalFunctions.DeviceIDs[(object)InternalFunctions.ActiveUnlockCodeVersion]);
				// StartUpMsg must be set before the form is shown; otherwise the OK button is
				// simply visible and usable at once.
				if (StartUpMsg)
				{
					ShowCounter();
				}
				else
				{
					btnOk.Visible = true;
				}
				CommonFunctions.LogWrite("amsg", "", "loaded");
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				CommonFunctions.LogWrite("amsg", "", "get error: " + CommonFunctions.GenerateExceptionInfo(ex2));
				MessageBox.Show(ex2.Message);
				ProjectData.ClearProjectError();
			}
		}

		private void lblMsg_TextChanged(object sender, EventArgs e)
		{
			// The null check matters because InitializeComponent sets lblMsg.Text before tlMsg is
			// constructed; copying only on a case-sensitive difference avoids redundant updates.
			if (tlMsg != null && StringType.StrCmp(tlMsg.Text, lblMsg.Text, false) != 0)
			{
				tlMsg.Text = lblMsg.Text;
			}
		}

		private void annMsgs_Closing(object sender, CancelEventArgs e)
		{
			DialogResult = DialogResult.OK;
			// Clearing the flag means a later showing skips the countdown unless StartUpMsg is set
			// again.
			StartUpMsg = false;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void Timer1_Tick(object sender, EventArgs e)
		{
			checked
			{
				// Starting from 10, the tenth tick brings the value to 0, which stops the timer
				// and restores the OK button; earlier ticks show 9 down to 1.
				timerValue--;
			}
			if (timerValue == 0)
			{
				Timer1.Enabled = false;
				HideCounter();
			}
			else
			{
				btnOk.Text = timerValue.ToString();
			}
		}
	}
}
