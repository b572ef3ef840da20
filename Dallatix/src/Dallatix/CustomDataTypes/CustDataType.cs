/*
 * Builds one data-entry field for a form from the type name in NameOfDataType. That name decides
 * three things: the .NET type that SystemDataType reports, the lookup list (fixed entries built
 * here or records read from cache text files), and which WinForms controls are laid out on a
 * single panel that the instance reuses. Callers set FieldName, DisplayName, Width, Location and
 * the type name, read PanelBox to lay the panel out, and then set Value; SetControlValues pushes
 * that stored string into the controls. Edits flow back through event handlers that write a
 * normalised string into myValue, such as a day count from 1900-01-01 for dates, "HH:MM TAG" for
 * times or "~"-joined entries for routes, and Value returns it. Lookup buttons call dialogs and
 * helpers on InternalFunctions.MainForm, and some handlers reach into other fields in
 * InternalFunctions.customDataField to fill them or to change their visibility.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Reflection;
using Microsoft.VisualBasic;
using System.IO;
using System.Text.RegularExpressions;
using Dallatix.DateTimePickerControl;

namespace Dallatix.CustomDataTypes
{
    /// <summary>
    /// An instance owns one cPanel and one of most control kinds, all created in the constructor.
    /// DisplayBox picks which of them go on the panel for the current type name, and the same
    /// control objects are reused each time the layout runs. Exceptions are lName, lReadonlyValue
    /// and bSelect, which the ACTYPE, ACREG and PERSON layouts create anew.
    /// </summary>
    public class CustDataType
    {
        #region Public Properties
        /// <summary>
        /// The setter passes the name through reCleaner, which removes every run of whitespace, so
        /// "Block Time Off" is stored as "BlockTimeOff". Later comparisons are exact and
        /// case-sensitive: ReturnTimeValues and PlaceTotalTimeValue test for upper-case names such
        /// as "ARRIVALTIME", and MultiSingleEngine matches names such as "DSEP1". The cleaned name
        /// is also the key handed to the person cache helpers.
        /// </summary>
        public string FieldName
        {
            get
            {
                return field_name;
            }
            set
            {
                field_name = reCleaner.Replace(value, "");
            }
        }
        /// <summary>
        /// Every behaviour in the class branches on this name. GetDataType, LoadInitialValues,
        /// cacheValues and DisplayBox upper-case it first. SetControlValues and CacheText_LostFocus
        /// match it as stored, so it must be given in upper case for values to reach the controls
        /// and for new entries to be cached.
        /// </summary>
        public string NameOfDataType
        {
            get
            {
                return custom_dataname;
            }
            set
            {
                custom_dataname = value;
            }
        }
        /// <summary>
        /// Becomes the caption text in DisplayBox and is restored by createCaptionLabel when the
        /// caption fits on one line. Set it before reading PanelBox, because the layout copies it
        /// into lblCaption at that point.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }
        /// <summary>
        /// Passed as Idx to InternalFunctions.Copy_Values, Get_AirportValues and Get_CalcValues, so
        /// those helpers can tell which field is asking.
        /// </summary>
        public int Id
        {
            get
            {
                return Idx;
            }
            set
            {
                Idx = value;
            }
        }
        public int PanelIndex
        {
            get
            {
                return PanelIdx;
            }
            set
            {
                PanelIdx = value;
            }
        }
        /// <summary>
        /// DisplayBox copies this point into cPanel.Location while it lays the panel out. Changing
        /// it later does not move an existing panel until PanelBox is read again.
        /// </summary>
        public Point Location
        {
            get
            {
                return _Location;
            }
            set
            {
                _Location = value;
            }
        }
        /// <summary>
        /// DisplayBox assigns this to cPanel.Width before anything else, and most child widths are
        /// derived from it, for example Width - 40 for the read-only label or Width - 120 for the
        /// POSINTEGER caption. Set it before reading PanelBox; the constructor default is 0.
        /// </summary>
        public int Width
        {
            set
            {
                _width = value;
            }
            get
            {
                return _width;
            }
        }
        /// <summary>
        /// The getter copies the current cPanel.Height into _height and returns it. DisplayBox sets
        /// that height to the lowest child bottom plus one, so any value given to the setter is
        /// replaced on the next read.
        /// </summary>
        public int Height
        {
            set
            {
                _height = value;
            }
            get
            {
                _height = cPanel.Height;
                return _height;
            }
        }
        /// <summary>
        /// The setter stores the string and then hands it to SetControlValues, which may rewrite
        /// myValue: a date becomes a day count, and a non-numeric ACTYPE becomes "". Filling a
        /// control can also raise its change events, whose handlers write myValue again, so the
        /// getter may return a different string than the one set. Read PanelBox first, because some
        /// cases need state set up by DisplayBox, such as the TIME hour list or the PERSON combo's
        /// data table.
        /// </summary>
        public string Value
        {
            set
            {
                myValue = value;
                SetControlValues(myValue);
            }
            get
            {
                return myValue;
            }
        }
        /// <summary>
        /// The setter updates btnValue at once through ShowHideArrow. DisplayBox also reads
        /// ShowArrowBox when it lays out POSINTEGER and FLIGHTTIME, so the flag can be set before
        /// or after the panel is built.
        /// </summary>
        public bool ShowCopyArrow
        {
            set
            {
                ShowArrowBox = value;
                ShowHideArrow(ShowArrowBox);
            }
            get
            {
                return ShowArrowBox;
            }
        }
        /// <summary>
        /// Recomputed from the type name on every read; see GetDataType for the mapping.
        /// </summary>
        public System.Type SystemDataType
        {
            get {
                return this.GetDataType(this.custom_dataname);
            }
        }
        /// <summary>
        /// Every read runs DisplayBox again. That re-lays out cPanel, adds the controls again and
        /// attaches the event handlers again. It returns null if the layout threw. selectACReg
        /// reads this property on every field to change its visibility.
        /// </summary>
        public Panel PanelBox
        {
            get
            {
                return this.DisplayBox(this.custom_dataname);
            }
        }
        /// <summary>
        /// Every read rebuilds the list through LoadInitialValues, so cache-backed types read their
        /// text file again each time. Types without a list give null.
        /// </summary>
        public DataTable LoadedDataList
        {
            get
            {
                return this.LoadInitialValues(this.custom_dataname);
            }
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Creates every control up front, so the layout for any type name can run later without
        /// creating them. PanelIdx, Idx, the location, the width and myValue start as 0, 0, (0,0),
        /// 0 and "".
        /// </summary>
        public CustDataType()
        {
            this.PanelIdx = 0;
            this.Idx = 0;
            this._Location = new Point(0, 0);
            this._width = 0;
            this.myValue = string.Empty;
            this.cPanel = new Panel();
            this.lblCaption = new Label();
            this.dt_picker = new Dallatix.DateTimePickerControl.DateTimePicker();
            this.cmbMyValues = new ComboBox();
            this.txtValue = new TextBox();
            this.lstRoute = new ListBox();
            this.chkValue = new CheckBox();
            this.btnValue = new PictureButton();
            // The copy-arrow image comes from an embedded resource in this assembly. If that
            // resource is not found, GetManifestResourceStream returns null and the Bitmap
            // constructor throws, so the constructor fails.
            this.bitm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dallatix.arrow_copyValue.png"));
            this.btnExtend = new Button();
            this.btnPlus = new Button();
            this.btnMinus = new Button();
            this.cmbHr = new ComboBox();
            this.lblCol = new Label();
            this.cmbMin = new ComboBox();
            this.cmbTag = new ComboBox();
            this.pTimeTotal = new Button();
            this.lblTime = new Label();
            this.lblTotalTime = new Label();          
            // The 8 pt regular font is used for captions and input controls, and
            // createCaptionLabel also uses it to measure text. The 9 pt bold font is used on the
            // "...", "+" and "-" buttons.
            this.myFont = new Font("Tahoma", 8.0F, FontStyle.Regular);
            this.myBoldFont = new Font("Tahoma", 9.0F, FontStyle.Bold);
            this.myBgColor = Color.White;
        }

        #endregion
        #region Private Functions
        /// <summary>
        /// Maps the upper-cased type name to a .NET type, so case does not matter here.
        /// HOPCAPACITY, TRTESTRENREV and LAUNCHTYPE report Array. Unknown names, including STEXT
        /// names, report string. A null name throws NullReferenceException at ToUpper.
        /// </summary>
        private System.Type GetDataType(string _NameOfCustomData)
        {
            switch (_NameOfCustomData.ToUpper())
            {
                case "DATE":
                case "FLIGHTDATE":
                    return typeof(DateTime);
                case "ACTYPE":
                case "ACREG":
                case "ACREGISTRATION":
                case "PERSON":
                    return typeof(string);
                case "HOPCAPACITY":
                case "TRTESTRENREV":
                case "LAUNCHTYPE":
                    return typeof(Array);
                case "AIRPORT":
                    return typeof(string);
                case "TIME":
                case "TIMEOFDAY":
                    return typeof(DateTime);
                case "POSINTEGER":
                    return typeof(short);
                case "FLIGHTTIME":
                case "SIMULATORTYPE":
                case "COMMENT":
                case "COMMENTS":
                case "MEMO":
                case "NOTE":
                case "ROUTEVIA":
                case "TEXT":
                    return typeof(string);
                case "MONEY":
                case "CURRENCY":
                    return typeof(float);
                case "BOOL":
                case "BOOLEAN":
                case "YESNO":
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }
        /// <summary>
        /// Returns the choice list for a type from one of three sources: a cache file read through
        /// cacheValues, a fixed list built below, or null for types that have no list. Any
        /// exception is shown in a message box and the method returns whatever rtn_val held at that
        /// point, normally null. cache_values names the columns of the resulting table; it starts
        /// with one empty element, which SetValue renames to "Value".
        /// </summary>
        private DataTable LoadInitialValues(string _NameofCustomData)
        {
            DataTable rtn_val = default(DataTable);
            try
            {
                string[] cache_values = { "" };
                ArrayList source = new ArrayList();
                // RECSEP joins an id and its text in the HOPCAPACITY entries, such as "3" + "|" +
                // "PIC/US".
                const string RECSEP = "|";
                switch (_NameofCustomData.ToUpper())
                {
                    case "DATE":
                        break;
                    case "FLIGHTDATE":
                        break;
                    case "ACTYPE":
                        rtn_val = cacheValues("ACTYPE");
                        break;
                    case "ACREG":
                        rtn_val = cacheValues("ACREG");
                        break;
                    case "ACREGISTRATION":
                        rtn_val = cacheValues("ACREG");
                        break;
                    case "PERSON":
                        rtn_val = cacheValues("PERSON");
                        break;
                    case "HOPCAPACITY":
                        // Each HOPCAPACITY entry is "id|text", and the leading "" entry provides
                        // an empty choice. The list is shown in Add order, not id order, so id 12
                        // comes before 11 and id 13 comes last. DisplayBox binds ValueMember "ID",
                        // so SetControlValues selects an entry by the id string, for example "3".
                        cache_values.SetValue("Value", 0);
                        source.Add("");
                        source.Add("1" + RECSEP + "P1");
                        source.Add("2" + RECSEP + "PIC");
                        source.Add("3" + RECSEP + "PIC/US");
                        source.Add("4" + RECSEP + "P2");
                        source.Add("5" + RECSEP + "P/UT");
                        source.Add("6" + RECSEP + "SNY");
                        source.Add("7" + RECSEP + "SPIC");
                        source.Add("8" + RECSEP + "E1");
                        source.Add("9" + RECSEP + "E2");
                        source.Add("10" + RECSEP + "CREW");
                        source.Add("12" + RECSEP + "P3");
                        source.Add("11" + RECSEP + "PAX");
                        source.Add("14" + RECSEP + "P2X");
                        source.Add("15" + RECSEP + "Cruise Copilot");
                        source.Add("16" + RECSEP + "INST");
                        source.Add("17" + RECSEP + "EXAM");
                        source.Add("13" + RECSEP + "ETC");
                        rtn_val = CommonFunctions.SplitCellsWithPassedID(source, cache_values);
                        break;
                    case "TRTESTRENREV":
                        // These entries are plain texts with no id. The combo binds DisplayMember
                        // "Value" and ValueMember "ID", so the table that SplitCellsWithID returns
                        // must provide both columns.
                        cache_values.SetValue("Value", 0);
                        source.Add("");
                        source.Add("Training");
                        source.Add("Test");
                        source.Add("Renewal");
                        source.Add("Revalidation");
                        rtn_val = CommonFunctions.SplitCellsWithID(source, cache_values);
                        break;
                    case "LAUNCHTYPE":
                        cache_values.SetValue("Value", 0);
                        source.Add("");
                        source.Add("Winch");
                        source.Add("AeroTow");
                        source.Add("Slingshot");
                        source.Add("Other");
                        rtn_val = CommonFunctions.SplitCellsWithID(source, cache_values);
                        break;
                    case "AIRPORT":
                        rtn_val = cacheValues("AIRPORT");
                        break;
                    case "TIME":
                        break;
                    case "TIMEOFDAY":
                        break;
                    case "POSINTEGER":
                        break;
                    case "FLIGHTTIME":
                        break;
                    case "SIMULATORTYPE":
                        rtn_val = cacheValues("SIMULATORTYPE");
                        break;
                    case "COMMENT":
                        break;
                    case "COMMENTS":
                        break;
                    case "MEMO":
                        break;
                    case "NOTE":
                        break;
                    case "ROUTEVIA":
                        break;
                    case "TEXT":
                        break;
                    case "MONEY":
                        break;
                    case "CURRENCY":
                        break;
                    case "BOOL":
                        // BOOL, BOOLEAN and YESNO get a two-row list ordered "False", "True".
                        // DisplayBox shows a check box for these types, so this list is reached
                        // only through LoadedDataList or CacheText_LostFocus.
                        cache_values.SetValue("Value", 0);
                        source.Add("False");
                        source.Add("True");
                        rtn_val = CommonFunctions.SplitCellsWithID(source, cache_values);
                        break;
                    case "BOOLEAN":
                        cache_values.SetValue("Value", 0);
                        source.Add("False");
                        source.Add("True");
                        rtn_val = CommonFunctions.SplitCellsWithID(source, cache_values);
                        break;
                    case "YESNO":
                        cache_values.SetValue("Value", 0);
                        source.Add("False");
                        source.Add("True");
                        rtn_val = CommonFunctions.SplitCellsWithID(source, cache_values);
                        break;
                    default:
                        rtn_val = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return rtn_val;
        }
        /// <summary>
        /// Reads a cache file from CommonFunctions.cache_path through LoadDataFile,
        /// SplitFileRecords and SplitCells, and names the columns from cache_values. The file is
        /// read fresh on every call, so a record added by CacheText_LostFocus appears on the next
        /// load. Unknown names give null, and a read error is shown in a message box with null
        /// returned.
        /// </summary>
        private DataTable cacheValues(string _cDataType)
        {
            DataTable rtn_val = default(DataTable);
            try
            {
                string[] cache_values = { "" };
                const string RECSEP = "|";
                string textfile;
                switch (_cDataType.ToUpper())
                {
                    case "ACTYPE":
                        textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "actype.txt");
                        cache_values.SetValue("Value", 0);
                        rtn_val = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                        break;
                    case "ACREG":
                        // CopyArray grows the array to two elements and keeps the existing first
                        // element. The two columns are then named "Value" and "AcType", so each
                        // record of acreg_actype.txt yields a pair of values.
                        cache_values = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray((Array)cache_values, new string[2]);
                        textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "acreg_actype.txt");
                        cache_values.SetValue("Value", 0);
                        cache_values.SetValue("AcType", 1);
                        rtn_val = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                        break;
                    case "PERSON":
                        textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "person.txt");
                        cache_values.SetValue("Value", 0);
                        rtn_val = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                        break;
                    case "AIRPORT":
                        textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "airport.txt");
                        cache_values.SetValue("Value", 0);
                        rtn_val = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                        break;
                    case "SIMULATORTYPE":
                        textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "simulatortype.txt");
                        cache_values.SetValue("Value", 0);
                        rtn_val = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                        break;
                    default:
                        rtn_val = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return rtn_val;
        }

        #endregion

        #region Form Layout
        /// <summary>
        /// Lays out cPanel for the given type name. Nearly every case follows the same steps: style
        /// lblCaption, call createCaptionLabel (which may make lblCaption taller and return a
        /// stacked caption panel), place the value controls at y = lblCaption.Height, add them to
        /// cPanel, set Location, attach handlers, and size the panel to its lowest child plus one
        /// pixel. The result is cPanel, or null if any step threw; the error message is shown in a
        /// message box.
        /// </summary>
        private Panel DisplayBox(string _NameOfCustomData)
        {
            Panel p = default(Panel);
            int maxBottom = 0;
            try
            {
#pragma warning disable 0168
                int cntr, hr, pCol;
                int Xpos = 0;
                int Ypos = 0;
#pragma warning restore 0168
                // This is set first because every child width below reads cPanel.Width.
                cPanel.Width = this._width;
                Graphics g;
                switch (_NameOfCustomData.ToUpper())
                {
                    case "DATE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParent;
                        // createCaptionLabel must run before the value control is placed, because
                        // it can grow lblCaption to the wrapped height and the picker is placed at
                        // lblCaption.Height. When it returns a stacked panel, that panel shows the
                        // caption lines and lblCaption is hidden. lblCaption is still added, so
                        // its height still counts when maxBottom is computed.
                        StackParent = createCaptionLabel(ref this.lblCaption);
                        if (StackParent != null)
                        {
                            this.cPanel.Controls.Add(StackParent);
                            this.lblCaption.Visible = false;
                        }

                        this.dt_picker.Font = this.myFont;
                        this.dt_picker.Location = new Point(0, this.lblCaption.Height);
                        this.dt_picker.Size = new Size(this.cPanel.Width, 21);
                        this.dt_picker.Format = Dallatix.DateTimePickerControl.DateTimePickerFormat.Long;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.dt_picker);
                        // Example: a one-line caption is 16 high and the picker starts at y 16
                        // with height 21. Its bottom is then 37, so the panel height becomes 38.
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;

                        this.cPanel.Location = this._Location;
                        // The handler is attached before the value is set. The picker is then set
                        // to the day before today and after that to today at midnight, so the last
                        // assignment is a change from the previous value. Any ValueChanged it
                        // raises runs ReturnDateValues with today's date.
                        this.dt_picker.ValueChanged += new EventHandler(ReturnDateValues);
                        this.dt_picker.Value = Microsoft.VisualBasic.DateAndTime.Today.Date.Subtract(new TimeSpan(1, 0, 0, 0));
                        this.dt_picker.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                        break;
                    // Same layout, handlers and starting value as DATE.
                    case "FLIGHTDATE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;

                        Control StackParentFlightDate;
                        StackParentFlightDate = createCaptionLabel(ref this.lblCaption);
                        if (StackParentFlightDate != null)
                        {
                            this.cPanel.Controls.Add(StackParentFlightDate);
                            this.lblCaption.Visible = false;
                        }

                        this.dt_picker.Font = this.myFont;
                        this.dt_picker.Location = new Point(0, this.lblCaption.Height);
                        this.dt_picker.Size = new Size(this.cPanel.Width, 21);
                        this.dt_picker.Format = Dallatix.DateTimePickerControl.DateTimePickerFormat.Long;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.dt_picker);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;

                        this.cPanel.Location = this._Location;
                        this.dt_picker.ValueChanged += new EventHandler(ReturnDateValues);
                        this.dt_picker.Value = Microsoft.VisualBasic.DateAndTime.Today.Date.Subtract(new TimeSpan(1, 0, 0, 0));
                        this.dt_picker.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                        break;
                    // Shows the value in a read-only label instead of an input control. The label
                    // text comes from SetControlValues, which looks up the type row, or from
                    // selectACReg running on another field. lReadonlyValue is created anew on each
                    // layout; until this case has run it is null.
                    case "ACTYPE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentActype;
                        StackParentActype = createCaptionLabel(ref this.lblCaption);
                        if (StackParentActype != null)
                        {
                            this.cPanel.Controls.Add(StackParentActype);
                            this.lblCaption.Visible = false;
                        }

                        this.lReadonlyValue = new Label();
                        this.lReadonlyValue.Font = this.myFont;
                        this.lReadonlyValue.ForeColor = Color.Black;
                        this.lReadonlyValue.Location = new Point(0, this.lblCaption.Height);
                        this.lReadonlyValue.Size = new Size(this.cPanel.Width - 40, 16);
                        this.lReadonlyValue.Text = "";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.lReadonlyValue);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        break;
                    // ACREG and ACREGISTRATION share this layout. Example with Width 200: the
                    // read-only label is 160 wide (Width - 40) and the "..." button spans x 168 to
                    // 200 (Width - 32, 32 wide), leaving an 8 px gap.
                    case "ACREGISTRATION":
                    case "ACREG":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentACreg;
                        StackParentACreg = createCaptionLabel(ref this.lblCaption);
                        if (StackParentACreg != null)
                        {
                            this.cPanel.Controls.Add(StackParentACreg);
                            this.lblCaption.Visible = false;
                        }

                        this.lReadonlyValue = new Label();
                        this.lReadonlyValue.Font = this.myFont;
                        this.lReadonlyValue.ForeColor = Color.Black;
                        this.lReadonlyValue.Location = new Point(0, this.lblCaption.Height);
                        this.lReadonlyValue.Size = new Size(this.cPanel.Width - 40, 16);
                        this.lReadonlyValue.Text = "";

                        this.bSelect = new Button();
                        this.bSelect.Font = myBoldFont;
                        this.bSelect.BackColor = Color.LightCyan;
                        this.bSelect.Location = new Point(this.cPanel.Width - 32, this.lblCaption.Height);
                        this.bSelect.Size = new Size(32, 20);
                        this.bSelect.Text = "...";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.lReadonlyValue);
                        this.cPanel.Controls.Add(this.bSelect);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        //autofill acType
                        this.bSelect.Click += new EventHandler(this.selectACReg);
                        break;
                    case "PERSON":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentPerson;
                        StackParentPerson = createCaptionLabel(ref this.lblCaption);
                        if (StackParentPerson != null)
                        {
                            this.cPanel.Controls.Add(StackParentPerson);
                            this.lblCaption.Visible = false;
                        }


                        // The combo is bound to the per-field table from
                        // getPersonCacheTempTable(field_name), showing "personfullname" and
                        // storing "xid". Its width, Width - 33, leaves one pixel before the
                        // 32-wide button placed at Width - 32.
                        this.cmbMyValues.Font = this.myFont;
                        this.cmbMyValues.Location = new Point(0, this.lblCaption.Height);
                        this.cmbMyValues.Size = new Size(this.cPanel.Width - 33, 21);
                        this.cmbMyValues.DataSource = InternalFunctions.MainForm.getPersonCacheTempTable(this.field_name);
                        this.cmbMyValues.DisplayMember = "personfullname";
                        this.cmbMyValues.ValueMember = "xid";
                        this.bSelect = new Button();
                        this.bSelect.Font = myBoldFont;
                        this.bSelect.BackColor = Color.LightCyan;
                        this.bSelect.Location = new Point((this.cPanel.Width - 32), this.lblCaption.Height);
                        this.bSelect.Size = new Size(32, 20);
                        this.bSelect.Text = "...";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        this.cPanel.Controls.Add(this.bSelect);
                        this.cPanel.Location = this._Location;
                        //autofill CrewName
                        this.bSelect.Click += new EventHandler(selectACPerson);
                        // SelectedValueChanged keeps myValue in step with the bound xid whenever
                        // the selection changes, including when SetControlValues or selectACPerson
                        // set SelectedValue.
                        this.cmbMyValues.SelectedValueChanged += ReturnComboValues;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        break;
                    case "HOPCAPACITY":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentHopCap;
                        StackParentHopCap = createCaptionLabel(ref this.lblCaption);
                        if (StackParentHopCap != null)
                        {
                            this.cPanel.Controls.Add(StackParentHopCap);
                            this.lblCaption.Visible = false;
                        }

                        this.cmbMyValues.Font = this.myFont;
                        this.cmbMyValues.Location = new Point(0, this.lblCaption.Height);
                        this.cmbMyValues.Size = new Size(this.cPanel.Width, 21);
                        this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                        this.cmbMyValues.DisplayMember = "Value";
                        this.cmbMyValues.ValueMember = "ID";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        this.cmbMyValues.SelectedIndexChanged += ReturnComboValues;
                        break;
                    case "TRTESTRENREV":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentTrTestRenRev;
                        StackParentTrTestRenRev = createCaptionLabel(ref this.lblCaption);
                        if (StackParentTrTestRenRev != null)
                        {
                            this.cPanel.Controls.Add(StackParentTrTestRenRev);
                            this.lblCaption.Visible = false;
                        }
                        this.cmbMyValues.Font = this.myFont;
                        this.cmbMyValues.Location = new Point(0, this.lblCaption.Height);
                        this.cmbMyValues.Size = new Size(this.cPanel.Width, 21);
                        this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                        this.cmbMyValues.DisplayMember = "Value";
                        this.cmbMyValues.ValueMember = "ID";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        this.cmbMyValues.SelectedIndexChanged += ReturnComboValues;
                        break;
                    // Same layout and handler as TRTESTRENREV; only the list contents differ.
                    case "LAUNCHTYPE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentLaunchType;
                        StackParentLaunchType = createCaptionLabel(ref this.lblCaption);
                        if (StackParentLaunchType != null)
                        {
                            this.cPanel.Controls.Add(StackParentLaunchType);
                            this.lblCaption.Visible = false;
                        }
                        this.cmbMyValues.Font = this.myFont;
                        this.cmbMyValues.Location = new Point(0, this.lblCaption.Height);
                        this.cmbMyValues.Size = new Size(this.cPanel.Width, 21);
                        this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                        this.cmbMyValues.DisplayMember = "Value";
                        this.cmbMyValues.ValueMember = "ID";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        this.cPanel.Location = this._Location;
                        this.cmbMyValues.SelectedIndexChanged += ReturnComboValues;
                        break;
                    // A text box with a "..." button beside it. Typed text reaches myValue on
                    // TextChanged, CacheText_LostFocus adds a new name to airport.txt when focus
                    // leaves the box, and the button fills the box from Get_AirportValues. The
                    // text box is Width - 34 wide and the button starts one pixel to its right.
                    case "AIRPORT":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentAirport;
                        StackParentAirport = createCaptionLabel(ref this.lblCaption);
                        if (StackParentAirport != null)
                        {
                            this.cPanel.Controls.Add(StackParentAirport);
                            this.lblCaption.Visible = false;
                        }

                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width - 34, 20);

                        this.btnExtend.Font = myBoldFont;
                        this.btnExtend.BackColor = Color.LightCyan;
                        this.btnExtend.Location = new Point(this.txtValue.Left + this.txtValue.Width + 1, this.lblCaption.Height);
                        this.btnExtend.Size = new Size(32, 20);
                        this.btnExtend.Text = "...";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Controls.Add(this.btnExtend);
                        this.cPanel.Location = this._Location;
                       
                        this.txtValue.BringToFront();
                        this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                        this.txtValue.LostFocus += new EventHandler(CacheText_LostFocus);
                        this.btnExtend.Click += new EventHandler(SelectAirportValue);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;

                        // The text is cleared after the handlers are attached, so a leftover value
                        // from an earlier layout is also cleared from myValue.
                        this.txtValue.Text = "";
                        break;
                    // Example positions: the hour combo spans x 0 to 40, the ":" label 40 to 48,
                    // the minute combo 48 to 88, the tag combo 90 to 138, and lblTime starts at
                    // 138 with width Width - 40.
                    case "TIME":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentTime;
                        StackParentTime = createCaptionLabel(ref this.lblCaption);
                        if (StackParentTime != null)
                        {
                            this.cPanel.Controls.Add(StackParentTime);
                            this.lblCaption.Visible = false;
                        }

                        this.cmbHr.Font = this.myFont;
                        this.cmbHr.Location = new Point(0, this.lblCaption.Height);
                        this.cmbHr.Size = new Size(40, 21);

                        this.lblCol.Font = this.myFont;
                        this.lblCol.Location = new Point(this.cmbHr.Width, this.lblCaption.Height);
                        this.lblCol.Size = new Size(8, 16);
                        this.lblCol.Text = ":";
                        this.lblCol.TextAlign = ContentAlignment.TopCenter;

                        this.cmbMin.Font = this.myFont;
                        this.cmbMin.Location = new Point(48, this.lblCaption.Height);
                        this.cmbMin.Size = new Size(40, 21);

                        this.cmbTag.Font = this.myFont;
                        this.cmbTag.Location = new Point(90, this.lblCaption.Height);
                        this.cmbTag.Size = new Size(48, 21);

                        this.lblTime.Font = this.myFont;
                        this.lblTime.Location = new Point(this.cmbTag.Left + this.cmbTag.Width, this.lblCaption.Height);
                        this.lblTime.Size = new Size(this.cPanel.Width - this.lblCol.Left, 16);
                        this.lblTime.Text = "";
                        // Each list starts with a blank entry at index 0, so SelectedIndex 0 means
                        // no choice. That gives 25 hour entries, 61 minute entries and 7 tags. The
                        // "00" format pads single digits, for example 7 becomes "07", matching the
                        // two-character pieces SetControlValues extracts.
                        cmbHr.Items.Clear();
                        cmbHr.Items.Add("");
                        for (hr = 0; hr <= 23; hr++)
                        {
                            cmbHr.Items.Add(hr.ToString("00"));
                        }
                        cmbMin.Items.Clear();
                        cmbMin.Items.Add("");
                        for (hr = 0; hr <= 59; hr++)
                        {
                            cmbMin.Items.Add(hr.ToString("00"));
                        }
                        cmbTag.Items.Clear();
                        cmbTag.Items.Add("");
                        cmbTag.Items.Add("AM");
                        cmbTag.Items.Add("PM");
                        cmbTag.Items.Add("LOCAL");
                        cmbTag.Items.Add("Z");
                        cmbTag.Items.Add("UTC");
                        cmbTag.Items.Add("GMT");

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbHr);
                        this.cPanel.Controls.Add(this.lblCol);
                        this.cPanel.Controls.Add(this.cmbMin);
                        this.cPanel.Controls.Add(this.cmbTag);
                        this.cPanel.Controls.Add(this.lblTime);
                        this.cPanel.Location = this._Location;

                        // All three combos share ReturnTimeValues, so any change rebuilds the
                        // whole time string from all three.
                        this.cmbHr.SelectedIndexChanged += ReturnTimeValues;
                        this.cmbMin.SelectedIndexChanged += ReturnTimeValues;
                        this.cmbTag.SelectedIndexChanged += ReturnTimeValues;

                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // Same combos as TIME. A pTimeTotal button replaces lblTime, and clicking it
                    // copies its text into the matching total field through PlaceTotalTimeValue.
                    case "TIMEOFDAY":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentTimeOfDay;
                        StackParentTimeOfDay = createCaptionLabel(ref this.lblCaption);
                        if (StackParentTimeOfDay != null)
                        {
                            this.cPanel.Controls.Add(StackParentTimeOfDay);
                            this.lblCaption.Visible = false;
                        }

                        this.cmbHr.Font = this.myFont;
                        this.cmbHr.Location = new Point(0, this.lblCaption.Height);
                        this.cmbHr.Size = new Size(40, 21);

                        this.lblCol.Font = this.myFont;
                        this.lblCol.Location = new Point(this.cmbHr.Width, this.lblCaption.Height);
                        this.lblCol.Size = new Size(8, 16);
                        this.lblCol.Text = ":";
                        this.lblCol.TextAlign = ContentAlignment.TopCenter;

                        this.cmbMin.Font = this.myFont;
                        this.cmbMin.Location = new Point(48, this.lblCaption.Height);
                        this.cmbMin.Size = new Size(40, 21);

                        this.cmbTag.Font = this.myFont;
                        this.cmbTag.Location = new Point(90, this.lblCaption.Height);
                        this.cmbTag.Size = new Size(48, 21);

                        // The button is sized to fit " 23:59 " in myFont, measured with a Graphics
                        // object from the main form, and its height is matched to the tag combo.
                        // It starts hidden and empty, and SetControlValues hides and clears it
                        // again when it receives an empty time.
                        g = InternalFunctions.MainForm.CreateGraphics();
                        this.pTimeTotal.Font = this.myFont;
                        this.pTimeTotal.Location = new Point(this.cmbTag.Left + this.cmbTag.Width + 5, this.lblCaption.Height);
                        this.pTimeTotal.Size = g.MeasureString(" 23:59 ", this.myFont).ToSize();
                        this.pTimeTotal.Height = this.cmbTag.Height;
                        this.pTimeTotal.Text = "";
                        this.pTimeTotal.Visible = false;

                        cmbHr.Items.Clear();
                        cmbHr.Items.Add("");
                        for (hr = 0; hr <= 23; hr++)
                        {
                            cmbHr.Items.Add(hr.ToString("00"));
                        }
                        cmbMin.Items.Clear();
                        cmbMin.Items.Add("");
                        for (hr = 0; hr <= 59; hr++)
                        {
                            cmbMin.Items.Add(hr.ToString("00"));
                        }
                        cmbTag.Items.Clear();
                        cmbTag.Items.Add("");
                        cmbTag.Items.Add("AM");
                        cmbTag.Items.Add("PM");
                        cmbTag.Items.Add("LOCAL");
                        cmbTag.Items.Add("Z");
                        cmbTag.Items.Add("UTC");
                        cmbTag.Items.Add("GMT");

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.cmbHr);
                        this.cPanel.Controls.Add(this.lblCol);
                        this.cPanel.Controls.Add(this.cmbMin);
                        this.cPanel.Controls.Add(this.cmbTag);
                        this.cPanel.Controls.Add(this.pTimeTotal);
                        this.cPanel.Location = this._Location;

                        this.cmbHr.SelectedIndexChanged += ReturnTimeValues;
                        this.cmbMin.SelectedIndexChanged += ReturnTimeValues;
                        this.cmbTag.SelectedIndexChanged += ReturnTimeValues;
                        this.pTimeTotal.Click += PlaceTotalTimeValue;

                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // The row fills the width exactly: the arrow (16) + 1 + the text box (70) + 1
                    // + the button (32) = 120, which is the width taken from the caption. Example
                    // with Width 250: caption 0 to 130, arrow at 130, text at 147, button 218 to
                    // 250.
                    case "POSINTEGER":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width - 120, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentPosint;
                        StackParentPosint = createCaptionLabel(ref this.lblCaption);
                        if (StackParentPosint != null)
                        {
                            this.cPanel.Controls.Add(StackParentPosint);
                            this.lblCaption.Visible = false;
                        }

                        // y 2 roughly centres the 16-pixel image against the 20-pixel text box.
                        // Its visibility follows ShowArrowBox at layout time.
                        this.btnValue.Size = new Size(16, 16);
                        this.btnValue.Location = new Point(this.lblCaption.Width, 2);
                        this.btnValue.BackgroundImage = this.bitm;
                        if (ShowArrowBox)
                        {
                            this.btnValue.Visible = true;
                        }
                        else
                        {
                            this.btnValue.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.TextAlign = HorizontalAlignment.Right;
                        this.txtValue.Location = new Point(this.btnValue.Left + this.btnValue.Width + 1, 0);
                        this.txtValue.Size = new Size(70, 20);

                        this.btnExtend.Font = myBoldFont;
                        this.btnExtend.BackColor = Color.LightCyan;
                        this.btnExtend.Location = new Point(this.txtValue.Left + this.txtValue.Width + 1, 0);
                        this.btnExtend.Size = new Size(32, 20);
                        this.btnExtend.Text = "...";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.btnValue);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Controls.Add(this.btnExtend);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;

                        this.cPanel.Location = this._Location;
                        // The arrow copies a value in through Copy_PrevTextValue, and "..." fills
                        // one in through SelectCalcValue. Both set txtValue.Text, so
                        // ReturnPosIntValues filters the result before it reaches myValue.
                        this.btnValue.Click += Copy_PrevTextValue;
                        this.btnExtend.Click += new EventHandler(SelectCalcValue);
                        this.txtValue.TextChanged += new EventHandler(ReturnPosIntValues);
                        break;
                    // The caption gives up 55 pixels, which is the arrow (16) + 1 + the text box
                    // (38). The text box starts at lblCaption.Width + 17.
                    case "FLIGHTTIME":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width - 55, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentFlightTime;
                        StackParentFlightTime = createCaptionLabel(ref this.lblCaption);
                        if (StackParentFlightTime != null)
                        {
                            this.cPanel.Controls.Add(StackParentFlightTime);
                            this.lblCaption.Visible = false;
                        }

                        this.btnValue.Size = new Size(16, 16);
                        this.btnValue.Location = new Point(this.lblCaption.Width, 2);
                        this.btnValue.BackgroundImage = this.bitm;
                        if (ShowArrowBox)
                        {
                            this.btnValue.Visible = true;
                        }
                        else
                        {
                            this.btnValue.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.TextAlign = HorizontalAlignment.Right;
                        this.txtValue.Location = new Point(this.lblCaption.Width + this.btnValue.Width + 1, 0);
                        this.txtValue.Size = new Size(38, 20);

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.btnValue);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.btnValue.Click += Copy_PrevTextValue;

                        this.txtValue.TextChanged += new EventHandler(ReturnFlightTimeValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // A text box lies over the cached-values combo so that free text can be typed.
                    // Picking from the list copies the entry into the box through
                    // SelectCacheValue, and a new entry is written to simulatortype.txt on
                    // LostFocus.
                    case "SIMULATORTYPE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentSimulatorType;
                        StackParentSimulatorType = createCaptionLabel(ref this.lblCaption);
                        if (StackParentSimulatorType != null)
                        {
                            this.cPanel.Controls.Add(StackParentSimulatorType);
                            this.lblCaption.Visible = false;
                        }
                        this.cmbMyValues.Font = this.myFont;
                        this.cmbMyValues.Location = new Point(0, this.lblCaption.Height);
                        this.cmbMyValues.Size = new Size(this.cPanel.Width, 21);
                        this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                        this.cmbMyValues.DisplayMember = "Value";
                        // Both members are "Value", so the selected value is the text itself.
                        this.cmbMyValues.ValueMember = "Value";
                        this.txtValue.Font = this.myFont;
                        // The text box takes the combo's bounds but is 14 pixels narrower, which
                        // leaves the combo's drop-down button visible. BringToFront keeps the box
                        // above the combo.
                        this.txtValue.Bounds = this.cmbMyValues.Bounds;
                        this.txtValue.Width = this.cmbMyValues.Width - 14;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Controls.Add(this.cmbMyValues);
                        this.cPanel.Location = this._Location;
                        this.txtValue.BringToFront();

                        // The selection is cleared before SelectCacheValue is attached, so binding
                        // the list does not copy its first entry into the text box.
                        this.cmbMyValues.SelectedIndex = -1;
                        this.cmbMyValues.SelectedIndexChanged += new EventHandler(SelectCacheValue);
                        this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                        this.txtValue.LostFocus += new EventHandler(CacheText_LostFocus);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // A 40-pixel multiline box that stores its text on every change.
                    case "COMMENT":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentComment;
                        StackParentComment = createCaptionLabel(ref this.lblCaption);
                        if (StackParentComment != null)
                        {
                            this.cPanel.Controls.Add(StackParentComment);
                            this.lblCaption.Visible = false;
                        }

                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 40);
                        this.txtValue.Multiline = true;
                        this.txtValue.ScrollBars = ScrollBars.Vertical;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += ReturnTextValues;
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // A taller, 110-pixel multiline box. Both TextChanged and LostFocus store the
                    // text.
                    case "COMMENTS":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentComments;
                        StackParentComments = createCaptionLabel(ref this.lblCaption);
                        if (StackParentComments != null)
                        {
                            this.cPanel.Controls.Add(StackParentComments);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 110);
                        this.txtValue.Multiline = true;
                        this.txtValue.ScrollBars = ScrollBars.Vertical;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += ReturnTextValues;
                        this.txtValue.LostFocus += ReturnTextValues;
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // Only LostFocus stores the text. Reading Value while focus is still in the
                    // box returns the text from before the current edit.
                    case "MEMO":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentMemo;
                        StackParentMemo = createCaptionLabel(ref this.lblCaption);
                        if (StackParentMemo != null)
                        {
                            this.cPanel.Controls.Add(StackParentMemo);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 40);
                        this.txtValue.Multiline = true;
                        this.txtValue.ScrollBars = ScrollBars.Vertical;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.LostFocus += ReturnTextValues;
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // Same as COMMENT: a 40-pixel multiline box stored on every change.
                    case "NOTE":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentNote;
                        StackParentNote = createCaptionLabel(ref this.lblCaption);
                        if (StackParentNote != null)
                        {
                            this.cPanel.Controls.Add(StackParentNote);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 40);
                        this.txtValue.Multiline = true;
                        this.txtValue.ScrollBars = ScrollBars.Vertical;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += ReturnTextValues;
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // This layout does not call createCaptionLabel and uses a fixed "Via:" label
                    // 24 wide. The list is Width - 58 wide and the + and - buttons sit two pixels
                    // to its right. Example with Width 200: the list spans 24 to 166, and the
                    // buttons span 168 to 192 at y 4 and y 28. The panel height is fixed at 60 to
                    // match the list.
                    case "ROUTEVIA":
                        this.lblCaption.Font = this.myFont;
                        // lstRoute.Top is read before the list is positioned, so the caption sits
                        // at the list's current top, which is 0 on a new list.
                        this.lblCaption.Location = new Point(0, this.lstRoute.Top);
                        this.lblCaption.Size = new Size(24, 16);
                        this.lblCaption.Text = "Via:";
                        this.lstRoute.Font = this.myFont;
                        this.lstRoute.Location = new Point(this.lblCaption.Width, 0);
                        this.lstRoute.Size = new Size(this.cPanel.Width - this.lblCaption.Width - 34, 60);
                        this.btnPlus.Font = myBoldFont;
                        this.btnPlus.Location = new Point(this.lstRoute.Left + this.lstRoute.Width + 2, this.lstRoute.Top + 4);
                        this.btnPlus.Size = new Size(24, 20);
                        this.btnPlus.Text = "+";
                        this.btnMinus.Font = myBoldFont;
                        this.btnMinus.Location = new Point(this.btnPlus.Left, this.btnPlus.Top + this.btnPlus.Height + 4);
                        this.btnMinus.Size = new Size(24, 20);
                        this.btnMinus.Text = "-";

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.lstRoute);
                        this.cPanel.Controls.Add(this.btnPlus);
                        this.cPanel.Controls.Add(this.btnMinus);
                        this.cPanel.Height = 60;
                        this.cPanel.Location = this._Location;
                        this.btnPlus.Click += SelectAddAirportValue;
                        this.btnMinus.Click += SelectRemoveAirportValue;
                        break;
                    // A one-line box limited to 30 characters.
                    case "TEXT":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentText;
                        StackParentText = createCaptionLabel(ref this.lblCaption);
                        if (StackParentText != null)
                        {
                            this.cPanel.Controls.Add(StackParentText);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 20);
                        this.txtValue.MaxLength = 30;

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // MONEY and CURRENCY take free text; unlike POSINTEGER, nothing filters it
                    // before it reaches myValue.
                    case "MONEY":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentMoney;
                        StackParentMoney = createCaptionLabel(ref this.lblCaption);
                        if (StackParentMoney != null)
                        {
                            this.cPanel.Controls.Add(StackParentMoney);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 20);

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    case "CURRENCY":
                        this.lblCaption.Font = this.myFont;
                        this.lblCaption.ForeColor = Color.Black;
                        this.lblCaption.Location = new Point(0, 0);
                        this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                        this.lblCaption.Text = this.caption;
                        Control StackParentCurrency;
                        StackParentCurrency = createCaptionLabel(ref this.lblCaption);
                        if (StackParentCurrency != null)
                        {
                            this.cPanel.Controls.Add(StackParentCurrency);
                            this.lblCaption.Visible = false;
                        }
                        this.txtValue.Font = this.myFont;
                        this.txtValue.Location = new Point(0, this.lblCaption.Height);
                        this.txtValue.Size = new Size(this.cPanel.Width, 20);

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.lblCaption);
                        this.cPanel.Controls.Add(this.txtValue);
                        this.cPanel.Location = this._Location;
                        this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    // The check box carries the caption itself. createCaptionLabel still runs on
                    // lblCaption, but lblCaption is never added here; only a stacked panel would
                    // be. The value updates on Click, so user clicks change myValue, while setting
                    // Checked from SetControlValues leaves myValue as the string given to Value.
                    case "BOOL":
                        this.chkValue.Font = this.myFont;
                        this.chkValue.ForeColor = Color.Black;
                        this.chkValue.Location = new Point(0, 0);
                        this.chkValue.Size = new Size(this.cPanel.Width, 16);
                        this.chkValue.Text = this.caption;
                        Control StackParentBool;
                        StackParentBool = createCaptionLabel(ref this.lblCaption);
                        if (StackParentBool != null)
                        {
                            this.cPanel.Controls.Add(StackParentBool);
                            this.lblCaption.Visible = false;
                        }

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.chkValue);
                        this.cPanel.Location = this._Location;
                        this.chkValue.Click += new EventHandler(ReturnBoolValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    case "BOOLEAN":
                        this.chkValue.Font = this.myFont;
                        this.chkValue.ForeColor = Color.Black;
                        this.chkValue.Location = new Point(0, 0);
                        this.chkValue.Size = new Size(this.cPanel.Width, 16);
                        this.chkValue.Text = this.caption;
                        Control StackParentBoolean;
                        StackParentBoolean = createCaptionLabel(ref this.lblCaption);
                        if (StackParentBoolean != null)
                        {
                            this.cPanel.Controls.Add(StackParentBoolean);
                            this.lblCaption.Visible = false;
                        }

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.chkValue);
                        this.cPanel.Location = this._Location;
                        this.chkValue.Click += new EventHandler(ReturnBoolValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    case "YESNO":
                        this.chkValue.Font = this.myFont;
                        this.chkValue.ForeColor = Color.Black;
                        this.chkValue.Location = new Point(0, 0);
                        this.chkValue.Size = new Size(this.cPanel.Width, 16);
                        this.chkValue.Text = this.caption;
                        Control StackParentYesno;
                        StackParentYesno = createCaptionLabel(ref this.lblCaption);
                        if (StackParentYesno != null)
                        {
                            this.cPanel.Controls.Add(StackParentYesno);
                            this.lblCaption.Visible = false;
                        }

                        this.cPanel.BackColor = Color.White;
                        this.cPanel.Controls.Add(this.chkValue);
                        this.cPanel.Location = this._Location;
                        this.chkValue.Click += new EventHandler(ReturnBoolValues);
                        foreach (Control gCtrl in this.cPanel.Controls)
                            maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                        this.cPanel.Height = maxBottom + 1;
                        break;
                    default:
                        // Names starting with "STEXT" get a one-line text box. Any other unknown
                        // name shows only its caption, and SetControlValues then writes the value
                        // into that caption. A name shorter than five characters makes Substring
                        // throw; the catch shows the message and the method returns null.
                        if (_NameOfCustomData.ToUpper().Substring(0, 5) == "STEXT")
                        {
                            this.lblCaption.Font = this.myFont;
                            this.lblCaption.ForeColor = Color.Black;
                            this.lblCaption.Location = new Point(0, 0);
                            this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                            this.lblCaption.Text = this.caption;
                            Control StackParentStext;
                            StackParentStext = createCaptionLabel(ref this.lblCaption);
                            if (StackParentStext != null)
                            {
                                this.cPanel.Controls.Add(StackParentStext);
                                this.lblCaption.Visible = false;
                            }
                            this.txtValue.Font = this.myFont;
                            this.txtValue.Location = new Point(0, this.lblCaption.Height);
                            this.txtValue.Size = new Size(this.cPanel.Width, 20);

                            // Digits after the prefix set the length limit. Example: "STEXT40"
                            // gives the text "40", and MaxLength becomes 40. FilterNumeric takes
                            // its argument by ref, so the second call works on a fresh Substring.
                            // A result of zero or less, or the bare name "STEXT", leaves the
                            // default MaxLength.
                            if (_NameOfCustomData.Length > 5)
                            {
                                string _num = _NameOfCustomData.Substring(5);
                                if (CommonFunctions.FilterNumeric(ref _num) > 0)
                                {
                                    string _maxLen = _NameOfCustomData.Substring(5);
                                    this.txtValue.MaxLength = (int)Math.Round(CommonFunctions.FilterNumeric(ref _maxLen));
                                }
                            }
                            this.cPanel.BackColor = Color.White;
                            this.cPanel.Controls.Add(this.lblCaption);
                            this.cPanel.Controls.Add(this.txtValue);
                            this.cPanel.Location = this._Location;
                            this.txtValue.TextChanged += new EventHandler(ReturnTextValues);
                            foreach (Control gCtrl in this.cPanel.Controls)
                                maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                            this.cPanel.Height = maxBottom + 1;
                        }
                        else
                        {
                            this.lblCaption.Font = this.myFont;
                            this.lblCaption.ForeColor = Color.Black;
                            this.lblCaption.Location = new Point(0, 0);
                            this.lblCaption.Size = new Size(this.cPanel.Width, 16);
                            this.lblCaption.Text = this.caption;
                            Control StackParentDefault;
                            StackParentDefault = createCaptionLabel(ref this.lblCaption);
                            if (StackParentDefault != null)
                            {
                                this.cPanel.Controls.Add(StackParentDefault);
                                this.lblCaption.Visible = false;
                            }

                            this.cPanel.BackColor = Color.White;
                            this.cPanel.Controls.Add(this.lblCaption);
                            this.cPanel.Location = this._Location;
                            foreach (Control gCtrl in this.cPanel.Controls)
                                maxBottom = Math.Max(maxBottom, gCtrl.Bottom);
                            this.cPanel.Height = maxBottom + 1;
                        }
                        break;
                }
                // p is assigned only after the switch completes, so an exception anywhere above
                // returns null.
                p = this.cPanel;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return p;
        }
        /// <summary>
        /// Breaks the label's current text into lines with TransparentLabel.createStrings, using
        /// the label width and the main form's graphics. If there is more than one line, it returns
        /// a panel of stacked one-line labels and leaves mainLabel as tall as the stack with its
        /// text cleared. A single line restores the caption and returns null. Because mainLabel is
        /// passed by ref as lblCaption, its new height moves the controls DisplayBox places below
        /// it.
        /// </summary>
        private Control createCaptionLabel(ref Label mainLabel)
        {
            Label StackCaption;
            Graphics g = InternalFunctions.MainForm.CreateGraphics();
            int cellHeight;
            int Ypos;
            string[] StackListText = TransparentLabel.createStrings(mainLabel.Text, myFont, mainLabel.Width, g);
            mainLabel.Font = myFont;
            mainLabel.ForeColor = Color.Black;
            mainLabel.Location = new Point(0, 0);

            if (StackListText.Length > 1)
            {
                // The height of every line comes from the first line's measured height, and lines
                // are one pixel apart. Example: three lines with cellHeight 13 are placed at y 0,
                // 14 and 28; Ypos ends at 42, so mainLabel.Height becomes 41, and the stacked
                // panel takes that size at (0,0).
                SizeF rtn = g.MeasureString(StackListText[0], myFont);
                cellHeight = (int)Math.Round(rtn.Height);
                mainLabel.Text = "";
                Ypos = 0;

                Panel StackParent = new Panel();
                foreach (string StackText in StackListText)
                {
                    StackCaption = new Label();
                    StackCaption.Font = mainLabel.Font;
                    StackCaption.ForeColor = mainLabel.ForeColor;
                    StackCaption.Size = new Size(mainLabel.Width, cellHeight);
                    StackCaption.Text = StackText;
                    StackCaption.Location = new Point(0, Ypos);
                    Ypos += cellHeight + 1;
                    StackParent.Controls.Add(StackCaption);
                }
                mainLabel.Height = Ypos - 1;
                StackParent.Size = mainLabel.Size;
                StackParent.Location = mainLabel.Location;
                return StackParent;
            }
            else
            {
                // The single-line path sets the text back from the caption field and keeps the
                // label's height, so DisplayBox shows lblCaption itself.
                mainLabel.Text = caption;
                return null;
            }

        }
        #endregion
        #region Custom Dialog Communication

        /// <summary>
        /// Sets the first flag when the field name exactly equals a type letter ("D" or "N") + an
        /// engine code + a suffix from aPilotType, and sets the second flag for "ME". That covers 2
        /// × 2 × 6 = 24 names. Examples: "DSEP1" gives single, "NMECOPILOT" gives multi, and
        /// "dsep1" or any other name gives neither. Both flags are cleared first, so values from an
        /// earlier call never carry over.
        /// </summary>
        public static void MultiSingleEngine(string pFieldName, ref bool pIsSingleEngineField, ref bool pIsMultiEngineField)
        {
            pIsSingleEngineField = false;
            pIsMultiEngineField = false;
            string[] aType = { "D", "N" };
            string[] aEngine = { "SE", "ME" };
            string[] aPilotType = { "DUAL", "P2", "PICUS", "COPILOT", "INCOMMAND", "P1" };
            int t;
            int e;
            int p;
            for (t = 0; t <= 1; t++)
            {
                for (e = 0; e <= 1; e++)
                {
                    // LBound and UBound give 0 and 5 for the six suffixes.
                    for (p = Information.LBound(aPilotType, 1); p <= Information.UBound(aPilotType, 1); p++)
                    {
                        if (pFieldName == aType[t] + aEngine[e] + aPilotType[p])
                        {
                            pIsSingleEngineField = e == 0;
                            pIsMultiEngineField = e == 1;
                            return;
                        }
                    }
                }
            }
        }
        private void selectACReg(object sender, EventArgs e)
        {
            // The previous selection id is cleared before the dialog is shown.
            InternalFunctions.MainForm.frmSelectAC.selectedACID = 0;
            bool isMultiEngineField = false, isSingleEngineField = false;
            if (InternalFunctions.MainForm.frmSelectAC.ShowDialog() == DialogResult.OK)
            {
                this.lReadonlyValue.Text = InternalFunctions.MainForm.frmSelectAC.selectedACTitle;
                // myValue is set directly rather than through Value, so SetControlValues does not
                // run for this field; the label shows the dialog's title text.
                this.myValue = InternalFunctions.MainForm.frmSelectAC.selectedACID.ToString();
                // The type field is set through Value, which runs its ACTYPE lookup, and its label
                // is then replaced with the dialog's type title. That field must already be laid
                // out, or its lReadonlyValue is null.
                InternalFunctions.customDataField[InternalFunctions.IdxAcType].Value = InternalFunctions.MainForm.frmSelectAC.selectedACTypeID.ToString();
                InternalFunctions.customDataField[InternalFunctions.IdxAcType].lReadonlyValue.Text = InternalFunctions.MainForm.frmSelectAC.selectedACTypeTitle;

                // Only fields that MultiSingleEngine recognises change visibility. Taken together,
                // the branches show a field when its engine class matches the selected engine and
                // hide it otherwise. Each PanelBox read also runs that field's DisplayBox again.
                foreach (Dallatix.CustomDataTypes.CustDataType customDT in InternalFunctions.customDataField)
                {
                    MultiSingleEngine(customDT.FieldName, ref isSingleEngineField, ref isMultiEngineField);
                    if (isSingleEngineField | isMultiEngineField)
                    {
                        if (InternalFunctions.MainForm.frmSelectAC.selectedEngineIsSingle & isSingleEngineField)
                        {
                            customDT.PanelBox.Visible = true;
                        }
                        else if (InternalFunctions.MainForm.frmSelectAC.selectedEngineIsSingle & !isSingleEngineField)
                        {
                            customDT.PanelBox.Visible = false;
                        }
                        else if (!InternalFunctions.MainForm.frmSelectAC.selectedEngineIsSingle & isSingleEngineField)
                        {
                            customDT.PanelBox.Visible = false;
                        }
                        else if (!InternalFunctions.MainForm.frmSelectAC.selectedEngineIsSingle & isMultiEngineField)
                        {
                            customDT.PanelBox.Visible = true;
                        }
                        else
                        {
                            customDT.PanelBox.Visible = true;
                        }
                    }
                }
            }
            // The shared dialog's DialogResult is set back to None after each use, whether or not
            // OK was chosen.
            InternalFunctions.MainForm.frmSelectAC.DialogResult = DialogResult.None;
        }
        private void selectACPerson(object sender, EventArgs e)
        {
            // A numeric current value is handed to the dialog as its starting selection; anything
            // else is passed as "".
            if (Value != "" && Information.IsNumeric(Value))
                InternalFunctions.MainForm.frmSelectPerson.selectedPersonID = Value;
            else
                InternalFunctions.MainForm.frmSelectPerson.selectedPersonID = "";

            if (InternalFunctions.MainForm.frmSelectPerson.ShowDialog() == DialogResult.OK)
            {
                // The wait cursor is shown only while the chosen person is cached and rebound. The
                // default cursor is restored at the end on both paths.
                Cursor.Current = Cursors.WaitCursor;
                string selectedPersonId = InternalFunctions.MainForm.frmSelectPerson.selectedPersonID;
                // The chosen id is written to the field's cache first and the combo is then
                // rebound to the refreshed table, so the new person is in the list before
                // SelectedValue picks it.
                InternalFunctions.MainForm.updateCacheItem(field_name, selectedPersonId);
                cmbMyValues.DataSource = InternalFunctions.MainForm.getPersonCacheTempTable(field_name);
                cmbMyValues.SelectedValue = selectedPersonId;
                myValue = selectedPersonId;
            }
            InternalFunctions.MainForm.frmSelectPerson.DialogResult = DialogResult.None;
            GC.Collect();
            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Copies the picked entry into the overlaid text box; the box's TextChanged handler then
        /// stores it in myValue.
        /// </summary>
        private void SelectCacheValue(object sender, EventArgs e)
        {
            this.txtValue.Text = this.cmbMyValues.Text;
        }
        /// <summary>
        /// Appends the picked entry with "~", the same separator the route value uses. Example:
        /// text "A" plus the pick "B" gives "A~B".
        /// </summary>
        private void SelectRouteViaValue(object sender, EventArgs e)
        {
            if (this.txtValue.Text.Length > 0)
            {
                this.txtValue.Text = this.txtValue.Text + "~" + this.cmbMyValues.Text;
            }
            else
            {
                this.txtValue.Text = this.cmbMyValues.Text;
            }
        }
        /// <summary>
        /// Replaces the text with the value Copy_Values returns for this field's Idx. The text
        /// box's TextChanged handler then filters and stores it.
        /// </summary>
        private void Copy_PrevTextValue(object sender, EventArgs e)
        {
            string _value;
            _value = InternalFunctions.Copy_Values(this.Idx);
            this.txtValue.Text = _value;
        }
        /// <summary>
        /// An empty string from Get_AirportValues means nothing was chosen. A non-empty value is
        /// added to the list and myValue is rebuilt from all entries.
        /// </summary>
        private void SelectAddAirportValue(object sender, EventArgs e)
        {
            string _value;
            _value = InternalFunctions.Get_AirportValues(this.Idx);
            if (_value != "")
            {
                this.lstRoute.Items.Add(_value);
                this.ReturnRouteViaValues();
            }

        }
        /// <summary>
        /// SelectedIndex -1 means no entry is selected, and nothing happens. Otherwise the selected
        /// entry is removed and myValue is rebuilt.
        /// </summary>
        private void SelectRemoveAirportValue(object sender, EventArgs e)
        {
            if (this.lstRoute.SelectedIndex > -1)
            {
                this.lstRoute.Items.RemoveAt(this.lstRoute.SelectedIndex);
                this.ReturnRouteViaValues();
            }
        }
        private void SelectAirportValue(object sender, EventArgs e)
        {
            string _value;
            _value = InternalFunctions.Get_AirportValues(this.Idx);
            if (_value != string.Empty)
            {
                this.txtValue.Text = _value;
            }
        }
        /// <summary>
        /// Passes this field's Idx and its current Value to Get_CalcValues. A non-empty result
        /// replaces the text, where ReturnPosIntValues filters it.
        /// </summary>
        private void SelectCalcValue(object sender, EventArgs e)
        {
            string _value;
            _value = InternalFunctions.Get_CalcValues(this.Idx, this.Value);
            if (_value != string.Empty)
            {
                this.txtValue.Text = _value;
            }
        }
        private void ShowHideArrow(bool _value)
        {
            if (_value)
            {
                this.btnValue.Visible = true;
            }
            else
            {
                this.btnValue.Visible = false;
            }
        }
        /// <summary>
        /// Looks up the typed text in acreg_actype.txt, with columns "AcReg" and "AcType". For each
        /// row whose first column matches exactly (a binary, case-sensitive compare), it passes
        /// that row's type to InternalFunctions.SetAcTypefromCache, so duplicates call it more than
        /// once. Any exception is discarded.
        /// </summary>
        private void AutoFillAcType(object sender, EventArgs e)
        {
            try
            {
                string[] cache_values;
                DataTable dt;
                string textfile;
                if (this.txtValue.Text.Trim() != "")
                {
                    textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "acreg_actype.txt");
                    cache_values = new string[2];
                    cache_values.SetValue("AcReg", 0);
                    cache_values.SetValue("AcType", 1);
                    dt = new DataTable();
                    dt = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                    int MyLoopTo2 = dt.Rows.Count - 1;
                    {
                        for (int j = 0; j <= MyLoopTo2; j++)
                        {
                            if (Microsoft.VisualBasic.CompilerServices.ObjectType.ObjTst(dt.Rows[j][0], this.txtValue.Text, false) == 0)
                            {
                                InternalFunctions.SetAcTypefromCache(System.Convert.ToString(dt.Rows[j][1]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Takes a "reg|type" string from AcTypeAcRegValues and looks the reg up in
        /// acreg_actype.txt through a view sorted on "AcReg". If the reg is missing, it appends
        /// "reg|type". If found, it rewrites the record at the row's first column with "reg|" plus
        /// the current text box contents. Any exception, including a string without "|", is
        /// discarded.
        /// </summary>
        private void WriteCombination_AcTypeAcReg(object sender, EventArgs e)
        {
            try
            {
                string[] cache_values;
                DataTable dt;
                string textfile;
                DataView dv;
                int RowIndex;
                object[] values;

                if (InternalFunctions.AcTypeAcRegValues() != "")
                {
                    textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "acreg_actype.txt");
                    cache_values = new string[2];
                    cache_values.SetValue("AcReg", 0);
                    cache_values.SetValue("AcType", 1);
                    values = new object[2];
                    values[0] = InternalFunctions.AcTypeAcRegValues().Split('|')[0];
                    values[1] = InternalFunctions.AcTypeAcRegValues().Split('|')[1];
                    dt = new DataTable();
                    dt = CommonFunctions.SplitCellsWithID(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(textfile)), cache_values);
                    dv = new DataView(dt);
                    dv.Sort = "AcReg";
                    RowIndex = dv.Find(values[0]);
                    if (RowIndex == -1)
                    {
                        if ((!Information.IsDBNull(values[0])) & (!Information.IsDBNull(values[1])))
                        {
                            CommonFunctions.WriteRecord(System.Convert.ToString(values[0]) + "|" + System.Convert.ToString(values[1]), textfile);
                        }

                    }
                    else
                    {
                        if ((!Information.IsDBNull(values[0])) & (!Information.IsDBNull(this.txtValue.Text)))
                        {
                            CommonFunctions.ReWriteRecord(Microsoft.VisualBasic.CompilerServices.IntegerType.FromObject(dv[RowIndex].Row[0]), System.Convert.ToString(values[0]) + "|" + this.txtValue.Text, textfile);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Runs when a cache-backed text box loses focus. If the trimmed text is not yet in the
        /// type's list, the text is appended to that type's cache file, and cmbMyValues is rebound
        /// and set to select the new entry.
        /// </summary>
        private void CacheText_LostFocus(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            dt = this.LoadInitialValues(this.custom_dataname);
            DataView dv = new DataView(dt);
            // DataView.Find searches the sort key, so the view must be sorted on "Value" before
            // the lookup.
            dv.Sort = "Value";
            object[] value = { this.txtValue.Text.Trim() };
            // The empty check uses the untrimmed text, so whitespace-only text passes and Find
            // then searches for "".
            if (this.txtValue.Text != "")
            {
                int rowIndex = dv.Find(value);
                if (rowIndex == -1)
                {
                    // The type name is matched case-sensitively here. For ROUTEVIA, or any name
                    // not listed, nothing is written.
                    switch (this.custom_dataname)
                    {
                        case "ACTYPE":
                            string textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "actype.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }
                            break;
                        case "ACREG":
                            textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "acreg.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }
                            break;
                        case "ACREGISTRATION":
                            textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "acreg.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }
                            break;
                        case "PERSON":
                            textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "person.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }

                            break;
                        case "AIRPORT":

                            textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "airport.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }
                            break;
                        case "SIMULATORTYPE":
                            textfile = System.IO.Path.Combine(CommonFunctions.cache_path, "simulatortype.txt");
                            if (CommonFunctions.WriteRecord(System.Convert.ToString(value[0]), textfile))
                            {
                                this.cmbMyValues.DataSource = this.LoadInitialValues(this.custom_dataname);
                                this.cmbMyValues.DisplayMember = "Value";
                                this.cmbMyValues.ValueMember = "Value";
                                this.cmbMyValues.SelectedValue = value[0];
                            }
                            break;

                        case "ROUTEVIA":
                            break;
                    }
                }
            }
        }
        #endregion
        #region Value Conversion and Updates
        /// <summary>
        /// Pushes a stored string into the controls of the current type and, for some types,
        /// normalises myValue. The switch matches custom_dataname as stored, so an upper-case name
        /// is needed. Any exception is shown in a message box together with the type name.
        /// </summary>
        private void SetControlValues(string _myVal)
        {
            try
            {
                DataView dv;
                switch (custom_dataname)
                {
                    case "DATE":
                        if (!Information.IsDBNull((_myVal)) && _myVal != string.Empty)
                        {
                            // Date strings go straight to the picker; other text is read as a day
                            // count from 1900-01-01. Example: "31" gives 1 Feb 1900. Empty text
                            // gives today. Either way, myValue is then recomputed as a day count,
                            // so "1900-01-11" is stored as "10".
                            if (Information.IsDate(this.myValue))
                            {
                                this.dt_picker.Value = System.Convert.ToDateTime(_myVal);
                            }
                            else
                            {
                                DateTime dt1 = new DateTime(1900, 1, 1);
                                this.dt_picker.Value = dt1.AddDays(System.Convert.ToInt32(_myVal));
                            }
                        }
                        else
                        {
                            this.dt_picker.Value = Microsoft.VisualBasic.DateAndTime.Today;
                        }
                        // DateDiff with DateInterval.Day counts whole days between the two dates.
                        // The week arguments matter only for week intervals.
                        this.myValue = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Day, new DateTime(1900, 1, 1), this.dt_picker.Value.Date, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1).ToString();
                        break;
                    case "FLIGHTDATE":
                        if (!Information.IsDBNull((_myVal)) && _myVal != string.Empty)
                        {
                            // As with DATE, a value that is not a date string is taken as a day
                            // count from the base date.
                            if (Information.IsDate(this.myValue))
                            {
                                this.dt_picker.Value = System.Convert.ToDateTime(_myVal);
                            }
                            else
                            {
                                DateTime dt1 = new DateTime(1900, 1, 1);
                                this.dt_picker.Value = dt1.AddDays(System.Convert.ToInt32(_myVal));
                            }
                        }
                        else
                        {
                            this.dt_picker.Value = Microsoft.VisualBasic.DateAndTime.Today;
                        }
                        this.myValue = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Day, new DateTime(1900, 1, 1), this.dt_picker.Value.Date, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1).ToString();
                        break;
                    case "ACTYPE":
                        // A numeric id is looked up by primary key in the "aircrafttypes" table.
                        // If no row matches, dr is null and the exception ends in the message box.
                        // Empty or non-numeric input clears both the value and the label.
                        if (_myVal != "" && Information.IsNumeric(_myVal))
                        {
                            this.myValue = _myVal;
                            DataRow dr = frmMainMenu.dsDatas.Tables["aircrafttypes"].Rows.Find(_myVal);
                            this.lReadonlyValue.Text = System.Convert.ToString(dr["model"]);
                            // The label shows the parent row's "manufacturer" from the
                            // "man2actypes" relation, a space, and the type's "model".
                            var dr2 = dr.GetParentRow("man2actypes");
                            this.lReadonlyValue.Text = System.Convert.ToString(dr2["manufacturer"] + " " + this.lReadonlyValue.Text);
                        }
                        else
                        {
                            this.myValue = "";
                            this.lReadonlyValue.Text = "";
                        }
                        break;
                    case "ACREGISTRATION":
                    case "ACREG":
                        // A numeric id is looked up by primary key in the "aircraft" table, and
                        // the label shows its "registration" column. A missing row throws into the
                        // message box. Empty or non-numeric input clears the field.
                        if (_myVal != "" && Information.IsNumeric(_myVal))
                        {
                            DataRow acRow = frmMainMenu.dsDatas.Tables["aircraft"].Rows.Find(_myVal);
                            myValue = _myVal;
                            this.lReadonlyValue.Text = System.Convert.ToString(acRow["registration"]);
                        }
                        else
                        {
                            this.myValue = "";
                            this.lReadonlyValue.Text = "";
                        }
                        break;
                    case "PERSON":

                        // Accepts only numeric ids. The id is first looked for among this field's
                        // cache rows; if it is not there, the person's row is looked up and
                        // inserted into the combo's table.
                        if (!Information.IsDBNull(_myVal) && (_myVal) != string.Empty && Information.IsNumeric(_myVal))
                        {
                            dv = new DataView(frmMainMenu.dsDatas.Tables["cache"]);
                            // Single quotes are doubled in both values so that a quote inside the
                            // field name or the id cannot break the filter expression.
                            dv.RowFilter = "cachefield like '" + (this.field_name ?? "").Replace("'", "''") + "' and cachevalue='" + _myVal.Replace("'", "''") + "'";

                            if (dv.Count > 0)
                            {
                                cmbMyValues.SelectedValue = _myVal;
                                this.myValue = _myVal;
                            }
                            else
                            {
                                DataRow pPersonDetail = frmMainMenu.dsDatas.Tables["persons"].Rows.Find(_myVal);
                                if (pPersonDetail != null)
                                {
                                    // This relies on DisplayBox having bound cmbMyValues to a
                                    // DataTable. The new row is inserted at position 1, right
                                    // after the table's first row.
                                    DataTable cacheTable = (DataTable)cmbMyValues.DataSource;
                                    DataRow personRow = cacheTable.NewRow();
                                    InternalFunctions.MainForm.fillPersonCacheTempRow(pPersonDetail, ref personRow);
                                    cacheTable.Rows.InsertAt(personRow, 1);
                                    this.myValue = _myVal;
                                }
                                else
                                {
                                    CommonFunctions.LogWrite("load definitions", "1519", "Did not found person#" + _myVal + " info. leaving empty");
                                    this.myValue = "";
                                    cmbMyValues.SelectedIndex = 0;
                                }
                            }
                            // Whichever branch ran above, myValue ends up equal to _myVal here.
                            this.myValue = _myVal;
                        }
                        else
                        {
                            this.myValue = "";
                            cmbMyValues.SelectedIndex = 0;
                        }
                        break;
                    case "HOPCAPACITY":
                        // Selects the combo entry whose ID equals the string, for example "3". The
                        // combo's change handler then stores the selection.
                        if (!Information.IsDBNull(_myVal))
                        {
                            cmbMyValues.SelectedValue = _myVal;
                        }
                        break;
                    case "TRTESTRENREV":
                        if (!Information.IsDBNull(_myVal))
                        {
                            cmbMyValues.SelectedValue = _myVal;
                        }
                        break;
                    case "LAUNCHTYPE":
                        if (!Information.IsDBNull(_myVal))
                        {
                            cmbMyValues.SelectedValue = _myVal;
                        }
                        break;
                    // The text goes into the text box, and its TextChanged handler copies it into
                    // myValue.
                    case "AIRPORT":
                        cmbMyValues.SelectedIndex = -1;
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "TIME":
                        if (!Information.IsDBNull(_myVal))
                        {
                            // A TIME value is expected as "HH:MM TAG", with ':' at index 2 and a
                            // space at index 5. Example: "07:45 Z" selects 07, 45 and Z. "07:45"
                            // without a tag selects a blank tag. Other strings, including "",
                            // reset the combos.
                            if (_myVal.Length >= 5 && _myVal.Substring(2, 1) == ":" && (_myVal.Length == 5 || _myVal.Substring(5, 1) == " "))
                            {
                                this.cmbHr.SelectedItem = _myVal.Substring(0, 2);
                                this.cmbMin.SelectedItem = _myVal.Substring(3, 2);
                                this.cmbTag.SelectedItem = _myVal.Length > 5 ? _myVal.Substring(6) : "";
                            }
                            else
                            {
                                this.cmbHr.SelectedIndex = 0;
                                this.cmbMin.SelectedIndex = 0;
                                this.cmbTag.SelectedIndex = 0;
                            }
                        }
                        break;
                    case "TIMEOFDAY":
                        if (!Information.IsDBNull(_myVal) && _myVal.Length > 2)
                        {
                            // TIMEOFDAY accepts "HH:MM" with or without a tag, which is read from
                            // index 6 on. Example: "23:10" leaves the tag combo as it was, and
                            // "23:10 UTC" also selects UTC. Text of one or two characters, such as
                            // the ": " ReturnTimeValues stores for a blank time, counts as empty.
                            if (_myVal.Substring(2, 1) == ":")
                            {
                                this.cmbHr.SelectedItem = _myVal.Substring(0, 2);
                                this.cmbMin.SelectedItem = _myVal.Substring(3, 2);
                                if (_myVal.Length > 5)
                                    this.cmbTag.SelectedItem = _myVal.Substring(6);
                            }
                            else
                            {
                                this.cmbHr.SelectedIndex = 0;
                                this.cmbMin.SelectedIndex = 0;
                                this.cmbTag.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            this.cmbHr.SelectedIndex = 0;
                            this.cmbMin.SelectedIndex = 0;
                            this.cmbTag.SelectedIndex = 0;
                            this.pTimeTotal.Visible = false;
                            this.pTimeTotal.Text = "";
                        }
                        break;
                    case "POSINTEGER":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "FLIGHTTIME":
                        if (!Information.IsDBNull(_myVal))
                        {
                            try
                            {
                                // Rebuilds "h:m" with the culture's time separator and a two-digit
                                // minute. Example: "1:5" becomes "1:05" when the separator is ":".
                                // Text without ":" has no second element; the exception is
                                // discarded and the text is used unchanged, so "90" stays "90".
                                string[] _myArr = Strings.Split(_myVal, ":", -1, CompareMethod.Binary);
                                _myVal = _myArr[0] + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator + Strings.Format(Microsoft.VisualBasic.CompilerServices.IntegerType.FromString(_myArr[1]), "00");
                            }
                            catch (Exception ex)
                            {
                            }
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "SIMULATORTYPE":
                        this.cmbMyValues.SelectedIndex = -1;
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "COMMENT":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "COMMENTS":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = CommonFunctions.ReplaceControlChars(_myVal);
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "MEMO":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "NOTE":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "ROUTEVIA":
                        // A null value is turned into "" and trimmed, so it clears the list.
                        _myVal = (_myVal ?? string.Empty).Trim();
                        if (Information.IsDBNull(_myVal))
                        {
                            this.lstRoute.Items.Clear();
                        }
                        else if (_myVal == string.Empty)
                        {
                            this.lstRoute.Items.Clear();
                        }
                        else if (_myVal != "")
                        {
                            int j = 0;
                            // The stored route is split on "~", the same separator
                            // ReturnRouteViaValues joins with. Example: "A~B~C" adds three
                            // entries. A non-empty value replaces the items already in the list.
                            this.lstRoute.Items.Clear();
                            for (j = 0; j <= (Strings.Split(_myVal, "~", -1, CompareMethod.Binary).Length - 1); j++)
                            {
                                this.lstRoute.Items.Add(_myVal.Split('~')[j]);
                            }
                        }
                        break;
                    case "TEXT":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "MONEY":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "CURRENCY":
                        if (!Information.IsDBNull(_myVal))
                        {
                            this.txtValue.Text = _myVal;
                        }
                        else
                        {
                            this.txtValue.Text = "";
                        }
                        break;
                    case "BOOL":
                        // Convert.ToBoolean accepts "True" or "False" in any letter case and maps
                        // null to false. Any other text, including "", throws FormatException,
                        // which ends in the message box.
                        this.chkValue.Checked = System.Convert.ToBoolean(_myVal);
                        break;
                    case "BOOLEAN":
                        this.chkValue.Checked = System.Convert.ToBoolean(_myVal);
                        break;
                    case "YESNO":
                        this.chkValue.Checked = System.Convert.ToBoolean(_myVal);
                        break;
                    default:
                        // STEXT names fill their text box. Any other unknown name writes the value
                        // into the caption label, which is the only control that layout shows.
                        if (this.custom_dataname.ToUpper().Substring(0, 5) == "STEXT")
                        {
                            if (!Information.IsDBNull(_myVal))
                            {
                                this.txtValue.Text = _myVal;
                            }
                            else
                            {
                                this.txtValue.Text = "";
                            }
                        }
                        else
                        {
                            this.lblCaption.Text = _myVal;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Invalid Value  for Custom DataType: " + this.custom_dataname + ex.Message);
            }
        }
        /// <summary>
        /// Shared by every text-box type: the raw text becomes the value without any conversion.
        /// </summary>
        private void ReturnTextValues(object sender, EventArgs e)
        {
            this.myValue = this.txtValue.Text;
        }
        /// <summary>
        /// Convert.ToString turns a null SelectedValue, meaning no selection, into "".
        /// </summary>
        private void ReturnComboValues(object sender, EventArgs e)
        {
            this.myValue = System.Convert.ToString(this.cmbMyValues.SelectedValue);
        }
        /// <summary>
        /// Filters the text through PositiveIntegerText and stores the result. If the filter
        /// changes the text, assigning it raises TextChanged again, and this handler runs once more
        /// on the filtered text.
        /// </summary>
        private void ReturnPosIntValues(object sender, EventArgs e)
        {
            this.txtValue.Text = CommonFunctions.PositiveIntegerText(this.txtValue.Text);
            this.myValue = this.txtValue.Text;
        }
        /// <summary>
        /// Same pattern as ReturnPosIntValues, but with CommonFunctions.NumericText as the filter.
        /// </summary>
        private void ReturnFlightTimeValues(object sender, EventArgs e)
        {
            this.txtValue.Text = CommonFunctions.NumericText(this.txtValue.Text);
            this.myValue = this.txtValue.Text;
        }
        /// <summary>
        /// Stores "True" or "False", the same strings SetControlValues parses and the BOOL lists
        /// contain.
        /// </summary>
        private void ReturnBoolValues(object sender, EventArgs e)
        {
            this.myValue = System.Convert.ToString(this.chkValue.Checked);
        }
        /// <summary>
        /// Example: 1 Mar 1900 is stored as "59" (31 days of January plus 28 of February). This is
        /// the same count DATE and FLIGHTDATE store in SetControlValues.
        /// </summary>
        private void ReturnDateValues(object sender, EventArgs e)
        {
            this.myValue = System.Convert.ToString(Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Day, new DateTime(1900, 1, 1), this.dt_picker.Value.Date, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
        }
        /// <summary>
        /// An event-signature wrapper around ReturnRouteViaValues.
        /// </summary>
        private void ReturnRouteValues(object sender, EventArgs e)
        {
            this.ReturnRouteViaValues();
        }
        /// <summary>
        /// Joins the list entries with "~" and drops the leading separator. Example: entries A and
        /// B build "~A~B", which is stored as "A~B". An empty list gives "".
        /// </summary>
        private void ReturnRouteViaValues()
        {
            this.myValue = "";
            int MyLoopTo2 = (this.lstRoute.Items.Count - 1);
            {
                for (int j = 0; j <= MyLoopTo2; j++)
                {
                    this.myValue = System.Convert.ToString((this.myValue + "~") + this.lstRoute.Items[j]);
                }
            }

            this.myValue = this.myValue.Length > 0 ? this.myValue.Substring(1) : "";
        }
        /// <summary>
        /// When an hour or a minute is set, any blank part becomes "00" and a blank tag is trimmed
        /// away. Examples: "07", blank, blank gives "07:00"; blank, "30", "PM" gives "00:30 PM".
        /// When both hour and minute are blank, the raw parts are joined instead, so a lone tag Z
        /// gives ": Z" and all blanks give ": ".
        /// </summary>
        private void ReturnTimeValues(object sender, EventArgs e)
        {
            string _val;
            if (this.cmbHr.Text.Trim() != "" | this.cmbMin.Text.Trim() != "")
            {
                if (this.cmbHr.Text.Trim() == "")
                {
                    _val = "00";
                }
                else
                {
                    _val = this.cmbHr.Text.Trim();
                }
                if (this.cmbMin.Text.Trim() == "")
                {
                    _val = _val + ":" + "00";
                }
                else
                {
                    _val = _val + ":" + this.cmbMin.Text.Trim();
                }
                _val = (_val + " " + this.cmbTag.Text).Trim();
            }
            else
            {
                _val = this.cmbHr.Text + ":" + this.cmbMin.Text + " " + this.cmbTag.Text;
            }

            this.myValue = System.Convert.ToString(_val);
            // For the six start and end field names, CalcFlightTotalTime receives this field after
            // every change, so totals follow edits to either end.
            if (this.field_name == "ARRIVALTIME" | this.field_name == "DEPARTURETIME" | this.field_name == "BLOCKTIMEOFF" | this.field_name == "BLOCKTIMEON" | this.field_name == "DUTYTIMESTART" | this.field_name == "DUTYTIMEFINISH")
            {
                InternalFunctions.CalcFlightTotalTime(this);
            }
        }
        /// <summary>
        /// Copies the button's text into the total field chosen by this field's name: arrival and
        /// departure map to Flight, block off and on to Block, duty start and finish to Duty. The
        /// copy goes through Value, so the target's SetControlValues formats it. Other names do
        /// nothing.
        /// </summary>
        private void PlaceTotalTimeValue(object sender, EventArgs e)
        {
            switch (this.field_name)
            {
                case "ARRIVALTIME":
                case "DEPARTURETIME":
                    int index = Convert.ToInt32(InternalFunctions.MainForm.DetailsForm.sTotalFieldsIndexes[timeSpanType.Flight]);
                    InternalFunctions.customDataField[index].Value = this.pTimeTotal.Text;
                    break;
                case "BLOCKTIMEOFF":
                case "BLOCKTIMEON":
                    index = Convert.ToInt32(InternalFunctions.MainForm.DetailsForm.sTotalFieldsIndexes[timeSpanType.Block]);
                    InternalFunctions.customDataField[index].Value = this.pTimeTotal.Text;
                    break;
                case "DUTYTIMESTART":
                case "DUTYTIMEFINISH":
                    index = Convert.ToInt32(InternalFunctions.MainForm.DetailsForm.sTotalFieldsIndexes[timeSpanType.Duty]);
                    InternalFunctions.customDataField[index].Value = this.pTimeTotal.Text;
                    break;
            }
        }
        #endregion
        #region Variables
        /// <summary>
        /// Holds the whitespace-stripped name set through FieldName.
        /// </summary>
        private string field_name;
        private string custom_dataname;
        private string caption;
        private int PanelIdx;
        private int Idx;
        private Point _Location;
        private int _width;
        private int _height;
        private Dallatix.DateTimePickerControl.DateTimePicker _dt_picker;
        /// <summary>
        /// The setter is marked Synchronized, so it runs under a lock on this instance.
        /// </summary>
        private Dallatix.DateTimePickerControl.DateTimePicker dt_picker
        {
            get
            {
                return this._dt_picker;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._dt_picker = value;
            }
        }
        /// <summary>
        /// The string returned by Value. It is written by the Value setter, SetControlValues, every
        /// Return handler, and directly by selectACReg and selectACPerson.
        /// </summary>
        private string myValue;
        /// <summary>
        /// Defaults to false, so the copy arrow stays hidden unless ShowCopyArrow is set.
        /// </summary>
        private bool ShowArrowBox;
        /// <summary>
        /// The one panel that every layout fills and PanelBox returns.
        /// </summary>
        private Panel cPanel;
        private Label lblCaption;
        private ComboBox cmbMyValues;
        /// <summary>
        /// A single text box shared by every text-based type; each layout sets its size, MaxLength
        /// and multiline mode.
        /// </summary>
        private TextBox txtValue;
        private ListBox lstRoute;
        private CheckBox chkValue;
        /// <summary>
        /// The image loaded in the constructor and used as the background of btnValue.
        /// </summary>
        private Bitmap bitm;
        private PictureButton _btnValue;
        /// <summary>
        /// The copy-arrow button used by POSINTEGER and FLIGHTTIME. Its setter is Synchronized like
        /// the picker's.
        /// </summary>
        private PictureButton btnValue
        {
            get
            {
                return this._btnValue;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._btnValue = value;
            }
        }
        private Button btnExtend;
        private Button btnPlus;
        private Button btnMinus;
        private ComboBox cmbHr;
        private Label lblCol;
        private ComboBox cmbMin;
        private ComboBox cmbTag;
        private Label lblTime;
        private Label lblTotalTime;
/// <summary>
/// Internal, so code elsewhere in the assembly can reach the total-time button. Its backing field
/// is declared last, as _pTimeTotal.
/// </summary>
internal virtual Button pTimeTotal
        {
            get
            {
                return this._pTimeTotal;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._pTimeTotal = value;
            }
        }
        /// <summary>
        /// Created anew by the ACREG and PERSON layouts; it is null until one of them runs.
        /// </summary>
        private Button bSelect;
        /// <summary>
        /// Created by the ACTYPE and ACREG layouts. selectACReg also writes to this label on the
        /// type field, which is another instance, so that field must be laid out first.
        /// </summary>
        private Label lReadonlyValue;
        private Label lACTypeName;
        /// <summary>
        /// Internal fonts; createCaptionLabel measures and wraps the caption with myFont.
        /// </summary>
        internal Font myFont;
        internal Font myBoldFont;
        private Color myBgColor;
        /// <summary>
        /// A static, compiled pattern shared by all instances. \s already matches carriage returns
        /// and line feeds, so every run of whitespace is removed in one pass.
        /// </summary>
        private static Regex reCleaner = new Regex(@"(\s|\r|\n)+", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
        private Button _pTimeTotal;
        #endregion
    }
}
