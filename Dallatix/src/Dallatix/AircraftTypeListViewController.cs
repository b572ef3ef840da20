/*
 * Shows a window for choosing or editing aircraft types: a table of manufacturers on one side and
 * a WebKit view on the other, showing an HTML list of types. The manufacturer list is built from
 * the database's master and private manufacturer records, and the delegate classes in
 * TableViewDelegates.cs read it. Selecting a row, typing in the search field or toggling a
 * checkbox regenerates the HTML and writes it to a temporary file. The web view then reloads that
 * file, and its links route back through the policy delegate to select or edit a type.
 */
using System;
using System.Collections.Generic;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using System.IO;
using Dallatix.Core;
using System.Text;
using Dallatix.Core.Ralrevia;
using System.Linq;
using Vici.CoolStorage;
using Dallatix.Core.DataModels.Ralrevia;
using Dallatix.Core.DataModels;
using System.Threading;
using TinyIoC;

namespace Dallatix
{
    [Register ("AircraftTypeListViewController")]
    public partial class AircraftTypeListViewController : ViewController, IAircraftTypeUpdatedReceiver, IWindowCloseBehavior
    {
        #region Private Fields & Properties

        #region Fields
        /// <summary>
        /// Resolved in AwakeFromNib; its TemporaryRootFolder is where the generated HTML page is
        /// written and read back.
        /// </summary>
        private ApplicationData mApplicationData;
        /// <summary>
        /// Derived from the receiver setter, so when this flag is true the receiver is non-null.
        /// </summary>
        private bool mInSelectMode;
        private IAircraftTypeSelectedReceiver mAircraftTypeSelectedReceiver = null;
        private AircraftWindowController mAircraftWindowController;
        private List<ManufacturerItem> mManufacturerList;
        private ProgressWindowController mProgressWindowController;
        /// <summary>
        /// Set from outside; when true, a selection closes the whole window, and CloseWindow skips
        /// its own reporting and detaching.
        /// </summary>
        private bool mIsClosing = false;
        /// <summary>
        /// An empty value is passed to the list generator while a search is active, because
        /// LoadAircraftTypeList clears it whenever the search field has text.
        /// </summary>
        private string mSelectedManufacturerName;
        private  AircraftTypeViewController mAircraftTypeViewController;
        private AircraftTypeListPolicyDelegate mAircraftTypeListPolicyDelegate;
        private TableViewDelegate mTableViewDelegate;
        private TableDataSource mTableDataSource;
        private string mTypesListFileName = "";

        #endregion Fields

        #endregion Private Fields & Properties


        #region Constructors

        // Called when created from unmanaged code
        public AircraftTypeListViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public AircraftTypeListViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public AircraftTypeListViewController () : base ("AircraftTypeListView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        #endregion Constructors

        #region Public Properties

        public IAircraftTypeSelectedReceiver AircraftTypeSelectedReceiver
        {
            set
            {
                mAircraftTypeSelectedReceiver = value;
                // Assigning null turns select mode off again, so CloseWindow then only detaches
                // the view without reporting.
                mInSelectMode = (mAircraftTypeSelectedReceiver != null);
            }
        }

        public AircraftWindowController AircraftWindowController
        {
            get { return mAircraftWindowController; }
            set { mAircraftWindowController = value;}
        }

        public bool IsClosing
        {
            set { mIsClosing = value; }
        }

        #endregion Public Properties
     
        void Initialize ()
        {
        }

        #region Public Properties

        //strongly typed view accessor
        public new AircraftTypeListView View {
            get {
                return (AircraftTypeListView)base.View;
            }
        }

        #endregion Public Properties

        public override void AwakeFromNib()
        {
            // Must be set before any write or load of the page, since both build their path from
            // this name.
            this.mTypesListFileName = "typesListPage.html";
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            // The order below matters: the manufacturer list must exist before the table and the
            // view controls index into it. The file name and application data above must be ready
            // before the final load.
            StartGCWorkaround();
            InitViewsWindow();

            // create progress window
            InitProgressWindowController(); 

            InitManufacturerList();

            InitManufacturerTable();
            InitViewControls();

            InitPolicyDelegate();

            LoadAircraftTypeList();
        }

        #region Init Methods

        private void InitViewsWindow()
        {
            // Only acts if the window controller was assigned before the nib awoke; otherwise the
            // title and close behavior stay as they were.
            if (mAircraftWindowController != null)
            {
                mAircraftWindowController.Window.Title = "Select aircraft type";
                mAircraftWindowController.WindowCloseBehavior = this;
            }
        }

        private void InitProgressWindowController()
        {
            mProgressWindowController = new ProgressWindowController();
        }

        private void InitViewControls()
        {
            // Requires at least one manufacturer item; an empty list throws here. It mirrors the
            // row 0 that InitManufacturerTable selects.
            mSelectedManufacturerName = mManufacturerList[0].Name;
            var logoFile = RalreviaHelper.AirlineCompanyLogos.ForName(mManufacturerList[0].Name);
            mManufacturerLogo.Image = new NSImage (logoFile);
  
            searchField.Changed += (sender, args) => {
                LoadAircraftTypeList();
            };
            // The list is rebuilt and the table delegates are recreated, because
            // InitManufacturerList replaces the list object that the data source reads.
            mShowExpandedList.Activated += (sender, args) => { // refresh list of manufacturers
                InitManufacturerList();
                InitManufacturerTable();
            };
            mShowSecondaryType.Activated += (sender, args) => {
                LoadAircraftTypeList();
            };
        }

        private void InitPolicyDelegate()
        {
            mAircraftTypeListPolicyDelegate = new AircraftTypeListPolicyDelegate(this);
            vwTypeTable.PolicyDelegate = mAircraftTypeListPolicyDelegate;
        }

        private void StartGCWorkaround() // This prevents the items being garbage collected 
        {
            // The loop never exits, so one thread-pool thread stays busy touching the two outlets
            // once per second for the life of the process.
            ThreadPool.QueueUserWorkItem ((v) => {
                while (true)
                {
                    Thread.Sleep (1000);
                    vwTypeTable.ToString ();
                    mAddNewType.ToString ();
                }
            });
        }

        private void InitManufacturerList()
        {
            var masterManufacturers = CSObject<MasterManufacturer, int>.List();
            CSFilter filter = new CSFilter();
            // With the expanded checkbox off, only master rows with IsCommon=1 are kept; otherwise
            // an empty condition is applied.
            filter = (mShowExpandedList.State == NSCellStateValue.Off) ?
                filter.And("IsCommon=1") :
                filter.And("");
            masterManufacturers = masterManufacturers.FilteredBy(filter);

            var privateManufacturers = CSObject<Manufacturer, int>.List();
            mManufacturerList = new List<ManufacturerItem>();

            ManufacturerItem manufacturerItem;
            foreach (var master in masterManufacturers)
            {
                // Master manufacturers without any master aircraft types are left out; those kept
                // start as non-editable.
                if (master.MasterAircraftTypes.CountFast > 0)
                {
                    manufacturerItem = new ManufacturerItem(master.Name, false);
                    mManufacturerList.Add(manufacturerItem);
                }
            }

            for (var i = 0; i < privateManufacturers.Count; i++)
            {
                var isDuplicate = false;
                // Each name is compared case-insensitively against every item already in the list,
                // including private ones added earlier in this loop. Example: master "Boeing" and
                // private "boeing" yield one "Boeing" item, now marked editable.
                for (var j = 0; j < mManufacturerList.Count; j++)
                {
                    if (privateManufacturers[i].Name.ToLowerInvariant().Equals(mManufacturerList[j].Name.ToLowerInvariant()))
                    {
                        isDuplicate = true;
                        mManufacturerList[j].IsEditable = true;
                    }
                }
                // A private manufacturer gets its own editable item only if no name matched and it
                // has at least one aircraft type.
                if (!isDuplicate && privateManufacturers[i].AircraftTypes.CountFast > 0)
                {
                    manufacturerItem = new ManufacturerItem(privateManufacturers[i].Name, true);
                    mManufacturerList.Add(manufacturerItem);
                }
            }

            // Editable items come first because false sorts before true on !IsEditable; within
            // each group, items are ordered by name.
            mManufacturerList = mManufacturerList.OrderBy(m => !m.IsEditable).ThenBy(m => m.Name).ToList();
        }

        #endregion Init Methods


        #region Private Methods

        private void LoadAircraftTypeList()
        {
            // With no search text, the list is limited to the selected manufacturer; typing
            // anything drops that selection so the generator gets only the search text.
            if (string.IsNullOrEmpty(searchField.StringValue))
            {
                mShowSecondaryType.Title = "Show expanded/complete " + mSelectedManufacturerName + " aircraft type list";
            }
            else
            {
                mSelectedManufacturerName = string.Empty;
                mShowSecondaryType.Title = "Use complete aircraft type list (includes less common aircraft and variants)";
            }

            // The page has to be written before the request below loads it from the same path.
            WriteHtmlContent(AircraftTypeListGenerator.GetAircraftTypeList(mSelectedManufacturerName, searchField.StringValue, (mShowSecondaryType.State == NSCellStateValue.On) ? true : false));
            NSUrlRequest request = null;
            try
            {
                var path = mApplicationData.TemporaryRootFolder + "/" + mTypesListFileName;
                var url = NSUrl.FromFilename(path);
                request = NSUrlRequest.FromUrl(url);
            }
            catch (Exception)
            {
                // If building the URL fails, a null request is passed on to the web view's
                // LoadRequest.
                request = null;
            }
            vwTypeTable.MainFrame.LoadRequest(request);
        }

        private void WriteHtmlContent(string pContent)
        {
            var path = mApplicationData.TemporaryRootFolder + "/" + mTypesListFileName;
            File.WriteAllText(path, pContent, Encoding.UTF8);
        }

        private void EditSingleRecord(int pId)
        {
            // A fresh editor is created on every call; AddNewTypeButtonClicked passes 0 and HTML
            // EDIT links pass the clicked type id.
            mAircraftTypeViewController = new AircraftTypeViewController();
            mAircraftTypeViewController.AircraftTypeId = pId;
            mAircraftTypeViewController.AircraftTypeUpdatedReceiver = this;
            mAircraftTypeViewController.AircraftWindowController = mAircraftWindowController;

            // Hide this view, show the edit view
            View.Hidden = true;
            this.AircraftWindowController.AircraftView.AddSubview(mAircraftTypeViewController.View);
        }

        private void InitManufacturerTable()
        {
            mTableViewDelegate = new TableViewDelegate(this);
            mMasterManufacturerTable.Delegate = mTableViewDelegate;

            mTableDataSource = new TableDataSource(this);
            mMasterManufacturerTable.DataSource = mTableDataSource;
            mMasterManufacturerTable.SelectRow(0, false);
        }

        #endregion Private Methods

        #region Private Classes

        /// <summary>
        /// Holds one manufacturer row. IsEditable marks a name that also exists among the private
        /// manufacturers, and it controls sort order and row text color.
        /// </summary>
        private class ManufacturerItem
        {
            public ManufacturerItem(string pName, bool pIsEditable)
            {
                mName = pName;
                mIsEditable = pIsEditable;
            }

            private string mName;
            private bool mIsEditable;
            public string Name
            {
                set { mName = value; }
                get { return mName; }
            }

            public bool IsEditable
            {
                set { mIsEditable = value; }
                get { return mIsEditable; }
            }
        }

        #endregion Private Classes

        #region Event Handlers

        partial void AddNewTypeButtonClicked(NSObject sender)
        {
            EditSingleRecord(0);
        }

        #endregion Event Handlers

        #region Public Methods

        public void AircraftTypeUpdated(int pAircraftTypeId)
        {
            // The type id is not used here; the list view returns, reclaims the window's close
            // behavior from the editor and rebuilds its HTML.
            View.Hidden = false;
            mAircraftWindowController.Window.Title = "Select aircraft type";
            mAircraftWindowController.WindowCloseBehavior = this;

            // reload list

            LoadAircraftTypeList();
        }

        /// <summary>
        /// Closing by the user reports -1 to the receiver as "nothing chosen"; without a
        /// receiver the view is only detached.
        /// </summary>
        public void CloseWindow()
        {
            if (!mIsClosing) // close from the File > Close menu item, not by programming code
            {
                // The receiver is called with -1 and false before the view is removed from its
                // superview.
                if (mInSelectMode)
                    mAircraftTypeSelectedReceiver.AircraftTypeSelected(-1, false);
                View.RemoveFromSuperview();
            }
        }

        #endregion Public Methods
    }
}
