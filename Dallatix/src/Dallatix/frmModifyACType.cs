/*
 * Lets the user edit an existing aircraft type row passed in through drAircraftTypeDetails. On
 * Load the manufacturer combo is bound to the shared dataset's "manufacturers" table. The model
 * and abbreviation boxes are filled from the row, and attribute editors are built in a panel from
 * the "aircrafttypes" columns. Every edit in the combo or text boxes recomputes whether Save is
 * enabled. The Save and Cancel buttons only set DialogResult, and the Closing handler writes
 * values back into the row or blocks the close if required fields are blank.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using static Dallatix.CommonFunctions;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace Dallatix
{
	public partial class frmModifyACType : System.Windows.Forms.Form
	{		
		private TextBox _tbShortForm;
		private mComboBox _myComboBox;
		private ComboBox _cbManufacturer;
		private PictureBox _pbBG;
		/// <summary>
		/// Replacing the wrapper moves both its selection and key-up events to myComboTBOnKeyup, so
		/// a discarded wrapper no longer toggles the Save button.
		/// </summary>
		internal virtual CommonFunctions.mComboBox myComboBox
		{
			get
			{
				return _myComboBox;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_myComboBox != null)
				{
					_myComboBox.ComboBoxSelectedIndexChanged -= new mComboBox.ComboBoxSelectedIndexChangedEventHandler(myComboTBOnKeyup);
					_myComboBox.TextBoxKeyUp -= new mComboBox.TextBoxKeyUpEventHandler(myComboTBOnKeyup);
				}
				
				_myComboBox = value;
				
				if (_myComboBox != null)
				{
					_myComboBox.ComboBoxSelectedIndexChanged += new mComboBox.ComboBoxSelectedIndexChangedEventHandler(myComboTBOnKeyup);
					_myComboBox.TextBoxKeyUp += new mComboBox.TextBoxKeyUpEventHandler(myComboTBOnKeyup);
				}
			}
		}
		private Panel _panelAttributes;
		private PictureBox _pbCancel;
		internal pbButtonAddon pbbCancel;
		internal pbButtonAddon pbbSave;
		private DataSet dsAircrafts;
		private editACAttributes attrs;
		/// <summary>
		/// Must be assigned before the form is shown: Load reads its manufacturerid, model,
		/// abbreviation and full ItemArray, and Closing writes edits back into this same row.
		/// </summary>
		public DataRow drAircraftTypeDetails;
		/// <summary>
		/// Empty while the combo text matches a list item; otherwise textInListStateChanged stores
		/// the typed text here.
		/// </summary>
		public string newManufacturerName;			
		public frmModifyACType()
		{
			Closing += new System.ComponentModel.CancelEventHandler(frmModifyACType_Closing);
			Load += new System.EventHandler(frmModifyACType_Load);		
			
			newManufacturerName = "";
			
			// Must run before the lines below, because the button wrappers and mComboBox wrap
			// pbCancel, pbSave, ilButtons and cbManufacturer, which only exist afterwards.
			InitializeComponent();
			
			dsAircrafts = frmMainMenu.dsDatas;
			
			// Cancel starts at image 0 and Save at image 2 of ilButtons; the flags choose which
			// button states each wrapper uses.
			pbbCancel = new pbButtonAddon(pbCancel, ilButtons, 0, pbButtonAddon.ImageType.normal | pbButtonAddon.ImageType.pressed);
			pbbSave = new pbButtonAddon(pbSave, ilButtons, 2, pbButtonAddon.ImageType.normal | pbButtonAddon.ImageType.pressed | pbButtonAddon.ImageType.disabled);			
			
			myComboBox = new CommonFunctions.mComboBox(cbManufacturer);		
			myComboBox.TextStateChanged += new mComboBox.TextStateChangedEventHandler(textInListStateChanged);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		internal virtual ComboBox cbManufacturer
		{
			get
			{
				return _cbManufacturer;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_cbManufacturer != null)
				{
				}
				_cbManufacturer = value;
				if (_cbManufacturer != null)
				{
				}
			}
		}
		private TextBox _tbModel;
		internal virtual TextBox tbModel
		{
			get
			{
				return _tbModel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_tbModel != null)
				{
					this._tbModel.TextChanged -= new System.EventHandler(this.tbModel_TextChanged);
				}
				_tbModel = value;
				if (_tbModel != null)
				{
					this._tbModel.TextChanged += new System.EventHandler(this.tbModel_TextChanged);
				}
			}
		}
		internal virtual TextBox tbShortForm
		{
			get
			{
				return _tbShortForm;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_tbShortForm != null)
				{
					this._tbShortForm.TextChanged -= new System.EventHandler(this.tbModel_TextChanged);
				}
				_tbShortForm = value;
				if (_tbShortForm != null)
				{
					// Shares tbModel's handler, since either box being blank disables Save.
					this._tbShortForm.TextChanged += new System.EventHandler(this.tbModel_TextChanged);
				}
			}
		}
		internal virtual Panel panelAttributes
		{
			get
			{
				return _panelAttributes;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_panelAttributes != null)
				{
				}
				_panelAttributes = value;
				if (_panelAttributes != null)
				{
				}
			}
		}
		private MainMenu _MainMenu1;
		internal virtual MainMenu MainMenu1
		{
			get
			{
				return _MainMenu1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_MainMenu1 != null)
				{
				}
				_MainMenu1 = value;
				if (_MainMenu1 != null)
				{
				}
			}
		}
		internal virtual PictureBox pbBG
		{
			get
			{
				return _pbBG;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_pbBG != null)
				{
				}
				_pbBG = value;
				if (_pbBG != null)
				{
				}
			}
		}
		private PictureBox _pbSave;
		internal virtual PictureBox pbSave
		{
			get
			{
				return _pbSave;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_pbSave != null)
				{
					this._pbSave.Click -= new System.EventHandler(this.bSave_Click);
				}
				_pbSave = value;
				if (_pbSave != null)
				{
					this._pbSave.Click += new System.EventHandler(this.bSave_Click);
				}
			}
		}
		internal virtual PictureBox pbCancel
		{
			get
			{
				return _pbCancel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_pbCancel != null)
				{
					this._pbCancel.Click -= new System.EventHandler(this.bCancel_Click);
				}
				_pbCancel = value;
				if (_pbCancel != null)
				{
					this._pbCancel.Click += new System.EventHandler(this.bCancel_Click);
				}
			}
		}
		private ImageList _ilButtons;
		internal virtual ImageList ilButtons
		{
			get
			{
				return _ilButtons;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]	
			set
			{
				if (_ilButtons != null)
				{
				}
				_ilButtons = value;
				if (_ilButtons != null)
				{
				}
			}
		}

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmModifyACType));
            this.cbManufacturer = new System.Windows.Forms.ComboBox();
            this.tbModel = new System.Windows.Forms.TextBox();
            this.tbShortForm = new System.Windows.Forms.TextBox();
            this.panelAttributes = new System.Windows.Forms.Panel();
            this.MainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbBG = new System.Windows.Forms.PictureBox();
            this.pbSave = new System.Windows.Forms.PictureBox();
            this.pbCancel = new System.Windows.Forms.PictureBox();
            this.ilButtons = new System.Windows.Forms.ImageList();
            this.cbManufacturer.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
            this.cbManufacturer.Items.Add("value1");
            this.cbManufacturer.Items.Add("value2");
            this.cbManufacturer.Items.Add("value3");
            this.cbManufacturer.Items.Add("value4");
            this.cbManufacturer.Items.Add("value5");
            this.cbManufacturer.Location = new System.Drawing.Point(80, 37);
            this.cbManufacturer.Size = new System.Drawing.Size(153, 20);
            this.tbModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
            this.tbModel.Location = new System.Drawing.Point(80, 61);
            this.tbModel.Size = new System.Drawing.Size(153, 18);
            this.tbModel.Text = "";
            this.tbShortForm.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
            this.tbShortForm.Location = new System.Drawing.Point(80, 83);
            this.tbShortForm.Size = new System.Drawing.Size(153, 18);
            this.tbShortForm.Text = "";
            this.panelAttributes.BackColor = System.Drawing.Color.White;
            this.panelAttributes.Location = new System.Drawing.Point(8, 110);
            this.panelAttributes.Size = new System.Drawing.Size(207, 133);
            this.pbBG.Image = ((System.Drawing.Image)(resources.GetObject("pbBG.Image")));
            this.pbBG.Size = new System.Drawing.Size(240, 269);
            this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSave.Image = ((System.Drawing.Image)(resources.GetObject("pbSave.Image")));
            this.pbSave.Location = new System.Drawing.Point(5, 251);
            this.pbSave.Size = new System.Drawing.Size(54, 17);
            this.pbSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCancel.Image = ((System.Drawing.Image)(resources.GetObject("pbCancel.Image")));
            this.pbCancel.Location = new System.Drawing.Point(172, 251);
            this.pbCancel.Size = new System.Drawing.Size(62, 17);
            this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.ilButtons.ImageSize = new System.Drawing.Size(62, 17);
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.pbSave);
            this.Controls.Add(this.panelAttributes);
            this.Controls.Add(this.tbShortForm);
            this.Controls.Add(this.tbModel);
            this.Controls.Add(this.cbManufacturer);
            this.Controls.Add(this.pbBG);
            this.Menu = this.MainMenu1;
            this.Text = "Dallatix - Aircraft type - Modify";
        }

		private void frmModifyACType_Load(object sender, System.EventArgs e)
		{
			// Events are muted while the data source is bound and the selection cleared, so
			// intermediate states do not reach the handlers.
			myComboBox.suppressEvents = true;
			
			cbManufacturer.DataSource = dsAircrafts.Tables["manufacturers"];
			cbManufacturer.ValueMember = "manufacturerid";
			cbManufacturer.DisplayMember = "manufacturer";
			cbManufacturer.Update();
			
			// Lets the wrapper read a named field out of each DataRowView item when comparing
			// typed text with the list.
			myComboBox.getItemValue = new mComboBox.delegateGetItemValue(getManufacturerValue);
			
			cbManufacturer.SelectedIndex = -1;
			
			// Re-enabled before the row's manufacturer is selected, so that selection does fire
			// the wrapper's events.
			myComboBox.suppressEvents = false;
			
			// Matched against the manufacturerid ValueMember set above.
			cbManufacturer.SelectedValue = drAircraftTypeDetails["manufacturerid"];
			tbModel.Text = StringType.FromObject(drAircraftTypeDetails["model"]);
			tbShortForm.Text = StringType.FromObject(drAircraftTypeDetails["abbreviation"]);
			
			// Any editor from an earlier load is disposed before a new one is built over the same
			// panel.
			if (attrs != null)
			{
				attrs.Dispose();
				attrs = null;
				GC.Collect();
			}
			// The editor receives the column definitions together with the row's values in
			// matching column order.
			attrs = new editACAttributes(panelAttributes, dsAircrafts.Tables["aircrafttypes"].Columns, drAircraftTypeDetails.ItemArray);
			attrs.resetScrollBarPosition();
			
			pbSave.Enabled = isSaveAllowed();
		}
				
		private string getManufacturerValue(object item, string itemName)
		{
			return StringType.FromObject(((DataRowView)item)[itemName]);
		}
		
		private void textInListStateChanged(bool exists)
		{
			if (exists)
			{
				myComboBox.mTextBox.BackColor = SystemColors.Window;
				newManufacturerName = "";
			}
			else
			{
				// The Info background marks a manufacturer name that is not in the list.
				myComboBox.mTextBox.BackColor = SystemColors.Info;
				newManufacturerName = (string) myComboBox.Text;
			}
			
			pbSave.Enabled = isSaveAllowed();
		}
		
		private void bSave_Click(object sender, System.EventArgs e)
		{
			// Nothing is saved here; setting DialogResult closes the form and Closing performs the
			// write.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		
		/// <summary>
		/// Copies the text boxes into the row, then each key returned by the attribute editor is
		/// used as a column name in the row.
		/// </summary>
		private void SaveChanges()
		{
			drAircraftTypeDetails["model"] = tbModel.Text;
			drAircraftTypeDetails["abbreviation"] = tbShortForm.Text;
			
			Hashtable attr = attrs.getValues();
			
			foreach (string key in attr.Keys) {
				drAircraftTypeDetails[key] = attr[key];
			}
		}
		
		private void frmModifyACType_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// None is treated like OK, so closing the form without either button also saves; only
			// Cancel skips validation and saving.
			if (this.DialogResult == System.Windows.Forms.DialogResult.OK
				| this.DialogResult == System.Windows.Forms.DialogResult.None)
				
			{
				if (isSaveAllowed())
				{
					SaveChanges();
				}
				else
				{
					Interaction.MsgBox((InternalFunctions.getFutureResourceString("ACType.Edit.MissedRequiredData")), MsgBoxStyle.OkOnly, null);
					// Cancelling the close keeps the dialog open so the user can fill in the
					// missing fields.
					e.Cancel = true;
				}
			}
		}
		
		private void bCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}
		
		/// <summary>
		/// Returns true only when the combo text, model and short form are all non-blank after
		/// trimming. For example, a model of "   " trims to "" and disables Save.
		/// </summary>
		public bool isSaveAllowed()
		{
			bool allowed = true;
			
			allowed &= !((myComboBox.Text.Trim() == ""));
			allowed &= !((tbModel.Text.Trim() == ""))
				& !((tbShortForm.Text.Trim() == ""));
			
			return allowed;
		}

		/// <summary>
		/// Handles TextChanged for both tbModel and tbShortForm.
		/// </summary>
		private void tbModel_TextChanged(object sender, System.EventArgs e)
		{
			pbSave.Enabled = isSaveAllowed();
		}
		
		/// <summary>
		/// Bound to both the combo's selection change and its text box key-up, so typing or picking
		/// a manufacturer rechecks Save.
		/// </summary>
		private void myComboTBOnKeyup()
		{
			pbSave.Enabled = isSaveAllowed();
		}
	}
}
