/*
 * Shows a dialog for picking an aircraft type from the shared data set, with manufacturers in a
 * tree on the left and matching types in a flat list on the right. On load, initTrees builds a
 * joined view table of type id, model and manufacturer and one tree node per manufacturer, then
 * filterList fills the list; selecting a tree node refilters it. Picking a list item enables
 * Select and Edit. Select or Cancel writes selectedACTypeID and selectedACTypeText and sets
 * DialogResult before closing. Add and Edit open one lazily created frmModifyACType dialog, may
 * create a manufacturer, save the changed table to XML and rebuild both controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.Common;

namespace Dallatix
{
    public class selectACType : Form
    {

        private PictureBox _pbAdd;
        /// <summary>
        /// Assigning a new picture box detaches bAddACType_Click from the old one before attaching
        /// it to the new one, so a replaced control stops raising it; the other wrapped controls
        /// below follow the same pattern, with empty branches where no event is wired.
        /// </summary>
        internal virtual PictureBox pbAdd
        {
            get
            {
                return _pbAdd;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_pbAdd != null)
                {
                    _pbAdd.Click -= bAddACType_Click;
                }

                _pbAdd = value;
                if (_pbAdd != null)
                {
                    _pbAdd.Click += bAddACType_Click;
                }
            }
        }

        private Panel _Panel1;

        internal virtual Panel Panel1
        {
            get
            {
                return _Panel1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_Panel1 != null)
                {
                }

                _Panel1 = value;
                if (_Panel1 != null)
                {
                }
            }
        }

        private PictureBox _pbBGTop;
        internal virtual PictureBox pbBGTop
        {
            get
            {
                return _pbBGTop;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_pbBGTop != null)
                {
                }

                _pbBGTop = value;
                if (_pbBGTop != null)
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
        private MenuItem _mmiEditType;
        /// <summary>
        /// The main menu Edit item and the context menu Edit item both call cmiEditType_Click, so
        /// either route runs the same edit flow.
        /// </summary>
        internal virtual MenuItem mmiEditType
        {
            get
            {
                return _mmiEditType;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mmiEditType != null)
                {
                    _mmiEditType.Click -= cmiEditType_Click;
                }

                _mmiEditType = value;
                if (_mmiEditType != null)
                {
                    _mmiEditType.Click += cmiEditType_Click;
                }
            }
        }
        private MenuItem _cmiEditType;

        internal virtual MenuItem cmiEditType
        {
            get
            {
                return _cmiEditType;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cmiEditType != null)
                {
                    _cmiEditType.Click -= cmiEditType_Click;
                }

                _cmiEditType = value;
                if (_cmiEditType != null)
                {
                    _cmiEditType.Click += cmiEditType_Click;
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
        private TreeView _listboxex1;
        /// <summary>
        /// A TreeView used as a flat list (lines and plus/minus hidden in InitializeComponent);
        /// each node's Tag holds an aircrafttypeid, and selecting a node enables Select and Edit.
        /// </summary>
        internal virtual TreeView listboxex1
        {
            get
            {
                return _listboxex1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_listboxex1 != null)
                {
                    _listboxex1.AfterSelect -= listboxex1_AfterSelect;
                }

                _listboxex1 = value;
                if (_listboxex1 != null)
                {
                    _listboxex1.AfterSelect += listboxex1_AfterSelect;
                }
            }
        }
        private PictureBox _pbBGBottom;

        internal virtual PictureBox pbBGBottom
        {
            get
            {
                return _pbBGBottom;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_pbBGBottom != null)
                {
                }

                _pbBGBottom = value;
                if (_pbBGBottom != null)
                {
                }
            }
        }
        private PictureBox _pbSelect;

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
                {
                    _pbSelect.Click -= bSelect_Click;
                }

                _pbSelect = value;
                if (_pbSelect != null)
                {
                    _pbSelect.Click += bSelect_Click;
                }
            }
        }
        private PictureBox _pbCancel;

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
                    _pbCancel.Click -= Button3_Click;
                }

                _pbCancel = value;
                if (_pbCancel != null)
                {
                    _pbCancel.Click += Button3_Click;
                }
            }
        }
        private TreeView _TreeView1;

        /// <summary>
        /// Holds the "All aircrafts" root and one root node per manufacturer; selecting a node
        /// refilters listboxex1.
        /// </summary>
        internal virtual TreeView TreeView1
        {
            get
            {
                return _TreeView1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_TreeView1 != null)
                {
                    _TreeView1.AfterSelect -= TreeView1_AfterSelect;
                }

                _TreeView1 = value;
                if (_TreeView1 != null)
                {
                    _TreeView1.AfterSelect += TreeView1_AfterSelect;
                }
            }
        }
        private ContextMenu _ContextMenu1;

        internal virtual ContextMenu ContextMenu1
        {
            get
            {
                return _ContextMenu1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_ContextMenu1 != null)
                {
                }

                _ContextMenu1 = value;
                if (_ContextMenu1 != null)
                {
                }
            }
        }
        /// <summary>
        /// Created in the constructor from the picture boxes and image indices of ilButtons.
        /// </summary>
        internal pbButtonAddon pbbAdd;
        internal pbButtonAddon pbbCancel;
        internal pbButtonAddon pbbSelect;
        private MenuItem _MenuItem1;

        internal virtual MenuItem MenuItem1
        {
            get
            {
                return _MenuItem1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_MenuItem1 != null)
                {
                }

                _MenuItem1 = value;
                if (_MenuItem1 != null)
                {
                }
            }
        }
        public selectACType()
        {
            // Handlers are wired before InitializeComponent, so Load already runs initTrees when
            // the form is first shown.
            Load += selectACType_Load;
            Closing += selectACType_Closing;
            Disposed += selectACType_Disposed;
            slideDiffleft = 40;
            LIST_BOX_AIRCRAFT_FORMAT_TEMPLATE = "{0} {1}";
            LIST_BOX_AIRCRAFT_FORMAT = "{0} {1}";
            LIST_BOX_AIRCRAFT_MINWIDTH = 50;
            sliderPosIndex = 1;
            sliderPositions = new int[] { 0, 0, 0 };
            regnumLength = 0;

            // Results stay empty until Select is clicked; Cancel resets them to empty.
            selectedACTypeID = "";
            selectedACTypeText = "";
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Add any initialization after the InitializeComponent() call.

            dsAircrafts = frmMainMenu.dsDatas;
            // Must follow InitializeComponent, because pbAdd, pbCancel, pbSelect and ilButtons are
            // null until it has run; each button uses its own start index (0, 2, 4) in ilButtons.
            pbbAdd = new pbButtonAddon(pbAdd, ilButtons, 0, pbButtonAddon.ImageType.BitBlt);
            pbbCancel = new pbButtonAddon(pbCancel, ilButtons, 2, pbButtonAddon.ImageType.BitBlt);
            pbbSelect = new pbButtonAddon(pbSelect, ilButtons, 4, pbButtonAddon.ImageType.DrawImgAndBitBlt);
        }

        protected override void Dispose(bool disposing)
        {
            // The cached frmModifyACType dialog is released in selectACType_Disposed rather than
            // here.
            base.Dispose(disposing);
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(selectACType));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.listboxex1 = new System.Windows.Forms.TreeView();
            this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
            this.cmiEditType = new System.Windows.Forms.MenuItem();
            this.TreeView1 = new System.Windows.Forms.TreeView();
            this.pbBGTop = new System.Windows.Forms.PictureBox();
            this.pbBGBottom = new System.Windows.Forms.PictureBox();
            this.pbCancel = new System.Windows.Forms.PictureBox();
            this.pbSelect = new System.Windows.Forms.PictureBox();
            this.pbAdd = new System.Windows.Forms.PictureBox();
            this.ilButtons = new System.Windows.Forms.ImageList();
            this.MainMenu1 = new System.Windows.Forms.MainMenu();
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.mmiEditType = new System.Windows.Forms.MenuItem();
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.listboxex1);
            this.Panel1.Controls.Add(this.TreeView1);
            this.Panel1.Location = new System.Drawing.Point(0, 50);
            this.Panel1.Size = new System.Drawing.Size(240, 168);
            // 
            // listboxex1
            // 
            this.listboxex1.ContextMenu = this.ContextMenu1;
            this.listboxex1.ImageIndex = -1;
            this.listboxex1.Location = new System.Drawing.Point(96, 0);
            this.listboxex1.SelectedImageIndex = -1;
            this.listboxex1.ShowLines = false;
            this.listboxex1.ShowPlusMinus = false;
            this.listboxex1.ShowRootLines = false;
            this.listboxex1.Size = new System.Drawing.Size(144, 168);
            // 
            // ContextMenu1
            // 
            this.ContextMenu1.MenuItems.Add(this.cmiEditType);
            // 
            // cmiEditType
            // 
            this.cmiEditType.Text = "Edit";
            // 
            // TreeView1
            // 
            this.TreeView1.ImageIndex = -1;
            this.TreeView1.SelectedImageIndex = -1;
            this.TreeView1.Size = new System.Drawing.Size(96, 168);
            // 
            // pbBGTop
            // 
            this.pbBGTop.Image = (System.Drawing.Image)resources.GetObject("pbBGTop.Image");
            this.pbBGTop.Size = new System.Drawing.Size(240, 50);
            this.pbBGTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pbBGBottom
            // 
            this.pbBGBottom.Image = (System.Drawing.Image)resources.GetObject("pbBGBottom.Image");
            this.pbBGBottom.Location = new System.Drawing.Point(0, 204);
            this.pbBGBottom.Size = new System.Drawing.Size(240, 90);
            this.pbBGBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pbCancel
            // 
            this.pbCancel.Image = (System.Drawing.Image)resources.GetObject("pbCancel.Image");
            this.pbCancel.Location = new System.Drawing.Point(8, 249);
            this.pbCancel.Size = new System.Drawing.Size(62, 17);
            this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pbSelect
            // 
            this.pbSelect.Image = (System.Drawing.Image)resources.GetObject("pbSelect.Image");
            this.pbSelect.Location = new System.Drawing.Point(8, 230);
            this.pbSelect.Size = new System.Drawing.Size(63, 17);
            this.pbSelect.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pbAdd
            // 
            this.pbAdd.Image = (System.Drawing.Image)resources.GetObject("pbAdd.Image");
            this.pbAdd.Location = new System.Drawing.Point(161, 230);
            this.pbAdd.Size = new System.Drawing.Size(72, 17);
            this.pbAdd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // ilButtons
            // 
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource1"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource2"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource3"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource4"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource5"));
            this.ilButtons.Images.Add((System.Drawing.Image)resources.GetObject("resource6"));
            this.ilButtons.ImageSize = new System.Drawing.Size(72, 17);
            // 
            // MainMenu1
            // 
            this.MainMenu1.MenuItems.Add(this.MenuItem1);
            // 
            // MenuItem1
            // 
            this.MenuItem1.MenuItems.Add(this.mmiEditType);
            this.MenuItem1.Text = "Aircraft Type";
            // 
            // mmiEditType
            // 
            this.mmiEditType.Text = "Edit";
            // 
            // selectACType
            // 
            this.Controls.Add(this.pbAdd);
            this.Controls.Add(this.pbSelect);
            this.Controls.Add(this.pbCancel);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.pbBGTop);
            this.Controls.Add(this.pbBGBottom);
            this.Menu = this.MainMenu1;
            this.Text = "Dallatix - Aircraft Type - Select";

        }
        #region Class members

        #region Variables

        /// <summary>
        /// Holds the same DataSet reference as frmMainMenu.dsDatas, so rows added or edited here
        /// change that shared data directly.
        /// </summary>
        private DataSet dsAircrafts;
        /// <summary>
        /// A view table rebuilt by each initTrees call; it is only read for display and is never
        /// written back to dsAircrafts.
        /// </summary>
        private DataTable dtAircraftTypes;
        private int slideDiffleft;
        const string ALL_AIRCRAFTS_NODE_TEXT = "All aircrafts";
        string LIST_BOX_AIRCRAFT_FORMAT_TEMPLATE;
        string LIST_BOX_AIRCRAFT_FORMAT;
        /// <summary>
        /// Set by initTrees to the pixel width of a model-length field in the list font plus 20.
        /// </summary>
        int LIST_BOX_AIRCRAFT_MINWIDTH;
        #endregion

        int sliderPosIndex;
        int[] sliderPositions;
        /// <summary>
        /// Longest model name seen, in characters; initTrees takes the maximum with its current
        /// value, so it never shrinks across rebuilds.
        /// </summary>
        int regnumLength;
        /// <summary>
        /// aircrafttypeid taken from the Tag of the last list node selected; bSelect_Click returns
        /// it.
        /// </summary>
        string lastSelectedACTypeID;
        /// <summary>
        /// Created on first Add or Edit and reused for later ones; its DialogResult is reset to
        /// None after each use.
        /// </summary>
        private frmModifyACType frmModifyACTypeObj;
        /// <summary>
        /// Read by the caller after the dialog closes; OK sets the chosen id and list text, Cancel
        /// sets both to empty.
        /// </summary>
        public string selectedACTypeID;
        public string selectedACTypeText;
        #endregion
        /// <summary>
        /// Adds to target a column with the same name and type as each named source column, in the
        /// given order; a name missing from source makes the indexer return null and the access
        /// throw, and a name already in target makes Add throw.
        /// </summary>
        public void copyColumnsDefinitions(DataTable target, DataTable source, string[] columnNames)
        {
            DataColumn sc;
            foreach (string cname in columnNames)
            {
                sc = source.Columns[cname];
                target.Columns.Add(sc.ColumnName, sc.DataType);
            }
        }

        /// <summary>
        /// Copies each named field from source to target, so target must already have every column
        /// in columnNames.
        /// </summary>
        public void copyColumnsValues(DataRow target, DataRow source, string[] columnNames)
        {
            foreach (string cname in columnNames)
            {
                target[cname] = source[cname];
            }
        }

        #region New methods

        /// <summary>
        /// Builds a detached table with aircrafttypeid, model and manufacturer, one row per
        /// aircraft type. For example, a type row (7, "A320") whose parent manufacturer is "Airbus"
        /// becomes (7, "A320", "Airbus"). The ref parameter is never reassigned here.
        /// </summary>
        public DataTable makeAircraftTypesViewTable(ref DataSet ds, string tableName)
        {
            string[] columns = { "aircrafttypeid", "model" };
            DataTable dt = new DataTable(tableName);
            DataRow newRow, hostRow;
            copyColumnsDefinitions(dt, ds.Tables["aircrafttypes"], columns);
            copyColumnsDefinitions(dt, ds.Tables["manufacturers"], new string[] { "manufacturer" });
            foreach (DataRow hostRow_loopVariable in ds.Tables["aircrafttypes"].Rows)
            {
                hostRow = hostRow_loopVariable;
                newRow = dt.NewRow();
                copyColumnsValues(newRow, hostRow, columns);
                // Reads the manufacturer name through the man2acTypes relation, so every aircraft
                // type row needs a parent manufacturer row; GetParentRow returns null otherwise
                // and the indexer then throws.
                newRow["manufacturer"] = hostRow.GetParentRow("man2acTypes")["manufacturer"];
                dt.Rows.Add(newRow);
            }
            return dt;
        }

        /// <summary>
        /// Rebuilds dtAircraftTypes from dsAircrafts, refills TreeView1 with one node per distinct
        /// manufacturer, and recomputes the list format and minimum width from the longest model
        /// name. filterList depends on this having run, since it reads dtAircraftTypes.DefaultView.
        /// </summary>
        public void initTrees()
        {

            string dummy, prevAllman, prevman;
            System.Drawing.Graphics g;
            TreeNode node;
            prevAllman = "";
            prevman = "";
            //clear data
            if (dtAircraftTypes != null)
            {
                dtAircraftTypes.Clear();
            }
            //create dtAircraftTypes
            dtAircraftTypes = makeAircraftTypesViewTable(ref dsAircrafts, "vAircrafts");

            // Suspends repainting of both trees while their nodes are replaced; the matching
            // EndUpdate calls come at the end of the method.
            TreeView1.BeginUpdate();
            listboxex1.BeginUpdate();
            TreeView1.Nodes.Clear();
            TreeView1.Nodes.Add(ALL_AIRCRAFTS_NODE_TEXT);
            this.listboxex1.Font = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);
            this.sliderPosIndex = 1;
            // Sorting by manufacturer first puts equal manufacturers next to each other, which the
            // previous-name check below needs in order to add one node per manufacturer.
            // filterList also uses this sorted order.
            dtAircraftTypes.DefaultView.Sort = "manufacturer, model";
            foreach (DataRowView aDataRow in dtAircraftTypes.DefaultView)
            {
                // Tracks the widest model so the list field width and minimum width fit every
                // entry.
                this.regnumLength = Math.Max(aDataRow["model"].ToString().Length, this.regnumLength);

                dummy = aDataRow["manufacturer"].ToString();
                // A node is added only when the name differs from the previous row's. With sorted
                // rows (Airbus, A320), (Airbus, A330), (Boeing, 737), nodes Airbus and Boeing are
                // added. The comparison is binary, so names differing only in case get separate
                // nodes.
                if (Strings.StrComp(dummy, prevAllman, CompareMethod.Binary) != 0)
                {
                    node = new TreeNode(dummy);
                    this.TreeView1.Nodes.Add(node);
                    prevAllman = dummy;
                }

            }
            // Replaces any ",-7}" field width in the template with the longest model length, so a
            // longest model of 9 turns ",-7}" into ",-9}".
            LIST_BOX_AIRCRAFT_FORMAT = LIST_BOX_AIRCRAFT_FORMAT_TEMPLATE.Replace(",-7}", ",-" + this.regnumLength + "}");
            g = this.CreateGraphics();
            // Measures "A" left-padded to regnumLength characters in the monospace list font and
            // adds 20 pixels; with regnumLength 6 it measures "A" followed by five spaces.
            LIST_BOX_AIRCRAFT_MINWIDTH = (int)Math.Round(g.MeasureString(string.Format("{0,-" + regnumLength + "}", "A"), this.listboxex1.Font).Width + 20);
            g.Dispose();
            TreeView1.EndUpdate();
            listboxex1.EndUpdate();
            GC.Collect();
        }
        #endregion \ New Methods

        #region Event handlers
        /// <summary>
        /// Builds the trees, lists every aircraft type, and keeps Select and Edit disabled until a
        /// list item is picked.
        /// </summary>
        private void selectACType_Load(object eventSender, System.EventArgs eventArgs)
        {
            this.initTrees();
            this.filterList("", "");
            this.pbSelect.Enabled = false;
            mmiEditType.Enabled = false;
        }

        /// <summary>
        /// Convenience overload with an empty third filter.
        /// </summary>
        public void filterList(string manufacturer, string actype)
        {
            this.filterList(manufacturer, actype, "");
        }

        /// <summary>
        /// Clears listboxex1 and adds one node per row of the sorted view that passes the filters.
        /// Empty manufacturer or actype arguments mean no filtering on that field. Each node's text
        /// comes from the format string with manufacturer as {0} and model as {1}, and its Tag
        /// holds the aircrafttypeid.
        /// </summary>
        public void filterList(string manufacturer, string actype, string regNumFilter)
        {
            string s_aircraft_type, str, s_manufacturer, null_variable = null;
            bool noFilter = false;
            str = LIST_BOX_AIRCRAFT_FORMAT;
            // The "All aircrafts" text and an empty string are both treated as no manufacturer
            // filter when choosing the format.
            if (Strings.StrComp(manufacturer, "", CompareMethod.Binary) != 0 && Strings.StrComp(manufacturer, ALL_AIRCRAFTS_NODE_TEXT, CompareMethod.Binary) != 0)
            {
                str = str.Replace("{1} ", "");
            }
            if (Strings.StrComp(actype, "", CompareMethod.Binary) != 0)
            {
                str = str.Replace("{2}", "");
            }
            listboxex1.BeginUpdate();
            listboxex1.Nodes.Clear();

            foreach (DataRowView row in dtAircraftTypes.DefaultView)
            {
                // Despite its name, noFilter set to true means the row is left out of the list.
                noFilter = false;
                s_manufacturer = row["manufacturer"].ToString();
                s_aircraft_type = row["model"].ToString();
                // Names are compared after upper-casing both, so "boeing" matches "Boeing".
                if (Strings.StrComp(manufacturer, "", CompareMethod.Binary) != 0 && Strings.StrComp(Strings.UCase(s_manufacturer), Strings.UCase(manufacturer), CompareMethod.Binary) != 0)
                    noFilter = true;
                if (!noFilter && Strings.StrComp(actype, "", CompareMethod.Binary) != 0 && Strings.StrComp(Strings.UCase(s_aircraft_type), Strings.UCase(actype), CompareMethod.Binary) != 0)
                    noFilter = true;
                if (!noFilter && Strings.StrComp(regNumFilter, "", CompareMethod.Binary) != 0 && Strings.InStr(null_variable, regNumFilter, CompareMethod.Text) == 0)
                    noFilter = true;

                //add item to listbox
                if (!noFilter)
                {
                    listboxex1.Nodes.Add(string.Format(str, s_manufacturer, s_aircraft_type));
                    // The node just added is the last one, so its Tag receives the row's id for
                    // later lookup by Select and Edit.
                    listboxex1.Nodes[listboxex1.Nodes.Count - 1].Tag = row["aircrafttypeid"].ToString();
                }
            }
            listboxex1.EndUpdate();
        }

        /// <summary>
        /// A root node filters by manufacturer, and the "All aircrafts" root is passed as an empty
        /// name so every type shows. A child node filters by its parent's text as manufacturer and
        /// its own text as model.
        /// </summary>
        private void TreeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node.Parent == null)
            {
                if (Strings.StrComp(e.Node.Text, ALL_AIRCRAFTS_NODE_TEXT, CompareMethod.Binary) == 0)
                {
                    filterList("", "");
                }
                else
                {
                    filterList(e.Node.Text, "");
                }
            }
            else
            {
                filterList(e.Node.Parent.Text, e.Node.Text);
            }
            // The list has just been rebuilt with no selection, so Select and Edit are disabled
            // again.
            this.pbSelect.Enabled = false;
            mmiEditType.Enabled = false;
            this.pbSelect.Text = "Choose type please";
        }

        /// <summary>
        /// Any exception while enabling the buttons or reading the Tag is caught and ignored.
        /// </summary>
        private void listboxex1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                this.pbSelect.Enabled = true;
                mmiEditType.Enabled = true;
                this.pbSelect.Text = "Select";
                lastSelectedACTypeID = Conversions.ToString(listboxex1.SelectedNode.Tag);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the remembered id and the visible text of the selected list node. Setting
        /// DialogResult before Close lets selectACType_Closing allow the close.
        /// </summary>
        private void bSelect_Click(object eventSender, System.EventArgs eventArgs)
        {
            this.selectedACTypeID = this.lastSelectedACTypeID;
            this.selectedACTypeText = listboxex1.SelectedNode.Text;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Clears both results and sets DialogResult to Cancel, which also lets the Closing check
        /// pass.
        /// </summary>
        private void Button3_Click(object eventSender, System.EventArgs eventArgs)
        {
            this.selectedACTypeID = "";
            this.selectedACTypeText = "";
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Prepares a new aircraft type row and shows the modify dialog. On OK it sets the
        /// manufacturer id, adds the row, writes aircrafttypes.xml, and rebuilds the trees and
        /// list. On any other result the row is never added to the table.
        /// </summary>
        private void bAddACType_Click(object eventSender, System.EventArgs eventArgs)
        {
            // add a new aircraft type
            if (frmModifyACTypeObj == null)
            {
                frmModifyACTypeObj = new frmModifyACType();

            }
            var t_aircraftTypes = dsAircrafts.Tables["aircrafttypes"];
            var nr_aircraftType = t_aircraftTypes.NewRow();
            int i;
            // Sets every column to an empty string before the dialog edits the row.
            for (i = 0; i <= t_aircraftTypes.Columns.Count - 1; i++)
            {
                nr_aircraftType[i] = "";
            }
            // The new id comes from frmMainMenu.newRecordID before the dialog sees the row.
            nr_aircraftType["aircrafttypeid"] = frmMainMenu.newRecordID("aircrafttypeid");
            frmModifyACTypeObj.drAircraftTypeDetails = nr_aircraftType;

            if (frmModifyACTypeObj.ShowDialog() == DialogResult.OK)
            {
                // A typed new manufacturer name takes priority: it is saved as a new manufacturer
                // and its id is used. Otherwise the id chosen in the dialog's combo box is used.
                if (Strings.StrComp(frmModifyACTypeObj.newManufacturerName, "", CompareMethod.Binary) != 0)
                {
                    nr_aircraftType["manufacturerid"] = AddManufacturer(frmModifyACTypeObj.newManufacturerName);
                }
                else
                {
                    nr_aircraftType["manufacturerid"] = frmModifyACTypeObj.cbManufacturer.SelectedValue;
                }
                t_aircraftTypes.Rows.Add(nr_aircraftType);
                CommonFunctions.saveTable(this.dsAircrafts, "aircrafttypes", CommonFunctions.data_path + "\\aircrafttypes.xml");
                // The rebuild is needed so the new type and any new manufacturer appear in both
                // controls.
                this.initTrees();
                this.filterList("", "");
                this.pbSelect.Enabled = false;
                mmiEditType.Enabled = false;
            }
            else
            {
                nr_aircraftType.Delete();
            }
            // Resetting DialogResult to None keeps the previous result from carrying over into the
            // next ShowDialog of the same dialog.
            frmModifyACTypeObj.DialogResult = DialogResult.None;
            GC.Collect();
        }

        /// <summary>
        /// Does nothing when no list node is selected. The dialog edits a detached copy of the
        /// stored row, and the values are copied back only on OK, so Cancel leaves the stored row
        /// unchanged.
        /// </summary>
        private void cmiEditType_Click(object sender, System.EventArgs e)
        {
            if (this.listboxex1.SelectedNode == null)
            {
                return;
            }
            if (frmModifyACTypeObj == null)
            {
                frmModifyACTypeObj = new frmModifyACType();
            }
            DataRow nr_aircraftType;
            var t_aircraftTypes = dsAircrafts.Tables["aircrafttypes"];
            var row_aircraftType = t_aircraftTypes.NewRow();
            // Find looks up the Tag's aircrafttypeid by the primary key of aircrafttypes, so that
            // table needs a primary key on that column.
            nr_aircraftType = t_aircraftTypes.Rows.Find(this.listboxex1.SelectedNode.Tag);
            int i;
            for (i = 0; i <= t_aircraftTypes.Columns.Count - 1; i++)
            {
                row_aircraftType[i] = nr_aircraftType[i];
            }
            frmModifyACTypeObj.drAircraftTypeDetails = row_aircraftType;
            // Clears any name left from an earlier use of the reused dialog, so only a name typed
            // in this session creates a manufacturer.
            frmModifyACTypeObj.newManufacturerName = "";
            if (frmModifyACTypeObj.ShowDialog() == DialogResult.OK)
            {
                for (i = 0; i <= t_aircraftTypes.Columns.Count - 1; i++)
                {
                    nr_aircraftType[i] = row_aircraftType[i];
                }
                // Marks the stored row with ppcChanged = "1" after each confirmed edit.
                nr_aircraftType["ppcChanged"] = "1";
                if (Strings.StrComp(frmModifyACTypeObj.newManufacturerName, "", CompareMethod.Binary) != 0)
                {
                    nr_aircraftType["manufacturerid"] = AddManufacturer(frmModifyACTypeObj.newManufacturerName);
                }
                else
                {
                    nr_aircraftType["manufacturerid"] = frmModifyACTypeObj.cbManufacturer.SelectedValue;
                }
                CommonFunctions.saveTable(this.dsAircrafts, "aircrafttypes", CommonFunctions.data_path + "\\aircrafttypes.xml");
                this.initTrees();
                this.filterList("", "");
                this.pbSelect.Enabled = false;
                mmiEditType.Enabled = false;
            }
            else
            {
                // The scratch copy was never added to the table, so discarding it leaves the data
                // set untouched.
                row_aircraftType.Delete();
                row_aircraftType = null;
            }
            frmModifyACTypeObj.DialogResult = DialogResult.None;
            GC.Collect();
        }

        /// <summary>
        /// Adds a manufacturer row with a new id from frmMainMenu.newRecordID and the given name,
        /// writes manufacturers.xml at once, and returns the new id as a string for the caller to
        /// store in manufacturerid.
        /// </summary>
        public string AddManufacturer(string newName)
        {
            var t_Manufacturers = dsAircrafts.Tables["manufacturers"];
            var nr_Manufacturer = t_Manufacturers.NewRow();
            nr_Manufacturer["manufacturerid"] = frmMainMenu.newRecordID("manufacturerid");
            nr_Manufacturer["manufacturer"] = newName;
            t_Manufacturers.Rows.Add(nr_Manufacturer);
            CommonFunctions.saveTable(this.dsAircrafts, "manufacturers", CommonFunctions.data_path + "\\manufacturers.xml");
            return Conversions.ToString(nr_Manufacturer["manufacturerid"]);
        }

        /// <summary>
        /// Blocks closing when nothing is selectable and no button has set DialogResult, for
        /// example on the window's close box before a type is picked; a message is shown and the
        /// close is cancelled.
        /// </summary>
        private void selectACType_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.pbSelect.Enabled == false && this.DialogResult == DialogResult.None)
            {
                Interaction.MsgBox(InternalFunctions.getFutureResourceString("ACType.Select.NothingSelected"));
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// Releases the cached modify dialog when this form is disposed, and clears the field so it
        /// is not disposed twice.
        /// </summary>
        private void selectACType_Disposed(object sender, System.EventArgs e)
        {
            if (frmModifyACTypeObj != null)
            {
                frmModifyACTypeObj.Dispose();
                frmModifyACTypeObj = null;
            }
        }
    }
}
