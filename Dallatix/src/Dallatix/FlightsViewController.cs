/*
 * Shows the flight logbook as paged HTML in a WebView and turns clicks on the table's links into
 * native actions. LoadData is the central step: it recounts pages from mFlights, clamps
 * currentPage (where -1 means the last page), and refreshes the page label, navigation buttons and
 * page pop-up. It then fetches totals, writes the page's HTML to a file in the temporary folder
 * and loads that file. Toolbar buttons, the filter panel, the date picker and ReloadLogbook
 * replace mFlights or currentPage and then call LoadData. Link clicks reach LogbookPolicyDelegate,
 * which reads ACTION and XID from the link's query, stores XID in mCurrentFlightID, and then opens
 * an editor or window or shows a confirmation sheet whose exported callback acts on that stored
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using TinyIoC;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;


namespace Dallatix
{
	[MonoMac.Foundation.Register("FlightsViewController")]
	public partial class FlightsViewController : NSViewController, IFlightUpdatedReceiver, IMapUrlBuilderUI, IReloadLogbookReceiver
	{
		#region Constructors
		/// <summary>
		/// Every constructor path runs Initialize, so currentPage starts at -1 and mApplicationData
		/// is resolved before AwakeFromNib uses them.
		/// </summary>
		public FlightsViewController(IntPtr handle) : base(handle) {
			Initialize();
		}
		[Export("initWithCoder:")]
		public FlightsViewController(NSCoder coder) : base(coder) {
			Initialize();
		}
		public FlightsViewController() : base("FlightsView", NSBundle.MainBundle) {
			Initialize();
		}
		#endregion
		public NSView MainView {
			get { return mMainView; }
			set { mMainView = value; }
		}
		/// <summary>
		/// Width in points of the filter panel; the table is also moved 5 points further so there
		/// is a gap between the two.
		/// </summary>
		private const int FILTER_VIEW_WIDTH = 242;
		private NSView mMainView;

		/// <summary>
		/// Paging state recomputed by CalculateNumberOfPages on every LoadData; currentPage is
		/// zero-based and matches the tags of the page pop-up items.
		/// </summary>
		private int numberOfRecords;
		private int numberOfRecordsPerPage;
		private int numberOfPages;
		private int currentPage;
		/// <summary>
		/// Flight ID taken from the XID of the last clicked table link; the delete, copy and return
		/// callbacks and the documents and photos windows act on this value.
		/// </summary>
		private int mCurrentFlightID = 0;

		/// <summary>
		/// Flights behind the table, ordered and possibly filtered; replaced whenever the mode or
		/// the filter changes, and sliced per page in GenerateFlightTable.
		/// </summary>
		private CSList<Flight> mFlights;
		private string mLogbookFileName;
		private bool mIsFilterUsed = false;

		private bool mIsDatePickerHidden = true;
		private bool mIsPagesPickerHidden = true;

		private bool mIsFilterVisible;
		private LogbookFilterViewController mLogbookFilterViewController;

		/// <summary>
		/// Arrays from Flight.GetTotals: index 0 of its result, the totals on this page and index
		/// 2; they start empty so ClearTotals has nothing to loop over before the first
		/// CalculateTotals.
		/// </summary>
		private string[] mTopTotalValues;
		private string[] mBottomTotalValues;
		private string[] mTotalOnPage;

		private SyncWindowController mSyncWindowController;
		private ProgressWindowController mProgressWindowController;
		private FlightViewController mFlightViewController;
		private ApplicationData mApplicationData;
		private bool mIsReloadLogbook;

		private LogbookPolicyDelegate mLogbookPolicyDelegate;
		private LogbookWebUIDelegate mLogbookWebUIDelegate;

		/// <summary>
		/// Kept in a field so the alert outlives ShowAlertNotification until AppKit calls one of
		/// the exported DidEnd selectors.
		/// </summary>
		private NSAlert mNotificationAlert;


		/// <summary>
		/// Builds the order clause for ReloadLogbook from the logging settings; with duty times and
		/// block times on but departure times off it yields "FLIGHTDATE, DUTYTIMESTART,
		/// BLOCKTIMEOFF".
		/// </summary>
		private static string ConfiguredOrder {
			get {
				return "FLIGHTDATE" + (LogbookConfiguration.Instance.IsLoggingDutyStartFinish ? ", DUTYTIMESTART" : "") +
					(LogbookConfiguration.Instance.IsLoggingBlockOffOn ? ", BLOCKTIMEOFF" : "") +
						(LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime ? ", DEPARTURETIME" : "");
			}
		}

		/// <summary>
		/// Must be set before the view loads to take effect: AwakeFromNib then skips its initial
		/// LoadData, leaving ReloadLogbook to fill the table.
		/// </summary>
		public bool IsReloadLogbook { set { mIsReloadLogbook = value; } }

		private void Initialize() {
			// -1 makes SetCurrentPage pick the last page on the first LoadData.
			currentPage = -1;
			// Fixed file name, so each LoadData overwrites the same HTML file in the temporary
			// folder.
			mLogbookFileName = "currentLogbookPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
		}

		new public FlightsView View {
			get {
				return (FlightsView)base.View;
			}
		}

		/// <summary>
		/// Sizes the view to fill the main window's content, loads the unfiltered flights for the
		/// current mode, wires the web delegates and controls, and then shows the last page unless
		/// a reload was requested.
		/// </summary>
		public override void AwakeFromNib() {
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
			AppDelegate.SharedDelegate.MWindowController.InitMenuButtons();

			mTopTotalValues = new string[0];
			mBottomTotalValues = new string[0];

			// mFlights must be set before InitViewControls, because InitPagesPopUp counts it and
			// the date picker handler searches it.
			mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode);
			InitFlightTable();
			InitViewControls();
			if (!mIsReloadLogbook) { 
				LoadData();
			}
		}

		/// <summary>
		/// The policy delegate intercepts every navigation in the table WebView, and this is how
		/// link clicks in the generated HTML become native actions.
		/// </summary>
		private void InitFlightTable() {
			mLogbookPolicyDelegate = new LogbookPolicyDelegate(this);
			vwFlightsTable.PolicyDelegate = mLogbookPolicyDelegate;
			mLogbookWebUIDelegate = new LogbookWebUIDelegate();
			vwFlightsTable.UIDelegate = mLogbookWebUIDelegate;
		}

		private void InitViewControls() {
			// Created before the buttons are wired because nearly every handler and LoadData show
			// this window as a sheet while they work.
			mProgressWindowController = new ProgressWindowController();

			this.InitFilterButton();
			this.InitSyncButton();
			this.InitPrintButton();
			this.InitScheduleImporterButton();
			this.InitLogbookButton();
			this.InitScheduleButton();
			this.InitSummaryButton();
			this.InitMapViewButton();
			this.InitJumpButtons();
			this.InitPaginationButtons();
			this.InitPagesPopUp();
			this.InitDatePicker();
		}

		private void InitFilterButton() {
			mIsFilterVisible = false;
			mFilterButton.Image = ResourceHelper.ShowFilter;
			mLogbookFilterViewController = new LogbookFilterViewController();
			mLogbookFilterViewController.ReloadLogbookReceiver = this;
			// Showing the filter shifts the table right by FILTER_VIEW_WIDTH + 5 and narrows it by
			// the same amount, then places the panel in the freed space. Hiding it reverses the
			// frame change, resets the shared filter and reloads every flight of the current mode.
			mFilterButton.Activated += (e, i) => {
				mIsFilterVisible = !mIsFilterVisible;
				if (mIsFilterVisible) {
					// A progress sheet covers the frame changes and the insertion of the panel,
					// and it is closed as soon as the panel is added.
					NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
					mFilterButton.Image = ResourceHelper.HideFilter;
					mLogbookFilterViewController.View.Frame = new RectangleF(vwFlightsTable.Frame.X, vwFlightsTable.Frame.Y, FILTER_VIEW_WIDTH,  vwFlightsTable.Frame.Height);
                    vwFlightsTable.Frame = new RectangleF(vwFlightsTable.Frame.X + FILTER_VIEW_WIDTH + 5, vwFlightsTable.Frame.Y, vwFlightsTable.Frame.Width - FILTER_VIEW_WIDTH - 5, vwFlightsTable.Frame.Height);
					View.AddSubview(mLogbookFilterViewController.View);
					NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
					mProgressWindowController.Window.OrderOut(this);
				}
				else {
					mFilterButton.Image = ResourceHelper.ShowFilter;
					vwFlightsTable.Frame = new RectangleF(vwFlightsTable.Frame.X - FILTER_VIEW_WIDTH - 5, vwFlightsTable.Frame.Y, vwFlightsTable.Frame.Width + FILTER_VIEW_WIDTH + 5, vwFlightsTable.Frame.Height);
					// Resetting here means the next filter panel session starts empty and the
					// reload below shows unfiltered data.
					AppDelegate.SharedDelegate.LogbookFilter.ResetFilter();
					mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode);
					LoadData();
					mLogbookFilterViewController.View.RemoveFromSuperview();
				}
			};
		}

		private void InitSyncButton() {
			mSyncButton.Image = ResourceHelper.WebSync;
			mSyncButton.Activated += (e, i) => {
				StartSyncronization(false, false);
			};
		}

		/// <summary>
		/// Opens the sync window as a sheet on this view's window; the flags let the sync window
		/// print or log out afterwards, and it gets this controller so it can reach it.
		/// </summary>
		private void StartSyncronization(bool pIsShouldPrint, bool pIsShouldLogOut) {
			mSyncWindowController = new SyncWindowController();
			mSyncWindowController.IsShouldPrint = pIsShouldPrint;
            mSyncWindowController.IsShouldLogOut = pIsShouldLogOut;
			mSyncWindowController.IsShouldClose = false;
			mSyncWindowController.FlightsViewController = this;
			NSApplication.SharedApplication.BeginSheet(mSyncWindowController.Window, View.Window);
		}

		private void InitPrintButton() {
			mPrintButton.Image = ResourceHelper.Print;
			mPrintButton.Activated += (e, i) => {
				NSAlert printAlert = new NSAlert();
				printAlert.MessageText = string.Empty;
				printAlert.InformativeText = "You will now be taken to the on-line printing tools where you can create reports and printouts of your data. Printouts and reports will reflect the latest data from sychronization, so please be sure to sync your data if you haven't done this recently.";
				// Each button closes the sheet itself and orders the alert window out before it
				// acts, because AppKit does not end a sheet on its own when a button has a custom
				// handler.
				printAlert.AddButton("Continue to Printing / Reporting").Activated += (j, k) => {
					NSApplication.SharedApplication.EndSheet(printAlert.Window);
					printAlert.Window.OrderOut(null);
					ApplicationHelper.OpenUrl_Printing();
				};
				printAlert.AddButton("Synchronize Data and Continue to Printing / Reporting").Activated += (m, o) => {
					NSApplication.SharedApplication.EndSheet(printAlert.Window);
					printAlert.Window.OrderOut(null);
					// The sync sheet is started 500 ms later on the main thread, so it begins only
					// after the print alert's sheet has been ended; StartSyncronization(true,
					// false) asks sync to go on to printing.
					ThreadPool.QueueUserWorkItem(v => {
						Thread.Sleep(500);
						this.InvokeOnMainThread(() => {
							StartSyncronization(true, false);
						});
					});
				};
				printAlert.AddButton("Cancel");
				printAlert.AlertStyle = NSAlertStyle.Warning;
				printAlert.BeginSheet(View.Window);
			};
		}

		private void InitScheduleImporterButton() {
			mScheduleImporterTop.Image = ResourceHelper.ScheduleImporter;
			mScheduleImporterTop.Activated += (e, i) => {
				NSAlert scheduleImporterAlert = new NSAlert();
				scheduleImporterAlert.MessageText = string.Empty;
				scheduleImporterAlert.InformativeText = "You will now be redirected to the Schedule Import page at DallatixWeb.com (Internet connection requried).  Be sure to perform a sync after importing your schedule there to get any changes back up to this Mac.";
				scheduleImporterAlert.AddButton("OK").Activated += (j, k) => {
					NSApplication.SharedApplication.EndSheet(scheduleImporterAlert.Window);
					scheduleImporterAlert.Window.OrderOut(null);
					ApplicationHelper.OpenUrl_ScheduleImporter();
				};
				scheduleImporterAlert.AddButton("Cancel").Activated += (m, o) => {
					NSApplication.SharedApplication.EndSheet(scheduleImporterAlert.Window);
					scheduleImporterAlert.Window.OrderOut(null);
				};
				scheduleImporterAlert.BeginSheet(View.Window);
			};
		}

		private void InitLogbookButton() {
			// The log and schedule buttons act as a two-way toggle; their images show which mode
			// is active.
			mLogTop.Image = mApplicationData.LogbookMode.Equals(RecordTypeHelper.FlightLogged) ? ResourceHelper.LogTop : ResourceHelper.LogTopInactive;
			// Switching to logged flights reloads the list for that mode and sets currentPage to
			// -1, so LoadData opens the last page.
			mLogTop.Activated += (e, i) => {
				mApplicationData.LogbookMode = RecordTypeHelper.FlightLogged;
				mLogTop.Image = ResourceHelper.LogTop;
				mScheduleTop.Image = ResourceHelper.ScheduleTopInactive;
				mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode);
				currentPage = -1;
				LoadData();
			};
		}

		private void InitScheduleButton() {
			mScheduleTop.Image = mApplicationData.LogbookMode.Equals(RecordTypeHelper.FlightScheduled) ? ResourceHelper.ScheduleTop : ResourceHelper.ScheduleTopInactive;
			// Mirror of the log button for scheduled flights, again ending on the last page.
			mScheduleTop.Activated += (e, i) => {
				mApplicationData.LogbookMode = RecordTypeHelper.FlightScheduled;
				mLogTop.Image = ResourceHelper.LogTopInactive;
				mScheduleTop.Image = ResourceHelper.ScheduleTop;
				mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode);
				currentPage = -1;
				LoadData();
			};
		}

		private void InitSummaryButton() {
			mSummaryTop.Image = ResourceHelper.SummaryTop;
			mSummaryTop.Activated += (e, i) => {
				NSAlert summaryAlert = new NSAlert();
				summaryAlert.InformativeText = "To see simple totals in Dallatix for Mac look at the totals line at the bottom of the last page in your logbook.  You can drill down to find a subset total by using the “filter” option at the top left of the logbook view. To see more sophisticated totals, including graphs and charts of your logbook activity, please log in to DallatixWeb.com.   You can also log in to DallatixWeb.com to make printable reports of your flying experience.  This includes not only general logbook printouts in numerous formats, but also CV/resume style reports with numerous useful totals on them.   You may notice a ‘currency’ option on the left side of Dallatix for Mac here.  You can configure this currency analysis and use more currency features in DallatixWeb. Many of these features will be coming ‘natively’ to Dallatix for Mac in versions to come.  However, you can use them right now via the DallatixWeb connector. As always, make sure you synchronize your data to DallatixWeb regularly both as a backup and to make sure that your reports, analysis, and printouts are as up to date as possible.";
				summaryAlert.MessageText = string.Empty;
				summaryAlert.AddButton("Log in to my DallatixWeb.com account now").Activated += (j, k) => {
					NSApplication.SharedApplication.EndSheet(summaryAlert.Window);
					summaryAlert.Window.OrderOut(null);
					ApplicationHelper.OpenUrl_Summary();
				};
				summaryAlert.AddButton("Cancel");
				summaryAlert.AlertStyle = NSAlertStyle.Informational;
				summaryAlert.BeginSheet(View.Window);
			};
		}

		private void InitMapViewButton() {
			mMapsViewTop.Image = ResourceHelper.MapViewTop;
			// -1 in ShowMap means no single flight, which selects the timeline of all flights.
			mMapsViewTop.Activated += (e, i) => ShowMap(MapUrlBuilder.MapType.FlightsTimelineMapType);
		}

		private void InitJumpButtons() {
			mJumpDateButton.Image = ResourceHelper.JumpDate;
			// The date picker and the info label take turns: when the picker is shown the label is
			// hidden, and in both branches the page pop-up stays hidden.
			mJumpDateButton.Activated += (e, i) => {
				mIsDatePickerHidden = !mIsDatePickerHidden;
				if (mIsDatePickerHidden) {
					mPagesInfoLabel.Hidden = !mIsDatePickerHidden;
					pbChangePage.Hidden = mIsDatePickerHidden;
					mDatePicker.Hidden = mIsDatePickerHidden;
				} else {
					mPagesInfoLabel.Hidden = !mIsDatePickerHidden;
					pbChangePage.Hidden = !mIsDatePickerHidden;
					mDatePicker.Hidden = mIsDatePickerHidden;
				}
			};

			mJumpPageButton.Image = ResourceHelper.JumpPage;
			// Works like the date toggle but with the page pop-up: showing it hides the label and
			// the date picker.
			mJumpPageButton.Activated += (e, i) => {
				mIsPagesPickerHidden = !mIsPagesPickerHidden;
				if (mIsPagesPickerHidden) {
					mPagesInfoLabel.Hidden = !mIsPagesPickerHidden;
					mDatePicker.Hidden = mIsPagesPickerHidden;
					pbChangePage.Hidden = mIsPagesPickerHidden;
				} else {
					mPagesInfoLabel.Hidden = !mIsPagesPickerHidden;
					mDatePicker.Hidden = !mIsPagesPickerHidden;
					pbChangePage.Hidden = mIsPagesPickerHidden;
				}
			};
		}

		private void InitPaginationButtons() {
			mFirstPageButton.Image = ResourceHelper.FirstPage;
			mFirstPageButton.Activated += (e, i) => GoToFirstPage();

			mPreviousPageButton.Image = ResourceHelper.PreviousPage;
			mPreviousPageButton.Activated += (e, i) => GoToPreviousPage();

			mNextPageButton.Image = ResourceHelper.NextPage;
			mNextPageButton.Activated += (e, i) => GoToNextPage();

			mLastPageButton.Image = ResourceHelper.LastPage;
			mLastPageButton.Activated += (e, i) => GoToLastPage();
		}

		private void InitPagesPopUp() {
			// Needs mFlights to be set, because the page count comes from it.
			CalculateNumberOfPages(); 
			AddItemsToPagesPopUp();
			SetChangePageSelector();
		}

		/// <summary>
		/// Rebuilds the pop-up with titles 1 to numberOfPages and tags one lower, so item "3" has
		/// tag 2 and selecting it sets currentPage to 2.
		/// </summary>
		private void AddItemsToPagesPopUp() {
			pbChangePage.RemoveAllItems();
			for (int i = 1; i <= numberOfPages; i++) {
				pbChangePage.AddItem(i.ToString());
				pbChangePage.ItemAtIndex(i - 1).Tag = i - 1;
			}
		}

		private void SetChangePageSelector() {
			// Reads the tag, not the title, so the zero-based page index goes straight into
			// currentPage.
			pbChangePage.Activated += (e, i) => {
				currentPage = pbChangePage.SelectedTag;
				LoadData();
			};
		}

		/// <summary>
		/// The picker is limited to the first and last dates from Flight.GetLogDateRange and starts
		/// on the last one.
		/// </summary>
		private void InitDatePicker() {
			DateRange flightsDateRange = Flight.GetLogDateRange();
			this.mDatePicker.MinDate = (NSDate)flightsDateRange.MinDate;
			this.mDatePicker.MaxDate = (NSDate)flightsDateRange.MaxDate;
			this.mDatePicker.DateValue = (NSDate)flightsDateRange.MaxDate;
			this.mDatePicker.Activated += (e, i) => {
				// The chosen date is moved one day later and kept within the log's date range, and
				// then the first flight in mFlights dated on or after it gives the date to jump
				// to.
				DateTime? currentDate = (DateTime)this.mDatePicker.DateValue;
				currentDate = currentDate.Value.AddDays(1);
				if (currentDate.Value.Date < flightsDateRange.MinDate) currentDate = flightsDateRange.MinDate;
				else if (currentDate.Value.Date > flightsDateRange.MaxDate) currentDate = flightsDateRange.MaxDate;

				foreach (Flight flight in this.mFlights) {
					if (flight.FLIGHTDATE.Value.Date >= currentDate.Value.Date) {
						currentDate = flight.FLIGHTDATE;
						break;
					}
				}

				// The flight read for that date is looked up in mFlights; with 20 records per
				// page, an index of 41 gives (41 - 1) / 20 = 2, the third page. Integer division
				// truncates toward zero, so an index of -1 or 0 also lands on page 0.
				Flight firstFlightForMonth = Flight.ReadFirst("FLIGHTDATE=@CurrentDate", "@CurrentDate", currentDate.Value);
				int indexOfFlight = this.mFlights.IndexOf(firstFlightForMonth);
				currentPage = (indexOfFlight - 1) / numberOfRecordsPerPage;
				LoadData();
			};
		}

		private void CalculateNumberOfPages() {
            // Rounds up: 45 records at 20 per page gives 45 / 20 = 2, and since 2 * 20 < 45 the
            // count becomes 3. Exactly 40 records stays at 2. Zero records still gives 1 page, so
            // currentPage never goes below 0 after SetCurrentPage.
            numberOfRecords = mFlights.CountFast;
			numberOfRecordsPerPage = Setting.NUMBEROFENTRIESPERPAGE;
			numberOfPages = numberOfRecords / numberOfRecordsPerPage;
			if (numberOfRecords == 0 || numberOfPages * numberOfRecordsPerPage < numberOfRecords) {
				numberOfPages++;
			}
		}

		/// <summary>
		/// Each LoadData resets the footer to show the label and hide both pickers; for example
		/// "Page 3 of 3" with the record count on the next line.
		/// </summary>
		private void InitPagesInfo() {
			mDatePicker.Hidden = true;
			pbChangePage.Hidden = true;
			mPagesInfoLabel.Hidden = false;
			mPagesInfoLabel.StringValue = string.Format("Page {0} of {1} \n {2} records", currentPage + 1, numberOfPages, numberOfRecords);
		}

		public void CalculateTotals() {
			// Totals are asked for by page index and the current filter, and the result is
			// unpacked as three string arrays in the order top, this page, bottom.
			object[] totals = Flight.GetTotals(CurrentPage, AppDelegate.SharedDelegate.LogbookFilter.CurrentFilter, true, true);
			mTopTotalValues = (string[])totals[0];
			mTotalOnPage = (string[])totals[1];
			mBottomTotalValues = (string[])totals[2];
            // With no flights the arrays are blanked but kept, so the table still shows empty
            // total cells.
            if (mFlights.CountFast <= 0) {
				ClearTotals();
			}
		}

		private void ClearTotals() {
			// The loop runs over the length of the top array and uses the same index for the other
			// two, so all three must be at least that long.
			for (int i = 0; i < mTopTotalValues.Length; i++) {
				mTopTotalValues[i] = string.Empty;
				mTotalOnPage[i] = string.Empty;
				mBottomTotalValues[i] = string.Empty;
			}
		}

		public void GoToFirstPage() {
			currentPage = 0;
			LoadData();
		}

		/// <summary>
		/// Already on the first page it stays at 0, and the page is still reloaded.
		/// </summary>
		public void GoToPreviousPage() {
			if (currentPage > 0) {
				currentPage--;
			} else {
				currentPage = 0;
			}
			LoadData();
		}

        /// <summary>
        /// Out-of-range requests are clamped: a page number of numberOfPages or more goes to the
        /// last page, and a negative one goes to page 0.
        /// </summary>
        public void GoToPage(int pPageNumber)
        {
            if (pPageNumber >= numberOfPages)
            {
                currentPage = numberOfPages - 1;
            }
            else if (pPageNumber < 0)
            {
                currentPage = 0;
            }
            else
            {
                currentPage = pPageNumber;
            }
            LoadData();
        }

		/// <summary>
		/// On the last page it stays there, and the page is still reloaded.
		/// </summary>
		public void GoToNextPage() {
			if (currentPage < numberOfPages - 1) {
				currentPage++;
			} else {
				currentPage = numberOfPages - 1;
			}
			LoadData();
		}

		public void GoToLastPage() {
			currentPage = numberOfPages - 1;
			LoadData();
		}

		/// <summary>
		/// Runs only on the main thread with a progress sheet shown. The order matters: the page
		/// count must be known before SetCurrentPage clamps, and totals must exist before
		/// GenerateFlightTable puts them into the HTML. The stopwatch value is not used after it
		/// stops.
		/// </summary>
		public void LoadData() {
			Stopwatch watch = Stopwatch.StartNew();
			NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
			CalculateNumberOfPages();
			SetCurrentPage();
			InitPagesInfo();
			SetPaginationButtonsEnabled();
			SetCurrentPageLabel(); 
			CalculateTotals(); 
			GenerateFlightTable();
			watch.Stop();
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
		}

		private void SetCurrentPage() {
			// Maps -1 and any page past the end to the last page; this is what makes -1 mean "open
			// at the newest flights".
			if (currentPage < 0 || currentPage >= numberOfPages) {
				currentPage = numberOfPages - 1;
			}
		}

		private void SetPaginationButtonsEnabled() {
			// With a single page all four buttons are disabled.
			mFirstPageButton.Enabled = currentPage > 0;
			mPreviousPageButton.Enabled = currentPage > 0;
			mNextPageButton.Enabled = currentPage < numberOfPages - 1;
			mLastPageButton.Enabled = currentPage < numberOfPages - 1;
		}

		private void SetCurrentPageLabel() {
			// The pop-up is rebuilt on every load because the page count can change after
			// filtering, switching mode or deleting.
			AddItemsToPagesPopUp();
			pbChangePage.SelectItemWithTag(currentPage);
		}

		private void GenerateFlightTable() {
			// A filter description is shown only when the current filter has at least one
			// parameter.
			string filterDescription = AppDelegate.SharedDelegate.LogbookFilter.CurrentFilter.Parameters.Count > 0 ? AppDelegate.SharedDelegate.LogbookFilter.GetFilterDescription() : string.Empty;
			// Range gets a start of currentPage * numberOfRecordsPerPage + 1 and a count of
			// numberOfRecordsPerPage; for page 2 at 20 per page that is 41 and 20. The flag
			// currentPage == 0 tells the generator this is the first page.
			string html = LogbookTableGenerator.GetFlightsTable(mFlights.Range((currentPage * numberOfRecordsPerPage + 1), numberOfRecordsPerPage), mBottomTotalValues, mTopTotalValues, mTotalOnPage, currentPage == 0, filterDescription);
			WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(html));
			NSUrlRequest request = null;
			// The HTML goes to disk and is loaded by file URL, so links in it carry query strings
			// that LogbookPolicyDelegate reads. If building the request throws, null is passed to
			// LoadRequest.
			try {
                request = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mLogbookFileName));
			} catch (Exception) {
				request = null;
			}
			vwFlightsTable.MainFrame.LoadRequest(request);
		}

		public int NumberOfPages {
			get { return numberOfPages; }
		}

		public int CurrentPage {
			get { return currentPage; }
		}

		private void WriteHtmlContent(string pContent) {
			File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mLogbookFileName, pContent, System.Text.Encoding.UTF8);
		}

		private void EditSingleRecord(int pId) {
			this.EditSingleRecord(pId, RecordTypeHelper.FlightLogged);
		}

		/// <summary>
		/// Swaps this view for a FlightViewController in MainView; the one-argument overload opens
		/// the record as a logged flight.
		/// </summary>
		private void EditSingleRecord(int pId, String pRecordType) {
			View.RemoveFromSuperview();
			mFlightViewController = new FlightViewController();
			mFlightViewController.MainView = MainView;
			mFlightViewController.RecordType = pRecordType;
			mFlightViewController.FlightId = pId;
			MainView.AddSubview(mFlightViewController.View);
		}

		private void ShowMap(MapUrlBuilder.MapType pMapType) {
			ShowMap(pMapType, -1);
		}

		/// <summary>
		/// The progress sheet covers URL building; the URL is opened only if the builder reports
		/// success. On failure the builder can call DisplayMapUrlBuilderMessage through the
		/// IMapUrlBuilderUI interface.
		/// </summary>
		private void ShowMap(MapUrlBuilder.MapType pMapType, int pId) {
			NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
			MapUrlBuilder mapUrlBuilder = new MapUrlBuilder(this);
			mapUrlBuilder.BuildMapUrl(pMapType, pId);
			if (mapUrlBuilder.IsMapUrlBuilded) {
				ApplicationHelper.OpenUrl(mapUrlBuilder.MapUrl, false);
			}
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
		}

		/// <summary>
		/// Runs the alert as a sheet with a selector chosen by pAction, and the matching exported
		/// method below receives the result. Those callbacks use mCurrentFlightID, which the policy
		/// delegate sets before calling this, not pID.
		/// </summary>
		public void ShowAlertNotification(string pMessage, string pButton1, string pButton2, Action pAction, int pID) {
			mNotificationAlert = new NSAlert();
			mNotificationAlert.MessageText = pMessage;
			mNotificationAlert.AddButton(pButton1);
			mNotificationAlert.AddButton(pButton2);
			mNotificationAlert.AlertStyle = NSAlertStyle.Informational;
			string callback = "";
			if (pAction == Action.Delete) {
				callback = "deleteDidEnd:returnCode:contextInfo:";
			} else if (pAction == Action.Copy) {
				callback = "copyDidEnd:returnCode:contextInfo:";
			} else if (pAction == Action.Return) {
				callback = "returnDidEnd:returnCode:contextInfo:";
			}
			mNotificationAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window, this, new Selector(callback), IntPtr.Zero);
		}

		[Export("deleteDidEnd:returnCode:contextInfo:")]
		public void deleteDidEnd(NSAlert alert, int returnCode, NSObject contextInfo) {
			// 1000 is the AppKit return code for the first button, here "Delete". The work waits
			// 500 ms on a pool thread and then runs on the main thread, so it starts after the
			// alert sheet has gone; the list is re-read and redrawn afterwards.
			if (returnCode == 1000) {
				ThreadPool.QueueUserWorkItem(v => {
					Thread.Sleep(500);
					this.InvokeOnMainThread(() => {
						Flight.DeleteFlightWithId(mCurrentFlightID);
						mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode);
						LoadData();
					});
				});
			}
		}

		[Export("copyDidEnd:returnCode:contextInfo:")]
		public void copyDidEnd(NSAlert alert, int returnCode, NSObject contextInfo) {
			// On "Continue" the editor replaces this view and opens a new flight copied from
			// mCurrentFlightID.
			if (returnCode == 1000) {
				View.RemoveFromSuperview();
				mFlightViewController = new FlightViewController();
				mFlightViewController.MainView = MainView;
				mFlightViewController.CopyFlightId = mCurrentFlightID;
				MainView.AddSubview(mFlightViewController.View);
			}
		}

		[Export("returnDidEnd:returnCode:contextInfo:")]
		public void returnDidEnd(NSAlert alert, int returnCode, NSObject contextInfo) {
			// On "Continue" CreateCopyFlight opens the editor with mCurrentFlightID as the flight
			// to return from.
			if (returnCode == 1000) {
				CreateCopyFlight();
			}
		}

		private void CreateCopyFlight() {
			mFlightViewController = new FlightViewController();
			mFlightViewController.MainView = MainView;
			mFlightViewController.ReturnFlightId = mCurrentFlightID;
			MainView.AddSubview(mFlightViewController.View);
		}

		/// <summary>
		/// Intercepts navigation in the table WebView. Each link in the generated HTML carries
		/// ACTION and usually XID in its query, and this class sends them to controller methods or
		/// to its own modal windows.
		/// </summary>
		public class LogbookPolicyDelegate : WebPolicyDelegate {
			private FlightsViewController mFlightsViewController;

			private DocumentsWindowController mDocumentsCollectionWindowController;
			private PhotosCollectionWindowController mPhotosCollectionWindowController;
			private CommentsWindowController mCommentsWindowController;

			public LogbookPolicyDelegate(FlightsViewController pFlightsViewController) {
				mFlightsViewController = pFlightsViewController;
			}

			/// <summary>
			/// Every navigation is allowed through DecisionUse at the end, whether or not it
			/// triggered an action. A query with no values only gets allowed. XID is stored before
			/// ACTION is checked, so confirmation callbacks and document windows see the clicked
			/// flight.
			/// </summary>
			public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken) {		
				Dictionary<string, string> values = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
				if (values.Count != 0) {
					if (values.ContainsKey("XID")) {
						mFlightsViewController.mCurrentFlightID = int.Parse(values["XID"]);
					}
					if (values["ACTION"].Equals("DELETE")) {
						mFlightsViewController.ShowAlertNotification("You are going to delete this flight", "Delete", "Cancel", Action.Delete, int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("VIEW")) {
						mFlightsViewController.EditSingleRecord(int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("COPY")) {
						mFlightsViewController.ShowAlertNotification("You are going to create a new flight as a copy of this flight", "Continue", "Cancel", Action.Copy, int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("RETURN")) {
						mFlightsViewController.ShowAlertNotification("You are going to create a return flight", "Continue", "Cancel", Action.Return, int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("EDIT")) {
						mFlightsViewController.EditSingleRecord(int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("VIEWINGOOGLEMAPS")) {
						// Opens the map of one flight by passing its XID in place of the -1 used
						// for the timeline.
						mFlightsViewController.ShowMap(MapUrlBuilder.MapType.FlightMapType, int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("NEW")) {
						AppDelegate.SharedDelegate.MWindowController.SetMenuButtonsImages();
						mFlightsViewController.EditSingleRecord(int.Parse(values["XID"]));
					} else if (values["ACTION"].Equals("PHOTOS")) {
						ShowPhotosList();
					} else if (values["ACTION"].Equals("PDF")) {
						// The PDF, IMAGES and DOC actions all open the same documents window for
						// mCurrentFlightID.
						ShowDocumentsList();
					} else if (values["ACTION"].Equals("IMAGES")) {
						ShowDocumentsList();
					} else if (values["ACTION"].Equals("DOC")) {
						ShowDocumentsList();
					} else if (values["ACTION"].Equals("ETCTEXT")) {
						// TYPE from the query chooses which text field of the flight the read-only
						// comments window shows.
						ShowEtcTextWindow(int.Parse(values["XID"]), int.Parse(values["TYPE"]));
					} else if (values["ACTION"].Equals("NEWSCHEDULE")) {
						mFlightsViewController.EditSingleRecord(int.Parse(values["XID"]), RecordTypeHelper.FlightScheduled);
					} else if (values["ACTION"].Equals("PRIORTOTALS")) {
						// Replaces everything in the main view with a new
						// PriorTotalsViewController behind a progress sheet; this controller's
						// view is removed along with the rest.
						AppDelegate.SharedDelegate.MWindowController.SetMenuButtonsImages();
						NSApplication.SharedApplication.BeginSheet(mFlightsViewController.mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
						AppDelegate.SharedDelegate.MWindowController.CurrentViewController = new PriorTotalsViewController();
						foreach (var view in AppDelegate.SharedDelegate.MainView.Subviews) {
							view.RemoveFromSuperview();
						}
						AppDelegate.SharedDelegate.MainView.AddSubview(AppDelegate.SharedDelegate.MWindowController.CurrentViewController.View);
						NSApplication.SharedApplication.EndSheet(mFlightsViewController.mProgressWindowController.Window);
						mFlightsViewController.mProgressWindowController.Window.OrderOut(this);
					} else if (values["ACTION"].Equals("LOGIT")) {
						int flightId = int.Parse(values["XID"]);
						// Turns a scheduled flight into a logged one in place, then re-reads
						// mFlights and redraws the current view.
						Flight flight = Flight.ReadSafe(flightId);
						flight.RecordType = RecordTypeHelper.FlightLogged;
						flight.Save();
						mFlightsViewController.mFlights = Flight.FlightsByRecordType(mFlightsViewController.mApplicationData.LogbookMode);
						mFlightsViewController.LoadData();
					}
				}
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Sends "use" to the WebKit decision listener through objc_msgSend to allow the
			/// navigation; a null token throws ArgumentNullException.
			/// </summary>
			public void DecisionUse(NSObject decisionToken){
				if (decisionToken == null){
					throw new ArgumentNullException("token");
				}
				Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
			}

			/// <summary>
			/// Shows the documents of mCurrentFlightID centered, in a modal session through
			/// WindowHelper.
			/// </summary>
			private void ShowDocumentsList() {
				mDocumentsCollectionWindowController = new DocumentsWindowController();
				mDocumentsCollectionWindowController.Flight = Flight.ReadSafe(mFlightsViewController.mCurrentFlightID);
				mDocumentsCollectionWindowController.Window.Center();
				mDocumentsCollectionWindowController.Window.MakeKeyAndOrderFront(this);
                WindowHelper.RunModalSessionForWindow(mDocumentsCollectionWindowController.Window); 
			}

			private void ShowPhotosList() {
				mPhotosCollectionWindowController = new PhotosCollectionWindowController ();
                mPhotosCollectionWindowController.Flight = Flight.ReadSafe(mFlightsViewController.mCurrentFlightID);
				mPhotosCollectionWindowController.Window.Center();
				mPhotosCollectionWindowController.Window.MakeKeyAndOrderFront(this);
                WindowHelper.RunModalSessionForWindow(mPhotosCollectionWindowController.Window); 
			}

			/// <summary>
			/// RunModalForWindow blocks until the modal loop is stopped, and then the window is
			/// ordered out here.
			/// </summary>
			private void ShowEtcTextWindow(int pFlightId, int pTypeId) {
				mCommentsWindowController = new CommentsWindowController();
                mCommentsWindowController.Flight = Flight.ReadSafe(pFlightId);
				mCommentsWindowController.TypeId = pTypeId;
				mCommentsWindowController.IsEditable = false;
				mCommentsWindowController.Window.Center();
				mCommentsWindowController.Window.MakeKeyAndOrderFront(this);
				NSApplication.SharedApplication.RunModalForWindow(mCommentsWindowController.Window);
				mCommentsWindowController.Window.OrderOut(this);
			}
		}

		/// <summary>
		/// Passes new-window requests through to the base WebUIDelegate.
		/// </summary>
		public class LogbookWebUIDelegate : WebUIDelegate {
			public LogbookWebUIDelegate() {}

			public override WebView UICreateWebView(WebView sender, NSUrlRequest request) {
				return base.UICreateWebView(sender, request);
			}
		}

		/// <summary>
		/// Called by the filter panel through IReloadLogbookReceiver. It applies the current filter
		/// and ConfiguredOrder to the flights of the current mode, then resets to -1 so LoadData
		/// opens on the last page of the filtered list.
		/// </summary>
		public void ReloadLogbook() {
			mFlights = Flight.FlightsByRecordType(mApplicationData.LogbookMode).FilteredBy(AppDelegate.SharedDelegate.LogbookFilter.CurrentFilter);
			mFlights = mFlights.OrderedBy(ConfiguredOrder);
			mIsFilterUsed = true;
			currentPage = -1;
			InitPagesPopUp();
			LoadData();
		}

		/// <summary>
		/// Chooses the DidEnd selector in ShowAlertNotification; a value outside these three leaves
		/// the selector string empty.
		/// </summary>
		public enum Action {
			Delete,
			Copy,
			Return
		};

		public void FlightUpdated(int pFlightId) {}

		/// <summary>
		/// Callback from MapUrlBuilder: it ends the progress sheet first and shows the message 500
		/// ms later on the main thread, so the two sheets do not overlap.
		/// </summary>
		public void DisplayMapUrlBuilderMessage(string pMessage) {
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
			
			ThreadPool.QueueUserWorkItem(v => {
				Thread.Sleep(500);
				this.InvokeOnMainThread(() => {
					NSAlert alert = new NSAlert();
					alert.InformativeText = pMessage;
					alert.MessageText = string.Empty;
					alert.AddButton("OK");
					alert.AlertStyle = NSAlertStyle.Informational;
					alert.BeginSheet(View.Window);
				});
			});
		}
	}
}
