/*
 * Drives the airports list page. It searches the local airport table and the master airport
 * database for the current search text, sends both result sets to the page as JSON, and dispatches
 * the page's row and toolbar requests. Results are cached in mFilteredElements and
 * mExactMatchesInMaster. Changes that can alter a result set clear the matching field so that the
 * next LoadAirportsList recomputes it. When an IAirportSelectedReceiver is set, the view runs in
 * select mode: it hides the bulk-action controls and reports the chosen airport id before closing.
 * Otherwise, checked rows collect in mListOfSelectedAirports and are handed with the chosen action
 * to AirportActionView.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Newtonsoft.Json;

using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Earth;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;

using System.Linq;

namespace Dallatix
{
    public class AirportsListView : BaseWebView, IAirportUpdatedReceiver, IMapUrlBuilderUI, IReloadViewReceiver
    {

        #region Properties

        override public string Url 
        {
            get 
            { 
                return AssetHelper.AirportsListViewUrl;
            }
        }

        override public string Path 
        {
            get 
            { 
                return AssetHelper.AirportsListViewPath;
            }
        }
			
		#endregion

        #region Instance Variables

        /// <summary>
        /// Set from the AIRPORTID of the most recent request that carried one. Depending on the
        /// action, it names either a local airport or a master-database airport.
        /// FirstAlertButtonClicked deletes this id.
        /// </summary>
        private int mCurrentAirportId;
        /// <summary>
        /// True exactly when a non-null AirportSelectedReceiver has been set. It is passed to the
        /// list generator and hides the action controls.
        /// </summary>
        private bool mInSelectMode;

        private IAirportSelectedReceiver mAirportSelectedReceiver;

        /// <summary>
        /// Ids checked for a bulk action. A fresh list is created in InitAirportsAction on page
        /// load, so the CHECKAIRPORT, CHECKALL and GO requests rely on the page having loaded
        /// first.
        /// </summary>
        private List<int> mListOfSelectedAirports;

        /// <summary>
        /// Action chosen in the action control. A value of 0 means nothing is chosen, and
        /// ActionGoClicked refuses to proceed in that case.
        /// </summary>
        private Airport.Action mSelectedAction;

        private string mSearchString;

        /// <summary>
        /// Cached local search result. Null means stale; the next read of FilteredElements rebuilds
        /// it.
        /// </summary>
        private Airport.ListEntry[] mFilteredElements;

        /// <summary>
        /// Cached master matches not yet imported locally. Null means stale; the next read of
        /// ExactMatchesInMaster rebuilds it.
        /// </summary>
        private MasterAirport.ListEntry[] mExactMatchesInMaster;

        #endregion

        public AirportsListView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal)
        {

        }

        #region Public Methods

        public IAirportSelectedReceiver AirportSelectedReceiver
        {
            set 
            {
                mAirportSelectedReceiver = value;
                mInSelectMode = mAirportSelectedReceiver != null;
            }
        }

        public void ShowInMainView()
        {
            CallJS ("mainView_LoadAirportsListView");
            Show();
        }

        #endregion

        #region JS Interface		

        /// <summary>
        /// Stores null as an empty string and invalidates both caches, since both depend on the
        /// search text.
        /// </summary>
        private string SearchString { set {
                mSearchString = value ?? string.Empty;
                mFilteredElements = null;
                mExactMatchesInMaster = null;
            }
        }
			
        /// <summary>
        /// Lazily rebuilt after invalidation. The stored AIRPORT setting is read as an
        /// Airport.SortVariation. CountrySoloFirstSortByIsVisited is mapped to
        /// CountrySoloFirstSortByPreviousVisitTime, and every other value is cast to OrderVariation
        /// by number, so the two enums must share numeric values for those cases.
        /// </summary>
        private Airport.ListEntry[] FilteredElements {
			get {
				if (mFilteredElements == null)
                {
                    Airport.OrderVariation sortVariation;
                    if ((Airport.SortVariation)Setting.DefaultSortVariation["AIRPORT"] == Airport.SortVariation.CountrySoloFirstSortByIsVisited) 
                    {
                        sortVariation = Airport.OrderVariation.CountrySoloFirstSortByPreviousVisitTime;   
                    } else {
                        sortVariation = (Airport.OrderVariation)Setting.DefaultSortVariation["AIRPORT"];   
                    }   
                    mFilteredElements = Airport.ListEntry.Search(mSearchString ?? string.Empty, sortVariation, false);
                }
				
				return mFilteredElements;
			}
		}

        private MasterAirport.ListEntry[] ExactMatchesInMaster
        {
            get 
            {
                // Takes master airports whose identifiers match the search text exactly, then
                // drops any that already have a local airport linked through GetByMasterAirportId.
                // The page is thus offered only master entries that have not been imported.
                // Example: if two master airports match and one is already local, one entry
                // remains.
                if (mExactMatchesInMaster == null)
                {
                    mExactMatchesInMaster = MasterAirport.ListEntry.SearchIdentifiersExact(mSearchString ?? string.Empty);

                    if (mExactMatchesInMaster.Length > 0)
                    {
                        var filteredOnlyNew = new List<MasterAirport.ListEntry>();
                        for (int i = 0; i < mExactMatchesInMaster.Length; i++)
                        {
                            var possibleAirport = Airport.ListEntry.GetByMasterAirportId(mExactMatchesInMaster[i].AIRPORTID);
                            if (possibleAirport == null)
                            {
                                filteredOnlyNew.Add(mExactMatchesInMaster[i]);
                            }
                        }

                        mExactMatchesInMaster = filteredOnlyNew.ToArray();
                    }
                }

                return mExactMatchesInMaster;
            }
        }

        /// <summary>
        /// Called by the page once loaded. Controls are set first, then the list is inserted, then
        /// the issues banner is shown.
        /// </summary>
        public void AirportsListView_Loaded ()
        {
            InitViewControls();
            LoadAirportsList();

            InitAirportIssuesSection();
        }

        private void InitViewControls()
        {
            InitAirportsListOrderControl();
            InitAirportsAction();
        }

        public void LoadAirportsList()
        {
            // Reading the two properties here rebuilds any cleared cache. Callers therefore only
            // need to null the fields before calling this.
            var jsonString = AirportsListGenerator.GetAirportsList(FilteredElements, ExactMatchesInMaster, mInSelectMode);

            CallJS("airportsListView_InsertAirportsList", jsonString);
        }

        private void InitAirportIssuesSection()
        {
            // Sends the banner, button and sync-notice texts, followed by the issues-detected
            // setting as lowercase text for the script.
            CallJS("airportListView_InitAirportIssuesSection", 
                RalreviaHelper.TextConstants.AIRPORT_ISSUE_DETECTION_MESSAGE_FOUND, 
                RalreviaHelper.TextConstants.AIRPORT_ISSUE_DETECTION_BUTTON,
                RalreviaHelper.TextConstants.AIRPORT_ISSUE_DETECTION_SYNC_NOTICE,
                Setting.AIRPORT_ISSUES_DETECTED.ToString().ToLowerInvariant());
        }

        public void AirportsListView_OrderChanged ()
        {
            // The page passes the new order as its first parameter, and it becomes the stored
            // default. Only the local list is invalidated, because the master matches do not
            // depend on the sort order.
            var currentValue = Convert.ToInt32(CurrentWebForm.ParametersHolderArray [0].ToString ());
            Setting.DefaultSortVariation["AIRPORT"] = currentValue; 

            mFilteredElements = null;
            LoadAirportsList();
        }

        public void AirportsListView_ActionChanged ()
        {
            // The first page parameter is the numeric Airport.Action value.
            mSelectedAction = (Airport.Action)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
        }

        private void InitAirportsListOrderControl()
        {
            CallJS ("airportsListView_SetAirportsOrder", Setting.DefaultSortVariation["AIRPORT"]);
        }

        private void InitAirportsAction ()
        {
            // Checked ids are cleared each time the page loads.
            mListOfSelectedAirports = new List<int> ();

            if (mInSelectMode)
            {
                CallJS ("airportsListView_HideAirportsActionControls");
            }
        }

        public void AirportsListView_Close ()
        {
            CloseModal ();
        }


		/// <summary>
		/// Opens the airport editor as a modal, with this view as its AirportUpdatedReceiver so
		/// AirportUpdated can refresh the list. An id of 0 opens the editor with the "Add new
		/// airport" title.
		/// </summary>
		public void EditSingleRecord (int pAirportId)
		{									
            var airportEditView = new AirportView(CurrentWebForm, true);
			airportEditView.AirportId = pAirportId;

            airportEditView.AirportUpdatedReceiver = this;

            var title = pAirportId == 0 ? "Add new airport" : "Edit airport";

            airportEditView.ShowModal(title, 870, 510);
		}		

		public void AirportsListView_SearchTextTypingEnded ()
		{	
			// The trimmed text is compared with the current search, so repeated events with the
			// same text, or with only added outer spaces, do not rerun the search.
			string currentValue = CurrentWebForm.ParametersHolderArray [0].ToString ().Trim ();
            if (mSearchString != currentValue)
            {
                SearchString = currentValue;
                LoadAirportsList();
            }
		}
			        
        public void FirstAlertButtonClicked () 
        {
            // Reached after the DELETE confirmation. A non-empty return is the reason the deletion
            // was refused and is shown in a popup. Both caches are cleared either way, because a
            // deleted airport's master entry can qualify as a new master match again.
            string errorString = Airport.DeleteAirportWithId (mCurrentAirportId);

            if (!string.IsNullOrEmpty (errorString)) 
            {
				string infoString = string.Format("<b>I'm sorry - I cannot delete this airport at this time because:</b><br/>{0}", errorString);
				ShowPopup(infoString);
            }
            
			mFilteredElements = null;
			mExactMatchesInMaster = null;
			LoadAirportsList ();
        }

        public void HelpClicked()
        {
            new HelpView(CurrentWebForm, true) {
                HelpText = RalreviaHelper.TextConstants.HELP_AIRPORTLIST_HTML
            }.ShowModalSuccessTitle("Help - Airport List", 800, 444);
        }

        #endregion

        public override void ProcessRequest (Dictionary<string, string> pActionType)
		{												
            // When AIRPORTID is present it is stored before dispatch. Requests without it reuse
            // the id from an earlier request.
            if (pActionType.Count > 0)
            {
                if (pActionType.ContainsKey("AIRPORTID"))
                {
                    mCurrentAirportId = int.Parse(pActionType["AIRPORTID"]);
                }
                                
                switch (pActionType["ACTION"])
                {
                    case "SELECTED":
                        // The modal is closed whether or not a receiver is set.
                        if (mAirportSelectedReceiver != null) {
                            mAirportSelectedReceiver.AirportSelected (mCurrentAirportId);
                        }
                        
                        CloseModal ();
                        break;    
                    
                    case "NEW":
                        EditSingleRecord(0);
                        break;
                    
                    case "EDIT":
                        EditSingleRecord(mCurrentAirportId);
                        break;
                       
                    case "DELETE":
                        // Only asks for confirmation here; the deletion itself runs in
                        // FirstAlertButtonClicked.
                        ShowAlertNotification ("Dallatix", "Are you sure you want to delete this airport?", "Delete", "Cancel", ViewName);
                        break;

                    case "AIRINFO":
                    {
                        var airport = Airport.ReadSafe(mCurrentAirportId);
                        ApplicationHelper.OpenUrl(string.Format("{0}airports/{1}", "http://www.airport-directory.example/", airport.DisplayNameShort));
                    }
                    break;

                    case "MASTERAIRINFO":
                    {
                        // In the MASTER cases, mCurrentAirportId is a master-database id and is
                        // read from MasterAirport.
                        var airport = MasterAirport.ReadSafe(mCurrentAirportId);           
                        ApplicationHelper.OpenUrl(string.Format("{0}airports/{1}", "http://www.airport-directory.example/", airport.DisplayNameShort));
                    }
                    break;

                    case "VIEWINGOOGLEMAPS":
                        ShowMap(MapUrlBuilder.MapType.Airport, mCurrentAirportId);
                        break;
                    
                    case "MASTERVIEWINGOOGLEMAPS":
                        ShowMap(MapUrlBuilder.MapType.MasterAirport, mCurrentAirportId);
                        break;

                    case "VIEWINGOOGLEEARTH":
                        ShowMap(MapUrlBuilder.MapType.Airport, mCurrentAirportId, true);
                        break;
                    
                    case "MASTERVIEWINGOOGLEEARTH":
                        ShowMap(MapUrlBuilder.MapType.MasterAirport, mCurrentAirportId, true);
                        break;
                        
                    case "SEELIST":
                    {
                        // Builds a logbook filter from the flight field configurations of type
                        // AIRPORT or ROUTEVIA. Each departure, via or arrival field yields one
                        // entry, and other field names are dropped. For airport id 12 with all
                        // three fields configured, the string is [DEPARTURE=12,VIA=12,ARRIVAL=12].
                        // With none configured, an empty string is parsed.
                        var airportEntry = Airport.ListEntry.GetById(mCurrentAirportId);

                        if (airportEntry != null)
                        {
                            var jsonForOpeningTheLogbookForSelectedAirport = string.Empty;

                            var flightFieldConfigurationForAirport = FlightFieldConfiguration.List("TypeName='AIRPORT' OR TypeName='ROUTEVIA'").ToArray();
                            if (flightFieldConfigurationForAirport.Any())
                            {
                                var stuff = flightFieldConfigurationForAirport.Select(x => 
                                    {
                                        switch (x.FieldName)
                                        {
                                            case "DEPARTUREAIRPORT":
                                                return string.Format("DEPARTURE={0}", airportEntry.AIRPORTID);

                                            case "ROUTEVIA":
                                                return string.Format("VIA={0}", airportEntry.AIRPORTID);

                                            case "ARRIVALAIRPORT":
                                                return string.Format("ARRIVAL={0}", airportEntry.AIRPORTID);

                                            default:
                                                return string.Empty;
                                        }
                                    })
                                .Where(x => !string.IsNullOrWhiteSpace(x))
                                .ToArray();

                                jsonForOpeningTheLogbookForSelectedAirport = "[" + string.Join(",", stuff) + "]";
                            }

                            // The filter is parsed into the shared LogbookFilter instance before
                            // the flights view is opened, so the view picks it up.
                            LogbookFilter.Instance.Parse(jsonForOpeningTheLogbookForSelectedAirport);

                            ShowFlights();
                       }
                    }
                    break;
                        
                    case "WEATHER":
                        ShowWeatherForAirportId (mCurrentAirportId);
                        break;

                    case "MASTERWEATHER":
                        ShowWeatherForMasterAirportId (mCurrentAirportId);
                        break;
                        
                    case "MASTERSELECTED":
                    {
                        // Imports the master airport into the local table, or reuses an existing
                        // import. The receiver is given the local id, not the master id.
                        var airport = Airport.FindOrCreateForMasterAirportId(mCurrentAirportId);
                        airport.Save();
                        
                        if (mAirportSelectedReceiver != null) {
                            mAirportSelectedReceiver.AirportSelected (airport.ID);
                        }
                        
                        CloseModal ();
                    }
                    break;

                    case "SUMMARY":                
                        ShowSummaryForAirportId (mCurrentAirportId);
                        break;
                        
                    case "HELP":
                        HelpClicked ();
                        break;

                    case "CHECKAIRPORT":
                        // Toggles membership: an id already checked is removed, and any other id
                        // is added.
                        var currentAirportId = int.Parse(pActionType ["AIRPORTID"]);
                        if (mListOfSelectedAirports.Contains (currentAirportId)) {
                            mListOfSelectedAirports.Remove (currentAirportId);
                        } else {
                            mListOfSelectedAirports.Add (currentAirportId);
                        }
                        break;

                    case "CHECKALL":
                        // A CHECKVALUE of "true" (any case) replaces the selection with every row
                        // of the current local result; master-only rows are never included. Any
                        // other value clears the selection.
                        if (pActionType ["CHECKVALUE"].ToUpperInvariant ().Equals ("TRUE")) {
                            mListOfSelectedAirports.Clear ();
                            foreach (Airport.ListEntry item in FilteredElements) {
                                if (!mListOfSelectedAirports.Contains (item.AIRPORTID)) {
                                    mListOfSelectedAirports.Add (item.AIRPORTID);
                                }
                            }
                        } else {
                            mListOfSelectedAirports.Clear ();
                        }
                        break;

                    case "GO":
                        ActionGoClicked ();
                        break;

                    case "FIRSTALERTBUTTONCLICKED":
                        FirstAlertButtonClicked ();
                        break;

                    case "ADDMASTER":
                    {
                        // Both caches are cleared because the imported airport moves from the
                        // master matches into the local list.
                        var newAirport = Airport.FindOrCreateForMasterAirportId(mCurrentAirportId);
                        newAirport.Save();

                        mFilteredElements = null;
                        mExactMatchesInMaster = null;

                        LoadAirportsList();
                    }
                    break;                    

                    case "RESOLVEISSUES":                        
                        ApplicationHelper.OpenUrl_AirportList(this);                        
                        break;

                    case "AIRPORTREPORTS":
                        ApplicationHelper.OpenUrl_Printing("", true);
                        break;

                    case "AIRPORTCURRENCY":
                        ShowCurrencyHelp();
                        break;
                }
            }
		}
        /// <summary>
        /// The help HTML's ordered lists get the ulclass CSS class before display.
        /// </summary>
        private void ShowCurrencyHelp() {
            new HelpView(CurrentWebForm, true) {
                HelpText = RalreviaHelper.TextConstants.HELP_AIRPORTCURRENCY_HTML.Replace("<ol>", "<ol class=\"ulclass\">")
            }.ShowModalSuccessTitle(RalreviaHelper.TextConstants.HELP_AIRPORTCURRENCY_TITLE, 800, 444);
        }

        private void ShowMap(MapUrlBuilder.MapType pMapType, int pId, bool pIsEarth = false)
        {
            var googleEarthConfig = GoogleEarthConfiguration.Default;
            googleEarthConfig.IsForGoogleEarth = pIsEarth;
            // The builder is created with this view, which implements IMapUrlBuilderUI and shows
            // messages through DisplayMapUrlBuilderMessage. Nothing opens unless IsMapUrlBuilt is
            // true.
            var mapUrlBuilder = new MapUrlBuilder(this, googleEarthConfig);

            mapUrlBuilder.BuildMapUrl(pMapType, pId);

            if (mapUrlBuilder.IsMapUrlBuilt) 
            {
                if (pIsEarth)
                {
                    // Earth links are handed to the shell first (OpenUrlInSystemBrowser) so the
                    // registered handler deals with them. Map links go to the system browser.
                    AppDelegate.Instance.OpenUrlInSystemBrowser(mapUrlBuilder.MapUrl);
                }
                else // google maps
                {
                    // Appends embed and English-language parameters to the maps URL.
                    var url = string.Format ("{0}{1}", mapUrlBuilder.MapUrl, "&amp;output=embed&hl=en");
                    AppDelegate.Instance.OpenUrlInSystemBrowser (url);
                }

            }
        }

        private void ShowFlights ()
        {
            // The view is shown in the main area and then reloaded, so the logbook reflects the
            // filter parsed for SEELIST.
            var flightsView = new FlightsView (CurrentWebForm, false) {
                IsReloadLogbook = true
            };

            flightsView.ShowInMainView ();
            flightsView.ReloadLogbook ();
        }

        private void ShowWeatherForMasterAirportId (int pId)
        {
            ShowWeatherForAirportId (pId, true);
        }

        private void ShowWeatherForAirportId (int pId)
        {
            ShowWeatherForAirportId (pId, false);
        }

        private void ShowWeatherForAirportId (int pId, bool pIsMaster)
        {
            // The weather page opens only if the reachability check on the host succeeds;
            // otherwise a message is shown. pIsMaster selects whether pId is read from the master
            // table or the local table.
            if (TinyIoC.TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.pilot-records.example"))
            {
                var weatherUrl = string.Empty;

                if (pIsMaster) 
                {
                    var masterAirport = MasterAirport.ReadSafe(pId);

                    weatherUrl = NetworkHelper.BuildPilotNavUrl(string.Format ("WeatherReports.aspx?latitude={0}&longitude={1}&icaoid={2}", masterAirport.LatitudeString, masterAirport.LongitudeString, masterAirport.IcaoCode));
                } 
                else 
                {
                    var airport = Airport.ReadSafe(pId);
                    weatherUrl = NetworkHelper.BuildPilotNavUrl(string.Format ("WeatherReports.aspx?latitude={0}&longitude={1}&icaoid={2}", airport.LatitudeString, airport.LongitudeString, airport.IcaoCode));
                }

                ApplicationHelper.OpenUrl(weatherUrl);
            }
            else
            {
                ShowMessage("Dallatix", "Remote server is unreachable. Please check your network connection.");
            }
        }

        private void ShowSummaryForAirportId(int pId)
        {
            var airportSummaryView = new AirportSummaryView (CurrentWebForm, true);
            airportSummaryView.AirportId = pId;
            airportSummaryView.ShowModal ("Airport Summary", 500, 550);
        }

        private void ActionGoClicked() 
        {
            // Bulk actions need a chosen action. The current checked ids are copied into an array
            // for AirportActionView.
            if (mSelectedAction != 0) {
				var view = new AirportActionView (CurrentWebForm, false);
				view.ArrayOfSelectedAirports = mListOfSelectedAirports.ToArray ();
				view.SelectedAction = mSelectedAction;
				view.Show ();
			} else {
				ShowMessage ("Dallatix", "Please choose an action");
			}
        }

        public void DisplayMapUrlBuilderMessage (string pMessage)
        {
            ShowMessage("Dallatix", pMessage);
        }

        /// <summary>
        /// Only the local list is invalidated after an edit; the master matches stay cached.
        /// </summary>
        public void AirportUpdated(int pAirportId)
        {
            mFilteredElements = null;
            LoadAirportsList();
        }




        /// <summary>
        /// Rebuilds the local list and refreshes the issues banner, which can change on reload.
        /// </summary>
        public void Reload()
        {
            mFilteredElements = null;
            LoadAirportsList();
            InitAirportIssuesSection();
        }
    }
}
