/*
 * Shows a Windows CE splash screen that builds the application's shared forms and data one stage
 * at a time while it is visible. The constructor wires events, runs InitializeComponent, and then
 * lays transparent progress and version labels over the background. The Load handler checks the
 * license and picks the banner image from that. It exits the application if all seven XML data
 * files are missing. Otherwise it creates forms and tables in a fixed order and stores them on
 * InternalFunctions.MainForm, calling Application.DoEvents after each progress text so the label
 * repaints. It then reveals the start button, whose click closes the form with DialogResult OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.IO;

using Microsoft.WindowsCE.Forms;
namespace Dallatix
{
    public class frmSplash : System.Windows.Forms.Form
    {

        #region  Windows Form Designer generated code

        private ImageList _ilRegistered;

        internal ImageList ilRegistered
        {
            get { return _ilRegistered; }
            set
            {
                _ilRegistered = value;
            }
        }

        private InputPanel _InputPanel1;

        internal InputPanel InputPanel1
        {
            get { return _InputPanel1; }
            set
            {
                _InputPanel1 = value;
            }
        }

        private PictureBox _pbRegisteredBanner;

        internal PictureBox pbRegisteredBanner
        {
            get { return _pbRegisteredBanner; }
            set
            {
                _pbRegisteredBanner = value;
            }
        }

        private ImageList _ilButtonStart;

        internal ImageList ilButtonStart
        {
            get { return _ilButtonStart; }
            set
            {
                _ilButtonStart = value;
            }
        }

        private PictureBox _pbStart;

        internal PictureBox pbStart
        {
            get { return _pbStart; }
            set
            {
                // The old picture box's handlers are detached before the new one is stored and
                // subscribed. This keeps a replaced box from still firing them and stops
                // reassignment of the same box from subscribing twice.
                if (_pbStart != null)
                {
                    _pbStart.MouseUp -= pbStart_MouseUp;
                    _pbStart.MouseDown -= pbStart_MouseDown;
                    _pbStart.Click -= PictureBox1_Click;
                }

                _pbStart = value;
                if (_pbStart != null)
                {
                    _pbStart.MouseUp += pbStart_MouseUp;
                    _pbStart.MouseDown += pbStart_MouseDown;
                    _pbStart.Click += PictureBox1_Click;
                }
            }
        }

        /// <summary>
        /// Created and placed by hand in the constructor rather than in InitializeComponent, and
        /// shows "v. " followed by InternalFunctions.versionTXT.
        /// </summary>
        internal TransparentLabel tlVersion;

        /// <summary>
        /// Built from the hidden lProgress label, and the only place Load writes its stage text. It
        /// is hidden once loading ends.
        /// </summary>
        internal TransparentLabel tlProgress;

        private Label _lProgress;

        internal Label lProgress
        {
            get { return _lProgress; }
            set
            {
                _lProgress = value;
            }
        }

        private PictureBox _pbBG;

        internal PictureBox pbBG
        {
            get { return _pbBG; }
            set
            {
                _pbBG = value;
            }
        }

        public frmSplash() : base()
        {

            this.Closed += frmSplash_Closed;
            this.MouseUp += frmSplash_MouseUp; ;
            this.Load += frmSplash_Load;

            //This call is required by the Windows Form Designer.
            InitializeComponent();
            //Add any initialization after the InitializeComponent() call
            InternalFunctions.InputPanelUpdate(this.InputPanel1, false);


            // A failure here is only shown in a message box, so the form can still open with some
            // labels missing.
            try
            {
                // Must run after InitializeComponent, because lProgress is created there.
                // BringToFront keeps the new label above pbBG, which fills the form.
                tlProgress = new TransparentLabel(lProgress);

                this.Controls.Add(tlProgress);
                tlProgress.BringToFront();

                tlVersion = new TransparentLabel();
                tlVersion.Font = new Font("Verdana", 7, FontStyle.Bold);
                tlVersion.ForeColor = Color.White;
                // Placed at (3, 21) and sized 65 by 10 pixels, in white bold Verdana 7 so it reads
                // over the background image.
                tlVersion.Location = new System.Drawing.Point(3, 21);
                tlVersion.Size = new System.Drawing.Size(65, 10);

                tlVersion.TextAlign = ContentAlignment.TopLeft;

                this.Controls.Add(tlVersion);
                tlVersion.BringToFront();

                tlVersion.Text = "v. " + InternalFunctions.versionTXT;

                // The banner stays hidden, because the designer sets Visible to false. Load later
                // sets the final image and shows it.
                pbRegisteredBanner.Image = ilRegistered.Images[0];

            }
            catch (Exception myEX)
            {
                MessageBox.Show(myEX.Message);
            }

        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSplash));
            this.pbRegisteredBanner = new System.Windows.Forms.PictureBox();
            this.ilRegistered = new System.Windows.Forms.ImageList();
            this.pbStart = new System.Windows.Forms.PictureBox();
            this.ilButtonStart = new System.Windows.Forms.ImageList();
            this.InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.lProgress = new System.Windows.Forms.Label();
            this.pbBG = new System.Windows.Forms.PictureBox();
            // 
            // pbRegisteredBanner
            // 
            this.pbRegisteredBanner.Location = new System.Drawing.Point(0, 186);
            this.pbRegisteredBanner.Size = new System.Drawing.Size(240, 52);
            this.pbRegisteredBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbRegisteredBanner.Visible = false;
            // 
            // ilRegistered
            // 
            this.ilRegistered.Images.Add((System.Drawing.Image)(resources.GetObject("resource")));
            this.ilRegistered.Images.Add((System.Drawing.Image)(resources.GetObject("resource1")));
            this.ilRegistered.ImageSize = new System.Drawing.Size(240, 52);
            // 
            // pbStart
            // 
            this.pbStart.Image = ((System.Drawing.Image)(resources.GetObject("pbStart.Image")));
            this.pbStart.Location = new System.Drawing.Point(85, 147);
            this.pbStart.Size = new System.Drawing.Size(77, 30);
            this.pbStart.Visible = false;
            // 
            // ilButtonStart
            // 
            this.ilButtonStart.Images.Add((System.Drawing.Image)(resources.GetObject("resource2")));
            this.ilButtonStart.Images.Add((System.Drawing.Image)(resources.GetObject("resource3")));
            this.ilButtonStart.ImageSize = new System.Drawing.Size(77, 30);
            // 
            // lProgress
            // 
            this.lProgress.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lProgress.Location = new System.Drawing.Point(16, 152);
            this.lProgress.Size = new System.Drawing.Size(208, 16);
            this.lProgress.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lProgress.Visible = false;
            // 
            // pbBG
            // 
            this.pbBG.Image = ((System.Drawing.Image)(resources.GetObject("pbBG.Image")));
            this.pbBG.Size = new System.Drawing.Size(240, 294);
            this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // frmSplash
            // 
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.lProgress);
            this.Controls.Add(this.pbStart);
            this.Controls.Add(this.pbRegisteredBanner);
            this.Controls.Add(this.pbBG);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Dallatix";

        }

        #endregion

        private void frmSplash_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        private void frmSplash_Load(object sender, System.EventArgs e)
        {

            // The wait cursor stays on through every stage. Both exits reset it to Default: the
            // early exit for missing XML and the end of Load.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Load runs on the UI thread, so each text change is followed by DoEvents to let the
            // label paint before the next blocking step.
            tlProgress.Text = "Checking license info";
            Application.DoEvents();

            // The license info is updated before the status check, and RegisteredCopy is read only
            // after both. Image 0 marks a registered copy and image 1 an unregistered one. The
            // same flag later decides whether report forms are built.
            RegisterDevice.UpdateLicenseInfo();
            InternalFunctions.CheckRegStatus();
            if (InternalFunctions.RegisteredCopy)
            {
                pbRegisteredBanner.Image = ilRegistered.Images[0];
            }
            else
            {
                pbRegisteredBanner.Image = ilRegistered.Images[1];
            }
            pbRegisteredBanner.Visible = true;
            Application.DoEvents();

            tlProgress.Text = "Preparing forms";
            Application.DoEvents();

            InternalFunctions.MainForm.aMsg = new annMsgs();
            Application.DoEvents();

            // check if XML exist
            if (!File.Exists(CommonFunctions.data_path + "\\aircraft.xml") && !File.Exists(CommonFunctions.data_path + "\\aircrafttypes.xml") && !File.Exists(CommonFunctions.data_path + "\\manufacturers.xml") && !File.Exists(CommonFunctions.data_path + "\\persons.xml") && !File.Exists(CommonFunctions.data_path + "\\personroles.xml") && !File.Exists(CommonFunctions.data_path + "\\roles.xml") && !File.Exists(CommonFunctions.data_path + "\\cache.xml"))
            {
                // This runs only when none of the seven XML files exist. If even one is present,
                // loading continues.
                Cursor.Current = Cursors.Default;

                // If no tip element is found for this key, the application exits without any
                // message.
                XmlElement xeTip = InternalFunctions.tipOptions.getTipElement("StartUp", "missingXMLDictionary");
                if (xeTip != null)
                {
                    CommonFunctions.cWarning oTipDlg = new CommonFunctions.cWarning(ref xeTip, InternalFunctions.tipContentXML, ContentAlignment.TopLeft);
                    oTipDlg.Dispose();
                    oTipDlg = null;
                    GC.Collect();
                }

                // The return stops the rest of Load from building forms while the application is
                // shutting down.
                System.Windows.Forms.Application.Exit();

                return;
            }

            CommonFunctions.LogWrite("fs", "", "Preparing saved flights form");
            tlProgress.Text = "";
            Application.DoEvents();

            // The first exception skips every later stage. Its message is shown, and execution
            // still falls through to reveal the start button.
            try
            {
                InternalFunctions.MainForm.DataForm = new frmDataGrid();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Preparing flight edit form");
                tlProgress.Text = "Preparing flight edit form";
                Application.DoEvents();
                InternalFunctions.MainForm.DetailsForm = new frmDetails();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Preparing aircraft");
                tlProgress.Text = "Preparing aircraft";
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "loading ac data");
                // The aircraft tables are loaded on MainForm before Form1 is constructed. The
                // person tables are likewise loaded before frmPersonSelect.
                InternalFunctions.MainForm.loadACTables();

                CommonFunctions.LogWrite("fs", "", "preparing form");
                InternalFunctions.MainForm.frmSelectAC = new Form1();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Preparing persons");
                tlProgress.Text = "Preparing persons";
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "loading persons data");
                InternalFunctions.MainForm.loadPersonTables();

                CommonFunctions.LogWrite("fs", "", "preparing person form");
                InternalFunctions.MainForm.frmSelectPerson = new frmPersonSelect();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Preparing calculator");
                tlProgress.Text = "Preparing calculator";
                Application.DoEvents();
                InternalFunctions.MainForm.frmCalc = new CalculatorForm();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Preparing help");
                tlProgress.Text = "Preparing help";
                Application.DoEvents();
                InternalFunctions.MainForm.HelpForm = new frmHelp();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Loading icons");
                tlProgress.Text = "Loading icons";
                Application.DoEvents();
                // This depends on DetailsForm having been assigned earlier in this same try block.
                InternalFunctions.MainForm.DetailsForm.LoadIcons();
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "Loading definitions. Please wait...");
                tlProgress.Text = "Loading definitions. Please wait...";
                Application.DoEvents();

                CommonFunctions.LogWrite("fs", "", "load cache data");
                // The cache is loaded before the data definition is applied to DetailsForm.
                InternalFunctions.MainForm.loadCache();

                CommonFunctions.LogWrite("fs", "", "prepare flight form");
                InternalFunctions.LoadDataDefinition(InternalFunctions.MainForm.DetailsForm);
                Application.DoEvents();
                CommonFunctions.LogWrite("fs", "", "");

                CreateGraphics();

                // Report and report viewer forms are created only for a registered copy. Otherwise
                // this method leaves ReportForm unset.
                if (InternalFunctions.RegisteredCopy)
                {
                    CommonFunctions.LogWrite("fs", "", "");
                    tlProgress.Text = "Loading reports";
                    Application.DoEvents();
                    InternalFunctions.MainForm.ReportForm = new frmReports();
                    InternalFunctions.MainForm.ReportForm.ViewReport = new frmReportViewer();
                    Application.DoEvents();
                }

                CommonFunctions.LogWrite("fs", "", "");
                tlProgress.Text = "Done";
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Reached both after success and after a caught exception, so the start button appears
            // either way.
            tlProgress.Visible = false;

            pbStart.Visible = true;

            Cursor.Current = Cursors.Default;
        }

        private void frmSplash_Closed(object sender, System.EventArgs e)
        {
            // Every close ends with DialogResult OK, whether or not the start button caused it.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Wired to pbStart in its property setter, so a tap on the start image closes the splash.
        /// </summary>
        private void PictureBox1_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// While pressed, the button shows image 1 of ilButtonStart. The MouseUp handler restores
        /// image 0.
        /// </summary>
        private void pbStart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            pbStart.Image = ilButtonStart.Images[1];
        }

        private void pbStart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            pbStart.Image = ilButtonStart.Images[0];
        }

    }
}
