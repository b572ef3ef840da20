/*
 * Runs the Pocket PC main menu and owns the process-wide DataSet, dsDatas, which is filled from
 * XML files in CommonFunctions.data_path. The constructor builds the designer controls, registers
 * expected column lists in tablesFields and wraps each picture box in a pbButtonAddon. On Load it
 * writes the install path to the registry, shows the splash, applies the registration state and
 * shows start-up tips. The load methods read each XML file through loadXMLDataTable, add the table
 * to dsDatas, seed negative IDs in newIDs, set primary keys and add relations. loadPersonTables
 * must run before loadCache, because the Cache2Persons relation needs the persons table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.VisualBasic;
using System.Data;
using System.Timers;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Dallatix
{
	/// <summary>
	/// Menu form whose picture-box buttons open child dialogs; its static members hold the shared
	/// tables and ID counters.
	/// </summary>
	public class frmMainMenu : System.Windows.Forms.Form
	{
		#region ' Definitie

                /// <summary>
                /// The six wrappers are created in the constructor from the picture boxes and
                /// ilButtons, after InitializeComponent has created both.
                /// </summary>
                internal pbButtonAddon pbbNewFlight;
                internal pbButtonAddon pbbSavedFlights;
                internal pbButtonAddon pbbViewReports;
                internal pbButtonAddon pbbHelp;
                internal pbButtonAddon pbbRegister;
                internal pbButtonAddon pbbExit;

                /// <summary>
                /// Each child form is created on its first click and then kept, so later clicks
                /// reuse the same instance.
                /// </summary>
                internal frmDataGrid DataForm;
                internal frmDetails DetailsForm;
		internal frmReports ReportForm;
                /// <summary>
                /// Message dialog whose lblMsg text is set just before each ShowDialog call in this
                /// class.
                /// </summary>
                internal annMsgs aMsg;
                internal frmHelp HelpForm;
                internal frmRegister RegForm;
                internal CalculatorForm frmCalc;
		internal AirportList frmAirport;
                internal Form1 frmSelectAC = null;
                internal frmPersonSelect frmSelectPerson;

                internal bool suppresTips = false;

                #region databezieiz
                // this is the main global dataset hold in memory tables based on the xml files
                public static System.Data.DataSet dsDatas = new System.Data.DataSet();
                /// <summary>
                /// Maps a lower-cased ID column name to the last ID handed out for it (a boxed int,
                /// zero or negative), and is shared by all instances.
                /// </summary>
                private static System.Collections.Hashtable newIDs = new Hashtable();
                /// <summary>
                /// Maps a lower-cased table name to a string array of lower-cased column names that
                /// every loaded table of that name must have.
                /// </summary>
                private static System.Collections.Hashtable tablesFields = new Hashtable();
                #endregion

		#endregion		
				

		#region ' Windows Form Designer generated code 
		/// <summary>
		/// Order matters: InitializeComponent assigns the picture-box properties, whose setters
		/// hook up the Click handlers, and the pbButtonAddon wrappers need those boxes and
		/// ilButtons to exist already. initTablesFields must also run before any loadXMLDataTable
		/// call so that columns get padded.
		/// </summary>
		public frmMainMenu()
		{
                        this.Load += new System.EventHandler(this.frmMainMenu_Load);

                        this.suppresTips = false;
                        CommonFunctions.LogWrite("mf","new","init. component");

			InitializeComponent();

                        CommonFunctions.LogWrite("mf","new","init table fields");
                        this.initTablesFields();

                        CommonFunctions.LogWrite("mf", "new", "init. component custom");
                        InternalFunctions.InputPanelUpdate(InputPanel1, false);

                        CommonFunctions.LogWrite("mf","new","adding picture buttons");
                        // The start indices 0, 2, 4, 6, 8 and 10 are two apart, and ilButtons
                        // holds twelve images (resource to resource11).
                        this.pbbNewFlight = new pbButtonAddon(this.pbNewFlight, this.ilButtons,0, pbButtonAddon.ImageType.mouseDown);
                        this.pbbSavedFlights = new pbButtonAddon(this.pbSavedFlights, this.ilButtons,2, pbButtonAddon.ImageType.mouseDown);
                        this.pbbViewReports = new pbButtonAddon(this.pbViewReports, this.ilButtons,4, pbButtonAddon.ImageType.mouseDown);
                        this.pbbHelp = new pbButtonAddon(this.pbHelp, this.ilButtons,6, pbButtonAddon.ImageType.mouseDown);
                        this.pbbRegister = new pbButtonAddon(this.pbRegister, this.ilButtons, 8, pbButtonAddon.ImageType.mouseDown);
                        this.pbbExit = new pbButtonAddon(this.pbExit, this.ilButtons,10, pbButtonAddon.ImageType.mouseDown);

                        CommonFunctions.LogWrite("mf","new","buttons created");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the base class disposal runs; the cached child forms are not disposed here.
			base.Dispose( disposing );
		}


		#region ' Windows Forms niste chestii facute automat
		
		internal virtual System.Windows.Forms.PictureBox pbBG
		{
			get { return _pbBG; }
			// Synchronized makes the setter lock on this instance while it assigns the field.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				
				_pbBG = value;
			}
		}private System.Windows.Forms.PictureBox _pbBG;
		
		internal virtual System.Windows.Forms.ImageList ilButtons
		{
			get { return _ilButtons; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				
				_ilButtons = value;
			}
		}private System.Windows.Forms.ImageList _ilButtons;
		
		internal virtual System.Windows.Forms.PictureBox pbNewFlight
		{
			get { return _pbNewFlight; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Detaching from the old box before attaching to the new one keeps a reassignment
				// from leaving btnNew_Click on the old box or adding it twice to the same box.
				if (_pbNewFlight != null)
				{
					_pbNewFlight.Click -= new EventHandler(this.btnNew_Click);
				}
				
				_pbNewFlight = value;
				if (_pbNewFlight != null)
				{
					_pbNewFlight.Click += new EventHandler(this.btnNew_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbNewFlight;
		
		internal virtual System.Windows.Forms.PictureBox pbSavedFlights
		{
			get { return _pbSavedFlights; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_pbSavedFlights != null)
				{
					_pbSavedFlights.Click -= new EventHandler(this.btnExisting_Click);
				}
				
				_pbSavedFlights = value;
				if (_pbSavedFlights != null)
				{
					_pbSavedFlights.Click += new EventHandler(this.btnExisting_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbSavedFlights;
		
		internal virtual System.Windows.Forms.PictureBox pbViewReports
		{
			get { return _pbViewReports; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_pbViewReports != null)
				{
					_pbViewReports.Click -= new EventHandler(this.btnReports_Click);
				}
				
				_pbViewReports = value;
				if (_pbViewReports != null)
				{
					_pbViewReports.Click += new EventHandler(this.btnReports_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbViewReports;

		internal virtual System.Windows.Forms.PictureBox pbHelp
		{
			get { return _pbHelp; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_pbHelp != null)
				{
					_pbHelp.Click -= new EventHandler(this.btnHelp_Click);
				}
				
				_pbHelp = value;
				if (_pbHelp != null)
				{
					_pbHelp.Click += new EventHandler(this.btnHelp_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbHelp;
		
		internal virtual System.Windows.Forms.PictureBox pbRegister
		{
			get { return _pbRegister; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_pbRegister != null)
				{
					_pbRegister.Click -= new EventHandler(this.btnRegister_Click);
				}
				
				_pbRegister = value;
				if (_pbRegister != null)
				{
					_pbRegister.Click += new EventHandler(this.btnRegister_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbRegister;
		
		internal virtual System.Windows.Forms.PictureBox pbExit
		{
			get { return _pbExit; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_pbExit != null)
				{
					_pbExit.Click -= new EventHandler(this.btnExit_Click);
				}
				
				_pbExit = value;
				if (_pbExit != null)
				{
					_pbExit.Click += new EventHandler(this.btnExit_Click);
				}
			}
		}private System.Windows.Forms.PictureBox _pbExit;
		
		internal virtual Microsoft.WindowsCE.Forms.InputPanel InputPanel1
		{
			get { return _InputPanel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				
				_InputPanel1 = value;
			}
		}private Microsoft.WindowsCE.Forms.InputPanel _InputPanel1;


		/// <summary>
		/// Assigning through the properties rather than the backing fields is what wires each
		/// button's Click handler. The buttons are 200 wide at x = 20, stacked from y = 96 to y =
		/// 260 on a 240 by 294 client area, and pbBG is added last so it stays behind them in
		/// z-order.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
                        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMainMenu));
			this.pbBG = new System.Windows.Forms.PictureBox();
			this.pbNewFlight = new System.Windows.Forms.PictureBox();
			this.ilButtons = new System.Windows.Forms.ImageList();
			this.pbSavedFlights = new System.Windows.Forms.PictureBox();
			this.pbViewReports = new System.Windows.Forms.PictureBox();
			this.pbHelp = new System.Windows.Forms.PictureBox();
			this.pbRegister = new System.Windows.Forms.PictureBox();
			this.pbExit = new System.Windows.Forms.PictureBox();
			this.InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			// 
			// pbBG
			// 
			this.pbBG.Image = ((System.Drawing.Image)(resources.GetObject("pbBG.Image")));
			this.pbBG.Size = new System.Drawing.Size(240, 294);
			this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pbNewFlight
			// 
			this.pbNewFlight.Image = ((System.Drawing.Image)(resources.GetObject("pbNewFlight.Image")));
			this.pbNewFlight.Location = new System.Drawing.Point(20, 96);
			this.pbNewFlight.Size = new System.Drawing.Size(200, 30);
			this.pbNewFlight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// ilButtons
			// 
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
			this.ilButtons.ImageSize = new System.Drawing.Size(200, 30);
			// 
			// pbSavedFlights
			// 
			this.pbSavedFlights.Image = ((System.Drawing.Image)(resources.GetObject("pbSavedFlights.Image")));
			this.pbSavedFlights.Location = new System.Drawing.Point(20, 130);
			this.pbSavedFlights.Size = new System.Drawing.Size(200, 29);
			this.pbSavedFlights.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pbViewReports
			// 
			this.pbViewReports.Image = ((System.Drawing.Image)(resources.GetObject("pbViewReports.Image")));
			this.pbViewReports.Location = new System.Drawing.Point(20, 162);
			this.pbViewReports.Size = new System.Drawing.Size(200, 29);
			this.pbViewReports.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pbHelp
			// 
			this.pbHelp.Image = ((System.Drawing.Image)(resources.GetObject("pbHelp.Image")));
			this.pbHelp.Location = new System.Drawing.Point(20, 194);
			this.pbHelp.Size = new System.Drawing.Size(200, 29);
			this.pbHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pbRegister
			// 
			this.pbRegister.Image = ((System.Drawing.Image)(resources.GetObject("pbRegister.Image")));
			this.pbRegister.Location = new System.Drawing.Point(20, 227);
			this.pbRegister.Size = new System.Drawing.Size(200, 29);
			this.pbRegister.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// pbExit
			// 
			this.pbExit.Image = ((System.Drawing.Image)(resources.GetObject("pbExit.Image")));
			this.pbExit.Location = new System.Drawing.Point(20, 260);
			this.pbExit.Size = new System.Drawing.Size(200, 29);
			this.pbExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// frmMainMenu
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.pbExit);
			this.Controls.Add(this.pbRegister);
			this.Controls.Add(this.pbHelp);
			this.Controls.Add(this.pbViewReports);
			this.Controls.Add(this.pbSavedFlights);
			this.Controls.Add(this.pbNewFlight);
			this.Controls.Add(this.pbBG);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "Dallatix";

		}

		/// <summary>
		/// Only an OK or Cancel result from the splash runs the registration and tip steps; any
		/// other result skips straight to the final log entry and resets the cursor.
		/// </summary>
		private void frmMainMenu_Load(object sender, System.EventArgs e)
		{			
			Cursor.Current = Cursors.WaitCursor;
			
			frmSplash splashform = new frmSplash();

			CommonFunctions.LogWrite("fmm","","loading, updating registry");
			// The InstallDir value under InternalFunctions.key is rewritten with
			// CommonFunctions.app_path on every start.
			Registry.CreateKey(InternalFunctions.key);
           	Registry.CreateValueString(InternalFunctions.key, "InstallDir", CommonFunctions.app_path);
			CommonFunctions.LogWrite("fmm","","updating registry - done");

			CommonFunctions.LogWrite("fmm","129","loading, showing splash");
			DialogResult splashResult = splashform.ShowDialog();
			// The wait cursor is set again because the modal splash may have changed it while it
			// was shown.
			Cursor.Current = Cursors.WaitCursor;
			CommonFunctions.LogWrite("fmm","129","splash result - " + splashResult.ToString());
			
			// Non-short-circuit | on two bools: both comparisons are evaluated and either one
			// being true is enough.
			if (splashResult == DialogResult.OK | splashResult == DialogResult.Cancel)
			{				
				if (InternalFunctions.RegisteredCopy == true)
				{
					CommonFunctions.LogWrite("fmm","141","registred copy");
					this.pbRegister.Visible = false;
				}
				else
				{
					CommonFunctions.LogWrite("fmm","144","uregistred copy");
					this.pbRegister.Visible = true;

					//anunt
					annMsgs.StartUpMsg = true;
					aMsg.lblMsg.Text = "This software is currently in unregistered/ demo  mode meant to allow you to see if it works to your satisfaction on your Pocket PC.  If it works well and you like it, please purchase the full, limitation-free version at:";
										
					CommonFunctions.LogWrite("fmm","154","show DID");

					// The cursor is reset before the modal message, so the user does not see a
					// wait cursor over it.
					Cursor.Current = Cursors.Default;
					aMsg.ShowDialog();
				}
   
				XmlElement x;
				// A tip runs only when its "show" attribute is exactly "on"; the comparison is
				// case-sensitive, so "On" does not count.
				x = InternalFunctions.tipOptions.getTipElement("StartUp","CustomFields");
				CommonFunctions.cTip t;
			 
				XmlNode a;
				a = x;
				if((string.Compare(CommonFunctions.cXMLOptions.getAttrValue(ref a,"show"),"on",false) == 0))
				{
					// getAttrValue takes the node by ref, so x is taken back from a in case the
					// call replaced it, before it goes to cTip.
					x = (XmlElement)a;
					t = new CommonFunctions.cTip(ref x, InternalFunctions.tipContentXML);
					t.Dispose();
					t = null;
					// The options are saved right after each tip, so any change to the tip element
					// is written out.
					InternalFunctions.tipOptions.saveOptions();
				}
			
				x = InternalFunctions.tipOptions.getTipElement("StartUp","newTransferProtocol1");
				a = x;
				if((string.Compare(CommonFunctions.cXMLOptions.getAttrValue(ref a,"show"),"on",false) == 0))
				{
					x = (XmlElement)a;
					t = new CommonFunctions.cTip(ref x, InternalFunctions.tipContentXML);
					t.Dispose();
					t = null;
					InternalFunctions.tipOptions.saveOptions();
				}
				System.GC.Collect();
			}
			
			CommonFunctions.LogWrite("fmm","167","load successfull");
			Cursor.Current = Cursors.Default;
		}

		#endregion

		#endregion

		#region ' Butoanele
		/// <summary>
		/// Closing the main form ends the menu loop of the application.
		/// </summary>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// A registered copy always opens the details form. An unregistered copy first checks
		/// GetFlightCount against 10 and then NumRecords against 2, so when both limits are reached
		/// only the first message shows, and the form opens only when both are under their limit.
		/// </summary>
		private void btnNew_Click(object sender, System.EventArgs e)
		{
                        if (InternalFunctions.RegisteredCopy)
                        {
                                if (this.DetailsForm == null)
                                {
                                        this.DetailsForm = new frmDetails();
                                }
                                this.DetailsForm.ShowDialog();
			}
                        else
                        {
                                if (InternalFunctions.GetFlightCount() >= 10)
                                {
                                        aMsg.lblMsg.Text = "You have now exceeded the total number of flights that you can enter in this unregistered version of Dallatix for PocketPC. Please register (purchase) this software today to remove this limitation. Thank you for trying Dallatix!";
                                        aMsg.ShowDialog();
                                }
                                else if (InternalFunctions.NumRecords() >= 2)
                                {
                                        aMsg.lblMsg.Text = "Sorry, this demo / unregistered version allows for only up to two flights to be logged. Please register (purchase) today to get full access to this software with no restrictions. For registration please visit:";
                                        aMsg.ShowDialog();
                                }
                                else
                                {
                                        if (this.DetailsForm == null)
                                        {
                                                this.DetailsForm = new frmDetails();
                                        }
                                        this.DetailsForm.ShowDialog();
                                }
			}
		}

		/// <summary>
		/// Saved flights are open to both registered and unregistered copies.
		/// </summary>
		private void btnExisting_Click(object sender, System.EventArgs e)
		{           
			if ( this.DataForm == null)
			{
				this.DataForm = new frmDataGrid();
			}
			this.DataForm.ShowDialog();
		}

		/// <summary>
		/// Unregistered copies never create ReportForm; they only get the message.
		/// </summary>
		private void btnReports_Click(object sender, System.EventArgs e)
		{
                        if (InternalFunctions.RegisteredCopy)
                        {
                                if (this.ReportForm == null)
                                {
                                        this.ReportForm = new frmReports();
                                }
                                this.ReportForm.ShowDialog();
			}
                        else
                        {
                                aMsg.lblMsg.Text = "Sorry, reports are not available in this demo / unregistered of the software.  Please register (purchase) today to get full access to this software with no restrictions. For registration please visit:";
			        aMsg.ShowDialog();
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			if ( this.HelpForm == null)
			{
				this.HelpForm = new frmHelp();
			}
			this.HelpForm.ShowDialog();
		}

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
                        if (this.RegForm == null)
                        {
                                this.RegForm = new frmRegister();
                        }
			this.RegForm.ShowDialog();
		}
		#endregion

                #region ' Manipularea tabelelor globale
                
                /// <summary>
                /// Each file is loaded as its own step, and a failure is logged with its exception
                /// details and then rethrown, so the caller stops at the first failure. dsDatas is
                /// static and DataTableCollection.Add rejects a second table with the same name, so
                /// this runs once per process. The table names used here come from each file's own
                /// tableName entry, not from the file name.
                /// </summary>
                public void loadACTables()
                {
                        DataTable dt;

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadACData","readxml:aircraft");
                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\aircraft.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "aircraftid");

                                // The primary key makes aircraftid unique and gives Rows.Find a
                                // lookup key.
                                dsDatas.Tables["aircraft"].PrimaryKey = new DataColumn[]{dsDatas.Tables["aircraft"].Columns["aircraftid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadACData","failed to load Aircraft (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadACData","readxml:AIRCRAFTTYPES");

                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\aircrafttypes.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "aircrafttypeid");

                                dsDatas.Tables["aircrafttypes"].PrimaryKey = new DataColumn[]{dsDatas.Tables["aircrafttypes"].Columns["aircrafttypeid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadACData","failed to load Aircraft Types (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadACData","readxml:MANUFACTURERS");

                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\manufacturers.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "manufacturerid");

                                dsDatas.Tables["manufacturers"].PrimaryKey = new DataColumn[]{dsDatas.Tables["manufacturers"].Columns["manufacturerid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadACData","failed to load Manufacturers (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadACData","setting up data relations");
                                // This overload creates constraints, so adding the relation fails
                                // if an aircraft row has an aircrafttypeid that no aircraft type
                                // row has. The parent keys must already be unique, which the
                                // primary key set earlier ensures.
                                dsDatas.Relations.Add("acTypes2ac",dsDatas.Tables["aircrafttypes"].Columns["aircrafttypeid"],dsDatas.Tables["aircraft"].Columns["aircrafttypeid"]);
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadACData","failed to apply relations between Aircraft and AircraftTypes (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
                                // This must come after all three tables are loaded; it links
                                // manufacturers to aircraft types with the same constraint rule as
                                // above.
                                dsDatas.Relations.Add("man2acTypes",dsDatas.Tables["manufacturers"].Columns["manufacturerid"],dsDatas.Tables["aircrafttypes"].Columns["manufacturerid"]);
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadACData","failed to apply relations between Manufacturers and AircraftTypes (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }
                }

                /// <summary>
                /// Same load pattern as loadACTables: each table is added to dsDatas, its ID
                /// counter is seeded and its primary key is set, and every failure is logged and
                /// rethrown.
                /// </summary>
                public void loadPersonTables()
                {
                        DataTable dt;

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadPData","readxml:persons");

                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\persons.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "xid");
                                dsDatas.Tables["persons"].PrimaryKey = new DataColumn[]{dsDatas.Tables["persons"].Columns["xid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadPData","failed to load Persons (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadPData","readxml:PERSONROLES");
                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\personroles.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "personroleid");
                                dsDatas.Tables["personroles"].PrimaryKey = new DataColumn[]{dsDatas.Tables["personroles"].Columns["personroleid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadPData","failed to load Persons Roles (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadPData","readxml:roles");
                                dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\roles.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "roleid");
                                dsDatas.Tables["roles"].PrimaryKey = new DataColumn[]{dsDatas.Tables["roles"].Columns["roleid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadPData","failed to load Roles (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

			CommonFunctions.LogWrite("fmm","loadPData","readxml:setting up data relations");
			try
			{
                                // The false argument adds the relation without constraints, so
                                // personroles rows may point to missing roles or persons;
                                // GetParentRow then returns null for them instead of the load
                                // failing.
                                dsDatas.Relations.Add("Roles2PRoles",dsDatas.Tables["roles"].Columns["roleid"], dsDatas.Tables["personroles"].Columns["roleid"],false);
			}
			catch(Exception ex)
			{
				CommonFunctions.LogWrite("fmm","loadPData","failed to apply relations between Roles and PersonRoles (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
			}
			try
			{
				dsDatas.Relations.Add("Person2PRoles",dsDatas.Tables["persons"].Columns["xid"], dsDatas.Tables["personroles"].Columns["personid"],false);
			}
			catch(Exception ex)
			{
				CommonFunctions.LogWrite("fmm","loadPData","failed to apply relations between Persone and PersonRoles (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
			}
                }

                /// <summary>
                /// Requires loadPersonTables to have run, because the relation below looks up
                /// dsDatas.Tables["persons"], which is null otherwise.
                /// </summary>
                public void loadCache()
                {
                        DataTable dt;
                        DataSet ds = new DataSet();

                        try
                        {
				CommonFunctions.LogWrite("fmm","loadCData","readxml:cache");
                                
				dt = this.loadXMLDataTable(CommonFunctions.data_path+"\\cache.xml");
                                dsDatas.Tables.Add(dt);
				this.initNewRecordID(dt, "cacheid");
                                dsDatas.Tables["cache"].PrimaryKey = new DataColumn[]{dsDatas.Tables["cache"].Columns["cacheid"]};
                        }
                        catch(Exception ex)
                        {
				CommonFunctions.LogWrite("fmm","loadCData","failed to load cached data (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
                        }

			CommonFunctions.LogWrite("fmm","loadCData","readxml:setting up data relations");
			try
			{
				// Every cache row is matched to a person by its cachevalue, whatever its
				// cachefield is. Without constraints, rows whose value is not a person xid simply
				// have no parent row.
				dsDatas.Relations.Add("Cache2Persons",dsDatas.Tables["persons"].Columns["xid"], dsDatas.Tables["cache"].Columns["cachevalue"], false);
			}
			catch(Exception ex)
			{
				CommonFunctions.LogWrite("fmm","loadCData","failed to apply relations between Persone and Cache (" + CommonFunctions.GenerateExceptionInfo(ex) + ")");
				throw(ex);
			}
                }

		#endregion 

                #region 'Table folositoare
                /// <summary>
                /// Hands out IDs counting down from the stored value. Example: a table seeded by
                /// initNewRecordID with IDs 5, -3 and 7 stores -3, so the next call returns "-4"
                /// and the one after "-5". A name that was never seeded returns "-1" on its first
                /// call. Names are lower-cased, so "CacheID" and "cacheid" share one counter.
                /// </summary>
                public static string newRecordID(string idFieldName)
                {
			string ifn = idFieldName.ToLower();

                        if(newIDs.ContainsKey(ifn))
                        {
                                // checked arithmetic raises OverflowException instead of wrapping
                                // once the counter reaches Int32.MinValue.
                                newIDs[ifn]= checked(System.Convert.ToInt32(newIDs[ifn])-1);
                        }
                        else
                        {
				newIDs.Add(ifn,-1);
                        }
                        return newIDs[ifn].ToString();
                }

		/// <summary>
		/// Seeds the counter with the lowest ID in the table, capped at -1. Example: IDs 4, 9 and
		/// an empty value give min(-1, 4, 9, 0) = -1, so the first new ID is -2. This overwrites
		/// any earlier seed for the same name.
		/// </summary>
		public void initNewRecordID(System.Data.DataTable dt, string idFieldName)
		{ 
			int minvalor, fieldval;
			string ifn = idFieldName.ToLower();

			minvalor = -1;
			foreach(System.Data.DataRow dr in dt.Rows)
			{
				 // Null or empty IDs count as 0, which can never pull the minimum below -1. A
				 // non-numeric ID makes Convert.ToInt32 throw FormatException.
				 fieldval = (dr[idFieldName] == System.DBNull.Value ||
					 System.Convert.ToString(dr[idFieldName]) == "") ? 0 : System.Convert.ToInt32(dr[idFieldName]);
					minvalor = System.Math.Min(minvalor,fieldval);
			}

			if(!newIDs.ContainsKey(ifn))
			{
				newIDs.Add(ifn,minvalor);
			}
			else 
			{
				newIDs[ifn]= minvalor;
			}
		}		


		/// <summary>
		/// Returns one row per person linked from cache rows whose cachefield matches fieldName,
		/// plus a blank first choice. Quotes are doubled so they do not break the filter. A null
		/// fieldName concatenates as empty and so matches only empty cachefield values, and LIKE
		/// wildcard characters in fieldName still act as wildcards.
		/// </summary>
		public DataTable getPersonCacheTempTable(string fieldName)
                {
			DataTable dt;
			DataRow tmprow, proww;
			DataView cv = new DataView(dsDatas.Tables["cache"]);
			cv.RowFilter = "cachefield like '" + (fieldName == null ? fieldName : fieldName.Replace("'", "''")) + "'";
		
                        dt = new DataTable();
                        dt.Columns.Add("xid");
                        dt.Columns.Add("personfullname");
                        dt.Columns.Add("order",System.Type.GetType("System.Int32"));
			// xid is the primary key, so if two matching cache rows point to the same person,
			// Rows.Add throws ConstraintException.
			dt.PrimaryKey = new DataColumn[]{dt.Columns["xid"]};

			tmprow = dt.NewRow();
			tmprow["xid"] = "";
			tmprow["personfullname"] = "";
			// Int32.MaxValue puts the blank row first under the descending sort below.
			tmprow["order"] = System.Int32.MaxValue;
			dt.Rows.Add(tmprow);

			foreach(DataRowView dr in cv) 
			{
				proww = ((System.Data.DataRowView)dr).Row.GetParentRow("Cache2Persons");
				if (proww != null)
				{
					tmprow = dt.NewRow();
					this.fillPersonCacheTempRow(proww, ref tmprow);
					// cacheordinal is stored as text and must be numeric here, or Convert.ToInt32
					// throws.
					tmprow["order"] = System.Convert.ToInt32(dr["cacheordinal"]);
					dt.Rows.Add(tmprow);
				}
			}

			// Only the DefaultView is sorted, so Rows stays in insertion order. Because
			// updateCacheItem gives each newly used value the highest ordinal, the most recently
			// used person comes right after the blank row.
			dt.DefaultView.Sort = "order desc";
			
			return dt;
		}


		/// <summary>
		/// Builds "first last" with the "[UNDEFINED]" marker removed and the result trimmed.
		/// Example: first "[UNDEFINED]" and last "B" give "[UNDEFINED] B", then " B", then "B".
		/// Only when nothing is left does it fall back to transferedname.
		/// </summary>
		public void fillPersonCacheTempRow(DataRow personRow, ref DataRow tempRow)
		{
			string fl;
			// When persons was loaded through loadXMLDataTable, its field list adds a
			// transferedname column, so this check holds for that table.
			bool isTransfered = dsDatas.Tables["persons"].Columns.Contains("transferedname");
			
			fl = personRow["personfirstname"].ToString();
			string ll = personRow["personlastname"].ToString();
			string fullname = fl + " " + ll;
			fullname = fullname.Replace("[UNDEFINED]","").Trim();
			if (string.Compare(fullname,"",false) == 0)
			{
				if (isTransfered == true)
				{
					fullname = personRow["transferedname"].ToString();
				}
			}

			tempRow["xid"] = personRow["xid"];
			tempRow["personfullname"] = fullname;
		}

		/// <summary>
		/// Moves a field/value pair to the top of the cache ordering: matching rows are removed,
		/// the pair is added again with an ordinal one above the current highest, and the whole
		/// cache table is written back to cache.xml.
		/// </summary>
		public void updateCacheItem(string fieldname, string value)
		{			
			DataRow dr;
			DataTable dtcache = dsDatas.Tables["cache"];
			DataView dv = new DataView(dtcache);
			int maxcoord = 1;		
			
			// Quotes are doubled for the filter; both parts use LIKE, so wildcard characters in
			// fieldname or value can match more than one row.
			dv.RowFilter = "cachefield like '" + (fieldname == null ? fieldname : fieldname.Replace("'", "''")) + "' and cachevalue like '" + (value == null ? value : value.Replace("'", "''")) + "'";

			if (dv.Count > 0)
			{
				foreach(DataRowView fdr in dv)
				{
					dtcache.Rows.Remove(fdr.Row);
					fdr.Row.Delete();
				}
			}

			// An empty filter makes the view cover every remaining cache row, so the maximum is
			// taken over all fields, not just this one.
			dv.RowFilter = "";
			foreach(DataRowView fdr in dv)
			{
				// Non-numeric ordinals are skipped, and maxcoord starts at 1. Example: ordinals
				// "3" and "7" give a new ordinal of 8, and an empty table gives 2.
				if (Information.IsNumeric(fdr["cacheordinal"]))
				{					
					maxcoord = System.Math.Max(maxcoord,System.Convert.ToInt32(fdr["cacheordinal"]));
				}
			}

			if (maxcoord > 0) 
			{
				maxcoord = checked(maxcoord + 1);
			}

			dr = dtcache.NewRow();
			// The new row gets the next negative cacheid, which cannot collide with the IDs
			// already loaded from the file.
			dr["cacheid"] = newRecordID("cacheid");
			dr["cachefield"] = fieldname;
			dr["cachevalue"] = value;
			dr["cacheordinal"] = maxcoord.ToString();
			dtcache.Rows.Add(dr);

			CommonFunctions.saveTable(dsDatas, "cache", CommonFunctions.data_path+"\\cache.xml");
		}
                #endregion

		/// <summary>
		/// The lists are lower-cased so they match the lower-cased lookup in addMissingTableFields.
		/// They go into the static tablesFields, and Hashtable.Add throws ArgumentException for a
		/// key that is already present.
		/// </summary>
		public void initTablesFields()
		{
			tablesFields.Add("aircraft",    "AIRCRAFTID,REGISTRATION,AIRCRAFTTYPEID,DESCRIPTION,isAirplane,isHelicopter,isGyroplane,isGlider,isBalloon,isGas_Balloon,isHot_Air_Balloon,isSingle_Engine,isMulti-Engine,isTurbine,isReciprocating_Engine,isRetractable,isComplex,isMicrolight,isUltraLight,isTricycle_Gear,isOn_Skis,isTailwheel,isBiplane,isBlimp,isAirship,isSea,isOn_Floats,isRequires_Type_Rating,isRadial_Engine,isFuel_Injected,isConstant-Speed_Propeller,isTurbocharged,isTurboprop,isTurbojet,isAirliner,isPressurized,isExperimental,isAerobatic,isAgricultural,isFire_Fighter,isWarbird,isHistorical_Aircraft,isMilitary,isFighter,isTube_and_Fabric,isHigh_Wing,isLow_Wing,isLand,isTwo_Engines,isThree_Engines,isFour_Engines,isFMS,isEFIS,isWeighs_Under_12500,isWeighs_12500_to_41000,isWeighs_41000_to_255000,isWeighs_Over_255000,isPowered_Lift,isMotor_Glider,isSimulator,is___CUSTOM1,is___CUSTOM2,is___CUSTOM3,is___CUSTOM4,is___CUSTOM5,isHigh_Performance,is___CUSTOM6,is___CUSTOM7,is___CUSTOM8,is___CUSTOM9,isMultiCrew".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("aircraftgroups", "GroupID,GroupName".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("aircrafttypes", "AIRCRAFTTYPEID,ManufacturerID,Model,Abbreviation,isAirplane,isHelicopter,isGyroplane,isGlider,isBalloon,isGas_Balloon,isHot_Air_Balloon,isSingle_Engine,isMulti-Engine,isTwo_Engines,isThree_Engines,isFour_Engines,isTurbine,isReciprocating_Engine,isRetractable,isComplex,isMicrolight,isUltraLight,isTricycle_Gear,isOn_Skis,isTailwheel,isBiplane,isBlimp,isAirship,isSea,isLand,isOn_Floats,isRequires_Type_Rating,isRadial_Engine,isFuel_Injected,isConstant-Speed_Propeller,isTurbocharged,isTurboprop,isTurbojet,isAirliner,isPressurized,isExperimental,isAerobatic,isAgricultural,isFire_Fighter,isWarbird,isHistorical_Aircraft,isMilitary,isFighter,isTube_and_Fabric,isHigh_Wing,isLow_Wing,isFMS,isEFIS,isWeighs_Under_12500,isWeighs_12500_to_41000,isWeighs_41000_to_255000,isWeighs_Over_255000,isPowered_Lift,isMotor_Glider,isSimulator,is___CUSTOM1,is___CUSTOM2,is___CUSTOM3,is___CUSTOM4,is___CUSTOM5,isHigh_Performance,GroupID,is___CUSTOM6,is___CUSTOM7,is___CUSTOM8,is___CUSTOM9,isMultiCrew".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("cache",       "CacheID,CacheField,CacheValue,CacheOrdinal".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("personroles", "PersonRoleID,PersonID,RoleID".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("persons",     "XID,PersonFirstName,PersonLastName,TransferedName,HomeAirport,Company,Title,Email,WorkPhone,HomePhone,MobilePhone,WorkAddress,HomeAddress,InstPhoto,Notes,SortBy".ToLower().Split(",".ToCharArray()));
			tablesFields.Add("roles",       "RoleID,RoleName".ToLower().Split(",".ToCharArray()));
		}

		/// <summary>
		/// Tables not listed in tablesFields are left unchanged. Columns.Contains is
		/// case-insensitive, so an existing "AircraftID" satisfies "aircraftid", and every added
		/// column is typed String.
		/// </summary>
		public void addMissingTableFields(ref System.Data.DataTable dt)
		{
			if (tablesFields.ContainsKey(dt.TableName.ToLower()))
			{
				string[] dfl = (string[])tablesFields[dt.TableName.ToLower()];

				foreach (string fl in dfl)
				{
					if (!dt.Columns.Contains(fl))
					{
						dt.Columns.Add(fl,System.Type.GetType("System.String"));
					}
				}
			}
		}

		/// <summary>
		/// Expects the file to produce a "table" table whose first row holds tableName; if there is
		/// more than one table, the code takes ds.Tables[1] as the data table. If "table" has no
		/// rows, Rows[0] throws. The table is then detached from its temporary DataSet so it can be
		/// added to dsDatas.
		/// </summary>
		public DataTable loadXMLDataTable(string filepath)
		{
			DataColumn cppctime;
			DataTable dt;
			DataSet ds = new DataSet();

			ds.ReadXml( filepath);
			if(ds.Tables.Count > 1)
			{
				dt = ds.Tables[1];
				// The table is renamed from the file's own tableName, which is the name the load
				// methods later use with dsDatas.Tables.
				dt.TableName = System.Convert.ToString(ds.Tables["table"].Rows[0]["tableName"]);
				// Relations and constraints are cleared first: a table cannot be removed from a
				// DataSet while relations use it, and table_Id cannot be removed while a
				// constraint refers to it.
				ds.Relations.Clear();
				dt.Constraints.Clear();
				ds.Tables.Remove(dt);

				// table_Id is the column ReadXml adds to link nested rows to their parent "table"
				// element; it is not one of the stored fields.
				if(dt.Columns.Contains("table_Id"))
				{
				  dt.Columns.Remove("table_Id");
				}
			}
			else
			{
				// A file with no data rows still gives an empty table with the right name, which
				// is then padded with the expected columns.
				dt =new DataTable(System.Convert.ToString(ds.Tables["table"].Rows[0]["tableName"]));
			}

			// Every loaded table gets a ppcchanged string column, whether or not it is in
			// tablesFields.
			if(!dt.Columns.Contains("ppcchanged"))
			{
				cppctime=dt.Columns.Add("ppcchanged",System.Type.GetType("System.String"));
			}

			addMissingTableFields(ref dt);

			return dt;
		}
		
		/// <summary>
		/// The Graphics comes from InternalFunctions.MainForm, not from this form, and the caller
		/// owns it and must dispose it.
		/// </summary>
		public Graphics getGraphics()
		{
			return InternalFunctions.MainForm.CreateGraphics();
		}
	}		
}
