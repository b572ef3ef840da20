/*
 * Edits one person's DataRow in a two-tab dialog, drPerson, which the caller must assign before
 * the form loads. On Load, initGeneral fills the name boxes and builds a selectRoles list on
 * pRoles from the shared roles table and the person's role child rows. initDetails then fills the
 * contact boxes through a field-name-to-TextBox map. When the form closes with OK or No, the
 * names, the contact fields and the role selection are written back, but only if a name is
 * present; otherwise the close is cancelled. Pressing the mouse on either name box starts Timer1,
 * whose tick shows the clipboard context menu over that box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Dallatix
{
	/// <summary>
	/// Summary description for frmPersonModify.
	/// </summary>
	public class frmPersonModify : System.Windows.Forms.Form
	{
		internal pbButtonAddon pbbCancel;
		internal pbButtonAddon pbbSave;
		private Hashtable roles;//contains <roleid, rolename> pairs;
		internal System.Windows.Forms.PictureBox _pbSave;

		/// <summary>
		/// Each control wrapper's setter detaches the handler from the old control before storing
		/// the new one, so reassigning a control never leaves a stale Click subscription behind.
		/// Synchronized makes the setter lock on the form instance.
		/// </summary>
		internal virtual System.Windows.Forms.PictureBox pbSave
		{
			get
			{
				return this._pbSave;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbSave != null)
				{
					this._pbSave.Click -= new EventHandler(this.bSave_Click);
				}
				this._pbSave = value;
				if (this._pbSave != null)
				{
					this._pbSave.Click += new EventHandler(this.bSave_Click);
				}
			}
		}
		
		
		internal System.Windows.Forms.Panel _pRoles;

		/// <summary>
		/// This wrapper and the other empty ones only store the control; they attach no handlers.
		/// </summary>
		internal virtual System.Windows.Forms.Panel pRoles
		{
			get
			{
				return this._pRoles;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pRoles != null)
				{
				}
				this._pRoles = value;
				if (this._pRoles != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbFName;

		/// <summary>
		/// Both name boxes are wired to tbFName_MouseDown, which records the box under the mouse in
		/// currentTB and starts Timer1.
		/// </summary>
		internal virtual System.Windows.Forms.TextBox tbFName
		{
			get
			{
				return this._tbFName;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbFName != null)
				{
					this._tbFName.MouseDown -= new MouseEventHandler(this.tbFName_MouseDown);
				}
				this._tbFName = value;
				if (this._tbFName != null)
				{
					this._tbFName.MouseDown += new MouseEventHandler(this.tbFName_MouseDown);
				}
			}
		}
		
		private System.Data.DataSet dsPersons;
		internal System.Windows.Forms.TextBox _tbLName;

		internal virtual System.Windows.Forms.TextBox tbLName
		{
			get
			{
				return this._tbLName;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbLName != null)
				{
					// The last-name box reuses the first-name MouseDown handler, so both name
					// boxes share the same press-and-hold menu behaviour.
					this._tbLName.MouseDown -= new MouseEventHandler(this.tbFName_MouseDown);
				}
				this._tbLName = value;
				if (this._tbLName != null)
				{
					this._tbLName.MouseDown += new MouseEventHandler(this.tbFName_MouseDown);
				}
			}
		}
		
		
		/// <summary>
		/// Role picker drawn in pRoles; initGeneral recreates it on each call and SaveChanges reads
		/// its values.
		/// </summary>
		private selectRoles personroles;
		internal System.Windows.Forms.PictureBox _pbBGTop;

		internal virtual System.Windows.Forms.PictureBox pbBGTop
		{
			get
			{
				return this._pbBGTop;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbBGTop != null)
				{
				}
				this._pbBGTop = value;
				if (this._pbBGTop != null)
				{
				}
			}
		}
		
		/// <summary>
		/// Pairs pDetails with the taller pDetailsControls (280 versus 163 pixels high in
		/// InitializeComponent); initDetails resets its scroll position after loading fields.
		/// </summary>
		private CommonFunctions.mScrollPanel detailsPanel;

		/// <summary>
		/// Loads names and roles from drPerson, so drPerson must be set and the roles table must
		/// exist in dsPersons before this runs.
		/// </summary>
		public void initGeneral()
		{
			tbFName.Text=Microsoft.VisualBasic.CompilerServices.StringType.FromObject(drPerson["personfirstname"]);
			tbLName.Text=Microsoft.VisualBasic.CompilerServices.StringType.FromObject(drPerson["personlastname"]);
			// The role id-to-name table is built once and reused on later calls.
			if(null == roles){initRoles();}
			string[] r;
			// The role id list starts with a "0" sentinel and each child row appends ",id"; for
			// ids 3 and 7 it becomes "0,3,7" and splits into {"0","3","7"}.
			string s="0";
			System.Data.DataRow drPersonRole;
			int i;
			foreach (System.Data.DataRow tempLoopVar_drPersonRole in this.drPerson.GetChildRows("person2PRoles"))
			{
				drPersonRole = tempLoopVar_drPersonRole;
				s = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(Microsoft.VisualBasic.CompilerServices.ObjectType.AddObj(s + ",", drPersonRole["roleid"]));
			}
			// If no child rows were found the string is still exactly "0", so null is passed to
			// selectRoles instead of a one-element array.
			if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(s, "0", false) != 0)
			{
				r = s.Split(",".ToCharArray());
			}
			else
			{
				r = null;
			}
			// A picker from an earlier call is disposed before a new one is created on the same
			// panel.
			if(personroles != null)
			{
				personroles.Dispose();
				personroles=null;
				GC.Collect();
			}
			// The picker gets a shallow copy of roles, so adding or removing entries in its table
			// does not change this form's roles.
			personroles=new selectRoles(this.pRoles,(Hashtable) roles.Clone(),r);
			personroles.resetScrollBarPosition();
			string FullName, FName;


			// The "[UNDEFINED]" marker is stripped so a placeholder name counts as shorter than
			// any real transferred name.
			FullName=(tbFName.Text + " " + tbLName.Text).Replace("[UNDEFINED]","").Trim();



			// The user is asked only when the row has a transferedname column and that value is
			// longer than the current full name; the && chain stops before the message box if
			// either check fails.
			if (drPerson.Table.Columns.Contains("transferedname") && FullName.Length < drPerson["transferedname"].ToString().Length
				&& Microsoft.VisualBasic.Interaction.MsgBox(string.Format(InternalFunctions.getFutureResourceString("Person.Edit.NameAutofill"), drPerson["transferedname"]), Microsoft.VisualBasic.MsgBoxStyle.YesNo, null) == Microsoft.VisualBasic.MsgBoxResult.Yes)
			{
				// The transferred name is split on single spaces: the first token becomes the
				// first name and the rest, rejoined with spaces, the last name. For "A B C", the
				// first name is "A" and the last name is "B C".
				FName = drPerson["transferedname"].ToString().Split(" ".ToCharArray())[0];
				string[] arr;
				arr=drPerson["transferedname"].ToString().Split(" ".ToCharArray());
				if(arr.Length>0)
				{
					tbFName.Text = FName;
					tbLName.Text = "";
					for (i=1;i<arr.Length;i++)
					{
						tbLName.Text+=" " + arr[i];
					}
					// Trim removes the leading space that the loop adds before the first appended
					// token.
					tbLName.Text=tbLName.Text.Trim();
				}
			}
		}

		/// <summary>
		/// Load, Closed and Closing are subscribed before InitializeComponent; InitializeComponent
		/// assigns the wrapper properties, which wires the Click, MouseDown and Tick handlers.
		/// </summary>
		public frmPersonModify()
		{
			this.Load+=new EventHandler(this.frmPersonModify_Load);

			this.Closed+=new EventHandler(this.frmPersonModify_Closed);
			this.Closing+=new System.ComponentModel.CancelEventHandler(this.frmPersonModify_Closing);
			InitializeComponent();
			// The dataset comes from frmMainMenu.dsDatas, so initRoles reads the same roles table
			// the rest of the program uses.
			dsPersons=frmMainMenu.dsDatas;
			pbbCancel = new pbButtonAddon(pbCancel, ilButtons, 0, pbButtonAddon.ImageType.Cancel);
			// pbButtonAddon is given the picture box, the button image list and an image index;
			// the pbSave and pbCancel boxes must already exist, so these lines come after
			// InitializeComponent.
			pbbSave = new pbButtonAddon(pbSave, ilButtons, 2, pbButtonAddon.ImageType.Save);
			detailsPanel=new CommonFunctions.mScrollPanel(pDetails,pDetailsControls);			
			// Clipboard support is attached only to the two name boxes, not to the contact fields.
			mcbFName=new Dallatix.ZallaRel.mClipboard.mCBSupport(tbFName);
			mcbLName=new Dallatix.ZallaRel.mClipboard.mCBSupport(tbLName);
		}
		protected override void Dispose(bool disposing)
		{
			// The base class takes control from here.
			base.Dispose(disposing);
		}
		internal System.Windows.Forms.Panel _pDetails;

		internal virtual System.Windows.Forms.Panel pDetails
		{
			get
			{
				return this._pDetails;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pDetails != null)
				{
				}
				this._pDetails = value;
				if (this._pDetails != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.ImageList _ilButtons;

		internal virtual System.Windows.Forms.ImageList ilButtons
		{
			get
			{
				return this._ilButtons;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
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
		
		
		internal System.Windows.Forms.TabPage _tabContact;

		internal virtual System.Windows.Forms.TabPage tabContact
		{
			get
			{
				return this._tabContact;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tabContact != null)
				{
				}
				this._tabContact = value;
				if (this._tabContact != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label4;

		internal virtual System.Windows.Forms.Label Label4
		{
			get
			{
				return this._Label4;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label4 != null)
				{
				}
				this._Label4 = value;
				if (this._Label4 != null)
				{
				}
			}
		}

		private Hashtable DBField2detailsControl;
		internal System.Windows.Forms.Panel _pDetailsControls;

		internal virtual System.Windows.Forms.Panel pDetailsControls
		{
			get
			{
				return this._pDetailsControls;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pDetailsControls != null)
				{
				}
				this._pDetailsControls = value;
				if (this._pDetailsControls != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label9;

		internal virtual System.Windows.Forms.Label Label9
		{
			get
			{
				return this._Label9;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label9 != null)
				{
				}
				this._Label9 = value;
				if (this._Label9 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbWorkAddress;

		internal virtual System.Windows.Forms.TextBox tbWorkAddress
		{
			get
			{
				return this._tbWorkAddress;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbWorkAddress != null)
				{
				}
				this._tbWorkAddress = value;
				if (this._tbWorkAddress != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label10;

		internal virtual System.Windows.Forms.Label Label10
		{
			get
			{
				return this._Label10;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label10 != null)
				{
				}
				this._Label10 = value;
				if (this._Label10 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbHomeAddress;

		internal virtual System.Windows.Forms.TextBox tbHomeAddress
		{
			get
			{
				return this._tbHomeAddress;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbHomeAddress != null)
				{
				}
				this._tbHomeAddress = value;
				if (this._tbHomeAddress != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label7;

		internal virtual System.Windows.Forms.Label Label7
		{
			get
			{
				return this._Label7;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label7 != null)
				{
				}
				this._Label7 = value;
				if (this._Label7 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbMobileTel;

		internal virtual System.Windows.Forms.TextBox tbMobileTel
		{
			get
			{
				return this._tbMobileTel;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbMobileTel != null)
				{
				}
				this._tbMobileTel = value;
				if (this._tbMobileTel != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label8;

		internal virtual System.Windows.Forms.Label Label8
		{
			get
			{
				return this._Label8;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label8 != null)
				{
				}
				this._Label8 = value;
				if (this._Label8 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbHomeTel;

		internal virtual System.Windows.Forms.TextBox tbHomeTel
		{
			get
			{
				return this._tbHomeTel;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbHomeTel != null)
				{
				}
				this._tbHomeTel = value;
				if (this._tbHomeTel != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label5;

		internal virtual System.Windows.Forms.Label Label5
		{
			get
			{
				return this._Label5;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label5 != null)
				{
				}
				this._Label5 = value;
				if (this._Label5 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbWorkPhone;

		internal virtual System.Windows.Forms.TextBox tbWorkPhone
		{
			get
			{
				return this._tbWorkPhone;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbWorkPhone != null)
				{
				}
				this._tbWorkPhone = value;
				if (this._tbWorkPhone != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _Label6;

		internal virtual System.Windows.Forms.Label Label6
		{
			get
			{
				return this._Label6;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label6 != null)
				{
				}
				this._Label6 = value;
				if (this._Label6 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbEmail;

		internal virtual System.Windows.Forms.TextBox tbEmail
		{
			get
			{
				return this._tbEmail;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbEmail != null)
				{
				}
				this._tbEmail = value;
				if (this._tbEmail != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.Label _lTitle;

		internal virtual System.Windows.Forms.Label lTitle
		{
			get
			{
				return this._lTitle;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._lTitle != null)
				{
				}
				this._lTitle = value;
				if (this._lTitle != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbTitle;

		internal virtual System.Windows.Forms.TextBox tbTitle
		{
			get
			{
				return this._tbTitle;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbTitle != null)
				{
				}
				this._tbTitle = value;
				if (this._tbTitle != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TextBox _tbCompany;

		internal virtual System.Windows.Forms.TextBox tbCompany
		{
			get
			{
				return this._tbCompany;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbCompany != null)
				{
				}
				this._tbCompany = value;
				if (this._tbCompany != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TabControl _tabPersonEdit;

		internal virtual System.Windows.Forms.TabControl tabPersonEdit
		{
			get
			{
				return this._tabPersonEdit;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tabPersonEdit != null)
				{
				}
				this._tabPersonEdit = value;
				if (this._tabPersonEdit != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.TabPage _tabGeneral;

		internal virtual System.Windows.Forms.TabPage tabGeneral
		{
			get
			{
				return this._tabGeneral;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._tabGeneral != null)
				{
				}
				this._tabGeneral = value;
				if (this._tabGeneral != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.MainMenu _MainMenu1;

		internal virtual System.Windows.Forms.MainMenu MainMenu1
		{
			get
			{
				return this._MainMenu1;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._MainMenu1 != null)
				{
				}
				this._MainMenu1 = value;
				if (this._MainMenu1 != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.PictureBox _pbBGBottom;

		internal virtual System.Windows.Forms.PictureBox pbBGBottom
		{
			get
			{
				return this._pbBGBottom;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbBGBottom != null)
				{
				}
				this._pbBGBottom = value;
				if (this._pbBGBottom != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.PictureBox _pbCancel;

		internal virtual System.Windows.Forms.PictureBox pbCancel
		{
			get
			{
				return this._pbCancel;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbCancel != null)
				{
					this._pbCancel.Click -= new EventHandler(this.bCancel_Click);
				}
				this._pbCancel = value;
				if (this._pbCancel != null)
				{
					this._pbCancel.Click += new EventHandler(this.bCancel_Click);
				}
			}
		}
		
		
		internal System.Windows.Forms.PictureBox _pbDetailsTabBG;

		internal virtual System.Windows.Forms.PictureBox pbDetailsTabBG
		{
			get
			{
				return this._pbDetailsTabBG;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbDetailsTabBG != null)
				{
				}
				this._pbDetailsTabBG = value;
				if (this._pbDetailsTabBG != null)
				{
				}
			}
		}
		
		#region Designer Generated Code

		/// <summary>
		/// Builds the two tab pages, the contact fields inside pDetailsControls, the image list
		/// used by the button add-ons, the clipboard context menu and Timer1 with a 10 ms interval.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPersonModify));

			this.tabPersonEdit = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.pRoles = new System.Windows.Forms.Panel();
			this.tbLName = new System.Windows.Forms.TextBox();
			this.tbFName = new System.Windows.Forms.TextBox();
			this.pbBGTop = new System.Windows.Forms.PictureBox();
			this.tabContact = new System.Windows.Forms.TabPage();
			this.pDetails = new System.Windows.Forms.Panel();
			this.pDetailsControls = new System.Windows.Forms.Panel();
			this.Label10 = new System.Windows.Forms.Label();
			this.tbHomeAddress = new System.Windows.Forms.TextBox();
			this.Label9 = new System.Windows.Forms.Label();
			this.tbWorkAddress = new System.Windows.Forms.TextBox();
			this.Label7 = new System.Windows.Forms.Label();
			this.tbMobileTel = new System.Windows.Forms.TextBox();
			this.Label8 = new System.Windows.Forms.Label();
			this.tbHomeTel = new System.Windows.Forms.TextBox();
			this.Label5 = new System.Windows.Forms.Label();
			this.tbWorkPhone = new System.Windows.Forms.TextBox();
			this.Label6 = new System.Windows.Forms.Label();
			this.tbEmail = new System.Windows.Forms.TextBox();
			this.lTitle = new System.Windows.Forms.Label();
			this.tbTitle = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.tbCompany = new System.Windows.Forms.TextBox();
			this.pbDetailsTabBG = new System.Windows.Forms.PictureBox();
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.pbBGBottom = new System.Windows.Forms.PictureBox();
			this.pbSave = new System.Windows.Forms.PictureBox();
			this.pbCancel = new System.Windows.Forms.PictureBox();
			this.ilButtons = new System.Windows.Forms.ImageList();
			this.cmenuClipboardTasks = new System.Windows.Forms.ContextMenu();
			this.cmiCut = new System.Windows.Forms.MenuItem();
			this.cmiCopy = new System.Windows.Forms.MenuItem();
			this.cmiPaste = new System.Windows.Forms.MenuItem();
			this.cmiDelete = new System.Windows.Forms.MenuItem();
			this.Timer1 = new System.Windows.Forms.Timer();
			this.tabPersonEdit.Controls.Add(this.tabGeneral);
			this.tabPersonEdit.Controls.Add(this.tabContact);
			this.tabPersonEdit.SelectedIndex = 0;
			this.tabPersonEdit.Size = new System.Drawing.Size(240, 232);
			this.tabGeneral.Controls.Add(this.pRoles);
			this.tabGeneral.Controls.Add(this.tbLName);
			this.tabGeneral.Controls.Add(this.tbFName);
			this.tabGeneral.Controls.Add(this.pbBGTop);
			this.tabGeneral.Location = new System.Drawing.Point(4, 4);
			this.tabGeneral.Size = new System.Drawing.Size(232, 206);
			this.tabGeneral.Text = "General";
			this.pRoles.Location = new System.Drawing.Point(8, 83);
			this.pRoles.Size = new System.Drawing.Size(206, 120);
			this.tbLName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
			this.tbLName.Location = new System.Drawing.Point(80, 57);
			this.tbLName.Size = new System.Drawing.Size(140, 18);
			this.tbLName.Text = "TextBox2";
			this.tbFName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
			this.tbFName.Location = new System.Drawing.Point(80, 37);
			this.tbFName.Size = new System.Drawing.Size(140, 18);
			this.tbFName.Text = "TextBox1";
			this.pbBGTop.Image = ((System.Drawing.Image)(resources.GetObject("pbBGTop.Image")));
			this.pbBGTop.Size = new System.Drawing.Size(240, 209);
			this.pbBGTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.tabContact.Controls.Add(this.pDetails);
			this.tabContact.Controls.Add(this.pbDetailsTabBG);
			this.tabContact.Location = new System.Drawing.Point(4, 4);
			this.tabContact.Size = new System.Drawing.Size(232, 206);
			this.tabContact.Text = "Contact";
			this.pDetails.Controls.Add(this.pDetailsControls);
			this.pDetails.Location = new System.Drawing.Point(10, 41);
			this.pDetails.Size = new System.Drawing.Size(204, 163);
			this.pDetailsControls.Controls.Add(this.Label10);
			this.pDetailsControls.Controls.Add(this.tbHomeAddress);
			this.pDetailsControls.Controls.Add(this.Label9);
			this.pDetailsControls.Controls.Add(this.tbWorkAddress);
			this.pDetailsControls.Controls.Add(this.Label7);
			this.pDetailsControls.Controls.Add(this.tbMobileTel);
			this.pDetailsControls.Controls.Add(this.Label8);
			this.pDetailsControls.Controls.Add(this.tbHomeTel);
			this.pDetailsControls.Controls.Add(this.Label5);
			this.pDetailsControls.Controls.Add(this.tbWorkPhone);
			this.pDetailsControls.Controls.Add(this.Label6);
			this.pDetailsControls.Controls.Add(this.tbEmail);
			this.pDetailsControls.Controls.Add(this.lTitle);
			this.pDetailsControls.Controls.Add(this.tbTitle);
			this.pDetailsControls.Controls.Add(this.Label4);
			this.pDetailsControls.Controls.Add(this.tbCompany);
			this.pDetailsControls.Size = new System.Drawing.Size(200, 280);
			this.Label10.Location = new System.Drawing.Point(10, 204);
			this.Label10.Size = new System.Drawing.Size(75, 16);
			this.Label10.Text = "Home Address";
			this.Label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbHomeAddress.Location = new System.Drawing.Point(92, 204);
			this.tbHomeAddress.Multiline = true;
			this.tbHomeAddress.Size = new System.Drawing.Size(108, 48);
			this.tbHomeAddress.Text = "";
			this.Label9.Location = new System.Drawing.Point(10, 152);
			this.Label9.Size = new System.Drawing.Size(75, 16);
			this.Label9.Text = "Work Address";
			this.Label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbWorkAddress.Location = new System.Drawing.Point(92, 152);
			this.tbWorkAddress.Multiline = true;
			this.tbWorkAddress.Size = new System.Drawing.Size(108, 48);
			this.tbWorkAddress.Text = "";
			this.Label7.Location = new System.Drawing.Point(10, 128);
			this.Label7.Size = new System.Drawing.Size(75, 16);
			this.Label7.Text = "Mobile Tel.";
			this.Label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbMobileTel.Location = new System.Drawing.Point(92, 128);
			this.tbMobileTel.Size = new System.Drawing.Size(108, 20);
			this.tbMobileTel.Text = "";
			this.Label8.Location = new System.Drawing.Point(10, 104);
			this.Label8.Size = new System.Drawing.Size(75, 16);
			this.Label8.Text = "Home Tel.";
			this.Label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbHomeTel.Location = new System.Drawing.Point(92, 104);
			this.tbHomeTel.Size = new System.Drawing.Size(108, 20);
			this.tbHomeTel.Text = "";
			this.Label5.Location = new System.Drawing.Point(10, 80);
			this.Label5.Size = new System.Drawing.Size(75, 16);
			this.Label5.Text = "Work Tel.";
			this.Label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbWorkPhone.Location = new System.Drawing.Point(92, 80);
			this.tbWorkPhone.Size = new System.Drawing.Size(108, 20);
			this.tbWorkPhone.Text = "";
			this.Label6.Location = new System.Drawing.Point(10, 56);
			this.Label6.Size = new System.Drawing.Size(75, 16);
			this.Label6.Text = "Email";
			this.Label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbEmail.Location = new System.Drawing.Point(92, 56);
			this.tbEmail.Size = new System.Drawing.Size(108, 20);
			this.tbEmail.Text = "";
			this.lTitle.Location = new System.Drawing.Point(10, 32);
			this.lTitle.Size = new System.Drawing.Size(75, 16);
			this.lTitle.Text = "Title";
			this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbTitle.Location = new System.Drawing.Point(92, 32);
			this.tbTitle.Size = new System.Drawing.Size(108, 20);
			this.tbTitle.Text = "";
			this.Label4.Location = new System.Drawing.Point(10, 10);
			this.Label4.Size = new System.Drawing.Size(75, 14);
			this.Label4.Text = "Company";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.tbCompany.Location = new System.Drawing.Point(92, 8);
			this.tbCompany.Size = new System.Drawing.Size(108, 20);
			this.tbCompany.Text = "";
			this.pbDetailsTabBG.Image = ((System.Drawing.Image)(resources.GetObject("pbDetailsTabBG.Image")));
			this.pbDetailsTabBG.Size = new System.Drawing.Size(240, 209);
			this.pbDetailsTabBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbBGBottom.Image = ((System.Drawing.Image)(resources.GetObject("pbBGBottom.Image")));
			this.pbBGBottom.Location = new System.Drawing.Point(0, 232);
			this.pbBGBottom.Size = new System.Drawing.Size(240, 36);
			this.pbBGBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbSave.Image = ((System.Drawing.Image)(resources.GetObject("pbSave.Image")));
			this.pbSave.Location = new System.Drawing.Point(8, 248);
			this.pbSave.Size = new System.Drawing.Size(54, 17);
			this.pbSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbCancel.Image = ((System.Drawing.Image)(resources.GetObject("pbCancel.Image")));
			this.pbCancel.Location = new System.Drawing.Point(72, 248);
			this.pbCancel.Size = new System.Drawing.Size(54, 17);
			this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.ilButtons.ImageSize = new System.Drawing.Size(54, 17);
			this.cmenuClipboardTasks.MenuItems.Add(this.cmiCut);
			this.cmenuClipboardTasks.MenuItems.Add(this.cmiCopy);
			this.cmenuClipboardTasks.MenuItems.Add(this.cmiPaste);
			this.cmenuClipboardTasks.MenuItems.Add(this.cmiDelete);
			this.cmiCut.Text = "Cut";
			this.cmiCopy.Text = "Copy";
			this.cmiPaste.Text = "Paste";
			this.cmiDelete.Text = "Delete";
			this.Timer1.Interval = 10;
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.pbSave);
			this.Controls.Add(this.tabPersonEdit);
			this.Controls.Add(this.pbBGBottom);
			this.Menu = this.MainMenu1;
			this.Text = "Dallatix - Person Modify";

		}

		#endregion

		internal virtual System.Windows.Forms.MenuItem cmiCut
		{
			get
			{
				return this._cmiCut;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmiCut != null)
				{
				}
				this._cmiCut = value;
				if (this._cmiCut != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.MenuItem _cmiCut;

		internal virtual System.Windows.Forms.MenuItem cmiPaste
		{
			get
			{
				return this._cmiPaste;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmiPaste != null)
				{
				}
				this._cmiPaste = value;
				if (this._cmiPaste != null)
				{
				}
			}
		}
		
		
		internal System.Windows.Forms.MenuItem _cmiPaste;
		
		
		internal System.Windows.Forms.ContextMenu _cmenuClipboardTasks;

		internal virtual System.Windows.Forms.ContextMenu cmenuClipboardTasks
		{
			get
			{
				return this._cmenuClipboardTasks;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmenuClipboardTasks != null)
				{
				}
				this._cmenuClipboardTasks = value;
				if (this._cmenuClipboardTasks != null)
				{
				}
			}
		}

		/// <summary>
		/// TextBox that received the last mouse press; Timer1_Tick shows the menu only while this
		/// is non-null.
		/// </summary>
		private System.Windows.Forms.TextBox currentTB;
		
		internal System.Windows.Forms.MenuItem _cmiCopy;

		internal virtual System.Windows.Forms.MenuItem cmiCopy
		{
			get
			{
				return this._cmiCopy;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmiCopy != null)
				{
				}
				this._cmiCopy = value;
				if (this._cmiCopy != null)
				{
				}
			}
		}
		
		
		/// <summary>
		/// Environment.TickCount value recorded at the mouse press, compared in Timer1_Tick.
		/// </summary>
		private int ticks; //used for timer1

		internal System.Windows.Forms.MenuItem _cmiDelete;

		internal virtual System.Windows.Forms.MenuItem cmiDelete
		{
			get
			{
				return this._cmiDelete;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmiDelete != null)
				{
				}
				this._cmiDelete = value;
				if (this._cmiDelete != null)
				{
				}
			}
		}
		internal System.Windows.Forms.Timer _Timer1;

		internal virtual System.Windows.Forms.Timer Timer1
		{
			get
			{
				return this._Timer1;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			set
			{
				if (this._Timer1 != null)
				{
					this._Timer1.Tick -= new EventHandler(this.Timer1_Tick);
				}
				this._Timer1 = value;
				if (this._Timer1 != null)
				{
					this._Timer1.Tick += new EventHandler(this.Timer1_Tick);
				}
			}
		}

		private Dallatix.ZallaRel.mClipboard.mCBSupport mcbFName;

		private Dallatix.ZallaRel.mClipboard.mCBSupport mcbLName;
		/// <summary>
		/// initGeneral runs first, so the names and role picker are ready before the contact fields
		/// are filled.
		/// </summary>
		private void frmPersonModify_Load(object sender, EventArgs e)
		{
			initGeneral();
			initDetails();
		}

		/// <summary>
		/// The role picker is disposed when the form closes, and a collection is forced on each
		/// close even if no picker was created.
		/// </summary>
		private void frmPersonModify_Closed(object sender, System.EventArgs e)
		{
			if(personroles!=null)
			{
				personroles.Dispose();
				personroles=null;
			}
			GC.Collect();
		}

		/// <summary>
		/// personRolesValues is filled only by SaveChanges, so a caller reads it after the form
		/// closes with a saving result; drPerson is the row being edited and is written in place.
		/// </summary>
		public System.Collections.Hashtable personRolesValues;	public System.Data.DataRow drPerson;

		//Windows Event Handler

		private void bSave_Click(System.Object sender, System.EventArgs e)
		{
			// Setting DialogResult closes a modal form, which raises Closing, and Closing does the
			// save.
			DialogResult=DialogResult.OK;
		}

		private void bCancel_Click(System.Object sender, System.EventArgs e)
		{
			// With Cancel, Closing writes nothing back to drPerson.
			DialogResult=System.Windows.Forms.DialogResult.Cancel;
		}



		/// <summary>
		/// Returns false only when the trimmed first name and the last name are both empty; the
		/// non-short-circuit &amp; evaluates both comparisons.
		/// </summary>
		private bool isSaveAllowed()
		{
			return !(Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(this.tbFName.Text.Trim(),"", false) == 0 & Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(this.tbLName.Text, "", false) == 0);
		}

		/// <summary>
		/// Requires personroles, which initGeneral creates on Load. Role values are captured before
		/// the fields are written. Each detail field is then saved through saveDetailsField.
		/// </summary>
		private void SaveChanges()
		{
			personRolesValues=personroles.getValues();drPerson["personfirstname"]=tbFName.Text;
			drPerson["personlastname"]=tbLName.Text;
			string s;
			foreach (object tempLoopVar_s in this.DBField2detailsControl.Keys)
			{
				s = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(tempLoopVar_s);
				saveDetailsField((System.Windows.Forms.TextBox) DBField2detailsControl[s],s);
			}
		}


		/// <summary>
		/// Saving is attempted for OK and also for No; any other result closes without writing.
		/// </summary>
		private void frmPersonModify_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == System.Windows.Forms.DialogResult.OK | DialogResult == System.Windows.Forms.DialogResult.No)
			{
				if (isSaveAllowed())
				{
					SaveChanges();
				}
				else
				{
					// Setting e.Cancel keeps the dialog open after the message so the user can
					// enter a name.
					Microsoft.VisualBasic.Interaction.MsgBox(InternalFunctions.getFutureResourceString("Person.Edit.MissedRequiredData"), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
					e.Cancel = true;
				}
			}
		}
		/// <summary>
		/// Copy, cut and delete are enabled only while text is selected in currentTB, and paste
		/// only when the clipboard holds text. Nothing changes if no box is current.
		/// </summary>
		private void ContextMenu1_Popup(object sender, System.EventArgs e)
		{
			if (currentTB == null) return;
			if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(currentTB.SelectedText, "", false) == 0)
			{
				cmiCopy.Enabled = false;
				cmiCut.Enabled = false;
				cmiDelete.Enabled = false;
			}
			else
			{
				cmiCopy.Enabled = true;
				cmiCut.Enabled = true;
				cmiDelete.Enabled = true;
			}
			if (Dallatix.ZallaRel.mClipboard.mClipboard.IsClipboardTextAvailable())
			{
				cmiPaste.Enabled = true;
			}
			else
			{
				cmiPaste.Enabled = false;
			}
		}



		/// <summary>
		/// Shows an empty box when the row's table lacks the column or the value is DBNull.
		/// </summary>
		public void initDetailsField(System.Windows.Forms.TextBox tbField, string fieldName)
		{
			if (drPerson.Table.Columns.Contains(fieldName) && drPerson[fieldName] != System.DBNull.Value)
			{
				tbField.Text = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(drPerson[fieldName]);
			}
			else
			{
				tbField.Text = "";
			}
		}

			/// <summary>
			/// A missing column is added to drPerson's table before the write, so saving can widen
			/// a shared table. DataColumnCollection.Add(string) creates a string column.
			/// </summary>
			public void saveDetailsField(System.Windows.Forms.TextBox tbField, string fieldName)
			{
				if (!drPerson.Table.Columns.Contains(fieldName))
				{
					drPerson.Table.Columns.Add(fieldName);
				}
				drPerson[fieldName] = tbField.Text;
			}
		
		
		
		
		/// <summary>
		/// The field-to-box map is built only on the first call; later calls just reload the values
		/// from drPerson.
		/// </summary>
		public void initDetails()
		{
			if (DBField2detailsControl == null)
			{
				DBField2detailsControl = new System.Collections.Hashtable();
				DBField2detailsControl.Add("company", tbCompany);
				DBField2detailsControl.Add("title", tbTitle);
				DBField2detailsControl.Add("email", tbEmail);
				DBField2detailsControl.Add("workphone", tbWorkPhone);
				DBField2detailsControl.Add("homephone", tbHomeTel);
				DBField2detailsControl.Add("mobilephone", tbMobileTel);
				DBField2detailsControl.Add("workaddress", tbWorkAddress);
				DBField2detailsControl.Add("homeaddress", tbHomeAddress);
			}
			// Hashtable key order is unspecified, but each field is loaded on its own, so the
			// order does not matter.
			foreach (string fieldName in DBField2detailsControl.Keys)
			{
				initDetailsField((System.Windows.Forms.TextBox) DBField2detailsControl[fieldName], fieldName);
			}
			detailsPanel.resetScrollBarPosition();
		}
		
		

		
		
		/// <summary>
		/// Rebuilds roles from the dataset's "roles" table, skipping empty names and names starting
		/// with "Configure Me". Hashtable.Add throws if two rows share a roleID.
		/// </summary>
		public void initRoles()
		{
			roles=new Hashtable();
			System.Data.DataView dwRoles=new DataView(dsPersons.Tables["roles"]);
			// The filter and sort are set on the view before enumeration; the sort affects only
			// the order of the Add calls.
			dwRoles.RowFilter="rolename<>''";dwRoles.Sort="rolename";
			System.Data.DataRowView drRole;
			foreach(DataRowView tempLoopVar_drRole in dwRoles)
			{
				drRole=tempLoopVar_drRole;
				if(!drRole["rolename"].ToString().StartsWith("Configure Me"))
				roles.Add(drRole["roleID"],drRole["rolename"]);
			}
		}

		private void tbFName_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The pressed box and the press time are stored before the timer is enabled, so the
			// first tick always has both.
			currentTB = (System.Windows.Forms.TextBox) sender;
			this.ticks = System.Environment.TickCount;
			this.Timer1.Enabled = true;
		}

		/// <summary>
		/// Stops the timer and clears currentTB, so a pending tick cannot open the menu.
		/// </summary>
		private void tbFName_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Timer1.Enabled = false;
			currentTB = null;
		}

		/// <summary>
		/// Fires every 10 ms; once more than 50 ms have passed since the press, it stops the timer
		/// and shows the menu at (10,10) inside the pressed box. A press at tick 1000 followed by a
		/// tick at 1060 gives 60, which shows the menu.
		/// </summary>
		private void Timer1_Tick(System.Object sender, System.EventArgs e)
		{
			// The subtraction is checked, so an overflow throws OverflowException instead of
			// wrapping.
			int num = checked(System.Environment.TickCount - this.ticks);
			if (num > 50)
			{
				this.Timer1.Enabled = false;
				if (currentTB != null)
				{
					this.cmenuClipboardTasks.Show(currentTB, new System.Drawing.Point(10, 10));
				}
				// currentTB is cleared so the menu opens once per press.
				currentTB = null;
			}
		}
	
	}
}
