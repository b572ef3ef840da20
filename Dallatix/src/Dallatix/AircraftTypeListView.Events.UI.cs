/*
 * Shows a manufacturer list and, for the chosen manufacturer or for the search text, a list of
 * aircraft types, either for browsing and editing or, once a selection receiver is set, for
 * picking a single type in a modal. The manufacturer list merges master manufacturers that have
 * master aircraft types with the user's own manufacturers that have aircraft types, and marks the
 * user's ones as editable. The first load runs on a thread-pool thread. Later script callbacks and
 * page links change the search text, selected manufacturer and toggles, then re-render the lists.
 * Editing opens AircraftTypeView modally with this view as its receiver, so AircraftTypeUpdated
 * reloads both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Dallatix.Core;
using Vici.CoolStorage;
using DataModels = Dallatix.Core.DataModels;


namespace Dallatix
{
    public class AircraftTypeListView : BaseWebView, IAircraftTypeUpdatedReceiver
    {
        private bool mInSelectMode;
        private IAircraftTypeSelectedReceiver mAircraftTypeSelectedReceiver;
        public IAircraftTypeSelectedReceiver AircraftTypeSelectedReceiver
        {
            set
            {
                mAircraftTypeSelectedReceiver = value;
                // Select mode is true exactly when a non-null receiver has been assigned.
                mInSelectMode = mAircraftTypeSelectedReceiver != null;
            }
        }
        public override string Url { get { return AssetHelper.AircraftTypeListViewUrl; } }
        public override string Path { get { return AssetHelper.AircraftTypeListViewPath; } }

        /// <summary>
        /// Row positions in this list are emitted as onclick arguments and read back by
        /// AircraftTypeList_ManufacturerListClicked, so every rebuild is followed by a re-render to
        /// keep indexes in step.
        /// </summary>
        private List<ManufacturerItem> mManufacturerList;

        /// <summary>
        /// When false, master manufacturers are limited to IsCommon=1.
        /// </summary>
        private bool mShowExpandedList = false;
        private bool mShowSecondaryType = false;
        private string mSelectedManufacturerName;
        private string mSearchText;

        public AircraftTypeListView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
           
        }

        public void AircraftTypeListView_Loaded()
        {
            ThreadPool.QueueUserWorkItem((v) =>
            {
                // Order matters: InitViewControls reads index 0 of the list built here, and
                // LoadAircraftTypeList needs the manufacturer it selects.
                LoadManufacturerList();
                InitViewControls();
                LoadAircraftTypeList();
            });
        }
      
        private void LoadManufacturerList()
        {
            InitManufacturerList();
            InsertManufacturerList();
        }

        private void InitManufacturerList()
        {
            CSFilter filter = new CSFilter();
            filter = mShowExpandedList ? filter.And("") : filter.And("IsCommon=1");
            CSList<DataModels.Ralrevia.MasterManufacturer>  tMasterManufacturers = DataModels.Ralrevia.MasterManufacturer.List().FilteredBy(filter);
            CSList<DataModels.Manufacturer> tManufacturers = DataModels.Manufacturer.List();
            mManufacturerList = new List<ManufacturerItem>();
            ManufacturerItem tItem;
            foreach (var tMasterManufacturer in tMasterManufacturers)
            {
                // Only masters with at least one master aircraft type are listed, initially as
                // non-editable.
                if (tMasterManufacturer.MasterAircraftTypes.CountFast > 0)
                {
                    tItem = new ManufacturerItem(tMasterManufacturer.Name, false);
                    mManufacturerList.Add(tItem);
                }
            }

            bool lIncluded;
            // User manufacturers are matched to listed masters by case-insensitive name; a match
            // marks the master entry editable instead of adding a duplicate, so "boeing" flags
            // "Boeing". Unmatched user manufacturers with at least one aircraft type are appended
            // as editable.
            for (int i = 0; i < tManufacturers.Count; i++)
            {
                lIncluded = false;
                for (int j = 0; j < mManufacturerList.Count; j++)
                {
                    if (tManufacturers[i].Name.ToLowerInvariant().Equals(mManufacturerList[j].Name.ToLowerInvariant()))
                    {
                        lIncluded = true;
                        mManufacturerList[j].IsEditable = true;
                    }
                }
                if (!lIncluded)
                {
                    if (tManufacturers[i].AircraftTypes.CountFast > 0)
                    {
                        tItem = new ManufacturerItem(tManufacturers[i].Name, true);
                        mManufacturerList.Add(tItem);
                    }
                }
            }


            // Ordering by !IsEditable puts editable entries first, because false sorts before
            // true, and then sorts by name; for example, editable "Cessna" comes before
            // non-editable "Airbus".
            mManufacturerList = mManufacturerList.OrderBy(m => !m.IsEditable).ThenBy(m => m.Name).ToList();
        }

        private void InsertManufacturerList()
        {
            StringBuilder manufacturersSb = new StringBuilder();
            for (int i = 0; i < mManufacturerList.Count; i++)
            {
                // Rows alternate even and odd, and the first row is highlighted to match
                // InitViewControls selecting index 0; non-editable rows also get an inline colour.
                string rowCssClass = (i % 2 == 0) ? "manufacturer_item even" : "manufacturer_item odd";
                rowCssClass += (i == 0) ? " highlighted" : "";
                var tExtraCss = mManufacturerList[i].IsEditable ? string.Empty : "style=\"color:#4d94db;\"";
                manufacturersSb.AppendFormat("<div class=\"{0}\" onclick=\"aircraftTypeListView_ManufacturerClicked($(this), {1});\" {2}>{3}</div>", rowCssClass, i, tExtraCss, mManufacturerList[i].Name);
            }
            
            
            CallJS("aircraftTypeList_InsertManufacturersList", new object[] { manufacturersSb.ToString() }, false);
        }

        void InitViewControls()
        {
            // Throws if the manufacturer list is empty.
            mSelectedManufacturerName = mManufacturerList[0].Name;
        }

        private void LoadAircraftTypeList()
        {
            string checkBoxLabel = string.Empty;
            // Search text takes over from the manufacturer: the selected name is cleared and the
            // checkbox label changes to describe the complete list.
            if (string.IsNullOrEmpty(mSearchText))
            {
                checkBoxLabel = string.Format("Show expanded/complete {0} aircraft type list", mSelectedManufacturerName);
            }
            else
            {
                mSelectedManufacturerName = string.Empty;
                checkBoxLabel = "Use complete aircraft type list (includes less common aircraft and variants)";
            }
            CallJS("AircraftTypeList_SetIncludeSecondaryTypesLabel", new object[] { checkBoxLabel }, false);
            string htmlRows = AircraftTypeListGenerator.GetAircraftTypeList(mSelectedManufacturerName, mSearchText, mShowSecondaryType);
            CallJS("aircraftTypeListView_InsertAircraftTypeList", new object[] { htmlRows }, false);
        }


      

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count != 0)
            {
                bool isMaster;

                switch (pActionType["ACTION"])
                {
                    case "SELECT":
                        // The type id is parsed with int.Parse, which throws on non-numeric input;
                        // ISMASTER must be exactly "TRUE" to count as master, and the modal closes
                        // after the receiver is told.
                        isMaster = pActionType["ISMASTER"].Equals("TRUE");
                        mAircraftTypeSelectedReceiver.AircraftTypeSelected(int.Parse(pActionType["TYPEID"]), isMaster);
                        CloseModal(true);
                        break;
                    case "EDIT":
                        EditSingleRecord(Convert.ToInt32(pActionType["TYPEID"]));
                        break;
                    case "ADDTYPE":
                        // Id 0 opens the editor for a new type and gives it the "Add" title.
                        EditSingleRecord(0);
                        break;
                    case "SUGGEST_AIRCRAFT_TYPE":
                        AppDelegate.Instance.OpenUrlInSystemBrowser("http://aircraft-data.example/AircraftTypeDataSuggest/");
                        break;
                }
            }
        }

        void EditSingleRecord(int pAircraftTypeId)
        {
            AircraftTypeView tView = new AircraftTypeView(CurrentWebForm, true);
            tView.AircraftTypeId = pAircraftTypeId;
            tView.AircraftTypeUpdatedReceiver = this;
            string lTitle = (pAircraftTypeId == 0) ? "Add new aircraft type" : "Edit aircraft type";
            tView.ShowModal(lTitle, 900, 500);
        }


        public void AircraftTypeListView_SearchTextChanged()
        {
            // Search text is only trimmed, not case-changed, before the list is reloaded.
            mSearchText = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            LoadAircraftTypeList();
        }

        public void AircraftTypeListView_Close()
        {
            CloseModal(true);
        }

        public void AircraftTypeList_ManufacturerListClicked()
        {
            // The parameter is the row index written into the onclick handler by
            // InsertManufacturerList.
            int lRecordId = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
            
            // The search is cleared both here and in the page so that LoadAircraftTypeList filters
            // by manufacturer again.
            mSearchText = string.Empty;
            CallJS("aircraftTypeList_SetSearchText", new object[] { mSearchText }, false);

            mSelectedManufacturerName = mManufacturerList[lRecordId].Name;
            CallJS("AircraftTypeList_SetIncludeSecondaryTypesLabel", new object[] { "Show expanded/complete " + mSelectedManufacturerName + " aircraft type list" }, false);
            LoadAircraftTypeList();

            string lLogo = Core.Ralrevia.RalreviaHelper.AirlineCompanyLogos.ForName(mSelectedManufacturerName, "MANUFACTURER");
            // A missing logo still triggers an insert with an empty string, which replaces any
            // previous manufacturer's logo.
            if (!string.IsNullOrWhiteSpace(lLogo))
            {
                string imageTag = string.Format("<img src=\"{0}\">", lLogo.ToFileUrl());
                CallJS("aircraftTypeList_InsertManufacturerLogo", new object[] { imageTag }, false);
            }
            else
            {
                CallJS("aircraftTypeList_InsertManufacturerLogo", new object[] { string.Empty }, false);
            }
        }

        public void AircraftTypeList_chkShowMostCommonManufacturersOnlyClicked()
        {
            // Rebuilds and re-renders the manufacturer list; the selected manufacturer name is
            // left unchanged.
            mShowExpandedList = !mShowExpandedList;
            InitManufacturerList();
            InsertManufacturerList();
        }

        public void AircraftTypeListView_aircraftTypeListIncludeSecondartTypes()
        {
            // Flips the flag passed to AircraftTypeListGenerator and reloads the type list.
            mShowSecondaryType = !mShowSecondaryType;
            LoadAircraftTypeList();
        }

        #region IAircraftTypeUpdatedReceiver Methods
        /// <summary>
        /// The updated id is ignored; both lists are rebuilt because the edit may add or rename a
        /// manufacturer, and the current selection and search are kept.
        /// </summary>
        public void AircraftTypeUpdated(int pAircraftTypeId)
        {
            LoadManufacturerList();
            LoadAircraftTypeList();
        }
        #endregion

        /// <summary>
        /// A manufacturer row: IsEditable is true for names that match one of the user's own
        /// manufacturers.
        /// </summary>
        class ManufacturerItem
        {
            private string mName;
            public string Name
            {
                get { return mName; }
                set { mName = value; }
            }

            private bool mIsEditable;
            public bool IsEditable
            {
                get { return mIsEditable; }
                set { mIsEditable = value; }
            }

            public ManufacturerItem(string pName, bool pIsEditable)
            {
                mName = pName;
                mIsEditable = pIsEditable;
            }
        }
    }
}
