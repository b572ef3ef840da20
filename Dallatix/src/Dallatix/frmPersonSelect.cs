/*
 * Shows a pick list of persons from the shared dataset in a grid and lets the user narrow it by
 * role and by name. The user can also add or edit a person, and on a close with OK the chosen
 * person's xid is left in selectedPersonID. The constructor builds the grid's column style and the
 * role combo. Every later filter change goes through updatePersonsFilter, which always sets the
 * grid's DataSource to a DataView; isSelectAllowed, selectPerson, mmiEdit_Click and the Closing
 * handler all cast it back. Add and edit hand a row to frmPersonModify, and on OK write the
 * persons and personroles tables to XML files, while a timer polls the on-screen keyboard and
 * moves the grid and filter box to keep them visible.
 */
namespace Dallatix
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Diagnostics;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    
    
    public class frmPersonSelect : System.Windows.Forms.Form
    {
        
        /// <summary>
        /// Designer controls, each read and assigned only through the property of the same name, as
        /// the AccessedThroughProperty attribute records.
        /// </summary>
        [AccessedThroughProperty("mmiEdit")]
        private System.Windows.Forms.MenuItem _mmiEdit;
        
        [AccessedThroughProperty("pbSelect")]
        private System.Windows.Forms.PictureBox _pbSelect;
        
        [AccessedThroughProperty("MenuItem1")]
        private System.Windows.Forms.MenuItem _MenuItem1;
        
        [AccessedThroughProperty("pbFilter")]
        private System.Windows.Forms.PictureBox _pbFilter;
        
        [AccessedThroughProperty("ContextMenu1")]
        private System.Windows.Forms.ContextMenu _ContextMenu1;
        
        [AccessedThroughProperty("pbBGTop")]
        private System.Windows.Forms.PictureBox _pbBGTop;
        
        [AccessedThroughProperty("tbFilter")]
        private System.Windows.Forms.TextBox _tbFilter;
        
        [AccessedThroughProperty("ilButtons")]
        private System.Windows.Forms.ImageList _ilButtons;
        
        [AccessedThroughProperty("DataGrid1")]
        private System.Windows.Forms.DataGrid _DataGrid1;
        
        [AccessedThroughProperty("pbAddPerson")]
        private System.Windows.Forms.PictureBox _pbAddPerson;
        
        [AccessedThroughProperty("iPanel")]
        private Microsoft.WindowsCE.Forms.InputPanel _iPanel;
        
        [AccessedThroughProperty("MainMenu1")]
        private System.Windows.Forms.MainMenu _MainMenu1;
        
        [AccessedThroughProperty("cmiEdit")]
        private System.Windows.Forms.MenuItem _cmiEdit;
        
        [AccessedThroughProperty("pbBGbottom")]
        private System.Windows.Forms.PictureBox _pbBGbottom;
        
        [AccessedThroughProperty("Timer1")]
        private System.Windows.Forms.Timer _Timer1;
        
        [AccessedThroughProperty("cbRoleFilter")]
        private System.Windows.Forms.ComboBox _cbRoleFilter;
        
        [AccessedThroughProperty("pbCancel")]
        private System.Windows.Forms.PictureBox _pbCancel;
        
        [AccessedThroughProperty("mmiAdd")]
        private System.Windows.Forms.MenuItem _mmiAdd;
        
        /// <summary>
        /// Wrappers pairing each picture-box button with ilButtons and a starting image index (0,
        /// 2, 4 and 6); built in the constructor after InitializeComponent has filled the image
        /// list.
        /// </summary>
        internal pbButtonAddon pbbAddPerson;
        
        internal pbButtonAddon pbbFilter;
        
        internal pbButtonAddon pbbCancel;
        
        internal pbButtonAddon pbbSelect;
        
        /// <summary>
        /// Rows behind cbRoleFilter, built once by initRolesCombo; the combo's value is the roleid
        /// column.
        /// </summary>
        private System.Data.DataTable dtRolesFilter;
        
        /// <summary>
        /// The same DataSet object as frmMainMenu.dsDatas, not a copy, so adds, edits and role
        /// changes made here change the data every other form sees.
        /// </summary>
        private System.Data.DataSet dsPersons;
        
        /// <summary>
        /// Grid height taken at the end of the constructor (144 from the designer); virtualKbdState
        /// compares against it to tell whether the layout is currently shifted for the keyboard.
        /// </summary>
        private int dgPersonsInitHeight;
        
        /// <summary>
        /// Pixels by which the grid shrinks, and the filter box and filter button move up, while
        /// the input panel is shown.
        /// </summary>
        private int kbdHDelta;
        
        /// <summary>
        /// Created on the first add or edit and reused afterwards; its DialogResult is reset to
        /// None after each use.
        /// </summary>
        private frmPersonModify frmEditPerson;

        /// <summary>
        /// Kept false while the constructor runs its first filter, so the wait cursor is only shown
        /// for filters the user triggers.
        /// </summary>
        private bool showCursor;
        
        /// <summary>
        /// Person xid in both directions: a non-empty value set before Load preselects that row,
        /// and the Closing handler overwrites it with the current row's xid when the form closes
        /// with OK or with no result.
        /// </summary>
        public string selectedPersonID;
        
        /// <summary>
        /// The setter detaches CurrentCellChanged from the old grid before attaching it to the new
        /// one, so replacing the grid never leaves a handler on two grids or twice on one.
        /// </summary>
        internal virtual System.Windows.Forms.DataGrid DataGrid1
        {
            get
            {
                return this._DataGrid1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._DataGrid1)))
                {
                    this._DataGrid1.CurrentCellChanged -= new System.EventHandler(this.DataGrid1_CurrentCellChanged);
                }
                this._DataGrid1 = value;
                if ((null != (this._DataGrid1)))
                {
                    this._DataGrid1.CurrentCellChanged += new System.EventHandler(this.DataGrid1_CurrentCellChanged);
                }
            }
        }
        
        /// <summary>
        /// Order matters here: InitializeComponent must create the controls before the button
        /// wrappers, grid style and combo use them, dsPersons must be set before initDataGrid reads
        /// its tables, and dgPersonsInitHeight is taken last from the unshifted grid.
        /// </summary>
        public frmPersonSelect()
        {
            base.Load += new System.EventHandler(this.frmPersonSelect_Load);
            base.Closing += new System.ComponentModel.CancelEventHandler(this.frmPersonSelect_Closing);
            base.Closed += new System.EventHandler(this.frmPersonSelect_Closed);
            this.dtRolesFilter = new System.Data.DataTable();
            this.kbdHDelta = 38;
            this.showCursor = false;
            this.selectedPersonID = "";
            this.InitializeComponent();
            this.dsPersons = frmMainMenu.dsDatas;
            this.pbbFilter = new pbButtonAddon(this.pbFilter, this.ilButtons, 0, pbButtonAddon.ImageType.GroupDown);
            this.pbbAddPerson = new pbButtonAddon(this.pbAddPerson, this.ilButtons, 2, pbButtonAddon.ImageType.GroupDown);
            this.pbbCancel = new pbButtonAddon(this.pbCancel, this.ilButtons, 4, pbButtonAddon.ImageType.GroupDown);
            this.pbbSelect = new pbButtonAddon(this.pbSelect, this.ilButtons, 6, pbButtonAddon.ImageType.Button);
            this.initDataGrid();
            this.initRolesCombo();
            this.showCursor = true;
            this.dgPersonsInitHeight = this.DataGrid1.Height;
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal virtual System.Windows.Forms.TextBox tbFilter
        {
            get
            {
                return this._tbFilter;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._tbFilter)))
                {
                    this._tbFilter.LostFocus -= new System.EventHandler(this.tbFilter_LostFocus);
                }
                this._tbFilter = value;
                if ((null != (this._tbFilter)))
                {
                    this._tbFilter.LostFocus += new System.EventHandler(this.tbFilter_LostFocus);
                }
            }
        }
        
        internal virtual System.Windows.Forms.MainMenu MainMenu1
        {
            get
            {
                return this._MainMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._MainMenu1 = value;
            }
        }
        
        internal virtual System.Windows.Forms.ComboBox cbRoleFilter
        {
            get
            {
                return this._cbRoleFilter;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._cbRoleFilter = value;
            }
        }
        
        internal virtual Microsoft.WindowsCE.Forms.InputPanel iPanel
        {
            get
            {
                return this._iPanel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._iPanel = value;
            }
        }
        
        internal virtual System.Windows.Forms.MenuItem MenuItem1
        {
            get
            {
                return this._MenuItem1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._MenuItem1 = value;
            }
        }
        
        /// <summary>
        /// The Person &gt; Add menu item runs the same bAddPerson_Click as the pbAddPerson picture
        /// button.
        /// </summary>
        internal virtual System.Windows.Forms.MenuItem mmiAdd
        {
            get
            {
                return this._mmiAdd;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._mmiAdd)))
                {
                    this._mmiAdd.Click -= new System.EventHandler(this.bAddPerson_Click);
                }
                this._mmiAdd = value;
                if ((null != (this._mmiAdd)))
                {
                    this._mmiAdd.Click += new System.EventHandler(this.bAddPerson_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.MenuItem mmiEdit
        {
            get
            {
                return this._mmiEdit;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._mmiEdit)))
                {
                    this._mmiEdit.Click -= new System.EventHandler(this.mmiEdit_Click);
                }
                this._mmiEdit = value;
                if ((null != (this._mmiEdit)))
                {
                    this._mmiEdit.Click += new System.EventHandler(this.mmiEdit_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.ContextMenu ContextMenu1
        {
            get
            {
                return this._ContextMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ContextMenu1 = value;
            }
        }
        
        /// <summary>
        /// The context-menu Edit item and the main-menu Edit item both run mmiEdit_Click.
        /// </summary>
        internal virtual System.Windows.Forms.MenuItem cmiEdit
        {
            get
            {
                return this._cmiEdit;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._cmiEdit)))
                {
                    this._cmiEdit.Click -= new System.EventHandler(this.mmiEdit_Click);
                }
                this._cmiEdit = value;
                if ((null != (this._cmiEdit)))
                {
                    this._cmiEdit.Click += new System.EventHandler(this.mmiEdit_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbBGTop
        {
            get
            {
                return this._pbBGTop;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pbBGTop = value;
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbBGbottom
        {
            get
            {
                return this._pbBGbottom;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pbBGbottom = value;
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbSelect
        {
            get
            {
                return this._pbSelect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._pbSelect)))
                {
                    this._pbSelect.Click -= new System.EventHandler(this.bSelect_Click);
                }
                this._pbSelect = value;
                if ((null != (this._pbSelect)))
                {
                    this._pbSelect.Click += new System.EventHandler(this.bSelect_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbCancel
        {
            get
            {
                return this._pbCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._pbCancel)))
                {
                    this._pbCancel.Click -= new System.EventHandler(this.bCancel_Click);
                }
                this._pbCancel = value;
                if ((null != (this._pbCancel)))
                {
                    this._pbCancel.Click += new System.EventHandler(this.bCancel_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbAddPerson
        {
            get
            {
                return this._pbAddPerson;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._pbAddPerson)))
                {
                    this._pbAddPerson.Click -= new System.EventHandler(this.bAddPerson_Click);
                }
                this._pbAddPerson = value;
                if ((null != (this._pbAddPerson)))
                {
                    this._pbAddPerson.Click += new System.EventHandler(this.bAddPerson_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.PictureBox pbFilter
        {
            get
            {
                return this._pbFilter;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._pbFilter)))
                {
                    this._pbFilter.Click -= new System.EventHandler(this.bFilter_Click);
                }
                this._pbFilter = value;
                if ((null != (this._pbFilter)))
                {
                    this._pbFilter.Click += new System.EventHandler(this.bFilter_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.ImageList ilButtons
        {
            get
            {
                return this._ilButtons;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ilButtons = value;
            }
        }
        
        internal virtual System.Windows.Forms.Timer Timer1
        {
            get
            {
                return this._Timer1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((null != (this._Timer1)))
                {
                    this._Timer1.Tick -= new System.EventHandler(this.Timer1_Tick);
                }
                this._Timer1 = value;
                if ((null != (this._Timer1)))
                {
                    this._Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
                }
            }
        }
        
        /// <summary>
        /// Fixed layout for a 240-pixel-wide screen: the top banner covers y 0 to 59, the grid
        /// starts at y 59 with height 144, and the filter box, role combo and image buttons sit at
        /// fixed points. All images come from the form's resources, and the two background pictures
        /// are added to Controls after the controls that overlap them.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPersonSelect));
         this.DataGrid1 = new System.Windows.Forms.DataGrid();
         this.tbFilter = new System.Windows.Forms.TextBox();
         this.cbRoleFilter = new System.Windows.Forms.ComboBox();
         this.MainMenu1 = new System.Windows.Forms.MainMenu();
         this.MenuItem1 = new System.Windows.Forms.MenuItem();
         this.mmiAdd = new System.Windows.Forms.MenuItem();
         this.mmiEdit = new System.Windows.Forms.MenuItem();
         this.iPanel = new Microsoft.WindowsCE.Forms.InputPanel();
         this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
         this.cmiEdit = new System.Windows.Forms.MenuItem();
         this.pbBGTop = new System.Windows.Forms.PictureBox();
         this.pbBGbottom = new System.Windows.Forms.PictureBox();
         this.pbSelect = new System.Windows.Forms.PictureBox();
         this.pbCancel = new System.Windows.Forms.PictureBox();
         this.pbAddPerson = new System.Windows.Forms.PictureBox();
         this.pbFilter = new System.Windows.Forms.PictureBox();
         this.ilButtons = new System.Windows.Forms.ImageList();
         this.Timer1 = new System.Windows.Forms.Timer();
         // 
         // DataGrid1
         // 
     this.DataGrid1.Location = new System.Drawing.Point(0, 59);
     this.DataGrid1.Size = new System.Drawing.Size(240, 144);
     this.DataGrid1.Text = "DataGrid1";
         // 
         // tbFilter
         // 
     this.tbFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 7f, System.Drawing.FontStyle.Regular);
     this.tbFilter.Location = new System.Drawing.Point(8, 206);
     this.tbFilter.Size = new System.Drawing.Size(148, 18);
     this.tbFilter.Text = "";
         // 
         // cbRoleFilter
         // 
     this.cbRoleFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 7f, System.Drawing.FontStyle.Regular);
     this.cbRoleFilter.Location = new System.Drawing.Point(56, 37);
     this.cbRoleFilter.Size = new System.Drawing.Size(159, 20);
         // 
         // MainMenu1
         // 
         this.MainMenu1.MenuItems.Add(this.MenuItem1);
         // 
         // MenuItem1
         // 
         this.MenuItem1.MenuItems.Add(this.mmiAdd);
         this.MenuItem1.MenuItems.Add(this.mmiEdit);
         this.MenuItem1.Text = "Person";
         // 
         // mmiAdd
         // 
         this.mmiAdd.Text = "Add";
         // 
         // mmiEdit
         // 
         this.mmiEdit.Text = "Edit";
         // 
         // ContextMenu1
         // 
         this.ContextMenu1.MenuItems.Add(this.cmiEdit);
         // 
         // cmiEdit
         // 
         this.cmiEdit.Text = "Edit";
         // 
         // pbBGTop
         // 
     this.pbBGTop.Image = ((System.Drawing.Image)(resources.GetObject("pbBGTop.Image")));
     this.pbBGTop.Size = new System.Drawing.Size(240, 59);
     this.pbBGTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         // 
         // pbBGbottom
         // 
     this.pbBGbottom.Image = ((System.Drawing.Image)(resources.GetObject("pbBGbottom.Image")));
     this.pbBGbottom.Location = new System.Drawing.Point(0, 163);
     this.pbBGbottom.Size = new System.Drawing.Size(240, 106);
     this.pbBGbottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         // 
         // pbSelect
         // 
     this.pbSelect.Image = ((System.Drawing.Image)(resources.GetObject("pbSelect.Image")));
     this.pbSelect.Location = new System.Drawing.Point(8, 229);
     this.pbSelect.Size = new System.Drawing.Size(62, 17);
     this.pbSelect.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         // 
         // pbCancel
         // 
     this.pbCancel.Image = ((System.Drawing.Image)(resources.GetObject("pbCancel.Image")));
     this.pbCancel.Location = new System.Drawing.Point(8, 249);
     this.pbCancel.Size = new System.Drawing.Size(62, 17);
     this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         // 
         // pbAddPerson
         // 
     this.pbAddPerson.Image = ((System.Drawing.Image)(resources.GetObject("pbAddPerson.Image")));
     this.pbAddPerson.Location = new System.Drawing.Point(160, 228);
     this.pbAddPerson.Size = new System.Drawing.Size(74, 17);
     this.pbAddPerson.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
         // 
         // pbFilter
         // 
     this.pbFilter.Image = ((System.Drawing.Image)(resources.GetObject("pbFilter.Image")));
     this.pbFilter.Location = new System.Drawing.Point(160, 207);
     this.pbFilter.Size = new System.Drawing.Size(74, 17);
     this.pbFilter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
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
     this.ilButtons.ImageSize = new System.Drawing.Size(74, 17);
         // 
         // frmPersonSelect
         // 
         this.Controls.Add(this.pbFilter);
         this.Controls.Add(this.pbAddPerson);
         this.Controls.Add(this.pbCancel);
         this.Controls.Add(this.pbSelect);
         this.Controls.Add(this.cbRoleFilter);
         this.Controls.Add(this.tbFilter);
         this.Controls.Add(this.DataGrid1);
         this.Controls.Add(this.pbBGTop);
         this.Controls.Add(this.pbBGbottom);
         this.Menu = this.MainMenu1;
         this.Text = "Dallatix - Person Select";
        }
        
        /// <summary>
        /// Runs after the constructor, so a selectedPersonID the caller sets between construction
        /// and ShowDialog is already in place.
        /// </summary>
        private void frmPersonSelect_Load(object sender, System.EventArgs e)
        {
            if (Operators.CompareString(this.selectedPersonID, "", false) != 0)
            {
                this.selectPerson(this.selectedPersonID);
            }
            // Enables or disables the Select button to match whether the grid now has a current
            // row.
            this.isSelectAllowed();
            try
            {
                // The condition holds whichever value Enabled has, so the timer starts unless
                // reading iPanel.Enabled throws; in that case the catch leaves the timer off and
                // the keyboard layout handling inactive.
                if (this.iPanel.Enabled | !this.iPanel.Enabled)
                {
                    this.Timer1.Enabled = true;
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                this.Timer1.Enabled = false;
                ProjectData.ClearProjectError();
            }
        }
        
        /// <summary>
        /// Builds the one table style the grid uses, mapped to the name persons; both views of the
        /// real table and the role snapshot table in updatePersonsFilter are named persons, so the
        /// style covers every source.
        /// </summary>
        public void initDataGrid()
        {
            DataGridTextBoxColumn column;
            DataGridTableStyle tablestyle = new DataGridTableStyle();
            tablestyle.MappingName = "persons";
            column = new DataGridTextBoxColumn();
            column.MappingName = "personlastname";
            column.HeaderText = "Last name";
            // With the designer width of 240 each column is (240 - 16) / 2 = 112 pixels, so two
            // columns fill 224 pixels.
            column.Width = checked(this.DataGrid1.Width - 16) / 2;
            column.NullText = "";
            tablestyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.MappingName = "personfirstname";
            column.HeaderText = "First name";
            column.Width = checked(this.DataGrid1.Width - 16) / 2;
            column.NullText = "";
            tablestyle.GridColumnStyles.Add(column);
            DataView dv = new DataView(this.dsPersons.Tables["persons"]);
            // The third column is added only when some person has the literal [UNDEFINED] as last
            // or first name; the style is built once, so this reflects the data at construction
            // time.
            dv.RowFilter = "personlastname='[UNDEFINED]' or personfirstname='[UNDEFINED]'";
            if ((dv.Count > 0))
            {
                column = new DataGridTextBoxColumn();
                column.MappingName = "transferedname";
                column.HeaderText = "Transfered name";
                column.Width = checked(this.DataGrid1.Width - 16) / 2;
                column.NullText = "";
                tablestyle.GridColumnStyles.Add(column);
            }
            dv = null;
            this.DataGrid1.TableStyles.Add(tablestyle);
            this.DataGrid1.RowHeadersVisible = false;
            // Fills the grid with every person sorted by name; showCursor is still false at this
            // point.
            this.updatePersonsFilter("", "");
        }
        
        /// <summary>
        /// Must run only once, since it adds the roleid and rolename columns to dtRolesFilter each
        /// time it is called.
        /// </summary>
        public void initRolesCombo()
        {
            this.dtRolesFilter.Columns.Add("roleid");
            this.dtRolesFilter.Columns.Add("rolename");
            // The first entry has an empty roleid, which updatePersonsFilter takes as no role
            // restriction.
            DataRow dr = this.dtRolesFilter.NewRow();
            dr["roleid"] = "";
            dr["rolename"] = "All persons";
            this.dtRolesFilter.Rows.Add(dr);
            // Roles are read sorted by name, so the combo lists them alphabetically after the All
            // persons entry.
            DataView dv = new DataView(this.dsPersons.Tables["roles"]);
            dv.Sort = "rolename";
            IEnumerator enumerator = null;
            try
            {
                enumerator = dv.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DataRowView drv = ((DataRowView)(enumerator.Current));
                    // Skips roles whose name is null, empty or starts with Configure Me; a role
                    // named Driver becomes the entry Driver persons with its roleid as the value.
                    if ((!System.Convert.IsDBNull(RuntimeHelpers.GetObjectValue(drv["rolename"])) && Operators.ConditionalCompareObjectNotEqual(drv["rolename"], "", false)
                                && !drv["rolename"].ToString().StartsWith("Configure Me")))
                    {
                        dr = this.dtRolesFilter.NewRow();
                        dr["roleid"] = RuntimeHelpers.GetObjectValue(drv["roleid"]);
                        dr["rolename"] = Operators.AddObject(drv["rolename"], " persons");
                        this.dtRolesFilter.Rows.Add(dr);
                    }
                }
            }
            finally
            {
                if ((enumerator is System.IDisposable))
                {
                    ((System.IDisposable)(enumerator)).Dispose();
                }
            }
            this.cbRoleFilter.DataSource = this.dtRolesFilter;
            this.cbRoleFilter.ValueMember = "roleid";
            this.cbRoleFilter.DisplayMember = "rolename";
            // Attached after DataSource is set, so the selection made by binding the list does not
            // run a filter during construction.
            this.cbRoleFilter.SelectedValueChanged += new System.EventHandler(this.cbRoleFilter_SelectedValueChanged);
        }
        
        /// <summary>
        /// Applies the current role and the trimmed name text together; typing in the box alone
        /// does not refilter.
        /// </summary>
        private void bFilter_Click(object sender, System.EventArgs e)
        {
            this.updatePersonsFilter(Conversions.ToString(this.cbRoleFilter.SelectedValue), this.tbFilter.Text.Trim());
        }
        
        /// <summary>
        /// Changing the role filters at once and rechecks Select, since the new list may be empty.
        /// </summary>
        private void cbRoleFilter_SelectedValueChanged(object sender, System.EventArgs e)
        {
            this.updatePersonsFilter(Conversions.ToString(this.cbRoleFilter.SelectedValue), this.tbFilter.Text.Trim());
            this.isSelectAllowed();
        }
        
        /// <summary>
        /// Linear search of a person's personroles child rows for a matching roleid, using a binary
        /// (case-sensitive) string comparison; an empty array gives false.
        /// </summary>
        public bool haveRole(DataRow[] personroles, string roleid)
        {
            int i;
            for (i = 0; i < personroles.Length; i++)
            {
                DataRow dr = personroles[i];
                if (Operators.ConditionalCompareObjectEqual(dr["roleid"], roleid, false))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Makes user text literal inside a DataColumn LIKE expression: the wildcards * and % and
        /// the bracket characters are wrapped in brackets, and a single quote is doubled to fit the
        /// quoted literal. For example, O'Br*en becomes O''Br[*]en.
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                {
                    sb.Append('[').Append(ch).Append(']');
                }
                else if (ch == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Rebuilds the grid's source for a role id and a name fragment, either of which may be
        /// empty for no restriction. Both empty gives a fresh unfiltered view, a name alone filters
        /// the table's DefaultView in place, and a role builds a separate table holding copies of
        /// the matching rows. Each path sorts by last name, first name and, when that column
        /// exists, transferedname.
        /// </summary>
        private void updatePersonsFilter(string roleID, string nameFilter)
        {
            // Decides from the persons table's columns whether transferedname takes part in
            // sorting and name matching.
            bool tableStyleContainsTransfered = this.dsPersons.Tables["persons"].Columns.Contains("transferedname");
            if (this.showCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            string materialized;
            try
            {
                // Clears the highlight on the old current row; with an empty grid CurrentRowIndex
                // can be -1, and any exception from the call is ignored.
                this.DataGrid1.UnSelect(this.DataGrid1.CurrentRowIndex);
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
            if (((0 == Operators.CompareString(roleID, "", false)) & (0 == Operators.CompareString(nameFilter, "", false))))
            {
                // A new DataView rather than DefaultView, so a RowFilter left on DefaultView by an
                // earlier name-only search does not apply here.
                DataView mainPersonsDV = new DataView(this.dsPersons.Tables["persons"]);
                mainPersonsDV.Sort = string.Format("personlastname, personfirstname{0}", RuntimeHelpers.GetObjectValue(Interaction.IIf(tableStyleContainsTransfered, ",transferedname", "")));
                this.DataGrid1.DataSource = mainPersonsDV;
                if (this.showCursor)
                {
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }
            else
            {
                materialized = "";
                if ((0 != Operators.CompareString(nameFilter, "", false)))
                {
                    string likeName = escapeLikeValue(nameFilter);
                    // For nameFilter an this gives personlastname like '%an%' or personfirstname
                    // like '%an%', plus a transferedname term when that column exists.
                    materialized = "personlastname like '%" + likeName + "%' or personfirstname like '%" + likeName + "%'"
                                          + Conversions.ToString(Interaction.IIf(tableStyleContainsTransfered, ("or transferedname like '%" + likeName + "%'"), ""));
                }
                if ((0 != Operators.CompareString(roleID, "", false)))
                {
                    // Role matching needs each person's child rows through the person2PRoles
                    // relation, which a RowFilter string cannot express here, so the name filter
                    // is applied first and the matching rows are then copied into a separate
                    // table.
                    DataView snapshotdv = new DataView(this.dsPersons.Tables["persons"]);
                    if ((0 != Operators.CompareString(nameFilter, "", false)))
                    {
                        snapshotdv.RowFilter = materialized;
                    }
                    // Only these columns are copied, so the grid shows copies rather than the
                    // stored rows; mmiEdit_Click therefore looks the real persons row up by xid
                    // before editing.
                    DataTable snapshotpersons = new DataTable("persons");
                    snapshotpersons.Columns.Add("xid");
                    snapshotpersons.Columns.Add("personfirstname");
                    snapshotpersons.Columns.Add("personlastname");
                    if (tableStyleContainsTransfered)
                    {
                        snapshotpersons.Columns.Add("transferedname");
                    }
                    snapshotpersons.PrimaryKey = new DataColumn[] {
                                snapshotpersons.Columns["xid"]};
                    DataRow drCopy;
                    DataRow[] drPersonRoles;
                    IEnumerator enumerator = null;
                    try
                    {
                        enumerator = snapshotdv.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            DataRowView drv = ((DataRowView)(enumerator.Current));
                            drPersonRoles = drv.Row.GetChildRows("person2PRoles");
                            if (this.haveRole(drPersonRoles, roleID))
                            {
                                drCopy = snapshotpersons.NewRow();
                                drCopy["xid"] = RuntimeHelpers.GetObjectValue(drv["xid"]);
                                drCopy["personfirstname"] = RuntimeHelpers.GetObjectValue(drv["personfirstname"]);
                                drCopy["personlastname"] = RuntimeHelpers.GetObjectValue(drv["personlastname"]);
                                if (tableStyleContainsTransfered)
                                {
                                    drCopy["transferedname"] = RuntimeHelpers.GetObjectValue(drv["transferedname"]);
                                }
                                snapshotpersons.Rows.Add(drCopy);
                            }
                        }
                    }
                    finally
                    {
                        if ((enumerator is System.IDisposable))
                        {
                            ((System.IDisposable)(enumerator)).Dispose();
                        }
                    }
                    // Sorted the same way as the other two paths, so the order does not depend on
                    // which kind of filter is active.
                    DataView snapDV = new DataView(snapshotpersons);
                    snapDV.Sort = string.Format("personlastname, personfirstname{0}", RuntimeHelpers.GetObjectValue(Interaction.IIf(tableStyleContainsTransfered, ",transferedname", "")));
                    this.DataGrid1.DataSource = snapDV;
                }
                else
                {
                    // Filters the table's shared DefaultView, so this RowFilter stays on it until
                    // the next name-only call replaces it.
                    DataView mainPersonsDV = this.dsPersons.Tables["persons"].DefaultView;
                    mainPersonsDV.RowFilter = materialized;
                    mainPersonsDV.Sort = string.Format("personlastname, personfirstname{0}", RuntimeHelpers.GetObjectValue(Interaction.IIf(tableStyleContainsTransfered, ",transferedname", "")));
                    this.DataGrid1.DataSource = mainPersonsDV;
                }
                if (this.showCursor)
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }
        
        /// <summary>
        /// Hides the input panel when the filter box loses focus; the next timer tick then sees it
        /// disabled and moves the grid and filter box back.
        /// </summary>
        private void tbFilter_LostFocus(object sender, System.EventArgs e)
        {
            try
            {
                this.iPanel.Enabled = false;
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
        
        /// <summary>
        /// Highlights the whole row whenever the current cell moves, so the highlight matches the
        /// CurrentRowIndex that edit and close read.
        /// </summary>
        private void DataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
        {
            this.DataGrid1.Select(this.DataGrid1.CurrentRowIndex);
        }
        
        /// <summary>
        /// Edits the current person through frmPersonModify on a detached copy, so cancelling the
        /// dialog leaves the stored row unchanged.
        /// </summary>
        private void mmiEdit_Click(object sender, System.EventArgs e)
        {
            if (!this.isSelectAllowed())
            {
                return;
            }
            DataRow drCopy;
            DataTable rPersonsTable = this.dsPersons.Tables["persons"];
            DataView persDataview = ((DataView)(this.DataGrid1.DataSource));
            // The grid's row may belong to the role snapshot table, so the row is found again in
            // the persons table by its xid.
            DataRow dr = persDataview[this.DataGrid1.CurrentRowIndex].Row;
            dr = rPersonsTable.Rows.Find(RuntimeHelpers.GetObjectValue(dr["xid"]));
            int i;
            drCopy = rPersonsTable.NewRow();

            for (i = 0; i <= rPersonsTable.Columns.Count - 1; i++)
            {
                // Every value is copied as text; a DBNull becomes an empty string.
                drCopy[i] = dr[i].ToString();
            }
            if (this.frmEditPerson == null)
            {
                this.frmEditPerson = new frmPersonModify();
            }
            this.frmEditPerson.drPerson = drCopy;
            // On OK the copy's values go back column by column, the row gets ppcChanged set to 1,
            // its roles are brought in line with the dialog's choices, and both tables are saved
            // before the grid is refiltered with the current role and name.
            if (this.frmEditPerson.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                for (i = 0; i <= rPersonsTable.Columns.Count - 1; i++)
                {
                    dr[i] = RuntimeHelpers.GetObjectValue(drCopy[i]);
                }
                dr["ppcChanged"] = "1";
                this.updatePersoneRoles(dr, this.frmEditPerson.personRolesValues);
                CommonFunctions.saveTable(this.dsPersons, "persons", CommonFunctions.data_path + "\\persons.xml");
                CommonFunctions.saveTable(this.dsPersons, "personroles", CommonFunctions.data_path + "\\personroles.xml");
                this.updatePersonsFilter(Conversions.ToString(this.cbRoleFilter.SelectedValue), this.tbFilter.Text.Trim());
            }
            drCopy.Delete();
            // Resets the reused dialog's result before its next ShowDialog.
            this.frmEditPerson.DialogResult = System.Windows.Forms.DialogResult.None;
            GC.Collect();
        }
        
        /// <summary>
        /// Makes the person's personroles rows match choosedRoles, whose keys are role ids. Rows
        /// whose role is still chosen are kept and their key is removed from the Hashtable passed
        /// in, so the caller's table is changed. Rows whose role is not chosen are removed, and
        /// each key left over gets a new row. Example: existing roles A and B with A and C chosen
        /// keeps A, removes B and adds C.
        /// </summary>
        private void updatePersoneRoles(DataRow personRow, Hashtable choosedRoles)
        {
            // Taken as an array before the loop, so removing rows from the table does not disturb
            // the iteration.
            DataRow[] personRoles = personRow.GetChildRows("person2PRoles");
            int i;
            DataRow newRoleRow;
            for (i = 0; i < personRoles.Length; i++)
            {
                DataRow personRsRow = personRoles[i];
                if (choosedRoles.ContainsKey(RuntimeHelpers.GetObjectValue(personRsRow["roleid"])))
                {
                    choosedRoles.Remove(RuntimeHelpers.GetObjectValue(personRsRow["roleid"]));
                }
                else
                {
                    this.dsPersons.Tables["personroles"].Rows.Remove(personRsRow);
                    personRsRow.Delete();
                }
            }
            IEnumerator enumerator = null;
            try
            {
                enumerator = choosedRoles.Keys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    string roleID = Conversions.ToString(enumerator.Current);
                    newRoleRow = this.dsPersons.Tables["personroles"].NewRow();
                    // Each new link row gets its own personroleid from frmMainMenu.newRecordID and
                    // points to the person through its xid.
                    newRoleRow["personroleid"] = frmMainMenu.newRecordID("personroleid");
                    newRoleRow["roleid"] = roleID;
                    newRoleRow["personid"] = RuntimeHelpers.GetObjectValue(personRow["xid"]);
                    this.dsPersons.Tables["personroles"].Rows.Add(newRoleRow);
                }
            }
            finally
            {
                if ((enumerator is System.IDisposable))
                {
                    ((System.IDisposable)(enumerator)).Dispose();
                }
            }
        }
        
        /// <summary>
        /// Creates a detached persons row with every column set to empty text, lets frmPersonModify
        /// fill it, and adds it to the table only on OK.
        /// </summary>
        private void bAddPerson_Click(object sender, System.EventArgs e)
        {
            DataTable personsTable = this.dsPersons.Tables["persons"];
            int i;
            DataRow newPerson = personsTable.NewRow();

            for (i = 0; i <= personsTable.Columns.Count - 1; i++)
            {
                newPerson[i] = "";
            }
            // The xid is assigned before the dialog, so the role rows created on OK can refer to
            // it.
            newPerson["xid"] = frmMainMenu.newRecordID("xid");
            if (this.frmEditPerson == null)
            {
                this.frmEditPerson = new frmPersonModify();
            }
            this.frmEditPerson.drPerson = newPerson;
            if (this.frmEditPerson.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                personsTable.Rows.Add(newPerson);
                this.updatePersoneRoles(newPerson, this.frmEditPerson.personRolesValues);
                CommonFunctions.saveTable(this.dsPersons, "persons", CommonFunctions.data_path + "\\persons.xml");
                CommonFunctions.saveTable(this.dsPersons, "personroles", CommonFunctions.data_path + "\\personroles.xml");
                // Clears the name box and shows all persons, so the new row is in the grid for
                // selectPerson to find.
                this.tbFilter.Text = "";
                this.updatePersonsFilter("", "");
                this.selectPerson(Conversions.ToString(newPerson["xid"]));
                this.isSelectAllowed(); // the list may have been empty, with Select disabled, until now
            }
            else
            {
                newPerson.Delete();
            }
            this.frmEditPerson.DialogResult = System.Windows.Forms.DialogResult.None;
            GC.Collect();
        }
        
        /// <summary>
        /// Setting DialogResult closes the modal form and raises Closing, where the check for a
        /// current row is made.
        /// </summary>
        private void bSelect_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        
        /// <summary>
        /// A Cancel result skips the selection check in the Closing handler.
        /// </summary>
        private void bCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        
        /// <summary>
        /// Any close with result OK or None needs a current row: its xid goes into
        /// selectedPersonID, or else a message is shown and the close is cancelled. A Cancel close
        /// leaves selectedPersonID as it was.
        /// </summary>
        private void frmPersonSelect_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (((this.DialogResult == System.Windows.Forms.DialogResult.OK) | (this.DialogResult == System.Windows.Forms.DialogResult.None)))
            {
                if (this.isSelectAllowed())
                {
                    DataRow dr;
                    DataView persDataview = ((DataView)(this.DataGrid1.DataSource));

                    // CurrentRowIndex indexes the DataView that is the grid's DataSource, so the
                    // row matches the sorted and filtered order on screen.
                    dr = persDataview[this.DataGrid1.CurrentRowIndex].Row;
                    this.selectedPersonID = Conversions.ToString(dr["xid"]);
                }
                else
                {
                    Interaction.MsgBox(InternalFunctions.getFutureResourceString("Person.Select.NothingSelected"), MsgBoxStyle.OkOnly, null);
                    e.Cancel = true;
                }
            }
        }
        
        /// <summary>
        /// Polls the input panel on each tick; virtualKbdState moves controls only when the layout
        /// does not already match.
        /// </summary>
        private void Timer1_Tick(object sender, System.EventArgs e)
        {
            this.virtualKbdState(this.iPanel.Enabled);
        }
        
        /// <summary>
        /// Keeps the filter box above the on-screen keyboard. When the panel is shown and the grid
        /// is at its initial height, the grid shrinks by kbdHDelta and the filter box and filter
        /// button move up by it: height 144 to 106, tops 206 to 168 and 207 to 169. When the panel
        /// is hidden and the grid is shorter, the same amounts are undone, and the height checks
        /// make later ticks do nothing.
        /// </summary>
        private void virtualKbdState(bool isVisible)
        {
            if (isVisible)
            {
                // Focus goes to the filter box while the keyboard is up, since it is the form's
                // only text box.
                this.tbFilter.Focus();
                try
                {
                    if ((this.DataGrid1.Height == this.dgPersonsInitHeight))
                    {
                        this.iPanel.Enabled = true;
                        this.DataGrid1.Height = checked(this.DataGrid1.Height - this.kbdHDelta);
                        this.tbFilter.Top = checked(this.tbFilter.Top - this.kbdHDelta);
                        this.pbFilter.Top = checked(this.pbFilter.Top - this.kbdHDelta);
                    }
                }
                catch (System.Exception ex)
                {
                    ProjectData.SetProjectError(ex);

                    ProjectData.ClearProjectError();
                }
            }
            else
            {
                try
                {
                    if ((this.DataGrid1.Height < this.dgPersonsInitHeight))
                    {
                        this.iPanel.Enabled = false;
                        this.DataGrid1.Height = checked(this.DataGrid1.Height + this.kbdHDelta);
                        this.tbFilter.Top = checked(this.tbFilter.Top + this.kbdHDelta);
                        this.pbFilter.Top = checked(this.pbFilter.Top + this.kbdHDelta);
                    }
                }
                catch (System.Exception ex)
                {
                    ProjectData.SetProjectError(ex);

                    ProjectData.ClearProjectError();
                }
            }
        }
        
        /// <summary>
        /// Stops the polling once the form has closed, so ticks no longer touch its controls.
        /// </summary>
        private void frmPersonSelect_Closed(object sender, System.EventArgs e)
        {
            this.Timer1.Enabled = false;
        }
        
        /// <summary>
        /// Shows and returns whether a person can be picked: the grid's view must have rows and a
        /// current row index of 0 or more. It relies on DataSource being a DataView, which
        /// updatePersonsFilter always sets.
        /// </summary>
        public bool isSelectAllowed()
        {
            if (((((DataView)(this.DataGrid1.DataSource)).Count > 0) && (this.DataGrid1.CurrentRowIndex >= 0)))
            {
                this.pbSelect.Enabled = true;
            }
            else
            {
                this.pbSelect.Enabled = false;
            }
            return this.pbSelect.Enabled;
        }
        
        /// <summary>
        /// Scans the current view in display order for the given xid and makes the first match the
        /// current, highlighted row; if nothing matches, the grid is left as it was.
        /// </summary>
        public void selectPerson(string personID)
        {
            DataView persDataview;
            int i;

            persDataview = ((DataView)(this.DataGrid1.DataSource));
            for (i = 0; i <= persDataview.Count - 1; i++)
            {
                if (Operators.ConditionalCompareObjectEqual(persDataview[i]["xid"], personID, false))
                {
                    // Column 0 is the last-name column, the first one added to the table style.
                    DataGridCell cell = new DataGridCell(i, 0);
                    this.DataGrid1.CurrentCell = cell;
                    this.DataGrid1.Select(i);
                    break;
                }
            }
        }
        
    }
}
