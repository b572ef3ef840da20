/*
 * Windows Forms dialog that edits one aircraft row taken from the dataset shared through
 * frmMainMenu.dsDatas. The caller sets drAircraftDetails before showing the form. Load then fills
 * the registration box, shows the manufacturer and model from the row's parent rows, and builds an
 * editACAttributes editor inside Panel1. Picture boxes act as buttons: Select opens a type
 * chooser, while Save and Cancel set DialogResult. Closing with OK or None writes the edits back
 * into the row, but only when checkSavePossible passes; otherwise the close is cancelled. Save's
 * Enabled state is recomputed after each text change and each type selection.
 */
using System.CodeDom.Compiler;
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Dallatix
{
    public class frmEditAircraft : Form
    {
        /// <summary>
        /// Builds and places the controls. lACType stays hidden because the constructor shows it
        /// through a TransparentLabel, and ilButtons holds seven 90x17 images that the
        /// pbButtonAddon wrappers pick by index.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmEditAircraft));
            this.TextBox1 = new System.Windows.Forms.TextBox();
            this.lACType = new System.Windows.Forms.Label();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.MainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbBackground = new System.Windows.Forms.PictureBox();
            this.ilButtons = new System.Windows.Forms.ImageList();
            this.pbSelect = new System.Windows.Forms.PictureBox();
            this.pbSave = new System.Windows.Forms.PictureBox();
            this.pbCancel = new System.Windows.Forms.PictureBox();
            this.TextBox1.Location = new System.Drawing.Point(96, 40);
            this.TextBox1.Size = new System.Drawing.Size(137, 20);
            this.TextBox1.Text = "";
            this.lACType.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25f, System.Drawing.FontStyle.Bold);
            this.lACType.Location = new System.Drawing.Point(96, 64);
            this.lACType.Size = new System.Drawing.Size(136, 23);
            this.lACType.Text = "Please choose";
            this.lACType.Visible = false;
            this.Panel1.BackColor = System.Drawing.Color.White;
            this.Panel1.Location = new System.Drawing.Point(16, 94);
            this.Panel1.Size = new System.Drawing.Size(200, 144);
            this.pbBackground.Image = ((System.Drawing.Image)(resources.GetObject("pbBackground.Image")));
            this.pbBackground.Size = new System.Drawing.Size(240, 269);
            this.pbBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5")
                            )));
            this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.ilButtons.ImageSize = new System.Drawing.Size(90, 17);
            this.pbSelect.Image = ((System.Drawing.Image)(resources.GetObject("pbSelect.Image")));
            this.pbSelect.Location = new System.Drawing.Point(3, 66);
            this.pbSelect.Size = new System.Drawing.Size(90, 17);
            this.pbSelect.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSave.Image = ((System.Drawing.Image)(resources.GetObject("pbSave.Image")));
            this.pbSave.Location = new System.Drawing.Point(5, 249);
            this.pbSave.Size = new System.Drawing.Size(54, 17);
            this.pbSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCancel.Image = ((System.Drawing.Image)(resources.GetObject("pbCancel.Image")));
            this.pbCancel.Location = new System.Drawing.Point(172, 249);
            this.pbCancel.Size = new System.Drawing.Size(62, 17);
            this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.pbSave);
            this.Controls.Add(this.pbSelect);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.lACType);
            this.Controls.Add(this.TextBox1);
            this.Controls.Add(this.pbBackground);
            this.Menu = this.MainMenu1;
            this.Text = "Dallatix - Aircraft - Modify";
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
                // The handler is removed from the old box before the new one is stored, so
                // replacing the control never leaves Click wired to a discarded box or subscribed
                // twice; pbSelect, pbSave and TextBox1 follow the same pattern.
                if (_pbCancel != null)
                    _pbCancel.Click -= bCancel_Click;
                _pbCancel = value;
                if (_pbCancel != null)
                    _pbCancel.Click += bCancel_Click;
            }
        }

        internal virtual PictureBox pbBackground
        {
            get
            {
                return _pbBackground;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbBackground = value;
            }
        }

        internal virtual MainMenu MainMenu1
        {
            get
            {
                return _MainMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _MainMenu1 = value;
            }
        }

        internal virtual PictureBox pbSelect
        {
            get
            {
                return _pbSelect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_pbSelect != null)
                    _pbSelect.Click -= Button1_Click;
                _pbSelect = value;
                if (_pbSelect != null)
                    _pbSelect.Click += Button1_Click;
            }
        }

        internal virtual ImageList ilButtons
        {
            get
            {
                return _ilButtons;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ilButtons = value;
            }
        }

        internal virtual Panel Panel1
        {
            get
            {
                return _Panel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Panel1 = value;
            }
        }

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
                    _pbSave.Click -= bSave_Click;
                _pbSave = value;
                if (_pbSave != null)
                    _pbSave.Click += bSave_Click;
            }
        }

        internal virtual TextBox TextBox1
        {
            get
            {
                return _TextBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_TextBox1 != null)
                    _TextBox1.TextChanged -= TextBox1_TextChanged;
                _TextBox1 = value;
                if (_TextBox1 != null)
                    _TextBox1.TextChanged += TextBox1_TextChanged;
            }
        }

        internal virtual Label lACType
        {
            get
            {
                return _lACType;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lACType = value;
            }
        }

        /// <summary>
        /// Attribute editor drawn in Panel1; it is disposed and rebuilt on every load and every
        /// type change, so at most one is live.
        /// </summary>
        private editACAttributes attrs;
        internal pbButtonAddon pbbSelect;
        internal pbButtonAddon pbbSave;
        internal pbButtonAddon pbbCancel;
        internal TransparentLabel tlACType;

        public frmEditAircraft()
        {
            // The event handlers are attached first, then InitializeComponent assigns the control
            // properties, whose setters wire Click and TextChanged.
            Closed += frmEditAircraft_Closed;
            Closing += frmEditAircraft_Closing;
            Disposed += frmEditAircraft_Disposed;
            Load += frmEditAircraft_Load;
            InitializeComponent();
            dsAircrafts = frmMainMenu.dsDatas;
            // Indexes 0, 2 and 4 select each button's image from ilButtons.
            this.pbbSelect = new pbButtonAddon(this.pbSelect, this.ilButtons, 0, pbButtonAddon.ImageType.BackImage);
            this.pbbCancel = new pbButtonAddon(this.pbCancel, this.ilButtons, 2, pbButtonAddon.ImageType.BackImage);
            this.pbbSave = new pbButtonAddon(this.pbSave, this.ilButtons, 4, pbButtonAddon.ImageType.Icon);
            // The transparent label replaces the hidden lACType and is brought in front of
            // pbBackground, which is added to Controls after it.
            this.tlACType = new TransparentLabel(this.lACType);
            this.tlACType.WordWrap = true;
            this.tlACType.Visible = true;
            Controls.Add(this.tlACType);
            this.tlACType.BringToFront();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void CheckBox_Click(object sender, EventArgs e)
        {
            Interaction.MsgBox(((CheckBox)sender).Bottom);
        }

        private void frmEditAircraft_Load(object sender, EventArgs e)
        {
            // Clears any editor left from an earlier load, so reloading the form does not stack
            // editors in Panel1.
            if (!ReferenceEquals(attrs, null))
            {
                attrs.Dispose();
                attrs = null;
                GC.Collect();
            }

            // drAircraftDetails must be set before the form loads, or this line throws.
            this.TextBox1.Text = this.drAircraftDetails["registration"].ToString();

            // has aircraft type...
            DataRow drTemp = this.drAircraftDetails.GetParentRow("acTypes2ac");
            // No parent row through "acTypes2ac" means no type is set yet, so the editor gets the
            // aircraft columns with no values and Save stays disabled until a type is chosen.
            if (ReferenceEquals(drTemp, null))
            {
                this.tlACType.Text = "Please choose";
                attrs = new editACAttributes(Panel1, this.dsAircrafts.Tables["aircraft"].Columns, null);
                pbSave.Enabled = checkSavePossible();
            }
            else
            {
                // The label text is built from the manufacturer (via "man2acTypes") plus the
                // model, and the editor receives the row's current ItemArray, which lines up with
                // the aircraft table's columns.
                DataRow drTemp2 = drTemp.GetParentRow("man2acTypes");
                this.tlACType.Text = drTemp2["manufacturer"].ToString() + " " + drTemp["model"].ToString();
                attrs = new editACAttributes(Panel1, this.dsAircrafts.Tables["aircraft"].Columns, (object[])this.drAircraftDetails.ItemArray);
                attrs.resetScrollBarPosition();
                pbSave.Enabled = checkSavePossible();
            }
        }

        private void frmEditAircraft_Closed(object sender, EventArgs e)
        {
            // Releases the editor once the form is closed.
            if (!ReferenceEquals(attrs, null))
            {
                attrs.Dispose();
                attrs = null;
            }
            GC.Collect();
        }

        private selectACType frm_acTypeSelect;

        private void Button1_Click(object sender, EventArgs e)
        {
            // The chooser is created once and reused on every click; frmEditAircraft_Disposed
            // frees it.
            if (ReferenceEquals(frm_acTypeSelect, null))
            {
                frm_acTypeSelect = new selectACType();
            }

            if (frm_acTypeSelect.ShowDialog() == DialogResult.OK)
            {
                this.tlACType.Text = frm_acTypeSelect.selectedACTypeText;
                // The new type id goes into the row straight away, so checkSavePossible sees it on
                // the next line.
                this.drAircraftDetails["aircrafttypeid"] = frm_acTypeSelect.selectedACTypeID;
                attrs.Dispose();
                attrs = null;
                GC.Collect();

                // Rows.Find looks up the type by primary key, and the rebuilt editor takes the
                // aircrafttypes columns together with that type row's values.
                DataRow temp123 = this.dsAircrafts.Tables["aircrafttypes"].Rows.Find(this.drAircraftDetails["aircrafttypeid"]);
                attrs = new editACAttributes(Panel1, this.dsAircrafts.Tables["aircrafttypes"].Columns, (object[])temp123.ItemArray);
                GC.Collect();
                pbSave.Enabled = checkSavePossible();
            }
            // Resets the reused chooser so the next ShowDialog starts from None.
            frm_acTypeSelect.DialogResult = DialogResult.None;
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, which runs frmEditAircraft_Closing;
            // bCancel_Click does the same with Cancel, which skips saving.
            DialogResult = DialogResult.OK;
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void frmEditAircraft_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // None also covers a close that set no result, so those closes are validated and saved
            // as well; Cancel skips this block entirely.
            if (DialogResult == DialogResult.OK | DialogResult == DialogResult.None)
            {
                if (checkSavePossible())
                {
                    SaveChanges();
                }
                else
                {
                    Interaction.MsgBox(InternalFunctions.getFutureResourceString("Aircraft.Edit.MissedRequiredData"));
                    // Keeps the form open so the user can supply the missing data.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Row being edited, supplied by the caller and changed in place on save.
        /// </summary>
        public DataRow drAircraftDetails;

        private DataSet dsAircrafts;
        private DataView dvAircrafts;

        public void SaveChanges()
        {
            // Registration is copied first, then every editor value is written into the column
            // named by its key; a key that is not a column of the row makes the DataRow indexer
            // throw.
            this.drAircraftDetails["registration"] = TextBox1.Text;
            Object x;
            System.Collections.Hashtable values = attrs.getValues();
            var _my_enum = values.Keys.GetEnumerator();
            while (_my_enum.MoveNext())
            {
                x = _my_enum.Current;
                this.drAircraftDetails[x.ToString()] = values[x];
            }
        }

        public bool checkSavePossible()
        {
            bool x = true;
            // The inner || stops at a null row before the row is indexed, so the type id is only
            // read when a row exists. The id must be neither DBNull nor an empty string.
            x = x & !(ReferenceEquals(this.drAircraftDetails, null) || this.drAircraftDetails["aircrafttypeid"] == DBNull.Value || string.Compare(Convert.ToString(this.drAircraftDetails["aircrafttypeid"]), "", false) == 0);
            // The registration is trimmed first, so "  " becomes "" and blocks saving.
            x = x & !(string.Compare(TextBox1.Text.Trim(), "", false) == 0);
            return x;
        }

        private void TextBox1_TextChanged(object sender, EventArgs e)
        {
            // Keeps Save enabled only while both required fields are filled.
            pbSave.Enabled = checkSavePossible();
        }

        private void frmEditAircraft_Disposed(object sender, EventArgs e)
        {
            // Frees the reused type chooser together with this form.
            if (frm_acTypeSelect != null)
            {
                frm_acTypeSelect.Dispose();
                frm_acTypeSelect = null;
            }
        }

        /// <summary>
        /// Backing fields for the control properties above; only the property setters attach event
        /// handlers.
        /// </summary>
        private TextBox _TextBox1;
        private Label _lACType;
        private Panel _Panel1;
        private MainMenu _MainMenu1;
        private PictureBox _pbBackground;
        private ImageList _ilButtons;
        private PictureBox _pbSelect;
        private PictureBox _pbSave;
        private PictureBox _pbCancel;
    }
}
