/*
 * Shows flight records in a grid and lets the user add, edit, delete and sort them. On Load,
 * LoadDataTable reads the field list from a header file, builds a grid column style for the
 * serial-number column and for each field name it recognises, then loads the record file into a
 * DataTable keyed by SrNo. A copy with the raw stored values is kept in userData before updateData
 * rewrites the displayed table: date serials become date text, and aircraft and type IDs become
 * names looked up in frmMainMenu.dsDatas. The New, Edit and Delete picture buttons open the shared
 * details form or delete a record, and then rebuild the grid. The message close button hides the
 * bottom message strip and switches to the taller grid layout.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Dallatix
{
    /// <summary>
    /// A fixed 240 by 295 client area: the background picture fills it, and the message strip
    /// covers its bottom 59 pixels (Top 235), which the maximized layout later reuses for the
    /// button row.
    /// </summary>
    public class frmDataGrid : System.Windows.Forms.Form
    {
        #region  Form Designer Variables 

        /// <summary>
        /// Designer-created controls. Each one is reached through the property of the same name
        /// without the underscore, and its setter moves the event handlers whenever the control is
        /// replaced.
        /// </summary>
        private System.Windows.Forms.PictureBox _pbBG;
        private System.Windows.Forms.PictureBox _pbMessageClose;
        private System.Windows.Forms.PictureBox _pbMenu;
        private System.Windows.Forms.PictureBox _pbNew;
        private System.Windows.Forms.PictureBox _pbDelete;
        private System.Windows.Forms.PictureBox _pbEdit;
        private System.Windows.Forms.ImageList _ilButtons2;
        private System.Windows.Forms.ImageList _ilButtons;
        private System.Windows.Forms.PictureBox _pbMessage;
        private System.Windows.Forms.DataGrid _dgLogBook;

        /// <summary>
        /// Selects one of the two screen arrangements that ChangeLayout applies. They differ in
        /// button row position, grid height and the image list the buttons use.
        /// </summary>
        public enum LayoutType
        {
            MaximizedGrid,
            MinimizedGrid
        }

        /// <summary>
        /// Button helpers built in the constructor. They pair a picture box with an image list, and
        /// ChangeLayout later swaps their Images between ilButtons and ilButtons2.
        /// </summary>
        internal pbButtonAddon pbbMessageClose;
        internal pbButtonAddon pbbEdit;
        internal pbButtonAddon pbbDelete;
        internal pbButtonAddon pbbNew;
        internal pbButtonAddon pbbMenu;
        #endregion
        #region  Properties 

        /// <summary>
        /// Read only by frmDataGrid_Closed. It is false unless something sets it, and while it is
        /// false, closing this form shows the main form again.
        /// </summary>
        private bool ShowDetails;
        /// <summary>
        /// Copy of the loaded table taken before updateData runs, so it still holds date serials
        /// and aircraft and type IDs. btnEdit_Click reads its raw values by the grid's current row
        /// index.
        /// </summary>
        private System.Data.DataTable userData;
        /// <summary>
        /// The setter detaches the mouse handlers from the old grid before attaching them to the
        /// new one. Reassigning the same grid, as dgLogBook_MouseDown does, therefore still leaves
        /// exactly one subscription per event.
        /// </summary>
        internal virtual System.Windows.Forms.DataGrid dgLogBook
        {
            get
            {
                return _dgLogBook;
            }

            // Synchronized locks on the form instance for the duration of the setter, so two
            // threads cannot swap the grid and its handlers at once.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgLogBook != null)
                {
                    _dgLogBook.MouseDown -= dgLogBook_MouseDown;
                   _dgLogBook.MouseUp -= dgLogBook_MouseUp;
                }

                _dgLogBook = value;
                if (_dgLogBook != null)
                {
                    _dgLogBook.MouseDown += dgLogBook_MouseDown;
                    _dgLogBook.MouseUp += dgLogBook_MouseUp;
                }
            }
        }


        /// <summary>
        /// Closed and Load are hooked before InitializeComponent, and the pbButtonAddon helpers are
        /// built only after it. The picture boxes and ilButtons are null until InitializeComponent
        /// creates them.
        /// </summary>
        public frmDataGrid()
        {
            this.Closed += this.frmDataGrid_Closed;
            this.Load += this.frmDataGrid_Load;
            //This call is required by the Windows Form Designer.
            InitializeComponent();

            // Each helper gets its picture box, ilButtons and a number. Three of them are also
            // given the LargeButton image type.
            pbbDelete = new pbButtonAddon(pbDelete, ilButtons, 0);
            pbbEdit = new pbButtonAddon(pbEdit, ilButtons, 3);
            pbbMenu = new pbButtonAddon(pbMenu, ilButtons, 6, pbButtonAddon.ImageType.LargeButton);
            pbbMessageClose = new pbButtonAddon(pbMessageClose, ilButtons, 10, pbButtonAddon.ImageType.LargeButton);
            pbbNew = new pbButtonAddon(pbNew, ilButtons, 8, pbButtonAddon.ImageType.LargeButton);
        }
        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // Only forwards to the base class; the form holds no components field of its own to
            // dispose.
            base.Dispose(disposing);
        }


        /// <summary>
        /// The setters of this property and of pbMessage, ilButtons and ilButtons2 have empty
        /// blocks, because no events are wired to those controls.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbBG
        {
            get
            {
                return _pbBG;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        internal virtual System.Windows.Forms.PictureBox pbMessage
        {
            get
            {
                return _pbMessage;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbMessage != null)
                {
                }

                _pbMessage = value;
                if (_pbMessage != null)
                {
                }
            }
        }

        /// <summary>
        /// Clicking the Edit picture runs btnEdit_Click; the setter keeps that wiring when the
        /// control is replaced.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbEdit
        {
            get
            {
                return _pbEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbEdit != null)
                {
                    _pbEdit.Click -= btnEdit_Click;
                }

                _pbEdit = value;
                if (_pbEdit != null)
                {
                    _pbEdit.Click += btnEdit_Click;
                }
            }
        }

        /// <summary>
        /// Clicking the Delete picture runs btnDelete_Click.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbDelete
        {
            get
            {
                return _pbDelete;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbDelete != null)
                {
                    _pbDelete.Click -= btnDelete_Click;
                }

                _pbDelete = value;
                if (_pbDelete != null)
                {
                    _pbDelete.Click += btnDelete_Click;
                }
            }
        }

        /// <summary>
        /// Clicking the New picture runs btnNew_Click.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbNew
        {
            get
            {
                return _pbNew;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbNew != null)
                {
                    _pbNew.Click -= btnNew_Click;
                }

                _pbNew = value;
                if (_pbNew != null)
                {
                    _pbNew.Click += btnNew_Click;
                }
            }
        }

        /// <summary>
        /// The Menu picture is wired to btnExit_Click, which returns from this form with
        /// DialogResult OK.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbMenu
        {
            get
            {
                return _pbMenu;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbMenu != null)
                {
                    _pbMenu.Click -= btnExit_Click;
                }

                _pbMenu = value;
                if (_pbMenu != null)
                {
                    _pbMenu.Click += btnExit_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ImageList ilButtons
        {
            get
            {
                return _ilButtons;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        /// <summary>
        /// The small close picture on the message strip runs Button1_Click, which hides the strip
        /// and enlarges the grid.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox pbMessageClose
        {
            get
            {
                return _pbMessageClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_pbMessageClose != null)
                {
                    _pbMessageClose.Click -= Button1_Click;
                }

                _pbMessageClose = value;
                if (_pbMessageClose != null)
                {
                    _pbMessageClose.Click += Button1_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ImageList ilButtons2
        {
            get
            {
                return _ilButtons2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_ilButtons2 != null)
                {
                }

                _ilButtons2 = value;
                if (_ilButtons2 != null)
                {
                }
            }
        }
        #endregion
        #region  Windows Form Designer generated code 

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDataGrid));
            this.dgLogBook = new System.Windows.Forms.DataGrid();
            this.pbBG = new System.Windows.Forms.PictureBox();
            this.pbMessage = new System.Windows.Forms.PictureBox();
            this.pbMessageClose = new System.Windows.Forms.PictureBox();
            this.pbEdit = new System.Windows.Forms.PictureBox();
            this.pbDelete = new System.Windows.Forms.PictureBox();
            this.pbNew = new System.Windows.Forms.PictureBox();
            this.pbMenu = new System.Windows.Forms.PictureBox();
            this.ilButtons = new System.Windows.Forms.ImageList();
            this.ilButtons2 = new System.Windows.Forms.ImageList();
            
            this.dgLogBook.BackColor = System.Drawing.Color.AliceBlue;
            this.dgLogBook.HeaderBackColor = System.Drawing.Color.LightSteelBlue;
            this.dgLogBook.Location = new System.Drawing.Point(2, 93);
            this.dgLogBook.Size = new System.Drawing.Size(236, 120);
            this.dgLogBook.Text = "DataGrid1";
            this.pbBG.Image = (System.Drawing.Image) (resources.GetObject("pbBG.Image"));
            this.pbBG.Size = new System.Drawing.Size(240, 294);
            this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbMessage.Image = (System.Drawing.Image) (resources.GetObject("pbMessage.Image"));
            this.pbMessage.Location = new System.Drawing.Point(0, 235);
            this.pbMessage.Size = new System.Drawing.Size(240, 59);
            this.pbMessage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbMessageClose.Image = (System.Drawing.Image) (resources.GetObject("pbMessageClose.Image"));
            this.pbMessageClose.Location = new System.Drawing.Point(217, 242);
            this.pbMessageClose.Size = new System.Drawing.Size(14, 14);
            this.pbMessageClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbEdit.Image = (System.Drawing.Image) (resources.GetObject("pbEdit.Image"));
            this.pbEdit.Location = new System.Drawing.Point(4, 216);
            this.pbEdit.Size = new System.Drawing.Size(48, 17);
            this.pbEdit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDelete.Image = (System.Drawing.Image) (resources.GetObject("pbDelete.Image"));
            this.pbDelete.Location = new System.Drawing.Point(58, 216);
            this.pbDelete.Size = new System.Drawing.Size(62, 17);
            this.pbDelete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbNew.Image = (System.Drawing.Image) (resources.GetObject("pbNew.Image"));
            this.pbNew.Location = new System.Drawing.Point(126, 216);
            this.pbNew.Size = new System.Drawing.Size(49, 17);
            this.pbNew.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbMenu.Image = (System.Drawing.Image) (resources.GetObject("pbMenu.Image"));
            this.pbMenu.Location = new System.Drawing.Point(180, 216);
            this.pbMenu.Size = new System.Drawing.Size(56, 17);
            this.pbMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource1")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource2")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource3")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource4")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource5")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource6")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource7")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource8")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource9")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource10")));
            this.ilButtons.Images.Add((System.Drawing.Image) (resources.GetObject("resource11")));
            this.ilButtons.ImageSize = new System.Drawing.Size(62, 17);
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource12")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource13")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource14")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource15")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource16")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource17")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource18")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource19")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource20")));
            this.ilButtons2.Images.Add((System.Drawing.Image) (resources.GetObject("resource21")));
            this.ilButtons2.ImageSize = new System.Drawing.Size(62, 17);
            this.ClientSize = new System.Drawing.Size(240, 295);
            this.Controls.Add(this.dgLogBook);
            this.Controls.Add(this.pbMenu);
            this.Controls.Add(this.pbNew);
            this.Controls.Add(this.pbDelete);
            this.Controls.Add(this.pbEdit);
            this.Controls.Add(this.pbMessageClose);
            this.Controls.Add(this.pbMessage);
            this.Controls.Add(this.pbBG);
            this.MinimizeBox = false;
            this.Text = "Dallatix";
        }
        #endregion

        /// <summary>
        /// Empties the rows of the table currently bound to the grid, then builds and binds a fresh
        /// one through LoadDataTable. When nothing is bound yet, for example because the data file
        /// was missing at Load, the clear is skipped.
        /// </summary>
        private void ReloadDataTable()
        {
            System.Data.DataTable dt = (DataTable) dgLogBook.DataSource;
            if (dt != null)
            {
                dt.Clear();
                dt = null;
            }
            LoadDataTable();
        }

        /// <summary>
        /// Every failure in here, from file reading to key setup to the dataset lookups in
        /// updateData, ends in the catch and is shown as a message box. The grid then keeps
        /// whatever it displayed before.
        /// </summary>
        private void LoadDataTable()
        {
            try
            {
                // Only the record file's existence is tested. The header is read from dallatix.txt
                // under CommonFunctions.data_path, while the rows come from
                // InternalFunctions.data_file.
                if (System.IO.File.Exists(InternalFunctions.data_file))
                {
                    System.Data.DataTable dtCells, dtSource;
                    string string_value;
                    System.Collections.Hashtable specialFields = new System.Collections.Hashtable();
                    System.Windows.Forms.DataGridTableStyle dgTableStyleLogBook;
                    System.Windows.Forms.DataGridTextBoxColumn dgTextBoxColumnLogBook;
                    string[] values;
                    int[] dateIDs = null;
                    string[] columnNames = {
						"FieldName",
						"DataType",
						"Caption",
						"Group"
					};
                    System.Data.DataColumn[] primaryKeyCollection;

                    // Read header of datafile.
                    dtCells = CommonFunctions.SplitCellsWithID(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(System.IO.Path.Combine(CommonFunctions.data_path, "dallatix.txt"))), columnNames);
                    // One header row per field, so the row count is the field count. It is stored
                    // on InternalFunctions because btnEdit_Click uses it to know how many cells
                    // make up a record.
                    InternalFunctions.NumOfFields = dtCells.Rows.Count;
                    
                    // Total number of columns in file exluding the column having serial number.
                    values = new string[0];
                    // Sizes values to exactly NumOfFields slots (N - 1 + 1). With 5 header rows it
                    // becomes string[5], one column name per field, not counting SrNo.
                    values = (string[]) Utils.CopyArray(values, new string[InternalFunctions.NumOfFields - 1 + 1]);

                    // Populate values from file header and define other columns in
                    // DataGrid as defined in file header.

                    int i = 0;
                    // The first style column is mapped to SrNo, the serial column that
                    // SplitCellsWithSerialNo adds. It becomes grid column 0, which btnDelete_Click
                    // reads as the record number.
                    dgTableStyleLogBook = new System.Windows.Forms.DataGridTableStyle();
                    dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                    dgTextBoxColumnLogBook.MappingName = "SrNo";
                    dgTextBoxColumnLogBook.HeaderText = "Flight No.";
                    dgTextBoxColumnLogBook.Width = 50;
                    dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);

                    // Walks the header rows in file order. Field i ends up as column i + 1 of the
                    // data table, because SrNo takes column 0.
                    int loopTo = InternalFunctions.NumOfFields - 1;
                    i = 0;
                    for (; i <= loopTo; i += 1)
                    {
                        // values keeps the untrimmed name and becomes the data table's column
                        // names. The trimmed copy below is used only for matching and for the
                        // style MappingName.
                        values[i] = Convert.ToString(dtCells.Rows[i][1]);
                        string_value = Strings.Trim(Convert.ToString(dtCells.Rows[i][1]));
                        
                        // First checks special fields of file (for DataTable) and their
                        // respective column length in DataGrid and then set rest of the 
                        // DataGrid columns autometically

                        if (string.Compare(string_value, "DATE", false) == 0 || string.Compare(string_value, "FLIGHTDATE", false) == 0)
                        {
                            // Check for DATE field
                            dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                            dgTextBoxColumnLogBook.MappingName = string_value;
                            dgTextBoxColumnLogBook.HeaderText = "Flight Date";
                            dgTextBoxColumnLogBook.Width = 100;
                            dgTextBoxColumnLogBook.NullText = "";
                            dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);

                            // The key is the data table column index, not the header row. The
                            // third header row (i = 2) marks column 3 as a date for updateData.
                            // Hashtable.Add would throw on a repeated key, but each i is used
                            // once.
                            specialFields.Add(i + 1, "date");

                            // Create a seperste array of indexes at which date fields come up.
                            // this would be used to calculate actual date from Serial Number build
                            // on 01-01-1900. Each date field column would take its integer value (serial no.)
                            // from file and then enumerate date from 01-01-1900.                            
                            try
                            {
                                // Grows the array by one while keeping its contents. While dateIDs
                                // is still null, GetUpperBound throws, and the catch creates a
                                // one-element array instead. Date fields at i = 0 and i = 4 give
                                // {1}, then {1, 5}.
                                dateIDs = (int[]) Utils.CopyArray(dateIDs, new int[dateIDs.GetUpperBound(0) + 1 + 1]);
                            }
                            catch (Exception ex)
                            {
                                dateIDs = (int[]) Utils.CopyArray(dateIDs, new int[1]);
                            }
                            // The new last slot takes the column index of this date field.
                            dateIDs[dateIDs.GetUpperBound(0)] = i + 1;
                        }
                        else if (string.Compare(string_value, "ACREG", false) == 0 || string.Compare(string_value, "ACREGISTRATION", false) == 0)
                        {
                            // Check for Aircraft Registration field
                            dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                            // The comparisons above pass false for ignoreCase, so only the exact
                            // upper-case names ACREG or ACREGISTRATION get this column. The same
                            // holds for every other recognised name.
                            dgTextBoxColumnLogBook.MappingName = string_value;
                            dgTextBoxColumnLogBook.HeaderText = "Aircraft Registration";
                            dgTextBoxColumnLogBook.Width = 100;
                            dgTextBoxColumnLogBook.NullText = "";
                            dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);
                            // Marked so that updateData replaces the stored aircraft ID with its
                            // registration.
                            specialFields.Add(i + 1, "aircraft");
                        }
                        else if (string.Compare(string_value, "ACTYPE", false) == 0)
                        {
                            // Check for Aircraft Type (Manufacturer + Model) field
                            dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                            dgTextBoxColumnLogBook.MappingName = string_value;
                            dgTextBoxColumnLogBook.HeaderText = "Aicraft Type";
                            dgTextBoxColumnLogBook.Width = 100;
                            dgTextBoxColumnLogBook.NullText = "";
                            dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);
                            // Marked so that updateData replaces the stored type ID with its
                            // manufacturer and model text.
                            specialFields.Add(i + 1, "aircrafttype");
                        }
                        else if (string.Compare(string_value, "DEPARTUREAIRPORT", false) == 0)
                        {
                            // Check for Departure Airport
                            dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                            // Departure and arrival airports get a grid column but no
                            // specialFields entry, so updateData leaves their stored values
                            // unchanged.
                            dgTextBoxColumnLogBook.MappingName = string_value;
                            dgTextBoxColumnLogBook.HeaderText = "Departure Airport";
                            dgTextBoxColumnLogBook.Width = 100;
                            dgTextBoxColumnLogBook.NullText = "";
                            dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);
                        }
                        else if (string.Compare(string_value, "ARRIVALAIRPORT", false) == 0)
                        {
                            // Check for Arrival Airport
                            dgTextBoxColumnLogBook = new System.Windows.Forms.DataGridTextBoxColumn();
                            dgTextBoxColumnLogBook.MappingName = string_value;
                            dgTextBoxColumnLogBook.HeaderText = "Arrival Airport";
                            dgTextBoxColumnLogBook.Width = 100;
                            dgTextBoxColumnLogBook.NullText = "";
                            dgTableStyleLogBook.GridColumnStyles.Add(dgTextBoxColumnLogBook);
                        }
                    }
                    dgLogBook.TableStyles.Clear(); // a reload builds the style again; desktop grids refuse a second one with the same name
                    dgLogBook.TableStyles.Add(dgTableStyleLogBook);

                    // Loads the data rows, naming the columns from values and adding the SrNo
                    // serial column that the first style column and the primary key depend on.
                    dtSource = CommonFunctions.SplitCellsWithSerialNo(CommonFunctions.SplitFileRecords(CommonFunctions.LoadOnlyDataFromFile(InternalFunctions.data_file)), values);

                    // Define primary key of DataTable as serial no.
                    primaryKeyCollection = new System.Data.DataColumn[1];
                    // With SrNo as the key, rows can be looked up by serial number. Duplicate
                    // serials in the file make this assignment throw, which surfaces through the
                    // catch below.
                    primaryKeyCollection[0] = dtSource.Columns["SrNo"];
                    dtSource.PrimaryKey = primaryKeyCollection;

                    // userData consists of dates in serial number format
                    // needed to calculate back actual dates for writing file data.
                    userData = CommonFunctions.copyTable(dtSource);

                    // update data (called user here)
                    updateData(ref dtSource, specialFields);

                    // Put DataTable to DataGrid
                    dgLogBook.DataSource = dtSource;
                    // With at least one row, the first row is selected so that Edit and Delete act
                    // on a visible selection. With none, both buttons are disabled and Delete is
                    // repainted right away.
                    if (dtSource.Rows.Count > 0)
                    {
                        dgLogBook.Select(0);
                        pbEdit.Enabled = true;
                        pbDelete.Enabled = true;
                    }
                    else
                    {
                        pbEdit.Enabled = false;
                        pbDelete.Enabled = false;
                        pbDelete.Refresh();
                    }
                }
                else
                {
                    // No data file means nothing to edit or delete, so both buttons are disabled.
                    // New stays enabled so the first record can be created.
                    pbEdit.Enabled = false;
                    pbDelete.Enabled = false;
                    pbDelete.Refresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rewrites the special-field cells of every row in place, turning stored codes into
        /// display text. The key of each specialFields entry is a column index and its value is the
        /// kind of conversion. The rewritten values cannot be converted back, which is why
        /// LoadDataTable copies the table to userData first.
        /// </summary>
        public void updateData(ref System.Data.DataTable dtSource, System.Collections.Hashtable specialFields)
        {
            System.Data.DataRow dr;
            // Day zero for date serials. A stored value is a count of days added to this date.
            var dt0 = new DateTime(1900, 1, 1);
            foreach (System.Data.DataRow drow in dtSource.Rows)
            {
                foreach (int i in specialFields.Keys)
                {
                    var StringType = specialFields[i];
                    // ObjTst with false compares the two objects without ignoring case and returns
                    // 0 when they are equal.
                    if (ObjectType.ObjTst(StringType, "date", false) == 0)
                    {
                        // Check for Date field and convert Serial No. into actual date
                        try
                        {
                            // The serial is added as whole days. A stored 10 becomes 11 January
                            // 1900, shown in the short date format. An empty or non-numeric cell
                            // makes Convert throw, and the catch shows today's date instead.
                            drow[i] = dt0.AddDays(Convert.ToInt32(Convert.ToInt32(drow[i]))).ToShortDateString();
                        }
                        catch (Exception ex)
                        {
                            drow[i] = DateAndTime.Now.ToShortDateString();
                        }
                    }
                    else if (ObjectType.ObjTst(StringType, "aircraft", false) == 0)
                    {
                        // Check for Aircraft Registration field and convert Serial No. into actual registration
                        if (string.Compare(Strings.Trim(Convert.ToString(drow[i])), "", false) == 0)
                        {
                            drow[i] = "";
                        }
                        else
                        {
                            // Rows.Find searches by the aircraft table's primary key. A table
                            // without one makes Find throw, which ends this load through
                            // LoadDataTable's catch.
                            dr = frmMainMenu.dsDatas.Tables["aircraft"].Rows.Find(drow[i]);
                            if (dr != null)
                            {
                                drow[i] = dr["registration"];
                            }
                            else
                            {
                                // An ID with no matching aircraft is shown as UNKNOWN rather than
                                // as the raw number.
                                drow[i] = "UNKNOWN";
                            }
                        }
                    }
                    else if (ObjectType.ObjTst(StringType, "aircrafttype", false) == 0)
                    {
                        // Check for Aircraft Type (Manufacturer + Model) field and convert Serial No. into actual type
                        if (string.Compare(Strings.Trim(Convert.ToString(drow[i])), "", false) == 0)
                        {
                            drow[i] = "";
                        }
                        else
                        {
                            dr = frmMainMenu.dsDatas.Tables["aircrafttypes"].Rows.Find(drow[i]);
                            if (dr != null)
                            {
                                // Starts with the model alone, then prefixes the manufacturer
                                // found through the man2acTypes parent relation.
                                drow[i] = dr["model"];
                                dr = dr.GetParentRow("man2acTypes");
                                if (dr != null)
                                {
                                    // AddObj joins text the way Visual Basic's + does, so a
                                    // manufacturer "M" and a model "X" give "M X".
                                    drow[i] = (ObjectType.AddObj((ObjectType.AddObj(dr["manufacturer"], " ")), drow[i]));
                                }
                                else
                                {
                                    // A type whose manufacturer row is missing still shows its
                                    // model, as "UNKNOWN X".
                                    drow[i] = (ObjectType.AddObj("UNKNOWN ", drow[i]));
                                }
                            }
                            else
                            {
                                drow[i] = ("UNKNOWN");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both layouts keep the grid at Top 93. Maximized: 93 + 179 = 272, so the buttons move to
        /// 276, into the space the hidden message strip used. Minimized: 93 + 120 = 213, with the
        /// buttons at 216, matching the designer values. The two image lists have the same 62 by 17
        /// image size.
        /// </summary>
        private void ChangeLayout(LayoutType layoutName)
        {

            switch (layoutName)
            {
                case LayoutType.MaximizedGrid:
                    // Adjust controls on screen to suit MaximizedGrid style        
                    pbNew.Top = 276;
                    pbEdit.Top = 276;
                    pbDelete.Top = 276;
                    pbMenu.Top = 276;
                    // The button helpers switch to the second image list together with the move.
                    // pbbMessageClose is left on ilButtons.
                    pbbNew.Images = ilButtons2;
                    pbbEdit.Images = ilButtons2;
                    pbbDelete.Images = ilButtons2;
                    pbbMenu.Images = ilButtons2;
                    dgLogBook.Height = 179;
                    break;
                case LayoutType.MinimizedGrid:
                    // Adjust controls on screen to suit MinimizedGrid style ( normal view )
                    pbNew.Top = 216;
                    pbEdit.Top = 216;
                    pbDelete.Top = 216;
                    pbMenu.Top = 216;
                    pbbNew.Images = ilButtons;
                    pbbEdit.Images = ilButtons;
                    pbbDelete.Images = ilButtons;
                    pbbMenu.Images = ilButtons;
                    dgLogBook.Height = 120;
                    break;
            }
        }

        /// <summary>
        /// Row headers are hidden before the first load, so the grid's first visible column is the
        /// serial number.
        /// </summary>
        private void frmDataGrid_Load(object sender, System.EventArgs e)
        {
            try
            {
                dgLogBook.RowHeadersVisible = false;
                LoadDataTable();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog ends the dialog and closes the
        /// form, which raises Closed and runs frmDataGrid_Closed.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Both branches reuse the single details form kept on MainForm and create it only if it
        /// does not exist yet. ShowDialog blocks until the user finishes, so the reload afterwards
        /// shows any record just added.
        /// </summary>
        private void btnNew_Click(object sender, System.EventArgs e)
        {
            //check if copy is registered or not.
            if (InternalFunctions.RegisteredCopy == true)
            {
                if (InternalFunctions.MainForm.DetailsForm == null)
                {
                    InternalFunctions.MainForm.DetailsForm = new Dallatix.frmDetails();
                }
                InternalFunctions.MainForm.DetailsForm.ShowDialog();
                ReloadDataTable();
            }
            else
            {
                // unregistered copy
                //check for records present
                if (InternalFunctions.NumRecords() >= 2)
                {
                    // more than two records
                    // no more new entries allowd
                    InternalFunctions.MainForm.aMsg.lblMsg.Text = "Sorry, this demo / unregistered version allows for only up to two flights to be logged. Please register (purchase) today to get full access to this software with no restrictions. For registration please visit:";
                    InternalFunctions.MainForm.aMsg.ShowDialog();
                }
                else
                {
                    // one or none record
                    // new entry allowed
                    if (InternalFunctions.MainForm.DetailsForm == null)
                    {
                        InternalFunctions.MainForm.DetailsForm = new frmDetails();
                    }
                    InternalFunctions.MainForm.DetailsForm.ShowDialog();
                    ReloadDataTable();
                }
            }
        }

        /// <summary>
        /// Set when the left button goes down on a column header and cleared on release. A sort
        /// happens only when both the press and the release land on a header.
        /// </summary>
        private bool buttonPress;
        private void dgLogBook_MouseDown(object o, System.Windows.Forms.MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left)
            {
                // Goes through the dgLogBook property, whose setter detaches and reattaches the
                // mouse handlers on this same grid.
                dgLogBook = (System.Windows.Forms.DataGrid) o;
                DataGrid.HitTestInfo hti = dgLogBook.HitTest(mea.X, mea.Y);
                if (hti.Type == DataGrid.HitTestType.ColumnHeader)
                {
                    buttonPress = true;
                }
            }
        }
        private void dgLogBook_MouseUp(object o, System.Windows.Forms.MouseEventArgs mea)
        {
            string s;
            System.Windows.Forms.DataGrid dg;
            System.Data.DataTable table;
            System.Data.DataView view;
            if (mea.Button == MouseButtons.Left)
            {
                if (buttonPress)
                {
                    // specified mouse button was released 
                    // on a column header. 
                    buttonPress = false;

                    // Retrieve the DataView underlying the DataGrid.
                    dg = (System.Windows.Forms.DataGrid) o;
                    // The release point is hit-tested again, so dragging off the header before
                    // letting go cancels the sort.
                    DataGrid.HitTestInfo hti = dg.HitTest(mea.X, mea.Y);
                    if (hti.Type == DataGrid.HitTestType.ColumnHeader)
                    {
                        table = (DataTable) dg.DataSource;
                        view = table.DefaultView;

                        // Retrieve the name of the column that was clicked.
                        s = table.Columns[hti.Column].ColumnName;

                        // Sort the contents of the DataView by this column, changing
                        // the column to sort by when clicked repeatedly.
                        if (string.Compare(view.Sort, s, false) == 0)
                        {
                            view.Sort = s + " DESC";
                        }
                        else
                        {
                            view.Sort = s;
                        }
                    }
                }
            }
            // Separate from sorting: any left-button release over a cell highlights that cell's
            // whole row.
            DataGrid.HitTestInfo htii;
            htii = this.dgLogBook.HitTest(mea.X, mea.Y);
            if (mea.Button == MouseButtons.Left)
            {
                if (htii.Type == DataGrid.HitTestType.Cell)
                {
                    dgLogBook.Select(htii.Row);
                }
            }
        }

        /// <summary>
        /// Rebuilds the selected record from userData, so the details form receives the stored
        /// serials and IDs rather than the display text.
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            int i;
            string rs = null;
            if (dgLogBook.VisibleRowCount > 0)
            {
                checked
                {
                    // The loop runs from 0 to NumOfFields inclusive, covering SrNo plus every
                    // field. With 3 fields, 4 cells are joined as "|a|b|c|d". rs starts null,
                    // which concatenates as empty.
                    int loopTo = InternalFunctions.NumOfFields;
                    for (i = 0; i <= loopTo; i += 1)
                    {
                        rs = rs + "|" + Convert.ToString(userData.Rows[dgLogBook.CurrentRowIndex][i]);
                    }
                }
                // Drops the leading separator, so "|a|b|c|d" becomes "a|b|c|d".
                rs = rs.Substring(1);
                if (InternalFunctions.MainForm.DetailsForm == null)
                {
                    InternalFunctions.MainForm.DetailsForm = new frmDetails();
                }
                // The details form gets the pipe-joined record, edit mode and the grid row index
                // before being shown modally. The reload afterwards picks up the saved changes.
                InternalFunctions.MainForm.DetailsForm.rs = rs;
                InternalFunctions.MainForm.DetailsForm.EditMode = true;
                InternalFunctions.MainForm.DetailsForm.id = dgLogBook.CurrentRowIndex;
                InternalFunctions.MainForm.DetailsForm.ShowDialog();
                ReloadDataTable();
            }
        }

        private void frmDataGrid_Closed(object sender, EventArgs e)
        {
            // If its not details form that is loaded then show main menu again
            // Otherwise keep this base form as is to accept new or edited records for display.
            if (!ShowDetails)
            {
                InternalFunctions.MainForm.Show();
            }
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            // The confirmation's default button is Yes (Button1), so pressing Enter confirms the
            // delete.
            if (dgLogBook.VisibleRowCount > 0)
            {
                var reply = MessageBox.Show("Are you sure you want to delete the selected Flight?", "Dallatix", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // DialogResult.Yes
                if (reply == DialogResult.Yes)
                {
                    // Delete selected record and reload data in Data Grid
                    // after successful delete process.
                    if ((InternalFunctions.DeleteRecord(IntegerType.FromObject(ObjectType.SubObj(dgLogBook[dgLogBook.CurrentRowIndex, 0], 1)))))
                    {
                        // Calls LoadDataTable directly, which binds a newly built table in place
                        // of the old one without clearing the old table first.
                        LoadDataTable();
                    }
                    else
                    {
                        MessageBox.Show("Error ! Unable to delete selected Flight.", "Dallatix");
                    }
                }
            }
        }
        /// <summary>
        /// Hides both the message strip and its close button, then gives the grid and button row
        /// the freed space through the maximized layout.
        /// </summary>
        private void Button1_Click(object sender, System.EventArgs e)
        {
            pbMessage.Visible = false;
            pbMessageClose.Visible = false;
            ChangeLayout(LayoutType.MaximizedGrid);
        }
    }
}
