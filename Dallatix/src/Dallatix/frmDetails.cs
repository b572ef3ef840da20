/*
 * A Windows CE form for entering a new flight or editing one, with its fields laid out over
 * several pages held in InternalFunctions.xPanel and shown one at a time. On load it builds those
 * pages if needed and starts on page 1. It then either splits the pipe-delimited rs string into
 * the shared customDataField values (edit mode) or clears them. A pipe-joined snapshot of those
 * values, oldrec, is compared with InternalFunctions.NewRSValue(false) to detect unsaved changes
 * on exit or close. The toolbar pages, saves or exits, while the scroll bar and input panel set
 * how much of the active page is visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dallatix
{
	public class frmDetails : System.Windows.Forms.Form
	{
        private InputPanel _ipanel;
        private VScrollBar _vScroll;
        private ToolBar _tbMain;
        private Label _lblTop;

		#region  Windows Form Designer generated code 
		
		public frmDetails()
		{
			Load += new System.EventHandler(frmDetails_Load);
			Activated += new System.EventHandler(frmDetails_Activated);
			Closed += new System.EventHandler(frmDetails_Closed);
			Deactivate += new System.EventHandler(frmDetails_Deactivate);
			Closing += new System.ComponentModel.CancelEventHandler(frmDetails_Closing);
            logoHeight = 0;
            ForceExit = false;
            // Starting value only: updateScrollPos overwrites clientArea with 85 or 165 before it
            // is used.
            clientArea = 160;
            labelBGColors = new System.Collections.Specialized.ListDictionary();
            sTotalFieldsIndexes = new System.Collections.Specialized.ListDictionary();
            sDTimes = new System.Collections.Specialized.ListDictionary();
            sATimes = new System.Collections.Specialized.ListDictionary();
            
			//This call is required by the Windows Form Designer.
			InitializeComponent();
            // The page counter is drawn through this TransparentLabel built over lPageNum.
            // ActivatePanel writes the text here, while lPageNum itself stays hidden.
            tlPageNum = new TransparentLabel(lPageNum);
            this.Controls.Add(tlPageNum);
            tlPageNum.BringToFront();
            // Flight and Block share the same light green, and Duty uses orange.
            labelBGColors.Add(CustomDataTypes.timeSpanType.Flight, Color.FromArgb(192, 255, 192));
            labelBGColors.Add(CustomDataTypes.timeSpanType.Block, Color.FromArgb(192, 255, 192));
            labelBGColors.Add(CustomDataTypes.timeSpanType.Duty, Color.FromArgb(244, 192, 128));			
		}

		
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

        internal virtual MainMenu MainMenu1 { get; set; }
    
        /// <summary>
        /// Each wrapped setter detaches the handler from the old control before attaching it to the
        /// new one. Replacing a control therefore neither leaves the old one raising events nor
        /// subscribes the handler twice.
        /// </summary>
        internal virtual InputPanel ipanel
        {
            get { return _ipanel; }
            set
            {
                if (_ipanel != null)
                {
                    _ipanel.EnabledChanged -= ipanel_EnabledChanged;
                }
                _ipanel = value;
                if (_ipanel != null)
                {
                    _ipanel.EnabledChanged += ipanel_EnabledChanged;
                }
            }
        }
        internal virtual VScrollBar vScroll
        {
            get { return _vScroll; }
            set
            {
                if (_vScroll != null)
                {
                    _vScroll.ValueChanged -= vScroll_ValueChanged;
                }
                _vScroll = value;
                if (_vScroll != null)
                {
                    _vScroll.ValueChanged += vScroll_ValueChanged;
                }
            }
        }
        internal virtual ToolBar tbMain
        {
            get { return _tbMain; }
            set
            {
                if (_tbMain != null)
                {
                    _tbMain.ButtonClick -= tbMain_ButtonClick;
                }
                _tbMain = value;
                if (_tbMain != null)
                {
                    _tbMain.ButtonClick += tbMain_ButtonClick;
                }
            }
        }
        internal virtual ToolBarButton tb1 { get; set; }
        internal virtual ToolBarButton tb2 { get; set; }
        internal virtual ToolBarButton tb3 { get; set; }
        internal virtual ToolBarButton tb4 { get; set; }
        internal virtual ToolBarButton sep1 { get; set; }
        internal virtual ToolBarButton sep2 { get; set; }
        internal virtual ToolBarButton sep3 { get; set; }
        internal virtual PictureBox pbBG { get; set; }
        internal virtual Panel pClientArea { get; set; }
        internal virtual Label lPageNum { get; set; }
        internal virtual ImageList ilToolBar { get; set; }
        internal virtual PictureBox pbBG_editFlight { get; set; }
        internal virtual Label lblTop
        {
            get { return _lblTop; }
            set
            {
                _lblTop = value;
            }
        }

		/// <summary>
		/// The order in which buttons are added fixes their Buttons indexes: tb1=0, sep1=1, tb2=2,
		/// sep2=3, tb3=4, sep3=5, tb4=6. tbMain_ButtonClick switches on these numbers, so inserting
		/// or removing a button shifts every action after it.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDetails));
            this.MainMenu1 = new System.Windows.Forms.MainMenu();
            this.ipanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.vScroll = new System.Windows.Forms.VScrollBar();
            this.tbMain = new System.Windows.Forms.ToolBar();
            this.tb1 = new System.Windows.Forms.ToolBarButton();
            this.sep1 = new System.Windows.Forms.ToolBarButton();
            this.tb2 = new System.Windows.Forms.ToolBarButton();
            this.sep2 = new System.Windows.Forms.ToolBarButton();
            this.tb3 = new System.Windows.Forms.ToolBarButton();
            this.sep3 = new System.Windows.Forms.ToolBarButton();
            this.tb4 = new System.Windows.Forms.ToolBarButton();
            this.pbBG = new System.Windows.Forms.PictureBox();
            this.pClientArea = new System.Windows.Forms.Panel();
            this.lPageNum = new System.Windows.Forms.Label();
            this.ilToolBar = new System.Windows.Forms.ImageList();
            this.pbBG_editFlight = new System.Windows.Forms.PictureBox();
            // 
            // vScroll
            // 
            this.vScroll.LargeChange = 25;
            this.vScroll.Location = new System.Drawing.Point(219, 103);
            this.vScroll.Maximum = 25;
            this.vScroll.Size = new System.Drawing.Size(16, 152);
            this.vScroll.SmallChange = 5;
            // 
            // tbMain
            // 
            this.tbMain.Buttons.Add(this.tb1);
            this.tbMain.Buttons.Add(this.sep1);
            this.tbMain.Buttons.Add(this.tb2);
            this.tbMain.Buttons.Add(this.sep2);
            this.tbMain.Buttons.Add(this.tb3);
            this.tbMain.Buttons.Add(this.sep3);
            this.tbMain.Buttons.Add(this.tb4);
            this.tb1.ImageIndex = 0;
            this.sep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.tb2.ImageIndex = 1;
            this.sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.tb3.ImageIndex = 2;
            this.sep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.tb4.ImageIndex = 3;
            // 
            // pbBG
            // 
            this.pbBG.Image = ((System.Drawing.Image)(resources.GetObject("pbBG.Image")));
            this.pbBG.Size = new System.Drawing.Size(240, 294);
            this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pClientArea
            // 
            this.pClientArea.BackColor = System.Drawing.SystemColors.Window;
            this.pClientArea.Location = new System.Drawing.Point(8, 99);
            this.pClientArea.Size = new System.Drawing.Size(211, 161);
            // 
            // lPageNum
            // 
            this.lPageNum.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.lPageNum.ForeColor = System.Drawing.Color.FromArgb(116, 116, 116);
            this.lPageNum.Location = new System.Drawing.Point(178, 73);
            this.lPageNum.Size = new System.Drawing.Size(40, 12);
            this.lPageNum.Text = "12 of 12";
            this.lPageNum.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lPageNum.Visible = false;
            // 
            // ilToolBar
            // 
            this.ilToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.ilToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.ilToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.ilToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.ilToolBar.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // pbBG_editFlight
            // 
            this.pbBG_editFlight.Image = ((System.Drawing.Image)(resources.GetObject("pbBG_editFlight.Image")));
            this.pbBG_editFlight.Location = new System.Drawing.Point(64, 54);
            this.pbBG_editFlight.Size = new System.Drawing.Size(110, 36);
            this.pbBG_editFlight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbBG_editFlight.Visible = false;
            // 
            // frmDetails
            // 
            this.ClientSize = new System.Drawing.Size(240, 272);
            this.Controls.Add(this.pbBG_editFlight);
            this.Controls.Add(this.lPageNum);
            this.Controls.Add(this.vScroll);
            this.Controls.Add(this.pClientArea);
            this.Controls.Add(this.pbBG);
            this.Controls.Add(this.tbMain);
            this.tbMain.BringToFront(); // a desktop ToolBar docks at the top, where pbBG would hide it
            this.Menu = this.MainMenu1;
            this.MinimizeBox = false;
            this.Text = "Dallatix";

		}
		#endregion
		
        /// <summary>
        /// Static, so it is shared by every instance of the form. It is a page index into xPanel
        /// that paging keeps between 1 and InternalFunctions.NumOfPanel, so entry 0 is never
        /// reached by Previous/Next.
        /// </summary>
        public static int ActivePanel;
        /// <summary>
        /// Pipe-delimited record used in edit mode: field 0 goes through FilterNumeric, and fields
        /// 1..n map to customDataField[0..n-1].
        /// </summary>
        public String rs;
        public bool EditMode;
        public int id;
        int logoHeight;
        /// <summary>
        /// Pipe-joined field values captured right after loading or clearing, used as the baseline
        /// for unsaved_changed.
        /// </summary>
        string oldrec;
        /// <summary>
        /// When true, frmDetails_Closing returns at once without asking about unsaved changes.
        /// </summary>
        bool ForceExit;
        int clientArea;		
        internal TransparentLabel tlPageNum;
        internal AirportList AirportsForm;
        internal System.Collections.Specialized.ListDictionary labelBGColors;
        internal System.Collections.Specialized.ListDictionary sTotalFieldsIndexes;
        internal System.Collections.Specialized.ListDictionary sDTimes;
        internal System.Collections.Specialized.ListDictionary sATimes;

		/// <summary>
		/// Example: rs "7|A|B" splits into three parts. Part 0 is handled as the record number,
		/// customDataField[0]="A" and [1]="B", and oldrec grows "|A" then "|A|B". The trim below
		/// then leaves "A|B". A record with more parts than customDataField has entries would index
		/// past its end.
		/// </summary>
		void ShowValues()
		{
            checked
            {
    
                oldrec = "";

                string[] rsFields = rs.Split('|');
                object objRef;
                int k;
                int mFields;
		
                // GetUpperBound(0) is Length-1, so the inclusive loop visits every part. Split
                // always returns at least one part, so an empty rs leaves oldrec "".
                mFields = rsFields.GetUpperBound(0);
                for (k = 0; k <= mFields; k++)
                {
                    if (k == 0)
                    {
                        objRef = rsFields[k];
                        String id_str = Convert.ToString(objRef);
                        float idValue = CommonFunctions.FilterNumeric(ref id_str);
                        objRef = id_str;
                        objRef = idValue - 1;
                    }
                    else
                    {
                        InternalFunctions.customDataField[k-1].Value = rsFields[k];
                        oldrec = oldrec + "|" + InternalFunctions.customDataField[k-1].Value;
                    }
                }
                // Each append adds a leading "|", so dropping the first character gives the plain
                // joined form.
                if (oldrec.Length > 0)
                {
                    oldrec = oldrec.Substring(1);
                }
            }
		}

		/// <summary>
		/// Blanks the first NumOfFields entries and rebuilds oldrec to match. With 3 fields oldrec
		/// goes "|", "||", "|||" and is trimmed to "||". Any exception is only shown in a message
		/// box.
		/// </summary>
		void ResetValues()
		{
            int idx;
		    try {
                checked
                {
                    

                    oldrec = "";

                    var loopTo = InternalFunctions.NumOfFields - 1;
                    for (idx = 0; idx <= loopTo; idx++)
                    {
                        InternalFunctions.customDataField[idx].Value = "";
                        oldrec = oldrec + "|" + InternalFunctions.customDataField[idx].Value;
                    }

                    if (oldrec.Length > 0)
                    {
                        oldrec = oldrec.Substring(1);
                    }
                }
			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Replaces the toolbar images with four 16x16 icons read from manifest resources named
		/// after the executing assembly. The order arwlt, arwrt, disk, oofl gives indexes 0-3 for
		/// tb1..tb4. The toolbar's ImageList is cleared first, so if a resource is missing the
		/// toolbar is left without images and the error is shown.
		/// </summary>
		internal void LoadIcons()
		{
            checked
            {
                Icon iIcon;
                ImageList imgList;

                try
                {
                    tbMain.ImageList = null;
                    imgList = new ImageList();

                    imgList.ImageSize = new System.Drawing.Size(16, 16);

                    iIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".arwlt.ico"), 16, 16);
                    imgList.Images.Add(iIcon);
                    iIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".arwrt.ico"), 16, 16);
                    imgList.Images.Add(iIcon);
                    iIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".disk.ico"), 16, 16);
                    imgList.Images.Add(iIcon);
                    iIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".oofl.ico"), 16, 16);
                    imgList.Images.Add(iIcon);

                    tbMain.ImageList = imgList;
                    tb1.ImageIndex = 0;
                    tb2.ImageIndex = 1;
                    tb3.ImageIndex = 2;
                    tb4.ImageIndex = 3;
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Unable to load icons: " + exc.Message);
                }
            }
		}

		/// <summary>
		/// Shrinks the visible height to 85 while the input panel is enabled, and uses 165
		/// otherwise. It reads ActivePanel, so callers must set that first. Example for 165:
		/// LargeChange = 165 - 16 = 149 and SmallChange = 149/5 = 29. For 85 it gives 77 and 15.
		/// </summary>
		void updateScrollPos()
		{
			if (ipanel.Enabled)
			{
                checked
                {
                    clientArea = 85;
                }
			}
			else
			{
                checked
                {
                    clientArea = 165;
                }
			}
			vScroll.Value = 0;
            checked
            {
                vScroll.Height = clientArea;
                vScroll.Minimum = 0;
                // Maximum is the page height in pixels. A standard ScrollBar only reaches Maximum
                // - LargeChange + 1, so a 300-pixel page at clientArea 165 scrolls to Value 152.
                vScroll.Maximum = InternalFunctions.xPanel[ActivePanel].Height;
                vScroll.LargeChange = clientArea - clientArea / 10;
                vScroll.SmallChange = vScroll.LargeChange / 5;
            }

			// A page that fits gets no scroll bar, moves pClientArea to left 14 instead of 7, and
			// has every page put back to top 0.
			if (InternalFunctions.xPanel[ActivePanel].Height > clientArea)
			{
				vScroll.Visible = true;
				pClientArea.Left = 7;
			}
			else
			{
				vScroll.Visible = false;
				pClientArea.Left = 14;
				ResetPanelTop();
			}
		}

		/// <summary>
		/// Shows only page PanelIdx and hides the rest, recomputing the scroll bar for the shown
		/// page. The counter shows Length-1 as the total, so four xPanel entries read "1 of 3".
		/// </summary>
		void ActivatePanel(int PanelIdx)
		{
            checked
            {
                int k;
            

            var loopTo = InternalFunctions.xPanel.Length - 1;
            for (k=0;k<=loopTo;k++)
            {
                if (k == PanelIdx)
                {
                    updateScrollPos();
                    InternalFunctions.xPanel[k].Visible = true;
                }
                else
                {
                    InternalFunctions.xPanel[k].Visible = false;
                }
            }
            // Only the first page sets button states here; other pages rely on mnuPrev_Click and
            // mnuNext_Click.
            if (PanelIdx==1)
            {
                tb1.Enabled = false;
                tb2.Enabled = true;
            }

            tlPageNum.Text = Convert.ToString(PanelIdx) + " of " + Convert.ToString(InternalFunctions.xPanel.Length - 1);
            }
		}

		/// <summary>
		/// Moves the active page up by the scroll value, so Value 40 places its Top at -40.
		/// </summary>
		void ScrollPanel()
		{
            checked
            {
                InternalFunctions.xPanel[ActivePanel].Top = vScroll.Value * -1;
            }
		}

		/// <summary>
		/// Resets every page, not only the active one, so a page shown later starts unscrolled.
		/// </summary>
		void ResetPanelTop()
		{
            int k;

            checked
            {
                var loopTo = InternalFunctions.xPanel.Length - 1;
                for (k = 0; k <= loopTo; k++)
                {
                    InternalFunctions.xPanel[k].Top = 0;
                }
            }
		}

		#region Menu & Form Events

		/// <summary>
		/// suppresTips is raised for the whole load and restored in finally, even when an error is
		/// shown.
		/// </summary>
		private void frmDetails_Load(System.Object sender, System.EventArgs e)
		{
			try {
				InternalFunctions.MainForm.suppresTips = true; 
				Cursor.Current = Cursors.WaitCursor;
				ForceExit = false;
			
				// Icons and page definitions are built only while xPanel is still null. Later
				// openings reuse the shared pages and only repopulate their values.
				if (InternalFunctions.xPanel == null)
				{
					LoadIcons();
					InternalFunctions.LoadDataDefinition(this);
				}

				// Panels are reset and page 1 shown before the values are filled, so ShowValues or
				// ResetValues runs against the page set already in place.
				ActivePanel = 1;
				ResetPanelTop();
				ActivatePanel(ActivePanel);
				if (EditMode)
				{
                    pbBG_editFlight.Visible = true;
					ShowValues();
				}
				else
				{
                    pbBG_editFlight.Visible = false;
					ResetValues();
				}
				frmDetails_Activated(RuntimeHelpers.GetObjectValue(sender), e);
			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			} finally {
				Cursor.Current = Cursors.Default;
				InternalFunctions.MainForm.suppresTips = false; 
			}
		}
		
		/// <summary>
		/// Clears the record, edit flag and DetailsDataLoaded so the next opening starts as a new
		/// entry unless the caller sets them again.
		/// </summary>
		private void frmDetails_Closed(System.Object sender, System.EventArgs e)
		{
			rs = "";
			EditMode = false;
            InternalFunctions.DetailsDataLoaded = false;
		}

        /// <summary>
        /// Passes false for the input panel when the form loses focus; any exception is discarded.
        /// </summary>
        private void frmDetails_Deactivate(System.Object sender, System.EventArgs e)
        {
            try
            {
                InternalFunctions.InputPanelUpdate(ipanel, false);
            }
            catch (Exception ex)
            {
            }
        }
		
        private void frmDetails_Activated(System.Object sender, System.EventArgs e)
		{
			try {
                if (!InternalFunctions.DetailsDataLoaded)
                    return;
			} catch (Exception ex) {
			}
		}
		
		/// <summary>
		/// oldrec must already be set by ShowValues or ResetValues. Any difference from the current
		/// NewRSValue(false) string counts as a change.
		/// </summary>
		private bool unsaved_changed()
		{
			int pos;
			pos = oldrec.CompareTo(InternalFunctions.NewRSValue(false));
			if (pos != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// With changes pending, Yes closes only if SaveData succeeds, otherwise the close is
		/// cancelled. No also cancels, so this path never discards changes. The Save and Exit
		/// buttons set ForceExit and skip it.
		/// </summary>
		private void frmDetails_Closing(object sender, CancelEventArgs e)
		{
			if (ForceExit == true)
			{
				return;
			}
			if (unsaved_changed())
			{
				DialogResult res;
				if (EditMode)
				{
					res = MessageBox.Show("Save your changes to this flight and return to main menu?", "Dallatix", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				else
				{
					res = MessageBox.Show("Save this flight and return to main menu?", "Dallatix", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				if (res == DialogResult.Yes)
				{
					if (SaveData())
					{
						return;
					}
					e.Cancel = true;
				}
				else
				{
					e.Cancel = true;
				}
			}
		}
		
        /// <summary>
        /// At or below Minimum all pages return to top 0; any other value shifts only the active
        /// page.
        /// </summary>
        private void vScroll_ValueChanged(System.Object sender, System.EventArgs e)
		{
			if (vScroll.Value <= vScroll.Minimum)
			{
				ResetPanelTop();
			}
			else
			{
				ScrollPanel();
			}
		}

        /// <summary>
        /// Showing or hiding the input panel changes the visible height, so the scroll range is
        /// recomputed; errors are ignored.
        /// </summary>
        private void ipanel_EnabledChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                updateScrollPos();
            }
            catch (Exception ex)
            {
            }
        }

		/// <summary>
		/// Never goes below page 1. On page 1 Previous is disabled and Next enabled.
		/// </summary>
		void mnuPrev_Click()
		{
			checked
			{
		    	if (ActivePanel > 1)
				{
					ActivePanel -= 1;
					ActivatePanel(ActivePanel);
					if (ActivePanel==1)
					{
                                tb1.Enabled = false;
                                tb2.Enabled = true;
					}
					else
					{
                                tb1.Enabled = true;
                                tb2.Enabled = true;
					}
				
				}
				else
				{
                                tb1.Enabled = false;
                                tb2.Enabled = true;
				}
			}
        }

		/// <summary>
		/// Stops at NumOfPanel. With NumOfPanel 3, moving from page 2 to 3 disables Next.
		/// </summary>
		void mnuNext_Click()
		{
            checked
            {
                if (ActivePanel < InternalFunctions.NumOfPanel)
                {
                    ActivePanel += 1;
                    ActivatePanel(ActivePanel);
                    if (ActivePanel == InternalFunctions.NumOfPanel)
                    {
                        tb1.Enabled = true;
                        tb2.Enabled = false;
                    }
                    else
                    {
                        tb1.Enabled = true;
                        tb2.Enabled = true;
                    }
                }
                else
                {
                    tb1.Enabled = true;
                    tb2.Enabled = false;
                }
            }
        }

		/// <summary>
		/// A true result from SameEngineType blocks the save with a warning. An edit updates the
		/// record at id, while a new flight is inserted and the flight count raised. The method
		/// returns true only when that call succeeds.
		/// </summary>
		bool SaveData()
		{
			if (InternalFunctions.SameEngineType())
			{
				MessageBox.Show("Unable to save flight ! You have entered values for single-engine as well as multi-engine aeroplane. Please correct them to save changes.", "Dallatix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			if (EditMode)
			{
				Cursor.Current = Cursors.WaitCursor;
				if (InternalFunctions.UpdateRecord(id))
				{
                    Cursor.Current = Cursors.Default;
					return true;
				}
			}
			else
			{
				Cursor.Current = Cursors.WaitCursor;
				if (InternalFunctions.SaveRecord())
				{
                    InternalFunctions.IncFlightCount();
                    Cursor.Current = Cursors.Default;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ForceExit is set before DialogResult so the close this triggers skips the
		/// unsaved-changes prompt.
		/// </summary>
		void mnuSave_Click()
		{
			if (SaveData())
			{
				ForceExit = true;
                InternalFunctions.DetailsDataLoaded = false;
				DialogResult = DialogResult.OK;
			}
		}

        /// <summary>
        /// Separators sit at indexes 1, 3 and 5 and match no case, so clicking them does nothing.
        /// </summary>
        private void tbMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
            {
                checked
                {
                    switch (tbMain.Buttons.IndexOf(e.Button))
                    {
                        case 0:
                            // Previous
                            mnuPrev_Click();
                            break;
                        case 2:
                            // Next
                            mnuNext_Click();
                            break;
                        case 4:
                            // Save
                            mnuSave_Click();
                            break;
                        // Exit with changes asks to abandon them: Yes closes without saving, No
                        // keeps the form open. Without changes it closes at once.
                        case 6:
                            // Exit
                            if (unsaved_changed())
                            {
                                DialogResult res = MessageBox.Show("You have unsaved changes.  Do you want to abandon them and return to the main menu?", "Dallatix", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                if (res == DialogResult.Yes)
                                {
                                    ForceExit = true;
                                    DialogResult = DialogResult.OK;
                                }
                            }
                            else
                            {
                                ForceExit = true;
                                DialogResult = DialogResult.OK;
                            }
                            break;
                    }
                }
            }
		#endregion
     }
	
}
