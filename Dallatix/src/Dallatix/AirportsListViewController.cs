/*
 * Shows the airport logbook list as generated HTML in a WebView and turns clicks on that page into
 * app actions. AwakeFromNib wires the controls, then LoadAirportsList builds a table from two
 * lazily cached searches: local airports and exact identifier matches in the master database that
 * have no local airport yet. The table is written to a temporary file and loaded into the web
 * view. The nested AirportsListPolicyDelegate reads the query string of each navigation and calls
 * back into the controller to edit, delete, select, map or check rows. Any change that can alter
 * the results clears the caches before reloading.
 */
using System;
using System.Threading;

using System.Collections.Generic;
using System.Text;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

using TinyIoC;

using Vici.CoolStorage;

using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.MasterDatabase;

using Dallatix.Core;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Network;

namespace Dallatix
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name so the nib can create it.
	/// </summary>
	[MonoMac.Foundation.RegisterAttribute ("AirportsListViewController")]
	public class AirportsListViewController : ViewController, IAirportUpdatedReceiver, IMapUrlBuilderUI
	{
		/// <summary>
		/// Set in AwakeFromNib; the page is written to and loaded from this name inside the
		/// temporary root folder.
		/// </summary>
		private String mAirportsListFileName;
		private ApplicationData mApplicationData;
		/// <summary>
		/// Set by the policy delegate from any link carrying AIRPORTID; deleteDidEnd reads it to
		/// know which airport to delete.
		/// </summary>
		private int mCurrentAirportId;
	
		/// <summary>
		/// Changed only through the AirportSelectedReceiver setter; it is passed to the page
		/// generator and decides whether EditSingleRecord pushes this window onto ModalWindows.
		/// </summary>
		private bool mInSelectMode;
		private IAirportSelectedReceiver mAirportSelectedReceiver;
		/// <summary>
		/// Ids of checked rows, toggled by CHECKAIRPORT and CHECKALL links and emptied on every
		/// reload.
		/// </summary>
		private List<int> mListOfSelectedAirports;
		private AirportActionViewController mAirportActionViewController;
		private ProgressWindowController mProgressWindowController;	
		private HelpWindowController mHelpWindowController;
		private String mSearchString;

		/// <summary>
		/// Null means stale: the FilteredElements getter runs the search again on next read.
		/// </summary>
		private Airport.ListEntry[] mFilteredElements;
		/// <summary>
		/// Null means stale, as for mFilteredElements; filled by the ExactMatchesInMaster getter.
		/// </summary>
		private MasterAirport.ListEntry[] mExactMatchesInMaster;

		private AirportWindowController mAirportWindowController;

		private AirportsListPolicyDelegate mAirportsListPolicyDelegate;

		/// <summary>
		/// The index of each title is also its popup tag: tag 0 means no action, and other tags are
		/// cast to Airport.Action.
		/// </summary>
		private string[] mActionsTitles = new string[] {"--", "Delete Selected Airport(s)"};
		
		#region Constructors
		/// <summary>
		/// Each constructor runs Initialize, so the controller always starts outside select mode.
		/// </summary>
		public AirportsListViewController (IntPtr handle) : base (handle)
		{
			Initialize();
		}
		
		[Export ("initWithCoder:")]
		public AirportsListViewController (NSCoder coder) : base (coder)
		{
			Initialize();
		}
		
		/// <summary>
		/// Loads the AirportsListView nib from the main bundle.
		/// </summary>
		public AirportsListViewController()
            : base("AirportsListView", NSBundle.MainBundle)
		{
            Initialize();
		}
		
		/// <summary>
		/// Write-only; a non-null receiver turns select mode on and null turns it off.
		/// </summary>
		public IAirportSelectedReceiver AirportSelectedReceiver {
			set {
				mAirportSelectedReceiver = value;
				mInSelectMode = (mAirportSelectedReceiver != null);
			}
		}

		void Initialize()
		{
			this.mAirportSelectedReceiver = null;
			this.mInSelectMode =  false;			
		}
		
		
		/// <summary>
		/// Null becomes empty, and both caches are cleared so the next page build searches with the
		/// new text.
		/// </summary>
		private String SearchString{
			set {
				mSearchString = value ?? String.Empty;
				mFilteredElements =  null;
				mExactMatchesInMaster = null;
			}
		}

		
		/// <summary>
		/// Searches with the current text and the sort order given by the popup's selected index
		/// cast to OrderVariation, so puOrder must be connected before the first read.
		/// </summary>
		private Airport.ListEntry[] FilteredElements {
			get{
				if(mFilteredElements == null) {
					mFilteredElements = Airport.ListEntry.Search(mSearchString ?? String.Empty, (Airport.OrderVariation)puOrder.IndexOfSelectedItem);
				}
				return mFilteredElements;
			}
		}

		/// <summary>
		/// Finds master entries whose identifier matches the text exactly, then drops any already
		/// linked to a local airport. For example, three master matches with one already having a
		/// local airport leave two.
		/// </summary>
		private MasterAirport.ListEntry[] ExactMatchesInMaster {
			get {
				if(mExactMatchesInMaster == null){
					mExactMatchesInMaster = MasterAirport.ListEntry.SearchIdentifiersExact(mSearchString ?? String.Empty);
					if (mExactMatchesInMaster.Length > 0) {
						List<MasterAirport.ListEntry> mTempStorage = new List<MasterAirport.ListEntry>();
						for (int i = 0 ; i < mExactMatchesInMaster.Length ; i++) {
							if (Airport.ListEntry.GetByMasterAirportId(mExactMatchesInMaster[i].AIRPORTID) == null) {
								mTempStorage.Add(mExactMatchesInMaster[i]);
							}
						}
						mExactMatchesInMaster = mTempStorage.ToArray();
					}
				}
				return mExactMatchesInMaster;
			}
		}


		/// <summary>
		/// Hides the base View with a typed cast so callers get AirportsListView members.
		/// </summary>
		public AirportsListView View {
			get {
				return (AirportsListView)base.View;
			}
		}
		
		#endregion
		/// <summary>
		/// Order matters: the file name and ApplicationData must be set before LoadAirportsList
		/// writes the page, and InitViewControls creates the selection list that LoadAirportsList
		/// clears.
		/// </summary>
		public override void AwakeFromNib()
		{
			mAirportsListFileName = "airportsListPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			mProgressWindowController = new ProgressWindowController();
			SetFrameBounds();
			InitViewControls();
			InitPolicyDelegate();
			LoadAirportsList();
		}
	
		/// <summary>
		/// Sizes this view to fill the main view.
		/// </summary>
		private void SetFrameBounds() {
			this.View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}
		
		private void InitViewControls() {
		
        	// The delegate reloads the list on each change of the search text.
        	searchField.Delegate = new SearchDelegate(this);
			
			mHeaderImage.Image = ResourceHelper.AirportsListHeader;
			
			// Opening the editor with id 0 creates a new airport; it is queued to the thread pool,
			// delayed about 100 ms, and run back on the main thread because AppKit windows must be
			// driven from there.
			mAddNewAirportButton.Activated += delegate {
				ThreadPool.QueueUserWorkItem( delegate {
				    Thread.Sleep(100);
					InvokeOnMainThread(delegate{
						EditSingleRecord(0);
					});
				});
			};
			
			// Restores the sort order saved under the "AIRPORT" key; on change it saves the new
			// index and clears only the local cache, since the exact master matches do not depend
			// on order.
			puOrder.SelectItem(Setting.DefaultSortVariation["AIRPORT"]);
			puOrder.Activated += delegate(object sender, EventArgs e) {
				var mCaller =(NSPopUpButton)sender;				
				Setting.DefaultSortVariation["AIRPORT"] = mCaller.IndexOfSelectedItem;
				mFilteredElements = null;
				LoadAirportsList();				
			};
			
			// Fills the action popup so each item's tag equals its index in mActionsTitles.
			mPbActionForSelected.RemoveAllItems();
			for (int i=0 ;  (i < mActionsTitles.Length) ; i++) {
				mPbActionForSelected.AddItem(mActionsTitles[i]);
				mPbActionForSelected.ItemAtIndex(i).Tag = i;
			}
			
			// Tag 0 ("--") only shows an alert; any other tag replaces this view with the action
			// view, handing it an array of the selected ids taken at click time.
			mActionGoButton.Activated += delegate {
				if(mPbActionForSelected.SelectedTag != 0){
					NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window,this.View.Window);
					this.View.RemoveFromSuperview();
					mAirportActionViewController = new AirportActionViewController();
					mAirportActionViewController.SelectedAction = (Airport.Action)mPbActionForSelected.SelectedTag;
					mAirportActionViewController.ArrayOfSelectedAirports = mListOfSelectedAirports.ToArray();
					AppDelegate.SharedDelegate.MainView.AddSubview(mAirportActionViewController.View);
					NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
					mProgressWindowController.Window.OrderOut(this);
				}else{
					NSAlert mAlertMessage = new NSAlert();
					mAlertMessage.MessageText = string.Empty;
					mAlertMessage.InformativeText ="Please choose an action";
					mAlertMessage.AddButton("OK");
					mAlertMessage.AlertStyle = NSAlertStyle.Informational;	
					mAlertMessage.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);		
				}
			};
			
			// Created here, which is why InitViewControls must run before the first
			// LoadAirportsList.
			mListOfSelectedAirports = new List<int>();
			
			// The help button is shown only when there is help text to display.
			mHelpButton.Hidden = (RalreviaHelper.TextConstants.HELP_AIRPORTLIST_HTML == string.Empty);
			
			// Each click builds a new help window and runs it in a modal session.
			mHelpButton.Activated += delegate {
				mHelpWindowController = new HelpWindowController();
				mHelpWindowController.HelpCaption = "Airport List";
				mHelpWindowController.HelpText = RalreviaHelper.TextConstants.HELP_AIRPORTLIST_HTML ;
				mHelpWindowController.Window.Center();
				WindowHelper.RunModalSessionForWindow(mHelpWindowController.Window);
			};
		}
		
		/// <summary>
		/// Lets the controller intercept every navigation in the page, which is how link clicks
		/// become actions.
		/// </summary>
		private void InitPolicyDelegate() {
			mAirportsListPolicyDelegate = new AirportsListPolicyDelegate(this);
			wvAirportsList.PolicyDelegate = mAirportsListPolicyDelegate;
		}
		
		private void LoadAirportsList() {
			// The page is rebuilt with every box unchecked, so the selection starts empty again.
			mListOfSelectedAirports.Clear();
			// Reading FilteredElements and ExactMatchesInMaster here runs any search whose cache
			// was cleared, so the page always reflects the current text and order.
			var mAirportsTable = AirportsListGenerator.GetAirportsList(FilteredElements, ExactMatchesInMaster, mInSelectMode);
			WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(mAirportsTable));
			NSUrlRequest mUrlRequest = null;
			// If the file URL cannot be built, the request stays null and is passed to LoadRequest
			// as it is.
			try {
					mUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + @"/" + mAirportsListFileName));
			} catch (Exception) {
					mUrlRequest =null;
			}
			wvAirportsList.MainFrame.LoadRequest(mUrlRequest);
		}
		
		/// <summary>
		/// Overwrites the page file as UTF-8 on each reload.
		/// </summary>
		private void WriteHtmlContent(String pContent) {
			System.IO.File.WriteAllText(mApplicationData.TemporaryRootFolder + @"/" + mAirportsListFileName, pContent, System.Text.Encoding.UTF8);
		}
		
		/// <summary>
		/// Id 0 means a new airport; setting this controller as AirportUpdatedReceiver makes a save
		/// reload the list through AirportUpdated.
		/// </summary>
		private void EditSingleRecord(int pId) {
			mAirportWindowController = new AirportWindowController();
			mAirportWindowController.AirportUpdatedReceiver = this;
			mAirportWindowController.AirportId = pId;
			mAirportWindowController.IsNewAirport = (pId == 0 ? true: false);
			mAirportWindowController.Window.Center();
			mAirportWindowController.Window.MakeKeyAndOrderFront(this);
			// In select mode this list is itself in a modal window, so that window is pushed onto
			// ModalWindows before the editor's modal session starts.
			if (mInSelectMode == true) {
				AppDelegate.SharedDelegate.ModalWindows.Push(this.View.Window);
			}
			WindowHelper.RunModalSessionForWindow (mAirportWindowController.Window);
			
		}

		/// <summary>
		/// Shows a progress sheet while the map URL is built and opens it only if building
		/// succeeded. This controller is passed as the builder's UI, so DisplayMapUrlBuilderMessage
		/// can report problems.
		/// </summary>
		private void ShowMap (MapUrlBuilder.MapType pMapType, int pId) {
			NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window,AppDelegate.SharedDelegate.MWindowController.Window);
			MapUrlBuilder mMapUrlBuilder = new MapUrlBuilder(this);
			mMapUrlBuilder.BuildMapUrl(pMapType, pId);
			if (mMapUrlBuilder.IsMapUrlBuilded) {
				ApplicationHelper.OpenUrl(mMapUrlBuilder.MapUrl);
			}
			
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
			
		}

		
		#region Alert notification
		/// <summary>
		/// Asks for confirmation as a sheet on the parent window; the answer arrives in
		/// deleteDidEnd, which deletes mCurrentAirportId rather than using pID.
		/// </summary>
		public void ShowAlertNotification(String pMessage, String pButton1, String pButton2, Int32 pID){
			NSAlert mDialog = new NSAlert();
			mDialog.MessageText = pMessage;
			mDialog.AddButton(pButton1);
			mDialog.AddButton(pButton2);
			mDialog.AlertStyle = NSAlertStyle.Informational;
			String mSelector = "deleteDidEnd:returnCode:contextInfo:";
			mDialog.BeginSheet(this.ParentView.Window, this, new Selector(mSelector), IntPtr.Zero);
		}
		/// <summary>
		/// Exported so AppKit can call it by selector; 1000 is NSAlertFirstButtonReturn, the first
		/// button added, which is pButton1.
		/// </summary>
		[Export ("deleteDidEnd:returnCode:contextInfo:")]
		public void deleteDidEnd(MonoMac.AppKit.NSAlert alert, int returnCode, NSObject contextInfo) {
			if (returnCode == 1000) {
				string mInformativeText = Airport.DeleteAirportWithId(mCurrentAirportId);
				// A non-empty message means the delete was refused; it is shown after a 500 ms
				// delay, back on the main thread.
				if (!String.IsNullOrEmpty(mInformativeText)) {
					ThreadPool.QueueUserWorkItem(delegate{
						Thread.Sleep(500);
						InvokeOnMainThread(delegate{
							var mHostUnreachableAlert = new NSAlert();
							mHostUnreachableAlert.MessageText = "I'm sorry - I cannot delete this airport at this time because:";
							mHostUnreachableAlert.InformativeText = mInformativeText;
							mHostUnreachableAlert.BeginSheet(this.View.Window);
						});
					});
				}
				// Both caches are cleared because removing a local airport can bring its master
				// entry back into the exact matches.
				mFilteredElements = null;
				mExactMatchesInMaster = null;
				LoadAirportsList();
			}
		}
		
		#endregion
		
		#region IAirportUpdatedReceiver implementation
		/// <summary>
		/// Only the local cache is cleared; the master matches are kept as they were.
		/// </summary>
		public void AirportUpdated (int pAirportId) {
			mFilteredElements =  null;
			LoadAirportsList();
		}
		#endregion
		
		#region IMapUrlBuilderUI implementation
		/// <summary>
		/// Ends the progress sheet that ShowMap began before showing the message, then shows the
		/// alert after a 500 ms delay on the main thread.
		/// </summary>
		public void DisplayMapUrlBuilderMessage (string pMessage) {
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
			ThreadPool.QueueUserWorkItem(delegate{
				Thread.Sleep(500);
				InvokeOnMainThread(delegate{
					var mAlertMessage = new NSAlert();
					mAlertMessage.InformativeText = pMessage;
					mAlertMessage.MessageText = string.Empty;
					mAlertMessage.AddButton("OK");
					mAlertMessage.AlertStyle = NSAlertStyle.Informational;	
					mAlertMessage.BeginSheet(this.View.Window);
				});
			});
		}
		#endregion

		#region SearchDelegate
		public class SearchDelegate : NSTextFieldDelegate
		{
			private AirportsListViewController mAirportsListViewController;

			public SearchDelegate (AirportsListViewController pAirportsListViewController) {
				mAirportsListViewController = pAirportsListViewController;
			}

			/// <summary>
			/// Updates the search text, which clears both caches, then rebuilds the page.
			/// </summary>
			public override void Changed (NSNotification notification)
			{
				NSSearchField mSearchField = (NSSearchField)notification.Object;
				mAirportsListViewController.SearchString = mSearchField.StringValue;
				mAirportsListViewController.LoadAirportsList();
			}

		}
		#endregion
		
		#region AirportsListPolicyDelegate
		/// <summary>
		/// Each link on the page encodes a command as ACTION plus AIRPORTID in its query string;
		/// this delegate carries them out and then lets the navigation go ahead.
		/// </summary>
		public class AirportsListPolicyDelegate : WebPolicyDelegate
		{
			private AirportsListViewController mAirportsListViewController;
			
			private AirportSummaryWindowController mAirportSummaryWindowController;
			private WebWindowController mWebWindowController;

			public AirportsListPolicyDelegate(AirportsListViewController pAirportsListViewController) {
				mAirportsListViewController = pAirportsListViewController;
			}
		
			public override void DecidePolicyForNavigation (WebView webView, 
                                                NSDictionary actionInformation, 
                                                NSUrlRequest request, 
                                                WebFrame frame, 
                                                NSObject decisionToken)
			{
			    // Navigations with an empty query run no action but are still allowed.
			    Dictionary<string, string> mQuery = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
				if(mQuery.Count!=0){
					// Stored before dispatch so a later delete confirmation knows its target.
					if(mQuery.ContainsKey("AIRPORTID")){
						mAirportsListViewController.mCurrentAirportId = int.Parse(mQuery["AIRPORTID"]);
					}
					if (mQuery["ACTION"].Equals("EDIT")){
						mAirportsListViewController.EditSingleRecord(int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("DELETE")) {
						mAirportsListViewController.ShowAlertNotification("Are you sure you want to delete this airport","Delete","Cancel",int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("AIRINFO")){
						Airport mAirport = Airport.ReadSafe(int.Parse(mQuery["AIRPORTID"]));
						ApplicationHelper.OpenUrl("http://www.pilotnav.com/airports/"+mAirport.DisplayNameShort);
					} else if (mQuery["ACTION"].Equals("MASTERAIRINFO")){
						MasterAirport mMasterAirport = MasterAirport.ReadSafe(int.Parse(mQuery["AIRPORTID"]));
						ApplicationHelper.OpenUrl("http://www.pilotnav.com/airports/"+mMasterAirport.DisplayNameShort);
					} else if (mQuery["ACTION"].Equals("SELECTED")) {
						mAirportsListViewController.mAirportSelectedReceiver.AirportSelected(int.Parse(mQuery["AIRPORTID"]));
						mAirportsListViewController.ParentView.Window.PerformClose(mAirportsListViewController);
						NSApplication.SharedApplication.StopModal();
					} else if (mQuery["ACTION"].Equals("MASTERSELECTED")) {
						Airport mAirport =  Airport.FindOrCreateForMasterAirportId(int.Parse(mQuery["AIRPORTID"]));
						mAirport.Save();
						mAirportsListViewController.mAirportSelectedReceiver.AirportSelected(mAirport.ID);
						mAirportsListViewController.ParentView.Window.PerformClose(mAirportsListViewController);
						NSApplication.SharedApplication.StopModal();
					} else if (mQuery["ACTION"].Equals("SEELIST")){
						mAirportsListViewController.View.RemoveFromSuperview();
						Airport.ListEntry mListEntry = Airport.ListEntry.GetById(int.Parse(mQuery["AIRPORTID"]));
						AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(mListEntry);
						FlightsViewController mFlightsViewController = new FlightsViewController();
						mFlightsViewController.IsReloadLogbook = true;
						mFlightsViewController.MainView = AppDelegate.SharedDelegate.MainView;				
						AppDelegate.SharedDelegate.MainView.AddSubview(mFlightsViewController.View);
						mFlightsViewController.ReloadLogbook();
										
					} else if (mQuery["ACTION"].Equals("VIEWINGOOGLEMAPS")) {
						mAirportsListViewController.ShowMap(MapUrlBuilder.MapType.AIRPORT, int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("MASTERVIEWINGOOGLEMAPS")) {
						mAirportsListViewController.ShowMap(MapUrlBuilder.MapType.MASTERAIRPORT, int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("CHECKAIRPORT")) {
						// Toggles the id, so a second click on the same box removes it.
						int mId = int.Parse(mQuery["AIRPORTID"]);
						if(mAirportsListViewController.mListOfSelectedAirports.Contains(mId)){
							mAirportsListViewController.mListOfSelectedAirports.Remove(mId);
						}else{
							mAirportsListViewController.mListOfSelectedAirports.Add(mId);
						}
					} else if (mQuery["ACTION"].Equals("CHECKALL")) {
						// A value of "TRUE" in any case selects every row in FilteredElements; the
						// Contains check keeps ids unique. Any other value clears the selection.
						if (mQuery["CHECKVALUE"].ToUpperInvariant().Equals("TRUE")) {
							mAirportsListViewController.mListOfSelectedAirports.Clear();
							foreach (Airport.ListEntry mAirport in mAirportsListViewController.FilteredElements) {
								if (!mAirportsListViewController.mListOfSelectedAirports.Contains(mAirport.AIRPORTID)) {
									mAirportsListViewController.mListOfSelectedAirports.Add(mAirport.AIRPORTID);
								}
							}
						}else {
							mAirportsListViewController.mListOfSelectedAirports.Clear();
						}
					} else if (mQuery["ACTION"].Equals("SUMMARY")) {
						ShowSummaryForAirportId(int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("WEATHER")) {
						ShowWeatherForAirportId(int.Parse(mQuery["AIRPORTID"]));
					} else if (mQuery["ACTION"].Equals("MASTERWEATHER")) {
						ShowWeatherForAirportId(int.Parse(mQuery["AIRPORTID"]), true);
					} else if (mQuery["ACTION"].Equals("ADDMASTER")) {
						Airport mAirport =  Airport.FindOrCreateForMasterAirportId(int.Parse(mQuery["AIRPORTID"]));
						mAirport.Save();
						mAirportsListViewController.mFilteredElements = null;
						mAirportsListViewController.mExactMatchesInMaster = null;
						mAirportsListViewController.LoadAirportsList();
					}
				}
				DecisionUse(decisionToken);
			}
			
			/// <summary>
			/// Sends "use" to the decision listener so WebKit goes on with the navigation.
			/// </summary>
			public void DecisionUse(NSObject decisionToken) {
				if(decisionToken == null)
					throw new ArgumentNullException("token");
				Messaging.void_objc_msgSend(decisionToken.Handle,Selector.GetHandle("use"));
			}	
			
			/// <summary>
			/// Opens the summary for a local airport in its own modal session.
			/// </summary>
			private void ShowSummaryForAirportId (Int32 pId) {
				mAirportSummaryWindowController = new AirportSummaryWindowController();
				mAirportSummaryWindowController.AirportId = pId;
				mAirportSummaryWindowController.Window.Center();
				mAirportSummaryWindowController.Window.MakeKeyAndOrderFront(this);
				WindowHelper.RunModalSessionForWindow (mAirportSummaryWindowController.Window);
			}
			
			/// <summary>
			/// Shorthand for a local, not master, airport.
			/// </summary>
			private void ShowWeatherForAirportId (Int32 pId) {
				ShowWeatherForAirportId (pId, false);
			}
			
			/// <summary>
			/// Checks reachability first; if the host is reachable, it builds the weather URL from
			/// latitude, longitude and ICAO code of either the local or the master record and opens
			/// it modally.
			/// </summary>
			private void ShowWeatherForAirportId (Int32 pId, Boolean pIsMaster) {
				Reachability mReachable = TinyIoCContainer.Current.Resolve<Reachability>();
				if (mReachable.IsHostReachable("www.flightlogweb.example")) {
					String mUrlToOpen = String.Empty;
					if (pIsMaster == false) {
						var mAirport = Airport.ReadSafe(pId);
						mUrlToOpen = NetworkHelper.BuildPilotNavUrl(string.Format(@"WeatherReports.aspx?latitude={0}&longitude={1}&icaoid={2}",mAirport.LatitudeString, mAirport.LongitudeString, mAirport.IcaoCode));
					}else{
						var mMasterAirport = MasterAirport.ReadSafe(pId);
						mUrlToOpen = NetworkHelper.BuildPilotNavUrl(string.Format(@"WeatherReports.aspx?latitude={0}&longitude={1}&icaoid={2}",mMasterAirport.LatitudeString, mMasterAirport.LongitudeString, mMasterAirport.IcaoCode));
					}
					mWebWindowController = new WebWindowController();
					mWebWindowController.UrlToOpen = mUrlToOpen;
					mWebWindowController.Title = "Weather";
					mWebWindowController.Window.Center();
					mWebWindowController.Window.MakeKeyAndOrderFront(this);
					WindowHelper.RunModalSessionForWindow (mWebWindowController.Window);
				} else {
					NSAlert mHostUnreachableAlert = new NSAlert();
					mHostUnreachableAlert.MessageText = string.Empty;
					mHostUnreachableAlert.InformativeText = "Remote server is unreachable. Please check your network connection.";
					// Ends the sheet and hides the alert window when OK is pressed.
					mHostUnreachableAlert.AddButton("OK").Activated += delegate {
						NSApplication.SharedApplication.EndSheet(mHostUnreachableAlert.Window);							
						mHostUnreachableAlert.Window.OrderOut(null);
					};
					mHostUnreachableAlert.AlertStyle = NSAlertStyle.Informational;	
					mHostUnreachableAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);	
				}			
			}

		}
		#endregion
		
		#region View Outlets
		/// <summary>
		/// Outlets connected from the AirportsListView nib.
		/// </summary>
		[Outlet]
		MonoMac.AppKit.NSButton mHelpButton { get; set; }
		[Outlet]
		MonoMac.AppKit.NSSearchField searchField { get; set; }
		[Outlet]
		MonoMac.AppKit.NSImageView mHeaderImage { get; set; }
		[Outlet]
		MonoMac.WebKit.WebView wvAirportsList { get; set; }
		[Outlet]
		MonoMac.AppKit.NSPopUpButton puOrder { get; set; }
		[Outlet]
		MonoMac.AppKit.NSButton mAddNewAirportButton { get; set; }
		[Outlet]
		MonoMac.AppKit.NSButton mActionGoButton { get; set; }
		[Outlet]
		MonoMac.AppKit.NSPopUpButton mPbActionForSelected { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mHelpButton != null) {
				mHelpButton.Dispose ();
				mHelpButton = null;
			}
			if (searchField != null) {
				searchField.Dispose ();
				searchField = null;
			}
			if (mHeaderImage != null) {
				mHeaderImage.Dispose ();
				mHeaderImage = null;
			}
			if (wvAirportsList != null) {
				wvAirportsList.Dispose ();
				wvAirportsList = null;
			}
			if (puOrder != null) {
				puOrder.Dispose ();
				puOrder = null;
			}
			if (mAddNewAirportButton != null) {
				mAddNewAirportButton.Dispose ();
				mAddNewAirportButton = null;
			}
			if (mActionGoButton != null) {
				mActionGoButton.Dispose ();
				mActionGoButton = null;
			}
			if (mPbActionForSelected != null) {
				mPbActionForSelected.Dispose ();
				mPbActionForSelected = null;
			}
		}
		#endregion
	}
}
