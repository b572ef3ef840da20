/*
 * Lets the user pick one aircraft from a two-pane selector and hands it back through the public
 * selected* fields, and also adds, edits and duplicates rows of the shared aircraft table.
 * initTrees flattens the aircraft, type and manufacturer tables of dsAircrafts into dtAircrafts
 * and builds the manufacturer/model tree on the left. Selecting in that tree, or typing in the
 * registration filter box, calls filterList to rebuild the aircraft list on the right. The edit
 * actions show one reused frmEditAircraft, save aircraft.xml on OK, then rebuild the tree and list
 * and reselect the aircraft. A timer polls the on-screen input panel and shrinks or restores the
 * layout to match, while the slider buttons move the divider between the panes among three
 * computed positions.
 */
using System;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Dallatix
{
	/// <summary>
	/// Runs as a modal dialog: a caller can set selectedACID before showing it to preselect an
	/// aircraft, and reads the selected* fields after it closes with OK.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{ 
	
		#region Buttonit joita ei saa designerilla pois
		/// <summary>
		/// Each of these backing fields is reached through the property of the same name; where a
		/// setter wires events, replacing the control moves the handlers from the old instance to
		/// the new one.
		/// </summary>
		[System.Runtime.CompilerServices.AccessedThroughProperty("TreeView1")]
		private System.Windows.Forms.TreeView _TreeView1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("MainMenu1")]
		private System.Windows.Forms.MainMenu _MainMenu1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cmEdit")]
		private System.Windows.Forms.MenuItem _cmEdit;
		[System.Runtime.CompilerServices.AccessedThroughProperty("pSliders")]
		private System.Windows.Forms.Panel _pSliders;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Panel1")]
		private System.Windows.Forms.Panel _Panel1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("tbeRegNumberFilter")]
		private System.Windows.Forms.TextBox _tbeRegNumberFilter;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label1")]
		private System.Windows.Forms.Label _Label1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("iPanel")]
		private Microsoft.WindowsCE.Forms.InputPanel _iPanel;
		[System.Runtime.CompilerServices.AccessedThroughProperty("MenuItem1")]
		private System.Windows.Forms.MenuItem _MenuItem1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("ContextMenu1")]
		private System.Windows.Forms.ContextMenu _ContextMenu1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("mmAdd")]
		private System.Windows.Forms.MenuItem _mmAdd;
		[System.Runtime.CompilerServices.AccessedThroughProperty("mmEdit")]
		private System.Windows.Forms.MenuItem _mmEdit;
		[System.Runtime.CompilerServices.AccessedThroughProperty("mmDupEdit")]
		private System.Windows.Forms.MenuItem _mmDupEdit;
		[System.Runtime.CompilerServices.AccessedThroughProperty("listboxex1")]
		private System.Windows.Forms.TreeView _listboxex1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("cmDupEdit")]
		private System.Windows.Forms.MenuItem _cmDupEdit;
		[System.Runtime.CompilerServices.AccessedThroughProperty("beSliderRight")]
		private System.Windows.Forms.PictureBox _beSliderRight;
		[System.Runtime.CompilerServices.AccessedThroughProperty("beSliderLeft")]
		private System.Windows.Forms.PictureBox _beSliderLeft;
		[System.Runtime.CompilerServices.AccessedThroughProperty("PictureBox1")]
		private System.Windows.Forms.PictureBox _PictureBox1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("ilButtons")]
		private System.Windows.Forms.ImageList _ilButtons;
		[System.Runtime.CompilerServices.AccessedThroughProperty("pbBGBottom")]
		private System.Windows.Forms.PictureBox _pbBGBottom;
		[System.Runtime.CompilerServices.AccessedThroughProperty("pbOk")]
		private System.Windows.Forms.PictureBox _pbOk;
		[System.Runtime.CompilerServices.AccessedThroughProperty("pbCancel")]
		private System.Windows.Forms.PictureBox _pbCancel;
		[System.Runtime.CompilerServices.AccessedThroughProperty("pbAddNew")]
		private System.Windows.Forms.PictureBox _pbAddNew;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Timer1")]
		private System.Windows.Forms.Timer _Timer1;
		
		/// <summary>
		/// The setter only stores the control; selection in this tree reaches the form through
		/// mTreeManAndModel rather than a handler wired here.
		/// </summary>
		internal virtual System.Windows.Forms.TreeView TreeView1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _TreeView1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._TreeView1 != null)
				{
				}
				_TreeView1 = value;
				if (this._TreeView1 != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.MainMenu MainMenu1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _MainMenu1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._MainMenu1 != null)
				{
				}
				_MainMenu1 = value;
				if (this._MainMenu1 != null)
				{
				}
			}
		}
		#endregion

		/// <summary>
		/// Builds a flat, detached table with one row per aircraft, holding its id, registration,
		/// model, type id and manufacturer, so the list and tree never have to walk relations
		/// again.
		/// </summary>
		public DataTable makeAircraftsViewTable(ref DataSet ds, string tableName)
		{
			// The same name array drives both the column copy and the value copy, so the two
			// always line up.
			string[] a1 = new string[2]{"aircraftid", "registration"};
			DataRow newRow, aircraftsRow, typesRow;
			DataTable vAircrafts = new DataTable(tableName);
			
			// The assignments in the loop below rely on these calls having created model,
			// aircrafttypeid and manufacturer in the new table.
			CommonFunctions.copyColumnsDefinitions(vAircrafts, ds.Tables["aircraft"], a1);
			CommonFunctions.copyColumnsDefinitions(vAircrafts, ds.Tables["aircrafttypes"], new string[]{"model", "aircrafttypeid"});
			CommonFunctions.copyColumnsDefinitions(vAircrafts, ds.Tables["manufacturers"], new string[]{"manufacturer"});
			
			
			foreach (DataRow aircraftsRow_loopVariable in ds.Tables["aircraft"].Rows) {
				aircraftsRow = aircraftsRow_loopVariable;
				newRow = vAircrafts.NewRow();
				CommonFunctions.copyColumnsValues(newRow, aircraftsRow, a1);
				
				// Every aircraft row must have a parent type row through acTypes2ac, and that type
				// row a parent through man2acTypes; a missing parent gives null here and the
				// indexer below throws.
				typesRow = aircraftsRow.GetParentRow("acTypes2ac");
				newRow["model"] = RuntimeHelpers.GetObjectValue(typesRow["model"]);
				newRow["aircrafttypeid"] = RuntimeHelpers.GetObjectValue(typesRow["aircrafttypeid"]);
				newRow["manufacturer"] = RuntimeHelpers.GetObjectValue(typesRow.GetParentRow("man2acTypes")["manufacturer"]);
				
				vAircrafts.Rows.Add(newRow);
			}
			// The key is set only after the fill. A duplicate aircraftid makes this assignment
			// throw. The key is what lets Rows.Find locate rows by aircraftid in Button2_Click and
			// selectManAndModel.
			vAircrafts.PrimaryKey = new DataColumn[]{vAircrafts.Columns["aircraftid"]};
			
			return vAircrafts;
		}
		
		#region vakiot
		/// <summary>
		/// The leftmost slider stop lies this many pixels left of the divider's starting position.
		/// </summary>
		private int slideDiffleft = 50;
		/// <summary>
		/// Used both as the text and as the tag of the first tree node; the tag comparisons against
		/// it detect the "show everything" choice.
		/// </summary>
		private const string ALL_AIRCRAFTS_NODE_TEXT = "All aircrafts";
		/// <summary>
		/// Placeholder 0 is the registration, left-aligned and padded to 7 characters; 1 is the
		/// manufacturer and 2 the model.
		/// </summary>
		string LIST_BOX_AIRCRAFT_FORMAT_TEMPLATE = "{0,-7} {1} {2}";
		/// <summary>
		/// Working copy; initTrees replaces the padding width here with the longest registration
		/// length, and filterList strips placeholders from a local copy of it.
		/// </summary>
		string LIST_BOX_AIRCRAFT_FORMAT = "{0,-7} {1} {2}";
		/// <summary>
		/// Pixel width the aircraft list keeps at the rightmost slider stop, recomputed by
		/// initTrees from the font.
		/// </summary>
		int LIST_BOX_AIRCRAFT_MINWIDTH = 50;
		
		/// <summary>
		/// Index into sliderPositions; 1 is the starting position of the divider, and initTrees
		/// resets it to 1.
		/// </summary>
		int sliderPosIndex = 1;
		int[] sliderPositions = new int[3];
		/// <summary>
		/// Longest registration seen. It is only ever raised, never reset, so it keeps the largest
		/// length across rebuilds.
		/// </summary>
		int regnumLength = 0;
		/// <summary>
		/// Pixels removed from the panes, and moved up for the filter box, while the input panel is
		/// shown.
		/// </summary>
		int KEYBOARDSHOW_SLIDE_HEIGHT = 50;
		/// <summary>
		/// Tree height with the keyboard hidden, captured once in the constructor; virtualKbdState
		/// compares against it to know which layout is in effect.
		/// </summary>
		int KEYBOARDSHOW_INIT_HEIGHT;
		bool isKbdVisible = false;
		/// <summary>
		/// True only while filterList is rebuilding the aircraft list.
		/// </summary>
		private bool suppressACListAfterSelect = false;
		
		/// <summary>
		/// The data set shared with frmMainMenu; edits, additions and saves here act on its
		/// aircraft table.
		/// </summary>
		private System.Data.DataSet dsAircrafts;
		
		#endregion
		
		/// <summary>
		/// Flattened view rebuilt by each initTrees call; list nodes carry its aircraftid values as
		/// tags.
		/// </summary>
		private DataTable dtAircrafts;
		private DataRow drSelectedAC;
		/// <summary>
		/// Editor dialog created on first use and reused by the add, edit and duplicate actions
		/// until Form1_Disposed disposes it.
		/// </summary>
		private frmEditAircraft f2;
		
		#region Publics
		/// <summary>
		/// selectedACID is read by Form1_Load to preselect an aircraft; these fields are all filled
		/// by Button2_Click when the user confirms.
		/// </summary>
		public int selectedACID = 0;
		public string selectedACTitle = "";
		public int selectedACTypeID = 0;
		public string selectedACTypeTitle = "";
		public bool selectedEngineIsSingle = false;
		#endregion

		/// <summary>
		/// Wraps TreeView1 and raises its own AfterSelect, which selectManAndModel silences through
		/// suppressAfterSelect while it changes the selection in code.
		/// </summary>
		private CommonFunctions.mTree mTreeManAndModel;
		
		//toolbar sliderin intialisoinnnei liittyvät ja event handlaukset
		public Form1()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
			// Must come before initTrees, which builds the flat table and the tree from this data
			// set.
			dsAircrafts = frmMainMenu.dsDatas;
			// The numbers are indexes into the seven images of ilButtons.
			pbbAddNew = new pbButtonAddon(pbAddNew, ilButtons, 0, pbButtonAddon.ImageType.AddStretchWidth);
			pbbCancel = new pbButtonAddon(pbCancel, ilButtons, 2, pbButtonAddon.ImageType.AddStretchWidth);
			pbbOk = new pbButtonAddon(pbOk, ilButtons, 4, pbButtonAddon.ImageType.CenteredStretch);
			
			
			// Label1 itself is hidden in InitializeComponent; this overlay shows its text in its
			// place.
			tlFilter = new TransparentLabel(Label1);
			Controls.Add(tlFilter);
			tlFilter.BringToFront();
			tlFilter.Text = Label1.Text;

			// beSplider_Click serves both arrows and tells them apart by these Text values.
			beSliderLeft.Text = "left";
			beSliderRight.Text = "right";
			
			mTreeManAndModel = new CommonFunctions.mTree(TreeView1);
			mTreeManAndModel.AfterSelect += new CommonFunctions.mTree.AfterSelectEventHandler(this.TreeView1_AfterSelect);
	
			// initTrees fills dtAircrafts and the tree, which the height capture and the
			// filterList call below depend on.
			initTrees();
			// Taken after initTrees and before any keyboard slide, so it is the full height.
			KEYBOARDSHOW_INIT_HEIGHT = TreeView1.Height;
			// Empty arguments disable all three filters, so every aircraft is listed at start.
			filterList("", "", "");
		}

		//Overrides dispose so that the form cleans up the component list.
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		internal virtual System.Windows.Forms.Panel Panel1
		{
			get
			{
				return _Panel1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._Panel1 != null)
				{
				}
				_Panel1 = value;
				if (this._Panel1 != null)
				{
				}
			}
		}
		/// <summary>
		/// Besides filtering on each change, losing focus hides the input panel.
		/// </summary>
		internal virtual TextBox tbeRegNumberFilter
		{
			get
			{
				return _tbeRegNumberFilter;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._tbeRegNumberFilter != null)
				{
					// Detaching before the swap keeps the replaced text box from still calling
					// into this form.
					this._tbeRegNumberFilter.LostFocus -= this.tbeRegNumberFilter_LostFocus;
					this._tbeRegNumberFilter.TextChanged -= this.tbeRegNumberFilter_TextChanged;
				}
				_tbeRegNumberFilter = value;
				if (this._tbeRegNumberFilter != null)
				{
					this._tbeRegNumberFilter.LostFocus += this.tbeRegNumberFilter_LostFocus;
					this._tbeRegNumberFilter.TextChanged += this.tbeRegNumberFilter_TextChanged;
				}
			}
		}
		/// <summary>
		/// The aircraft list: its selection enables OK, and its focus enables the edit menu items.
		/// </summary>
		internal virtual TreeView listboxex1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _listboxex1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._listboxex1 != null)
				{
					this._listboxex1.AfterSelect -= this.listboxex1_AfterSelect;
					this._listboxex1.GotFocus -= this.listboxex1_GotFocus;
					this._listboxex1.LostFocus -= this.listboxex1_LostFocus;
				}
				_listboxex1 = value;
				if (this._listboxex1 != null)
				{
					this._listboxex1.AfterSelect += this.listboxex1_AfterSelect;
					this._listboxex1.GotFocus += this.listboxex1_GotFocus;
					this._listboxex1.LostFocus += this.listboxex1_LostFocus;
				}
			}
		}
		internal virtual System.Windows.Forms.Panel pSliders
		{
			get
			{
				return _pSliders;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._pSliders != null)
				{
				}
				_pSliders = value;
				if (this._pSliders != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.Label Label1
		{
			get
			{
				return _Label1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._Label1 != null)
				{
				}
				_Label1 = value;
				if (this._Label1 != null)
				{
				}
			}
		}
		internal virtual InputPanel iPanel
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _iPanel;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._iPanel != null)
				{
				}
				_iPanel = value;
				if (this._iPanel != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem MenuItem1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _MenuItem1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._MenuItem1 != null)
				{
				}
				_MenuItem1 = value;
				if (this._MenuItem1 != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.ContextMenu ContextMenu1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _ContextMenu1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._ContextMenu1 != null)
				{
				}
				_ContextMenu1 = value;
				if (this._ContextMenu1 != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mmAdd
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _mmAdd;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._mmAdd != null)
				{
				}
				_mmAdd = value;
				if (this._mmAdd != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mmEdit
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _mmEdit;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// The main-menu and context-menu Edit items share cmEdit_Click, and the two
				// duplicate items share cmDupEdit_Click.
				if (this._mmEdit != null)
				{
					this._mmEdit.Click -= this.cmEdit_Click;
				}
				_mmEdit = value;
				if (this._mmEdit != null)
				{
					this._mmEdit.Click += this.cmEdit_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mmDupEdit
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _mmDupEdit;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._mmDupEdit != null)
				{
					this._mmDupEdit.Click -= this.cmDupEdit_Click;
				}
				_mmDupEdit = value;
				if (this._mmDupEdit != null)
				{
					this._mmDupEdit.Click += this.cmDupEdit_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem cmEdit
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _cmEdit;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmEdit != null)
				{
					this._cmEdit.Click -= this.cmEdit_Click;
				}
				_cmEdit = value;
				if (this._cmEdit != null)
				{
					this._cmEdit.Click += this.cmEdit_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem cmDupEdit
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _cmDupEdit;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._cmDupEdit != null)
				{
					this._cmDupEdit.Click -= this.cmDupEdit_Click;
				}
				_cmDupEdit = value;
				if (this._cmDupEdit != null)
				{
					this._cmDupEdit.Click += this.cmDupEdit_Click;
				}
			}
		}
		/// <summary>
		/// Both slider arrows use beSplider_Click; the Text set in the constructor picks the
		/// direction.
		/// </summary>
		internal virtual System.Windows.Forms.PictureBox beSliderRight
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _beSliderRight;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._beSliderRight != null)
				{
					this._beSliderRight.Click -= this.beSplider_Click;
				}
				_beSliderRight = value;
				if (this._beSliderRight != null)
				{
					this._beSliderRight.Click += this.beSplider_Click;
				}
			}
		}

		internal virtual System.Windows.Forms.PictureBox beSliderLeft
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _beSliderLeft;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._beSliderLeft != null)
				{
					this._beSliderLeft.Click -= this.beSplider_Click;
				}
				_beSliderLeft = value;
				if (this._beSliderLeft != null)
				{
					this._beSliderLeft.Click += this.beSplider_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.PictureBox PictureBox1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _PictureBox1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._PictureBox1 != null)
				{
				}
				_PictureBox1 = value;
				if (this._PictureBox1 != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.ImageList ilButtons
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _ilButtons;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._ilButtons != null)
				{
				}
				_ilButtons = value;
				if (this._ilButtons != null)
				{
				}
			}
		}
		internal virtual System.Windows.Forms.PictureBox pbBGBottom
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _pbBGBottom;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbBGBottom != null)
				{
					// A tap on the bottom background hides the input panel through the same
					// handler as the filter box losing focus.
					this._pbBGBottom.Click -= this.tbeRegNumberFilter_LostFocus;
				}
				_pbBGBottom = value;
				if (this._pbBGBottom != null)
				{
					this._pbBGBottom.Click += this.tbeRegNumberFilter_LostFocus;
				}
			}
		}
		internal virtual System.Windows.Forms.PictureBox pbOk
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _pbOk;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbOk != null)
				{
					// The OK picture button confirms the selection.
					this._pbOk.Click -= this.Button2_Click;
				}
				_pbOk = value;
				if (this._pbOk != null)
				{
					this._pbOk.Click += this.Button2_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.PictureBox pbCancel
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _pbCancel;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbCancel != null)
				{
					// The Cancel picture button closes the dialog with Cancel.
					this._pbCancel.Click -= this.Button3_Click;
				}
				_pbCancel = value;
				if (this._pbCancel != null)
				{
					this._pbCancel.Click += this.Button3_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.PictureBox pbAddNew
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _pbAddNew;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._pbAddNew != null)
				{
					// The Add picture button opens the editor on a new blank aircraft.
					this._pbAddNew.Click -= this.bAddAC_Click;
				}
				_pbAddNew = value;
				if (this._pbAddNew != null)
				{
					this._pbAddNew.Click += this.bAddAC_Click;
				}
			}
		}
		internal virtual System.Windows.Forms.Timer Timer1
		{
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return _Timer1;
			}
			[System.Diagnostics.DebuggerNonUserCode()]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				if (this._Timer1 != null)
				{
					// Each tick re-syncs the layout with the input panel state.
					this._Timer1.Tick -= this.Timer1_Tick;
				}
				_Timer1 = value;
				if (this._Timer1 != null)
				{
					this._Timer1.Tick += this.Timer1_Tick;
				}
			}
		}

		//Required by the Windows Form Designer
		
		#region "Windows Form Designer generated code "
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		internal pbButtonAddon pbbOk;
		internal pbButtonAddon pbbCancel;
		internal pbButtonAddon pbbAddNew;
		/// <summary>
		/// Overlay that shows the filter caption instead of the hidden Label1.
		/// </summary>
		internal TransparentLabel tlFilter;

		/// <summary>
		/// The panel at y=53 holds the tree from x=0 to 88, the 7-pixel slider strip at x=88 and
		/// the aircraft list from x=96 to 240. Edit and duplicate items start disabled until
		/// editControlsEnabled turns them on.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.MenuItem1 = new System.Windows.Forms.MenuItem();
			this.mmAdd = new System.Windows.Forms.MenuItem();
			this.mmEdit = new System.Windows.Forms.MenuItem();
			this.mmDupEdit = new System.Windows.Forms.MenuItem();
			this.TreeView1 = new System.Windows.Forms.TreeView();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.pSliders = new System.Windows.Forms.Panel();
			this.beSliderLeft = new System.Windows.Forms.PictureBox();
			this.beSliderRight = new System.Windows.Forms.PictureBox();
			this.listboxex1 = new System.Windows.Forms.TreeView();
			this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
			this.cmEdit = new System.Windows.Forms.MenuItem();
			this.cmDupEdit = new System.Windows.Forms.MenuItem();
			this.Label1 = new System.Windows.Forms.Label();
			this.tbeRegNumberFilter = new System.Windows.Forms.TextBox();
			this.iPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			this.ilButtons = new System.Windows.Forms.ImageList();
			this.pbBGBottom = new System.Windows.Forms.PictureBox();
			this.pbOk = new System.Windows.Forms.PictureBox();
			this.pbCancel = new System.Windows.Forms.PictureBox();
			this.pbAddNew = new System.Windows.Forms.PictureBox();
			this.Timer1 = new System.Windows.Forms.Timer();
			this.MainMenu1.MenuItems.Add(this.MenuItem1);
			this.MenuItem1.MenuItems.Add(this.mmAdd);
			this.MenuItem1.MenuItems.Add(this.mmEdit);
			this.MenuItem1.MenuItems.Add(this.mmDupEdit);
			this.MenuItem1.Text = "Aircraft";
			this.mmAdd.Text = "&Add new";
			this.mmEdit.Enabled = false;
			this.mmEdit.Text = "&Edit selected";
			this.mmDupEdit.Enabled = false;
			this.mmDupEdit.Text = "&Duplicate && Edit";
			this.TreeView1.ImageIndex = -1;
			this.TreeView1.SelectedImageIndex = -1;
			this.TreeView1.Size = new System.Drawing.Size(88, 168);
			this.Panel1.Controls.Add(this.pSliders);
			this.Panel1.Controls.Add(this.listboxex1);
			this.Panel1.Controls.Add(this.TreeView1);
			this.Panel1.Location = new System.Drawing.Point(0, 53);
			this.Panel1.Size = new System.Drawing.Size(240, 168);
			this.pSliders.Controls.Add(this.beSliderLeft);
			this.pSliders.Controls.Add(this.beSliderRight);
			this.pSliders.Location = new System.Drawing.Point(88, 0);
			this.pSliders.Size = new System.Drawing.Size(7, 168);
			this.beSliderLeft.Image = (System.Drawing.Image)resources.GetObject("beSliderLeft.Image");
			this.beSliderLeft.Location = new System.Drawing.Point(0, 84);
			this.beSliderLeft.Size = new System.Drawing.Size(7, 84);
			this.beSliderRight.Image = (System.Drawing.Image)resources.GetObject("beSliderRight.Image");
			this.beSliderRight.Size = new System.Drawing.Size(7, 84);
			this.listboxex1.ContextMenu = this.ContextMenu1;
			this.listboxex1.ImageIndex = -1;
			this.listboxex1.Location = new System.Drawing.Point(96, 0);
			this.listboxex1.SelectedImageIndex = -1;
			this.listboxex1.ShowLines = false;
			this.listboxex1.ShowPlusMinus = false;
			this.listboxex1.ShowRootLines = false;
			this.listboxex1.Size = new System.Drawing.Size(144, 168);
			this.ContextMenu1.MenuItems.Add(this.cmEdit);
			this.ContextMenu1.MenuItems.Add(this.cmDupEdit);
			this.cmEdit.Enabled = false;
			this.cmEdit.Text = "Edit";
			this.cmDupEdit.Enabled = false;
			this.cmDupEdit.Text = "Duplicate&&Edit";
			this.Label1.Location = new System.Drawing.Point(112, 224);
			this.Label1.Size = new System.Drawing.Size(32, 13);
			this.Label1.Text = "Filter";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.Label1.Visible = false;
			this.tbeRegNumberFilter.Location = new System.Drawing.Point(152, 224);
			this.tbeRegNumberFilter.Size = new System.Drawing.Size(88, 20);
			this.tbeRegNumberFilter.Text = "";
			this.PictureBox1.Image = (System.Drawing.Image)resources.GetObject("PictureBox1.Image");
			this.PictureBox1.Size = new System.Drawing.Size(240, 53);
			this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource1"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource2"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource3"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource4"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource5"));
			this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource6"));
			this.ilButtons.ImageSize = new System.Drawing.Size(72, 17);
			this.pbBGBottom.Image = (System.Drawing.Image)resources.GetObject("pbBGBottom.Image");
			this.pbBGBottom.Location = new System.Drawing.Point(0, 136);
			this.pbBGBottom.Size = new System.Drawing.Size(240, 132);
			this.pbBGBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbOk.Image = (System.Drawing.Image)resources.GetObject("pbOk.Image");
			this.pbOk.Location = new System.Drawing.Point(9, 228);
			this.pbOk.Size = new System.Drawing.Size(42, 17);
			this.pbOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbCancel.Image = (System.Drawing.Image)resources.GetObject("pbCancel.Image");
			this.pbCancel.Location = new System.Drawing.Point(9, 248);
			this.pbCancel.Size = new System.Drawing.Size(62, 17);
			this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbAddNew.Image = (System.Drawing.Image)resources.GetObject("pbAddNew.Image");
			this.pbAddNew.Location = new System.Drawing.Point(169, 248);
			this.pbAddNew.Size = new System.Drawing.Size(72, 17);
			this.pbAddNew.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ClientSize = new System.Drawing.Size(240, 273);
			this.Controls.Add(this.pbAddNew);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.pbOk);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.tbeRegNumberFilter);
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.pbBGBottom);
			this.Controls.Add(this.PictureBox1);
			this.Menu = this.MainMenu1;
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Disposed += new System.EventHandler(this.Form1_Disposed);
			this.Closed += new System.EventHandler(this.Form1_Closed);
			this.Text = "Dallatix - Aircraft - Select";
		}
		#endregion

		/// <summary>
		/// With a preselected id, expands its manufacturer and model in the tree, then selects the
		/// matching row in the list by comparing node tags with the id as text.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			if (selectedACID != 0)
			{
				string s_acID = selectedACID.ToString();
				selectManAndModel(s_acID);
				foreach (TreeNode aircraftNode in listboxex1.Nodes)
				{
					if (ObjectType.ObjTst(aircraftNode.Tag, s_acID, false) == 0)
					{
						listboxex1.SelectedNode = aircraftNode;
						break;
					}
				}
				listboxex1.Focus();
			}
			else
			{
				// Node 0 is always the "All aircrafts" node, added first by initTrees.
				TreeView1.SelectedNode = TreeView1.Nodes[0];
				TreeView1.Focus();
			}
			try
			{
				// The test is true whenever reading iPanel.Enabled succeeds, so the timer runs
				// unless touching the input panel throws, in which case keyboard tracking stays
				// off.
				if (iPanel.Enabled | !iPanel.Enabled)
				{
					Timer1.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				// The exception is recorded in the Visual Basic error state, cleared and otherwise
				// ignored.
				ProjectData.SetProjectError(ex);
				Exception ex1 = ex;
				Timer1.Enabled = false;
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Root nodes are "All aircrafts" or a manufacturer, whose tag is the manufacturer name;
		/// child nodes are models whose parent tag gives the manufacturer. The current registration
		/// filter is kept in every case.
		/// </summary>
		private void TreeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.Parent == null)
			{
				if (ObjectType.ObjTst(e.Node.Tag, ALL_AIRCRAFTS_NODE_TEXT, false) == 0)
				{
					filterList("", "", tbeRegNumberFilter.Text);
				}
				else
				{
					filterList(StringType.FromObject(e.Node.Tag), "", tbeRegNumberFilter.Text);
				}
			}
			else
			{
				filterList(StringType.FromObject(e.Node.Parent.Tag), StringType.FromObject(e.Node.Tag), tbeRegNumberFilter.Text);
			}
		}

		/// <summary>
		/// Same as the three-argument form with no registration filter.
		/// </summary>
		public void filterList(string manufacturer, string actype)
		{
			filterList(manufacturer, actype, "");
		}
		/// <summary>
		/// Rebuilds the aircraft list from dtAircrafts in its current sort order. Manufacturer and
		/// model must match exactly, ignoring case; the registration filter matches any substring,
		/// also ignoring case; an empty argument disables that filter.
		/// </summary>
		public void filterList(string manufacturer, string actype, string regNumFilter)
		{
			suppressACListAfterSelect = true;
			string model, manu, regNum;
			bool hide = false;
			
			// Columns already fixed by the filter are left out. With a registration length of 6, a
			// manufacturer only gives "{0,-6} {2}", and a manufacturer plus model gives "{0,-6} ".
			string listFormat = LIST_BOX_AIRCRAFT_FORMAT;
			if (StringType.StrCmp(manufacturer, "", false) != 0 && StringType.StrCmp(manufacturer, ALL_AIRCRAFTS_NODE_TEXT, false) != 0)
			{
				listFormat = listFormat.Replace("{1} ", "");
			}
			if (StringType.StrCmp(actype, "", false) != 0)
			{
				listFormat = listFormat.Replace("{2}", "");
			}
	
			// BeginUpdate defers redrawing until EndUpdate, so the list is not repainted once per
			// added node.
			listboxex1.BeginUpdate();
			listboxex1.Nodes.Clear();
			foreach (DataRowView aircraft in dtAircrafts.DefaultView)
			{
				hide = false;
				manu = aircraft["manufacturer"].ToString();
				model = aircraft["model"].ToString();
				regNum = aircraft["registration"].ToString();
				
				if (StringType.StrCmp(manufacturer, "", false) != 0 && StringType.StrCmp(Strings.UCase(manu), Strings.UCase(manufacturer), false) != 0)
				{
					hide = true;
				}
				if (hide == false && StringType.StrCmp(actype, "", false) != 0 && StringType.StrCmp(Strings.UCase(model), Strings.UCase(actype), false) != 0)
				{
					hide = true;
				}
				if (hide == false && StringType.StrCmp(regNumFilter, "", false) != 0 && Strings.InStr(regNum, regNumFilter, CompareMethod.Text) == 0)
				{
					hide = true;
				}
				
				if (hide == false)
				{
					listboxex1.Nodes.Add(string.Format(listFormat, regNum, manu, model));
					// The tag holds aircraftid as text; Button2_Click and the edit handlers look
					// rows up with it.
					listboxex1.Nodes[listboxex1.Nodes.Count - 1].Tag = aircraft["aircraftid"].ToString();
				}
			}
			
			listboxex1.EndUpdate();
			
			// OK stays enabled only if the rebuilt list still has a selected node.
			if (listboxex1.SelectedNode != null && listboxex1.SelectedNode.IsSelected)
			{
				pbOk.Enabled = true;
			}
			else
			{
				pbOk.Enabled = false;
			}
			suppressACListAfterSelect = false;
		}

		/// <summary>
		/// Re-filters on every change, taking manufacturer and model from the tree selection as
		/// TreeView1_AfterSelect does; no selection counts as "All aircrafts".
		/// </summary>
		private void tbeRegNumberFilter_TextChanged(object sender, System.EventArgs e)
		{
			if (TreeView1.SelectedNode == null || ObjectType.ObjTst(TreeView1.SelectedNode.Tag, ALL_AIRCRAFTS_NODE_TEXT, false) == 0)
			{
				filterList("", "", tbeRegNumberFilter.Text);
			}
			else if (TreeView1.SelectedNode.Parent == null)
			{
				filterList(StringType.FromObject(TreeView1.SelectedNode.Tag), "", tbeRegNumberFilter.Text);
			}
			else
			{
				filterList(StringType.FromObject(TreeView1.SelectedNode.Parent.Tag), StringType.FromObject(TreeView1.SelectedNode.Tag), tbeRegNumberFilter.Text);
			}
		}

		/// <summary>
		/// Shifts the layout by KEYBOARDSHOW_SLIDE_HEIGHT: shows the input panel and shrinks the
		/// panes when isVisible is true, and restores them when it is false.
		/// </summary>
		private void virtualKbdState(bool isVisible)
		{
			if (isVisible)
			{
				tbeRegNumberFilter.Focus();
				try
				{
					// The height test makes repeated timer calls harmless: the panes shrink once,
					// e.g. from 168 to 118, and the filter box moves up 50 pixels once.
					if (TreeView1.Height == KEYBOARDSHOW_INIT_HEIGHT)
					{
						iPanel.Enabled = true;
						TreeView1.Height -= KEYBOARDSHOW_SLIDE_HEIGHT;
						listboxex1.Height -= KEYBOARDSHOW_SLIDE_HEIGHT;
						pSliders.Height -= KEYBOARDSHOW_SLIDE_HEIGHT;
						Panel1.Height -= KEYBOARDSHOW_SLIDE_HEIGHT;
						tlFilter.Top -= KEYBOARDSHOW_SLIDE_HEIGHT;
						tbeRegNumberFilter.Top -= KEYBOARDSHOW_SLIDE_HEIGHT;
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception ex1 = ex;
					ProjectData.ClearProjectError();
				}
			}
			else
			{
				try
				{
					// Restores only when the panes are currently shrunk, so the layout never grows
					// past its start height.
					if (TreeView1.Height < KEYBOARDSHOW_INIT_HEIGHT)
					{
						iPanel.Enabled = false;
						Panel1.Height += KEYBOARDSHOW_SLIDE_HEIGHT;
						TreeView1.Height += KEYBOARDSHOW_SLIDE_HEIGHT;
						listboxex1.Height += KEYBOARDSHOW_SLIDE_HEIGHT;
						pSliders.Height += KEYBOARDSHOW_SLIDE_HEIGHT;
						tlFilter.Top += KEYBOARDSHOW_SLIDE_HEIGHT;
						tbeRegNumberFilter.Top += KEYBOARDSHOW_SLIDE_HEIGHT;
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception ex1 = ex;
					ProjectData.ClearProjectError();
				}
			}
		}

		//botton Events
		private void Button3_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Setting DialogResult closes the modal form; Form1_Closing lets a Cancel result
			// through.
			DialogResult = DialogResult.Cancel;
		}
		/// <summary>
		/// Lets the editor work on a detached copy of the selected aircraft row, so a cancelled
		/// dialog leaves the stored row untouched.
		/// </summary>
		private void cmEdit_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			DataRow editRow;
			DataTable dtAircraft = dsAircrafts.Tables["aircraft"];
			// Needs a selected list node; the menu items that call this are enabled only when the
			// list has focus and a selection.
			editRow = dtAircraft.Rows.Find(listboxex1.SelectedNode.Tag);
			DataRow newRow = dtAircraft.NewRow();
			{
				int copyloop;
				int copyloop_HastTullut;
				for (copyloop = 0, copyloop_HastTullut = dtAircraft.Columns.Count - 1; copyloop <= copyloop_HastTullut ; copyloop = copyloop + 1)
				{
					newRow[copyloop] = RuntimeHelpers.GetObjectValue(editRow[copyloop]);
				}
			}
			if ((f2 == null))
			{
				f2 = new frmEditAircraft();
			}
			f2.drAircraftDetails = newRow;
			// Only on OK are the copied values written back, column by column, into the stored
			// row.
			if (f2.ShowDialog() == DialogResult.OK)
			{
				int copyloop;
				int copyloop_HastTullut;
				for (copyloop = 0, copyloop_HastTullut = dtAircraft.Columns.Count - 1; copyloop <= copyloop_HastTullut ; copyloop = copyloop + 1)
				{
					editRow[copyloop] = RuntimeHelpers.GetObjectValue(newRow[copyloop]);
				}
				// The row is flagged as changed before the table is saved to aircraft.xml in
				// data_path.
				editRow["ppcChanged"] = "1";
				CommonFunctions.saveTable(dsAircrafts, "aircraft", CommonFunctions.data_path + "\\aircraft.xml");
				initTrees();
				filterList("", "", "");
				// After the rebuild, the tree and list are narrowed to the edited aircraft's
				// manufacturer and model.
				selectManAndModel(StringType.FromObject(newRow["aircraftid"]), true);
			}
			newRow.Delete();
			f2.DialogResult = DialogResult.None; //lamauttaa edit-ikkunan
			GC.Collect();
		}

		/// <summary>
		/// Copies the selected aircraft into a new row with a fresh id and opens it in the editor.
		/// </summary>
		private void cmDupEdit_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			DataRow editRow;
			DataTable dtAircraft = dsAircrafts.Tables["aircraft"];
			editRow = dtAircraft.Rows.Find(listboxex1.SelectedNode.Tag);
			int copyloop;
			DataRow newRow = dtAircraft.NewRow();
			{
				int copyloop_HastTullut;
				for (copyloop = 0, copyloop_HastTullut = dtAircraft.Columns.Count - 1; copyloop <= copyloop_HastTullut ; copyloop = copyloop + 1)
				{
					newRow[copyloop] = RuntimeHelpers.GetObjectValue(editRow[copyloop]);
				}
			}
			// The copy gets its own id from frmMainMenu.newRecordID, so it doesn't clash with the
			// source row's key.
			newRow["aircraftid"] = frmMainMenu.newRecordID("aircraftid");
			// Unlike the add action, the copy is in the table while the editor runs.
			dtAircraft.Rows.Add(newRow);
			if ((f2 == null))
			{
				f2 = new frmEditAircraft();
			}
			f2.drAircraftDetails = newRow;
			if (f2.ShowDialog() == DialogResult.OK)
			{
				CommonFunctions.saveTable(dsAircrafts, "aircraft", CommonFunctions.data_path + "\\aircraft.xml");
				initTrees();
				filterList("", "", "");
				selectManAndModel(StringType.FromObject(newRow["aircraftid"]), true);
			}
			else
			{
				// A dialog result other than OK takes the copy out of the table again, leaving
				// nothing saved.
				dtAircraft.Rows.Remove(newRow);
			}
			f2.DialogResult = DialogResult.None; //lamauttaa edit-ikkunan
			GC.Collect();
		}

		/// <summary>
		/// Fills the public output fields from the selected list node and closes with OK.
		/// </summary>
		private void Button2_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			drSelectedAC = dtAircrafts.Rows.Find(listboxex1.SelectedNode.Tag);
			selectedACID = IntegerType.FromObject(listboxex1.SelectedNode.Tag);
			selectedACTitle = StringType.FromObject(drSelectedAC["registration"]);
			selectedACTypeID = IntegerType.FromObject(drSelectedAC["aircrafttypeid"]);
			// Manufacturer and model are joined by one space, for example "Cessna" and "172" give
			// "Cessna 172".
			selectedACTypeTitle = StringType.FromObject(ObjectType.AddObj(ObjectType.AddObj(drSelectedAC["manufacturer"], " "), drSelectedAC["model"]));
			// The flat table has no engine column, so the flag is read from the raw aircraft
			// table; only the text "1" counts as single engine.
			selectedEngineIsSingle = StringType.StrCmp(dsAircrafts.Tables["aircraft"].Rows.Find((Object)selectedACID)["issingle_engine"].ToString(), "1", false) == 0;
			DialogResult = DialogResult.OK;
		}

		private void listboxex1_LostFocus(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Leaving the list disables all four edit and duplicate menu items.
			editControlsEnabled(false);
		}

		/// <summary>
		/// Edit items are enabled only when the list gains focus with a node selected.
		/// </summary>
		private void listboxex1_GotFocus(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (listboxex1.SelectedNode != null)
			{
				editControlsEnabled(true);
			}
			else
			{
				editControlsEnabled(false);
			}
		}

		private void selectManAndModel(string acID)
		{
			selectManAndModel(acID, false);
		}
		/// <summary>
		/// Collapses the tree, expands the aircraft's manufacturer node and selects its model node;
		/// with filterOn the list is then filtered to that manufacturer and model, with no
		/// registration filter.
		/// </summary>
		private void selectManAndModel(string acID, bool filterOn)
		{
			TreeView1.BeginUpdate();
			// Raised while the selection is changed in code, so the wrapper's AfterSelect handling
			// is silenced during the change.
			mTreeManAndModel.suppressAfterSelect = true;
			TreeView1.CollapseAll();
			string manu, model;
			// The id must exist in dtAircrafts; otherwise Find returns null and the indexer below
			// throws.
			DataRow acDetails = dtAircrafts.Rows.Find(acID);
			manu = acDetails["manufacturer"].ToString();
			model = acDetails["model"].ToString();
			foreach (TreeNode manNode in TreeView1.Nodes)
			{
				if (ObjectType.ObjTst(manNode.Tag, manu, false) == 0)
				{
					manNode.Expand();
					foreach (TreeNode modNode in manNode.Nodes)
					{
						if (ObjectType.ObjTst(modNode.Tag, model, false) == 0)
						{
							TreeView1.SelectedNode = modNode;
							break;
						}
					}
					// Only the first manufacturer node with a matching tag is searched.
					break;
				}
			}
			mTreeManAndModel.suppressAfterSelect = false;
			if (filterOn)
			{
				filterList(manu, model);
			}
			TreeView1.EndUpdate();
		}

		/// <summary>
		/// Moves the divider one stop left or right among sliderPositions and resizes both panes
		/// around it.
		/// </summary>
		private void beSplider_Click(object sender, System.EventArgs e)
		{
		    int Slidewidth;
		    string clickBtnText = ((PictureBox)sender).Text;
		    if (StringType.StrCmp(clickBtnText, "right", false) == 0)
		    {
		        // The index is clamped to 0..2, so clicking past an end does nothing.
		        if (sliderPosIndex < sliderPositions.Length - 1)
		        {
		            sliderPosIndex += 1;
		        }
		    }
		    else if (StringType.StrCmp(clickBtnText, "left", false) == 0)
		    {
		        if (sliderPosIndex > 0)
		        {
		            sliderPosIndex -= 1;
		        }
		    }
		    // The tree width runs from its left edge to the stop, with at least 50 pixels. For a
		    // stop at 152 it becomes 152.
		    Slidewidth = sliderPositions[sliderPosIndex] - TreeView1.Left;
		    if (Slidewidth < 50)
		    {
		        Slidewidth = 50;
		    }
		    TreeView1.Width = Slidewidth;
		    // listboxex1.Right is read before the list moves, so its right edge stays put: with
		    // right 240 and a stop at 152, the width becomes 240 - 152 - 7 = 81 and its left edge
		    // 159.
		    Slidewidth = listboxex1.Right - sliderPositions[sliderPosIndex] - pSliders.Width;
		    listboxex1.Width = Slidewidth;
		    Slidewidth = sliderPositions[sliderPosIndex] + pSliders.Width;
		    listboxex1.Left = Slidewidth;
		    Slidewidth = sliderPositions[sliderPosIndex];
		    pSliders.Left = Slidewidth;
		}

		/// <summary>
		/// Keeps the two main-menu items and the two context-menu items in step.
		/// </summary>
		public void editControlsEnabled(bool isEnabled)
		{
			mmEdit.Enabled = isEnabled;
			mmDupEdit.Enabled = isEnabled;
			cmEdit.Enabled = isEnabled;
			cmDupEdit.Enabled = isEnabled;
		}
		/// <summary>
		/// Builds a flat row for one aircraft the same way makeAircraftsViewTable does, but without
		/// aircrafttypeid, then adds it to dtAircrafts and returns it.
		/// </summary>
		public DataRow addACDetails(DataRow aircraftRow)
		{
			DataRow dr = dtAircrafts.NewRow();
			dr["aircraftid"] = RuntimeHelpers.GetObjectValue(aircraftRow["aircraftid"]);
			dr["registration"] = RuntimeHelpers.GetObjectValue(aircraftRow["registration"]);
			DataRow acTypeRow = aircraftRow.GetParentRow("acTypes2ac");
			dr["model"] = RuntimeHelpers.GetObjectValue(acTypeRow["model"]);
			acTypeRow = acTypeRow.GetParentRow("man2acTypes");
			dr["manufacturer"] = RuntimeHelpers.GetObjectValue(acTypeRow["manufacturer"]);
			
			dtAircrafts.Rows.Add(dr);
			return dr;
		}
		/// <summary>
		/// Rebuilds the flat table, the manufacturer/model tree, the list format and the slider
		/// stops from the current data set.
		/// </summary>
		public void initTrees()
		{
			if (dtAircrafts != null)
			{
				dtAircrafts.Clear();
				dtAircrafts = null;
			}
			dtAircrafts = makeAircraftsViewTable(ref dsAircrafts, "vAircrafts");
			
			float measureTxtLength;
			TreeNode manNode = null;
			string model, manu, rowModel, rowManu;
			rowManu = "";
			rowModel = "";
			TreeView1.Nodes.Clear();
			// This node always comes first, ahead of the manufacturer nodes.
			TreeView1.Nodes.Add(ALL_AIRCRAFTS_NODE_TEXT).Tag = ALL_AIRCRAFTS_NODE_TEXT;
			// A fixed-width font lets the padded registration column line up.
			listboxex1.Font = new Font(FontFamily.GenericMonospace, 10.0f, FontStyle.Regular);
			sliderPosIndex = 1;
			
			// The sort puts all rows of one manufacturer, and within it one model, next to each
			// other, which the grouping loop below relies on.
			dtAircrafts.DefaultView.Sort = "manufacturer, model, registration";
			foreach (DataRowView aircraftsRow in dtAircrafts.DefaultView)
			{  
				regnumLength = Math.Max(aircraftsRow["registration"].ToString().Length, regnumLength);
				
				
				manu = aircraftsRow["manufacturer"].ToString();
				model = aircraftsRow["model"].ToString();
				// Comparing with the previous row is enough to group because of the sort: a new
				// node is made each time the manufacturer changes.
				if (StringType.StrCmp(manu, rowManu, false) != 0)
				{
					manNode = new TreeNode(manu);
					manNode.Tag = manu;
					TreeView1.Nodes.Add(manNode);
					rowManu = manu;
					// Clearing the last model means a model name used by two manufacturers still
					// gets a node under each.
					rowModel = "";
				}
				if (StringType.StrCmp(rowModel, model, false) != 0)
				{
					manNode.Nodes.Add(model).Tag = model;
					rowModel = model;
				}
			}
			//tätä ei tehdä ennen datan käsittelyä tms. ettei samaa iteroida moneen kertaan
			LIST_BOX_AIRCRAFT_FORMAT = LIST_BOX_AIRCRAFT_FORMAT_TEMPLATE.Replace(",-7}", ",-" + regnumLength.ToString() + "}");
			
			//laskee manufactureReg-boksin pixeleissä näkyvän maksimileveyden - sliderin liikkuvuuden
			Graphics gfx = this.CreateGraphics();
			// Width of one padded registration column plus 20 pixels; with a length of 6, "A"
			// padded to 6 characters is measured in the list font.
			measureTxtLength = gfx.MeasureString(string.Format("{0,-" + regnumLength.ToString() + "}", "A"), listboxex1.Font).Width + 20;
			LIST_BOX_AIRCRAFT_MINWIDTH = (int) Math.Round((double) (measureTxtLength));
			gfx.Dispose();
			
			// Stops are 50 pixels left of the divider, the divider itself, and far enough right to
			// leave the list its minimum width: with a divider at 88, a list 144 wide and a
			// minimum of 80, the last stop is 152.
			sliderPositions[0] = pSliders.Left - slideDiffleft;
			sliderPositions[1] = pSliders.Left;
			sliderPositions[2] = pSliders.Left + (listboxex1.Width - LIST_BOX_AIRCRAFT_MINWIDTH);
		}


		/// <summary>
		/// Opens the editor on a new aircraft row whose columns all start as empty strings and
		/// which gets a fresh id.
		/// </summary>
		private void bAddAC_Click(object sender, System.EventArgs e)
		{
			DataTable dtAircraft = dsAircrafts.Tables["aircraft"];
			DataRow newRow = dtAircraft.NewRow();
			{
				int copyloop, copyloop_HastTullut;
				for (copyloop = 0, copyloop_HastTullut = dtAircraft.Columns.Count - 1; copyloop <= copyloop_HastTullut ; copyloop = copyloop + 1)
				{
					// Every column starts as "" so the editor gets strings rather than DBNull.
					newRow[copyloop] = "";
				}
			}
			newRow["aircraftid"] = frmMainMenu.newRecordID("aircraftid");
			if ((f2 == null))
			{
				f2 = new frmEditAircraft();
			}
			f2.drAircraftDetails = newRow;
			// The row joins the table only on OK, so a cancelled add never shows in the data set.
			if (f2.ShowDialog() == DialogResult.OK)
			{
				dtAircraft.Rows.Add(newRow);
				CommonFunctions.saveTable(dsAircrafts, "aircraft", CommonFunctions.data_path + "\\aircraft.xml");
				initTrees();
				filterList("","");
				selectManAndModel(StringType.FromObject(newRow["aircraftid"]), true);
			}
			else
			{
				newRow.Delete();
			}

			f2.DialogResult = DialogResult.None; //lamauttaa edit-ikkunan
			GC.Collect();
		}

		/// <summary>
		/// Blocks closing with nothing selected unless a result is already set, showing a message
		/// from the resources. With a selection, a close by OK or by the window itself records that
		/// selection through Button2_Click.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!pbOk.Enabled)
			{
				if (DialogResult == DialogResult.None)
				{
					Interaction.MsgBox(InternalFunctions.getFutureResourceString("Aircraft.Select.NothingSelected"), MsgBoxStyle.OkOnly, null);
					e.Cancel = true;
				}
			}
			else if (DialogResult == DialogResult.OK | DialogResult == DialogResult.None)
			{
				// Closing the window with an aircraft selected counts as confirming it.
				Button2_Click(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}

		/// <summary>
		/// The reused editor dialog is owned by this form and disposed with it.
		/// </summary>
		private void Form1_Disposed(object sender, System.EventArgs e)
		{
			if (f2 != null)
			{
				f2.Dispose();
				f2 = null;
			}
		}




		private void Timer1_Tick(object sender, System.EventArgs e)
		{
			// Polling covers any way the panel was opened or closed, since the layout follows
			// iPanel.Enabled on the next tick.
			virtualKbdState(iPanel.Enabled);
		}

		/// <summary>
		/// Hiding the input panel here lets the next timer tick restore the full layout. Errors
		/// from the panel are ignored.
		/// </summary>
		private void tbeRegNumberFilter_LostFocus(object sender, System.EventArgs e)
		{
			try
			{
				iPanel.Enabled = false;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex1 = ex;
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// OK is enabled only while the list has a node that is actually selected.
		/// </summary>
		private void listboxex1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (listboxex1.SelectedNode != null && listboxex1.SelectedNode.IsSelected)
			{
				pbOk.Enabled = true;
			}
			else
			{
				pbOk.Enabled = false;
			}
		}

		/// <summary>
		/// The timer is stopped so keyboard polling ends once the form has closed.
		/// </summary>
		private void Form1_Closed(object sender, System.EventArgs e)
		{
			Timer1.Enabled = false;
		}
	}
}
