/*
 * Drives the logbook screen, whose interface is an HTML page: FlightsView sends HTML and values to
 * the page through CallJS and receives user actions either as public methods named after page
 * events or as key/value requests dispatched by ProcessRequest. The filtered flights are fetched
 * into mFlights, and pagination, totals and the table are all derived from that array and the
 * shared currentPage, where -1 asks for the last page. Heavy work such as tables, totals,
 * calendar, graphs and maps runs on thread-pool workers, mostly bracketed by the activity
 * indicator. Confirmations go through one alert whose first button is routed by the pending
 * mClickedActionButton. The filter panel keeps its own date, airport and text state and turns it
 * into a slash-separated expression for LogbookFilter.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;
using System.Text;
using System.IO;
using System.Net;
using System.Diagnostics;

using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Reports;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Earth;
using Dallatix.Core.Totals;
using Dallatix.Core.Graphs;
using Dallatix.Core.Timeline;
using System.Web.Script.Serialization;
using Vici.CoolStorage;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using Dallatix.Core.Logbook;
using CommonLibrary;
using static Dallatix.Core.DataModels.Auxiliary.DutyPeriod;
using System.Linq;
using Dallatix.Core.LogFilter;
using Dallatix.Classes;

namespace Dallatix
{
/// <summary>
/// Implements several receiver interfaces so that dialogs it opens (airport picker, sync, medical
/// and milestone editors, map URL builder) can call back into it; the callbacks either reload the
/// list, refresh the calendar scheduler or update a filter label.
/// </summary>
public class FlightsView : BaseWebView, IReloadLogbookReceiver, IAirportSelectedReceiver, IMapUrlBuilderUI, ISynchronizationCompletedReceiver, IReloadViewReceiver, IMedicalUpdatedReceiver, IMilestoneUpdatedReceiver
   {
  /// <summary>
  /// Mode currently rendered in the table area; it starts as Normal, the enum's first value, and is
  /// handed to FlightView so an edit can return to the same mode.
  /// </summary>
  private DisplayMode mDisplayMode;
  /// <summary>
  /// Pending confirmation target, set whenever an alert is raised and read by
  /// FirstAlertButtonClicked when the alert's first button is pressed. Only one is remembered, so a
  /// newer alert replaces the action of an older one.
  /// </summary>
  private FunctionalButton mClickedActionButton;
  private int numberOfRecords;
  private int numberOfRecordsPerPage;
  private int numberOfPages;
  /// <summary>
  /// Zero-based page shown in the normal table. -1 serves as a request for the last page:
  /// SetCurrentPage turns any value outside 0..numberOfPages-1 into the last page.
  /// </summary>
  private int currentPage;
  /// <summary>
  /// Filtered flight list for the current logbook mode; paging, the jump-to-date search and the
  /// empty-list check all read it, and it is replaced whenever the filter, mode or data changes.
  /// </summary>
  private Flight.ListEntry[] mFlights;
  /// <summary>
  /// Top, on-page and bottom totals rows are parallel arrays from Flight.GetTotals;
  /// FlightsView_ClearTotals walks them by this array's length, so the other two must be at least
  /// as long.
  /// </summary>
  private string[] mTopTotalValues;
  private string[] mBottomTotalValues;
  private string[] mTotalOnPage;
  /// <summary>
  /// Log field definitions read in FlightsView_Loaded; InitFilterEtcFields iterates them, so the
  /// filter panel can only be built after the view has loaded.
  /// </summary>
  private List<LogFieldConfiguration> mLogbookConfiguration;
  private int lastAirportSelectedTag;

  /// <summary>Provides the paths to find a local resource to load on startup.</summary>
  public override string Url
  {
    get { return AssetHelper.FlightsViewUrl; }
  }
  /// <summary>Provides the paths to find a local resource to load on startup.</summary>
  public override string Path
  {
      get { return AssetHelper.FlightsViewPath; }
  }
  
  private readonly ViewStyleInfo currentViewStyle = new ViewStyleInfo(916, 640, WebFormStyle.SizeableWithMinSize);
  /// <summary>provide sizes and other rendering info for the window that displays the web view.</summary>
  public override ViewStyleInfo CurrentViewStyle
  {
     get { return currentViewStyle; }
  }

   public FlightsView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal) {}

   #region Load View

   /// <summary>
   /// One-shot flag: when true, the next ReloadFlightsTable only refreshes mFlights, leaving page
   /// and display untouched, and then clears it.
   /// </summary>
   private bool mIsReloadLogbook;

   public bool IsReloadLogbook
   {
      set { mIsReloadLogbook = value; }
   }


   /// <summary>
   /// Switches the host page to the logbook view before this view is shown.
   /// </summary>
   public void ShowInMainView()
   {
      CallJS("mainView_LoadLogbookView");
      Show();
    }

   /// <summary>
   /// Entry point once the page has loaded. Log fields are read before anything builds the filter
   /// panel, and ReloadFlightsTable must run before InitViewControls because the page selector
   /// counts pages from mFlights. The updater check and the sync reminder come last.
   /// </summary>
   public void FlightsView_Loaded()
    {
      // Registers this view's indicator-wrapped recalculation as the hook AuxDutyPeriodStorage
      // calls when all duty periods need recomputing.
      AuxDutyPeriodStorage.RecalculateAllDutyPeriodsActivityIndicatorMethod =
            new Action<Action>(RecalculateAllDutyPeriodsWithActivityIndicator);

      mLogbookConfiguration = Flight.GetLogFields();
      ReloadFlightsTable();
      InitViewControls();

      InitAutomaticUpdater();
      ShowSyncReminderIfNeeded();
   }

   /// <summary>
   /// Reminds only when a sync has happened before, the last sync is more than 7 days away, and the
   /// last reminder is absent or more than a day away; someone who has never synced gets no
   /// reminder. Math.Abs makes a clock set backwards count like one set forwards. Example: last
   /// sync 8 days ago and last reminder 30 hours ago, so the alert shows and the reminder time is
   /// reset to now.
   /// </summary>
   private void ShowSyncReminderIfNeeded()
   {
   if (ApplicationData.Instance.LastSynchronizedAt.HasValue)
   {
   if (Math.Abs((DateTime.UtcNow - ApplicationData.Instance.LastSynchronizedAt.Value).TotalDays) > 7
      && (!ApplicationData.Instance.SyncLastRemindedAt.HasValue
          || Math.Abs((DateTime.UtcNow - ApplicationData.Instance.SyncLastRemindedAt.Value).TotalDays) > 1))   
   {
      ShowAlertNotification("Dallatix",
         TextConstants.SYNC_NOW_MESSAGE, "Yes (recommended)", "No", ViewName);
      // Recording the reminder time is what limits the alert to at most once a day while the sync
      // stays overdue.
      ApplicationData.Instance.SyncLastRemindedAt = DateTime.UtcNow;
      // Makes the alert's first button open the sync dialog through FirstAlertButtonClicked.
      mClickedActionButton = FunctionalButton.SyncReminder;
   }
   }   
   }
   private void InitAutomaticUpdater()
   {
      AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.ForceCheckForUpdate();

      //just in case the CheckForUpdate didn't run
      if (AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.UpdateStepOn != wyDay.Controls.UpdateStepOn.Nothing)
      {
         // Invokes a non-public instance member of the updater control by name through reflection
         // when an update step is already under way; GetMethod returns null when no such member
         // exists, and Invoke would then throw.
         AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.GetType().GetMethod("BeginAniOpen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(AppDelegate.Instance.CurrentWebForm.AutomaticUpdater, new object[]{ });
      }
   }
   /// <summary>
   /// Just load flight list and pagination infos, not reload LogbookFilter instance
   /// </summary>
   public void ReloadFlightsTable()
   {
     // Brings the filter's record type in line with the current logbook mode before the list is
     // fetched with the filter node.
     LogbookFilter.Instance.UpdateRecordType();
     mFlights = Flight.ListEntry.GetList(LogbookFilter.Instance.FilterNode);
     if (!mIsReloadLogbook)
     {
       // Logged mode opens on the last page (-1) and scheduled mode on the first page;
       // ApplyDisplayMode then redraws the current mode with that page.
       currentPage = -1;
       if (appData.LogbookMode == RecordTypeHelper.FlightScheduled) currentPage = 0;
       ApplyDisplayMode(mDisplayMode);
     }
     // Cleared on both paths so the skip applies to exactly one reload.
     mIsReloadLogbook = false;
    }
    #region Init view controls

   public void InitViewControls()
    {
      InitLogbookModeButtons();
      InitPageSelector();
    }
   public void InitLogbookModeButtons()
   {
      InitLoggedButton();
      InitScheduledButton();
   }
   /// <summary>
   /// Builds one option per page with a zero-based value and a one-based label, e.g. 3 pages give
   /// values 0, 1, 2 shown as 1, 2, 3; flightsView_JumpToPageChanged later receives that value. The
   /// page count is recomputed first so the options match mFlights.
   /// </summary>
   private void InitPageSelector()
   {
      CalculateNumberOfPages();
      StringBuilder sbPageSelector = new StringBuilder();
      
      for (int i = 0; i < numberOfPages; i++)
         sbPageSelector.AppendFormat("<option value=\"{0}\">{1}</option>", i, i + 1);      
      CallJS("flightsView_InitPageSelector", sbPageSelector.ToString());
   }
   public void InitLoggedButton()
   {
      bool isSelected = appData.LogbookMode.Equals(RecordTypeHelper.FlightLogged);
      // Sent as lowercase text, true or false, since bool.ToString yields True or False.
      CallJS("flightsView_InitLoggedButton", isSelected.ToString().ToLowerInvariant());    
   }
   public void InitScheduledButton()
   {
      bool isSelected = appData.LogbookMode.Equals(RecordTypeHelper.FlightScheduled);
      CallJS("flightsView_InitScheduledButton", isSelected.ToString().ToLowerInvariant());
   }

    #endregion Init view controls

   #region Switch display mode
   /// <summary>
   /// Called from the page with the mode name as the first parameter. The table area is emptied
   /// first so the previous mode's content does not linger while a background mode is generated;
   /// any unrecognised name falls back to normal.
   /// </summary>
   public void FlightsView_SwitchDisplayMode()
   {
      string mode = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
      CallJS("flightsView_InsertFlightsTable", string.Empty);
      switch (mode)
      {
         case "normal":
            mDisplayMode = DisplayMode.Normal;
            break;
         case "calendar":
            mDisplayMode = DisplayMode.Calendar;
            break;
         case "totals":
            mDisplayMode = DisplayMode.Totals;
            break;
         case "graphs":
            mDisplayMode = DisplayMode.Graphs;
            break;
         default:
            mDisplayMode = DisplayMode.Normal;
            break;
      }
      ApplyDisplayMode(mDisplayMode);
   }
   /// <summary>
   /// The default branch covers values cast from outside the enum and also resets the stored mode
   /// to Normal.
   /// </summary>
   private void ApplyDisplayMode(DisplayMode pDisplayMode)
   {
      switch (pDisplayMode)
      {
            case DisplayMode.Normal:
               ShowNormalMode();
               break;
            case DisplayMode.Calendar:
               ShowCalendarMode();
               break;
            case DisplayMode.Totals:
               ShowTotalsMode();
               break;
            case DisplayMode.Graphs:
               ShowGraphsMode();
               break;
            default:
               mDisplayMode = DisplayMode.Normal;
               ShowNormalMode();
               break;
      }
   }

   public enum DisplayMode { Normal, Calendar, Totals, Graphs }
   public DisplayMode CurrentDisplayMode
   {
      get { return mDisplayMode;}
      set { mDisplayMode = value;}
   }
   /// <summary>
   /// Renders nothing itself: it stores the mode and sends the page the same lowercase name
   /// FlightsView_SwitchDisplayMode parses, leaving rendering to the page script.
   /// </summary>
   public void ShowDisplayMode(DisplayMode pDisplayMode)
   {
      mDisplayMode = pDisplayMode;
      string pTypeMode = string.Empty;
      switch (mDisplayMode)
      {
            case DisplayMode.Normal:
               pTypeMode = "normal";
               break;
            case DisplayMode.Calendar:
               pTypeMode = "calendar";
               break;
            case DisplayMode.Totals:
               pTypeMode = "totals";
               break;
            case DisplayMode.Graphs:
               pTypeMode = "graphs";
               break;
            default:
               pTypeMode = "normal";
               break;
      }
      CallJS("flightsView_ShowDisplayMode", pTypeMode);
   }
   /// <summary>
   /// Re-reads the list from the current filter before paging, so normal mode shows fresh data even
   /// if mFlights was fetched earlier.
   /// </summary>
   private void ShowNormalMode()
   {
      mFlights = Flight.ListEntry.GetList(LogbookFilter.Instance.FilterNode);
      InitPageSelector();
      LoadFlightsTable();
   }
   /// <summary>
   /// Calendar view mode and date kept between visits; ProcessRequest updates them from NEW and
   /// EDIT requests, and EditSingleRecord passes them on to FlightView.
   /// </summary>
   private string mCalendarModeMode = string.Empty;
   public string CalendarModeMode
   {
      set { mCalendarModeMode = value; }
   }
   private DateTime mCalendarModeDate = DataManager.TodayAsUnspecifiedKind();
   public DateTime CalendarModeDate
   {
      set { mCalendarModeDate = value; }
   }
   /// <summary>
   /// The indicator is raised on the calling thread and lowered by the worker once the calendar
   /// HTML has been inserted.
   /// </summary>
   private void ShowCalendarMode()
   {
      ShowActivityIndicator("Please wait ...");
    ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
    {
      string pStrCalendarSectionContent = CalendarViewGenerator.GetCalendarSectionHtml(mCalendarModeDate, mCalendarModeMode);
      CallJS("flightsView_InsertFlightsTable", pStrCalendarSectionContent);
      DisableActivityIndicator(true);
    }));
   }
   /// <summary>
   /// A non-null configuration is saved before the totals HTML is generated, so the generator reads
   /// the newly chosen rows, columns, field and rule; with null the saved configuration is just
   /// rendered again.
   /// </summary>
   private void ShowTotalsMode(TotalsVariantConfiguration pTotalsVariantConfiguration = null /*if specified, we're switching totals variants*/)
   {
      ShowActivityIndicator("Please wait ...");
    ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
    {
      if (pTotalsVariantConfiguration != null)
         TotalsSettings.SaveVariantConfiguration(pTotalsVariantConfiguration.RowsSetting, pTotalsVariantConfiguration.ColumnsSetting,
                          pTotalsVariantConfiguration.FieldSetting, pTotalsVariantConfiguration.RuleSetting);
      string pStrTotalSectionContent = TotalsViewGenerator.GetTotalSectionHtml();
      CallJS("flightsView_InsertFlightsTable", pStrTotalSectionContent);
      DisableActivityIndicator(true);
    }));
   }
   /// <summary>
   /// Unlike the other background modes, this one shows no activity indicator.
   /// </summary>
   private void ShowGraphsMode()
   {
    ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
    {
      string pStrGraphsSectionContent = GraphsViewGenerator.GetGraphsSectionHtml();
      CallJS("flightsView_InsertFlightsTable", pStrGraphsSectionContent);  
    }));
   }
    #endregion Switch display mode

   #region Jump to page

   /// <summary>
   /// First and last page only reload when the page actually changes.
   /// </summary>
   public void FlightsView_GoToFirstPage()
   {
      if (currentPage > 0)
      {
         currentPage = 0;
         LoadFlightsTable();
      }
   }
   /// <summary>
   /// At page 0 or below this only pins the page to 0, without reloading.
   /// </summary>
   public void FlightsView_GoToPreviousPage()
   {
      if (currentPage > 0)
      {
         currentPage--;
         LoadFlightsTable();
      }
      else
      {
         currentPage = 0;
      }
   }
   /// <summary>
   /// Clamps the request into range before loading, e.g. with 3 pages a request for 7 shows page 2
   /// and -4 shows page 0.
   /// </summary>
   public void FlightsView_GoToPage(int pPageNumber)
   {
      if (pPageNumber >= numberOfPages)
         currentPage = numberOfPages - 1;
      else if (pPageNumber < 0)
         currentPage = 0;
      else         
         currentPage = pPageNumber;

      LoadFlightsTable();
   }
   /// <summary>
   /// On or past the last page this only pins the page to the last index, without reloading.
   /// </summary>
   public void FlightsView_GoToNextPage()
   {
      if (currentPage < numberOfPages - 1)
      {
         currentPage++;
         LoadFlightsTable();
      }
      else
      {
         currentPage = numberOfPages - 1;
      }
   }
   public void FlightsView_GoToLastPage()
   {
      if (currentPage < numberOfPages - 1)
      {
         currentPage = numberOfPages - 1;
         LoadFlightsTable();
      }
   }

   #endregion Jump to page

   #region LogbookTable
    
   /// <summary>
   /// Redraws the normal table. The 0.3 second delay runs through the main-thread invoker and then
   /// hands off to a worker. Order matters: the page count must exist before SetCurrentPage clamps,
   /// the clamped page before the info text, buttons and page totals, and the totals before the
   /// table that embeds them.
   /// </summary>
   public void LoadFlightsTable()
   {
      ShowActivityIndicator("Please wait ...");
      UiCallbackTimer.DelayExecution(0.3, () =>
      {
      ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
      {        

       CalculateNumberOfPages();
       SetCurrentPage();
       SetPagesInfo();
       SetPaginationButtonsEnabled();
       CalculateTotals();
       GenerateFlightTable();
       DisableActivityIndicator(true);
      }));
      }, CurrentWebForm.InvokeOnMainThread);
    }  
   /// <summary>
   /// Ceiling division with a minimum of one page. With 25 per page: 0 records give 0/25 = 0,
   /// raised to 1; 50 give 2, and 2*25 is not below 50, so 2; 51 give 2, and 50 is below 51, so 3.
   /// The page-size setting has to be positive.
   /// </summary>
   private void CalculateNumberOfPages()
   {
      numberOfRecords = mFlights.Length;
      numberOfRecordsPerPage = Setting.NUMBEROFENTRIESPERPAGE;
      numberOfPages = numberOfRecords / numberOfRecordsPerPage;
      if (numberOfRecords == 0 || numberOfPages * numberOfRecordsPerPage < numberOfRecords)
         numberOfPages++;
   }
   /// <summary>
   /// Any out-of-range page, including the -1 sentinel, becomes the last page; since there is
   /// always at least one page, the result is never negative.
   /// </summary>
   private void SetCurrentPage()
   {
      if (currentPage < 0 || currentPage >= numberOfPages)
         currentPage = numberOfPages - 1;
   }
   private void SetPagesInfo()
   {
      CallJS("flightsView_SetPagesInfo", currentPage, numberOfPages, numberOfRecords);
   }
   /// <summary>
   /// Back buttons are enabled only above page 0 and forward buttons only below the last page, so
   /// with a single page all four are disabled.
   /// </summary>
   private void SetPaginationButtonsEnabled()
   {
      string btnState = (currentPage > 0).ToString().ToLowerInvariant();
      SetElementEnabled("btn_first_page", btnState);
      SetElementEnabled("btn_previous_page", btnState);

      btnState = (currentPage < numberOfPages - 1).ToString().ToLowerInvariant();
      SetElementEnabled("btn_next_page", btnState);
      SetElementEnabled("btn_last_page", btnState);
   }
   private void SetElementEnabled(string pElementId, string pStrBoolValue)
   {
      CallJS("flightsView_SetElementEnabled", pElementId, pStrBoolValue);
   }
   /// <summary>
   /// Takes the current page's slice of mFlights, e.g. page 2 with 25 per page covers entries 50 to
   /// 74, fewer on a short last page. The first-page flag and the filter description go to the
   /// generator with the three totals rows.
   /// </summary>
   public void GenerateFlightTable()
   {
      string description = LogbookFilter.Instance.FilterHtmlDescription;
      string table = LogbookTableGenerator.GetFlightsTable(
         mFlights.Skip(currentPage * numberOfRecordsPerPage).Take(numberOfRecordsPerPage).ToArray(),
        mBottomTotalValues, mTopTotalValues, mTotalOnPage, currentPage == 0, description);      
      CallJS("flightsView_InsertFlightsTable", table);   
   }
   #endregion LogbookTable

   #endregion Load View

   #region Response
   /// <summary>
   /// Any non-empty request must carry ACTION, or the indexer throws. XID, when present, is parsed
   /// with int.Parse, which throws on non-numeric text, and stored before dispatch, so every action
   /// on the current flight uses it; without XID the id from an earlier request stays.
   /// </summary>
   public override void ProcessRequest(Dictionary<string, string> pActionType)
    {
      if (pActionType.Count > 0)
      {
         if (pActionType.ContainsKey("XID")) mCurrentFlightId = int.Parse(pActionType["XID"]);
         
         switch (pActionType["ACTION"])
         {
            case "NEW":
               // NEW and EDIT first store the calendar context so FlightView can return to it; the
               // date must be yyyy-MM-dd, falls back to today when unparsable and is left alone
               // when its key is absent.
               if (pActionType.ContainsKey("CALENDAR_MODE")) 
                  mCalendarModeMode = Uri.UnescapeDataString((pActionType["CALENDAR_MODE"] ?? string.Empty).Trim());
               if (pActionType.ContainsKey("CALENDAR_DATE")) 
               if (!DateTime.TryParseExact(Uri.UnescapeDataString((pActionType["CALENDAR_DATE"] ?? string.Empty).Trim()), "yyyy-MM-dd", 
                           null, DateTimeStyles.None, out mCalendarModeDate)) mCalendarModeDate = DataManager.TodayAsUnspecifiedKind();
               // NEW and EDIT open the same editor; an id of 0 is what EditSingleRecord checks
               // against the demo entry limit.
               EditSingleRecord(mCurrentFlightId);
               break;
            case "EDIT":
               if (pActionType.ContainsKey("CALENDAR_MODE")) 
                  mCalendarModeMode = Uri.UnescapeDataString((pActionType["CALENDAR_MODE"] ?? string.Empty).Trim());
               if (pActionType.ContainsKey("CALENDAR_DATE")) 
               if (!DateTime.TryParseExact(Uri.UnescapeDataString((pActionType["CALENDAR_DATE"] ?? string.Empty).Trim()), "yyyy-MM-dd", 
                           null, DateTimeStyles.None, out mCalendarModeDate)) mCalendarModeDate = DataManager.TodayAsUnspecifiedKind();
               EditSingleRecord(mCurrentFlightId);
               break;
            case "EDITSCHEDULE":
               EditSingleRecord(mCurrentFlightId, RecordTypeHelper.FlightScheduled);
               break;
            case "NEWSCHEDULE":
               EditSingleRecord(mCurrentFlightId, RecordTypeHelper.FlightScheduled);
               break;
            case "LOGIT":
               CallJS("flightsView_ShowLogItDialog");
               break;
            case "LOGITYES":
               CallJS("flightsView_CloseLogItDialog");
               // The scheduled flight is logged on a worker, then the filtered list is fetched
               // again before the redraw so the table reflects the change.
               ThreadPool.QueueUserWorkItem(new WaitCallback((v) => { Flight.LogSheduledFlight(mCurrentFlightId); mFlights = Flight.ListEntry.GetList(LogbookFilter.Instance.FilterNode); LoadFlightsTable(); }));
               break;
            case "LOGITALL":
               CallJS("flightsView_CloseLogItDialog");
               ShowActivityIndicator("Please wait ...");
               // The indicator is lowered before LoadFlightsTable, which raises its own.
               ThreadPool.QueueUserWorkItem(new WaitCallback((v) => {  Flight.LogAllScheduledFlights(); mFlights = Flight.ListEntry.GetList(LogbookFilter.Instance.FilterNode); DisableActivityIndicator(true); LoadFlightsTable(); }));
               break;
            case "LOGITYESANDEDIT":
               CallJS("flightsView_CloseLogItDialog");
               // The editor window is opened back on the main thread after the worker has logged
               // the flight.
               ThreadPool.QueueUserWorkItem(new WaitCallback((v) => { Flight.LogSheduledFlight(mCurrentFlightId); CurrentWebForm.InvokeOnMainThread(() => EditSingleRecord(mCurrentFlightId)); }));
               break;
            case "LOGITCLOSE":
               CallJS("flightsView_CloseLogItDialog");
               break;
            case "PRIORTOTALS":
               ShowPriorTotals();
               break;
            case "DELETE":
               DeleteFlightClicked();
               break;
            case "COPY":
               CopyFlightClicked();
               break;
            case "COPYDUTY":
               CopyDutyClicked();
               break;
            case "RETURN":
               ReturnFlightClicked();
               break;
            case "VIEWINGOOGLEMAPS":
               ShowMap(MapUrlBuilder.MapType.Flight, mCurrentFlightId);
               break;
            case "VIEWINGOOGLEEARTH":
               ShowMap(MapUrlBuilder.MapType.Flight, mCurrentFlightId, true /*IsGoogleEarth*/ );
               break;
            case "MOVEUP":
               MoveUpFlight(mCurrentFlightId);
               break;
            case "MOVEDOWN":
               MoveDownFlight(mCurrentFlightId);
               break;
            case "SYNC":
               FlightsView_btnWebSyncClicked();
               break;
            case "SCHEDULEIMPORTER":
               ScheduleImporterClicked();
               break;
            case "MAPVIEW":
               MapViewClicked();
               break;
            case "PRINT":
               PrintClicked();
               break;
            case "SUMMARY":
               SummaryClicked();
               break;
            case "OTHERTOOLS":
               OtherToolsClicked();
               break;
            case "DASHBOARD":
               DashboardClicked();
               break;
            case "SELECTAIRPORT":
               // The tag is cast to AirportButtons in SelectFilterAirport, so 0 to 3 select From,
               // Via, To and Inroute in that order.
               int selectText = Convert.ToInt32(pActionType["AIRPORTTAG"]);
               SelectFilterAirport(selectText);
               break;
            case "FIRSTALERTBUTTONCLICKED":
               FirstAlertButtonClicked(); 
               break;
            case "ETCTEXT":
               // Reads XID and TYPE straight from the request, converting both to integers.
               ShowEtcTextView(Convert.ToInt32(pActionType["XID"]), Convert.ToInt32(pActionType["TYPE"]));
               break;
            case "PHOTOS":
               ShowPhotosList();
               break;
            // All four file categories open the same document list for the current flight.
            case "PDF":
               ShowDocumentsList();
               break;
            case "IMAGES":
               ShowDocumentsList();
               break;
            case "DOC":
               ShowDocumentsList();
               break;
            case "OTHER":
               ShowDocumentsList();
               break;

            /*filter view*/

            case "TURNOFFFILTER"://means clear filter in filter view
               FlightsView_ClearFilter();
               break;
            case "APPLYFILTER":
               // EXPR arrives URL-escaped; FlightsView_ApplyFilter appends the panel's date,
               // airport and text conditions to it.
               string expr = Uri.UnescapeDataString((pActionType["EXPR"] ?? string.Empty).Trim());
               FlightsView_ApplyFilter(expr);
               break;
            case "SHOWFILTERHELP":
               ShowFilterHelp();
               break;

            case "SHOWCATEGORYCLASSETCHELP":
               ShowCategoryClassHelp();
               break;

            case "TOTALSMODE":
               // All four keys must be present; their values are trimmed and uppercased before
               // ShowTotalsMode saves them.
               TotalsVariantConfiguration tvc = new TotalsVariantConfiguration(
                                    pActionType["ROWS"].Trim().ToUpperInvariant(), 
                                    pActionType["COLUMNS"].Trim().ToUpperInvariant(), 
                                    pActionType["FIELD"].Trim().ToUpperInvariant(), 
                                    pActionType["RULE"].Trim().ToUpperInvariant());
               ShowTotalsMode(tvc);
               break;
            case "SHOWTOTALSFIELDSVSFIELDSHELP":
               ShowTotalsFieldsVsFieldsHelp();
               break;
            case "STORE_DT_USELOGOS":
               // Only YES or NO change the setting, and both return at once; any other value falls
               // through to the break and changes nothing.
               switch (pActionType["DT_USELOGOS"])
               {
                  case "YES":
                  case "NO":
                     Setting.DT_USELOGOS = pActionType["DT_USELOGOS"] == "YES";
                     return;
               }
               break;
            case "CONFIGURE_TOTALS":
               ShowConfigureTotalsView();
               break;
            case "GRAPHS_GET_TOP_LEVEL_TITLE_CONTENT_ARRAY":
                {
                        // ONSUCCESS names a page function that receives the result; with no name
                        // the work still runs but nothing is sent back.
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
                        {
                                string topLevelTitleContentArray = GraphsViewGenerator.GetTopLevelTitleContentArray();
                                if (onSuccessMethod != string.Empty) 
                                   CallJS(onSuccessMethod, topLevelTitleContentArray);
                              })
                        );
                        break;
                }
            case "GRAPHS_GET_TREE_LEVEL":
                {
                        // Node path and caption identify the branch to expand; the result goes to
                        // the ONSUCCESS function when one is named.
                        string nodePath = Uri.UnescapeDataString((pActionType["NODE_PATH"] ?? string.Empty).Trim());
                        string caption = Uri.UnescapeDataString((pActionType["CAPTION"] ?? string.Empty).Trim());
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
                        {
                                string result = GraphsViewGenerator.GetTreeLevel(nodePath, caption);
                                if (onSuccessMethod != string.Empty) 
                                   CallJS(onSuccessMethod, result);
                                })
                        );
                        break;
                }
            case "GET_RESULT_JSON":
                {
                        string graphVariant = Uri.UnescapeDataString((pActionType["GRAPH_VARIANT"] ?? string.Empty).Trim());
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
                        {
                                string result = GraphsViewGenerator.GetResultJson(graphVariant);
                                if (onSuccessMethod != string.Empty) 
                                   CallJS(onSuccessMethod, result);
                                })
                        );
                        break;
                }
            // Saving runs on a worker under the activity indicator, and no result is sent back to
            // the page.
            case "STORE_SERIES_SELECTION":
                {
                        string variant = Uri.UnescapeDataString((pActionType["VARIANT"] ?? string.Empty).Trim());
                        string selection = Uri.UnescapeDataString((pActionType["SELECTION"] ?? string.Empty).Trim());
                        ShowActivityIndicator("Please wait ...");
                        ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
                        {
                                GraphSettings.SaveSeriesSelection(variant, selection);
                                DisableActivityIndicator(true);
                                })
                        );
                        break;
                }
            case "PDF_TOTALS":
               GeneratePdfClicked(FunctionalButton.TotalsPdf);
               break;

            case "PDF_GRAPHS":
               GeneratePdfClicked(FunctionalButton.GraphsPdf);
               break;
            case "FLIGHTREPORT":
               new FlightReportDialog(CurrentWebForm, pIsModal: true) { FlightId = mCurrentFlightId }.ShowModal("\"Detail Mode\" Report Generation", 500, 200);
               break;

            //calendar display mode
            case "CALENDAR_GET_RESULT_JSON":
            {
               // Missing or unparsable bounds widen to DateTime.MinValue and DateTime.MaxValue,
               // making the query open-ended on that side. Unlike the graph requests this runs on
               // the calling thread, and with no CALLBACK the result is discarded.
               string fromString = Uri.UnescapeDataString((pActionType["from"] ?? string.Empty).Trim());
               string toString = Uri.UnescapeDataString((pActionType["to"] ?? string.Empty).Trim());
               DateTime from = DateTime.MinValue;
               if (!DateTime.TryParseExact(fromString, "yyyy-MM-dd", null, DateTimeStyles.None, out from)) from = DateTime.MinValue;
               DateTime to = DateTime.MaxValue;
               if (!DateTime.TryParseExact((toString ?? string.Empty).Trim(), "yyyy-MM-dd", null, DateTimeStyles.None, out to)) to = DateTime.MaxValue;
               string jsonResult = CalendarViewGenerator.GetResultJson(from, to);
               string strCallBack = Uri.UnescapeDataString((pActionType["CALLBACK"] ?? string.Empty).Trim());
               if (String.IsNullOrEmpty(strCallBack)) break;
               CallJS(strCallBack, jsonResult);
            } 
               break;
            case "CALENDAR_STORE_EVENT_SELECTION":
            { 
                string selection = Uri.UnescapeDataString((pActionType["SELECTION"] ?? string.Empty).Trim());
                // Normalises the selection: uppercased, split on commas, each part trimmed and
                // kept only if TimelineHelper.EVENT_TYPES lists it. Example: an input of foo and
                // Bar becomes FOO and BAR, each kept only if listed; order is kept and duplicates
                // are not removed.
                string keep = string.Join(",", ((selection.Trim().ToUpperInvariant()).Split(',')).Select(x => x.Trim()).Where(x => (TimelineHelper.EVENT_TYPES).Contains(x)));
                Setting.SetSettingValue("CALENDAR_SELECTEDEVENTS", keep);
            }
               break;

            case "CURRENCY_SHOW":
               ApplicationHelper.OpenUrl_CurrencyList();
               break;
            case "MEDICAL_EDIT":
            {
               int id;
               // A non-numeric or non-positive id opens nothing; the dialog reports back through
               // MedicalUpdated.
               if (!int.TryParse(pActionType["MEDICALID"], out id)) id = 0;
               if (id <= 0) break;
               MedicalView dlg = new MedicalView(CurrentWebForm, pIsModal: true) {SelectedTab = 1, MedicalDataId = id, MedicalUpdatedReceiver = this};
               dlg.ShowModal("Edit Medical Certificate", 850, 534);
            }
               break;
            case "MILESTONE_EDIT":
            {
               int id;
               // Same rule as the medical edit: a non-numeric or non-positive id opens nothing,
               // and the dialog reports back through MilestoneUpdated.
               if (!int.TryParse(pActionType["MILESTONEID"], out id)) id = 0;
               if (id <= 0) break;
               MilestoneView dlg = new MilestoneView(CurrentWebForm, pIsModal: true) { MilestoneId = id, SelectedTab = 1, MilestoneUpdatedReceiver = this };
               dlg.ShowModal("Edit Career Milestone", 850, 520);
            }
               break;
            case "ROLE_SUMMARY_VALIDATION":
               ApplicationHelper.OpenUrl_RoleSummaryValidation();
               break;
            case "CHANGESORCEFORFAACAT":
            {
               // Accepts only F or B. When the stored setting does not already start with that
               // letter, the letter moves to the front and, if the old value had more than one
               // character, the other letter follows. Examples: BF with F becomes FB; B with F
               // becomes F; FB with F stays FB. The table reloads in every case, even for other
               // letters.
               string Fs = Uri.UnescapeDataString((pActionType["PSFAACAT"] ?? string.Empty).Trim().ToUpperInvariant());
               if (Fs == "F" || Fs == "B")
               {
                  if (!Setting.SOURCE_FOR_FAACAT.StartsWith(Fs))
                  {
                  if (Fs == "F")
                     Setting.SOURCE_FOR_FAACAT = "F" + ((Setting.SOURCE_FOR_FAACAT.Length > 1) ? "B" : string.Empty);
                  else if (Fs == "B")
                     Setting.SOURCE_FOR_FAACAT = "B" + ((Setting.SOURCE_FOR_FAACAT.Length > 1) ? "F" : string.Empty);
                  }
               }
               LoadFlightsTable();
            }
            break;

         }
      }
      
   }
   #region View Other Categories

   private int mCurrentFlightId;
   // by date range
   public void FlightsView_btnScheduledClicked()
   {
      // Scheduled mode reloads onto page 0 and logged mode onto the last page, through
      // ReloadFlightsTable.
      appData.LogbookMode = RecordTypeHelper.FlightScheduled;
      ReloadFlightsTable();
   }
   public void FlightsView_btnLoggedClicked()
   {
      appData.LogbookMode = RecordTypeHelper.FlightLogged;
      ReloadFlightsTable();
   }
   public void FlightsView_btnWebSyncClicked()
   {
      // Passing this view as receiver lets the dialog call SynchronizationCompleted afterwards.
      new SynchronizeView(CurrentWebForm, pIsModal: true) {SynchronizationCompletedReceiver = this}.ShowModal(620, 490);
   }
   public void FlightsView_LoadFlightView()
   {
      CallJS("flightsView_LoadFlightView");
   }

   #endregion

   #region Edit flight

   private void EditSingleRecord(int pId)
   {
      EditSingleRecord(pId, RecordTypeHelper.FlightLogged);
   }
   /// <summary>
   /// A zero id means a new entry, blocked while DataManager.DisallowNewFlightEntry holds; existing
   /// records always open. The page, display mode and calendar context go with the editor so it can
   /// restore this view.
   /// </summary>
   private void EditSingleRecord(int pId, string pRecordType)
   {
      if (pId == 0 && DataManager.DisallowNewFlightEntry)
      {
       ShowDemoSubscriptionView();
       return;
      }
      new FlightView(CurrentWebForm, pIsModal: false)
      {        
         RecordType = pRecordType,
         FlightId = pId,
         LogbookPage = currentPage,
         DisplayMode = mDisplayMode,
         CalendarModeMode = mCalendarModeMode,
         CalendarModeDate = mCalendarModeDate
      }.Show();
   }   
   #endregion Edit flight

   #region Demo Subscription

   private void ShowDemoSubscriptionView()
   {
      // When the subscription host is reachable, the subscription-status wizard is shown;
      // otherwise a fixed message explains the demo limit.
      if(TinyIoC.TinyIoCContainer.Current.Resolve<Core.Network.Reachability>().IsHostReachable("www.pilotrecords.example"))
      {
      WizardView.ShowSubscriptionStatusWizard(WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard
                        (AppDelegate.Instance.ProductDetailsString, WizardView.StoreName, WizardHelper.NORMAL_DISPLAY_MODE)
                                                                           ,"SubscriptionStatusWizard", "main","spin");
      }
      else
      {
      string message =
         "<p>Welcome back!</p>" +
         "<p>You have now reached the limit of flights allowed under a demo account.</p>" +
         "<p>To continue using Dallatix, please purchase a subscription today. After you do, the flights you have already " +
         "entered will remain intact and you can start adding more flights right away.</p>";
      ShowMessage("Dallatix", message);
      }
   }
   
   #endregion Demo Subscription

   #region Totals Section

   private void ShowConfigureTotalsView()
   {
      DashboardSettingsView view = new DashboardSettingsView(CurrentWebForm, false);
      view.Show();
   }
   private void ShowPriorTotals()
   {
      PriorTotalsView view = new PriorTotalsView(CurrentWebForm, pIsModal: false);
      view.ShowInMainView();
   }   
   #endregion Totals Section

   #region Entry Text View
   
   private void ShowEtcTextView(int pFlightId, int pType)
   {
      // Loads the flight by id with ReadSafe and shows the entries of the requested type
      // read-only.
      CommentsView dlg = new CommentsView(CurrentWebForm, pIsModal: true) { Flight = CSObject<Core.DataModels.Flight, int>.ReadSafe(pFlightId), TypeId = pType, IsEditable = false };
      dlg.ShowModal("Notes, comments, journal entries, etc.", 600, 367);
   }
   private void ShowPhotosList()
   {
      PhotoListView dlg = new PhotoListView(CurrentWebForm, pIsModal: true) { Flight = CSObject<Core.DataModels.Flight, int>.ReadSafe(mCurrentFlightId) };
      dlg.ShowModal("Photos and images", 600, 400);
   }
   
   private void ShowDocumentsList()
   {
      DocumentListView dlg = new DocumentListView(CurrentWebForm, pIsModal : true) { Flight = CSObject<Core.DataModels.Flight, int>.ReadSafe(mCurrentFlightId) };
      dlg.ShowModal("Files and documents", 600, 400);
   }
   #endregion Entry Text View

   #region Filter view

   /// <summary>
   /// The help HTML is adjusted before display: each unordered-list opening tag gains the ulclass
   /// class, and two line breaks are inserted before the first paragraph tag.
   /// </summary>
   private void ShowFilterHelp()
   {
     WebTextView dlg = 
       new HelpView(CurrentWebForm, pIsModal: true) 
       {
         HelpText = StringExtensions.ReplaceFirstOccurrance(TextConstants.HELP_FILTER_HTML.Replace("<UL>", "<UL class=\"ulclass\">"), "<P", "<BR/><BR/><P")
       };
     dlg.ShowModalSuccessTitle(TextConstants.HELP_FILTER_TITLE, 800, 444);   
   }

   private void ShowCategoryClassHelp()
   {
     // Skips the dialog when the help text is empty or whitespace. Besides the list and paragraph
     // rewrites, anchor opening tags are turned into span tags here.
     if (string.IsNullOrWhiteSpace(TextConstants.HELP_CATEGORYCLASSETC_HTML)) return;
     WebTextView dlg =
       new HelpView(CurrentWebForm, pIsModal: true)
       {
         HelpText =
           StringExtensions.ReplaceFirstOccurrance(TextConstants.HELP_CATEGORYCLASSETC_HTML.Replace("<UL>", "<UL class=\"ulclass\">").Replace("<A", "<span"), "<P", "<BR/><BR/><P")
       };
     dlg.ShowModalSuccessTitle("Help - " + TextConstants.HELP_CATEGORYCLASSETC_TITLE, 800, 444);
   }

   private void ShowTotalsFieldsVsFieldsHelp()
   {
     WebTextView dlg =
       new HelpView(CurrentWebForm, pIsModal: true)
       {
         HelpText = StringExtensions.ReplaceFirstOccurrance(TextConstants.HELP_TOTALSFIELDSVSFIELDS_HTML.Replace("<UL>", "<UL class=\"ulclass\">"), "<P", "<BR/><BR/><P")
       };
     dlg.ShowModalSuccessTitle(TextConstants.HELP_TOTALSFIELDSVSFIELDS_TITLE, 800, 444);
   }
   /// <summary>
   /// GetTotals returns three string arrays in the order top totals, totals on this page, bottom
   /// totals. It takes the current page, so it must run after SetCurrentPage. With an empty list
   /// the values are blanked so the table shows no numbers.
   /// </summary>
   public void CalculateTotals()
   {
    object[] res = Flight.GetTotals(currentPage, LogbookFilter.Instance.FilterNode, true, true);
    mTopTotalValues = (string[])res[0];
    mTotalOnPage = (string[])res[1];
    mBottomTotalValues = (string[])res[2];
    if (mFlights.Length == 0) FlightsView_ClearTotals();
   }

   /// <summary>
   /// Blanks the entries in place rather than replacing the arrays, so GenerateFlightTable still
   /// receives arrays of the same length.
   /// </summary>
   private void FlightsView_ClearTotals()
   {
      for (int i = 0; i < mTopTotalValues.Length; i++)
      {
         mTopTotalValues[i] = string.Empty;
         mTotalOnPage[i] = string.Empty;
         mBottomTotalValues[i] = string.Empty;
      }
   }
   #endregion Filter view

   #region Jump to page
   /// <summary>
   /// The parameter is the zero-based value from InitPageSelector's options; LoadFlightsTable
   /// clamps anything out of range.
   /// </summary>
   public void flightsView_JumpToPageChanged()
   {
      currentPage = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
      LoadFlightsTable();
   }
   /// <summary>
   /// Clamps the picked date into the log's date range for the current mode, then finds the first
   /// list entry, in list order, dated on or after it, skipping entries without a date.
   /// </summary>
   public void FlightsView_JumpToDateChanged()
   {
      DateTime? seletedDate = DateHelper.DateTimeFromDatePicker(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
      if (!seletedDate.HasValue) return;
      DateRange logRange = Flight.GetLogDateRange(appData.LogbookMode);
      if (seletedDate.Value.Date < logRange.MinDate) seletedDate = logRange.MinDate;
      else
         if (seletedDate.Value.Date > logRange.MaxDate) seletedDate = logRange.MaxDate;
      Flight.ListEntry seletedFlightListEntry = null;
      foreach (Flight.ListEntry flight in mFlights)
      {
         if (flight.FLIGHTDATE != null)
         {
            if (flight.FLIGHTDATE.Value.Date >= seletedDate.Value.Date)
            {
               seletedFlightListEntry = flight;
               break;
            }
         }
      }
      int index = Array.IndexOf(mFlights, seletedFlightListEntry);

      // Relies on C# integer division truncating toward zero: with 25 per page, index 30 gives
      // 29/25 = 1; index 0 gives -1/25 = 0; when nothing matches, IndexOf returns -1 and -2/25 is
      // also 0.
      currentPage = (index - 1) / numberOfRecordsPerPage;
      LoadFlightsTable();
   }
    #endregion Jump to page
    #region Sync And Display

    /// <summary>
    /// Called by the sync dialog; re-sends the current mode to the page.
    /// </summary>
    public void SynchronizationCompleted()
    {
      ShowDisplayMode(mDisplayMode);
    }
   #endregion Sync And Display   

   #region Logbook Table-Menu Option Edit-View

   /// <summary>
   /// Full reload requested by other views; it ends on the last page through ReloadLogbook(-1).
   /// </summary>
   public void Reload() 
   { 
      ReloadLogbook(); 
   }
   /// <summary>
   /// Medical and milestone edits only refresh the calendar's scheduler.
   /// </summary>
   public void MedicalUpdated(int pMedicalId) 
   { 
      CallJS("flights_calendarMode_refreshScheduler");
   }
   public void MilestoneUpdated(int pMilestoneId)
   {
      CallJS("flights_calendarMode_refreshScheduler");
   }

   #endregion Logbook Table-Menu Option Edit-View

   #region Bottom Links

   #region Bottom Links - Menu Details
   /// <summary>
   /// Identifies which confirmation the shared alert belongs to; FirstAlertButtonClicked maps each
   /// value to its action.
   /// </summary>
   private enum FunctionalButton { EditFlight, DeleteFlight, CopyFlight, CopyDuty, ReturnFlight, MapForFlight, Summary, ScheduleImporter, Print, TotalsPdf, GraphsPdf, SyncReminder }

   /// <summary>
   /// Only raises the confirmation; DeleteFlight runs later, when the alert's first button is
   /// pressed.
   /// </summary>
   private void DeleteFlightClicked()
   {
      string warningBarText = "You are going to delete this flight";
      ShowAlertNotification("Dallatix",warningBarText, "Delete", "Cancel", ViewName);
      mClickedActionButton = FunctionalButton.DeleteFlight;
   }
   /// <summary>
   /// Reloads at the same page; if the deletion removed that page, SetCurrentPage moves to the new
   /// last page when the table next loads.
   /// </summary>
   private void DeleteFlight()
   {
      Flight.DeleteFlightWithId(mCurrentFlightId);
      ReloadLogbook(currentPage);
   }

   private void CopyFlightClicked()
   {
      string warningBarText = "You are going to create a new flight as a copy of this flight";
      ShowAlertNotification("Dallatix",warningBarText, "Continue", "Cancel", ViewName);
      mClickedActionButton = FunctionalButton.CopyFlight;
   }
   private void CopyDutyClicked()
   {
      string warningBarText = "You are going to create new flights as copies of flights in this duty period";
      ShowAlertNotification("Dallatix",warningBarText, "Continue", "Cancel", ViewName);
      mClickedActionButton = FunctionalButton.CopyDuty;
   }
   /// <summary>
   /// Copy, duty copy and return each check the demo limit first, then open the editor with a
   /// source id instead of FlightId, in the current logbook mode and from the current page.
   /// </summary>
   private void CopyFlight()
   {
      if (DataManager.DisallowNewFlightEntry)
      {
      ShowDemoSubscriptionView();
      return;
      }
      new FlightView(CurrentWebForm, pIsModal: false)
      {      
         RecordType = ApplicationData.Instance.LogbookMode,
         CopyFlightId = mCurrentFlightId,
         LogbookPage = currentPage
      }.Show();
   }
   private void CopyDuty()
   {
      if (DataManager.DisallowNewFlightEntry)
      {
      ShowDemoSubscriptionView();
      return;
      }
      new FlightView(CurrentWebForm, pIsModal: false)
      {      
         RecordType = ApplicationData.Instance.LogbookMode,
         CopyDutyId = mCurrentFlightId,
         LogbookPage = currentPage
      }.Show();
   }
   private void ReturnFlightClicked()
   {
      string warningBarText = "You are going to create a return flight";
      ShowAlertNotification("Dallatix",warningBarText, "Continue", "Cancel", ViewName);
      mClickedActionButton = FunctionalButton.ReturnFlight;
   }
   private void ReturnFlight()
   {
      if (DataManager.DisallowNewFlightEntry)
      {
      ShowDemoSubscriptionView();
      return;
      }
      new FlightView(CurrentWebForm, pIsModal: false)
      {      
         RecordType = ApplicationData.Instance.LogbookMode,
         ReturnFlightId = mCurrentFlightId,
         LogbookPage = currentPage
      }.Show();
   }
   private void ScheduleImporterClicked()
   {
      ApplicationHelper.OpenUrl_ScheduleImporter(this);
   }   
   private void MapViewClicked()
   {
      GoogleEarthSettingsView dlg = new GoogleEarthSettingsView(CurrentWebForm, pIsModal: true);
      dlg.ShowModal("Google Earth/Maps settings", 700, 443);
   }
   private void PrintClicked()
   {
      new SelectReportView(CurrentWebForm, pIsModal: false ).Show();
   }
   
   private void SummaryClicked()
   {
      ApplicationHelper.OpenUrl_Summary();
   }
   private void OtherToolsClicked()
   {
      ApplicationHelper.OpenUrl_OtherRecordsAndTools(this);
   }
   private void DashboardClicked()
   {
      ApplicationHelper.OpenUrl_Dashboard(this);
   }
   /// <summary>
   /// Totals PDFs open the report options dialog at once, named after the current totals
   /// configuration. Other PDFs only show an alert; confirming it opens the web page through
   /// FirstAlertButtonClicked.
   /// </summary>
   private void GeneratePdfClicked(FunctionalButton pFb)
   {
      if (pFb == FunctionalButton.TotalsPdf)
      {
         string totalsReportName = TotalsReportGenerator.GetReportNameByCurrentConfiguration();
         ReportOptionsView dlg = new ReportOptionsView(CurrentWebForm, true, totalsReportName, totalsReportName,string.Empty, 2);
         dlg.ShowModal("Report options - Totals Grid Printout", 800, 530);
         return;
      }
      string warningBarTextTitle = "PDF Generation (for offline viewing or printing)";
      string warningBarText = "Dallatix allows you to generate a PDF of your data on this screen.  However, due to " +   
      "technical reasons, the PDF generator for this exists on our web portal.  Please click the button below to " + 
      "visit the equivalent page at our web portal (Internet connection required) where you can select the data you " + 
      "want to print and then click the PDF button there to actually create the PDF document. " +
      "You will know you are viewing the web portal version when you see a purple border around the screen.";
      ShowAlertNotification(warningBarTextTitle, warningBarText, "Visit DallatixWeb Portal to Generate PDF", "Cancel", ViewName);
      mClickedActionButton = pFb;
   }
   
   /// <summary>
   /// Routes the alert's first button to the pending action. Before any alert the field holds
   /// EditFlight, the enum's first value, which has no case, so nothing happens. The field is not
   /// cleared afterwards.
   /// </summary>
   public void FirstAlertButtonClicked()
   {
      switch (mClickedActionButton)
      {
         case FunctionalButton.DeleteFlight:
            DeleteFlight();
            break;
         case FunctionalButton.CopyFlight:
            CopyFlight();
            break;
         case FunctionalButton.CopyDuty:
            CopyDuty();
            break;
         case FunctionalButton.ReturnFlight:
            ReturnFlight();
            break;         
         case FunctionalButton.ScheduleImporter:
            ApplicationHelper.OpenUrl_LogImport();
            break;
         case FunctionalButton.Print:
            ApplicationHelper.OpenUrl_Printing("" /* no report information */
         , true /* getWebSynchronizationOnReturn */);
            break;
         case FunctionalButton.Summary:
            ApplicationHelper.OpenUrl_Summary();
            break;
         case FunctionalButton.TotalsPdf:
            ApplicationHelper.OpenUrl_Totals();
            break;
         case FunctionalButton.GraphsPdf:
            ApplicationHelper.OpenUrl_Graphs();
            break;
         case FunctionalButton.SyncReminder:
            FlightsView_btnWebSyncClicked();
            break;
      }   
   }
  
     #endregion Bottom Links - Menu Details

   #region Show Map
   private void ShowMap(MapUrlBuilder.MapType pMapType)
   {
      ShowMap(pMapType, -1/*no id*/);
   }
   /// <summary>
   /// Building the URL runs on a worker, and nothing opens unless IsMapUrlBuilt is set. The builder
   /// gets this view as its IMapUrlBuilderUI, so DisplayMapUrlBuilderMessage shows any message it
   /// sends. The maps variant appends embed and language parameters to the URL.
   /// </summary>
   private void ShowMap(MapUrlBuilder.MapType pMapType, int pId, bool pIsEarth = false /*it's google maps, not earth*/)
   {
      var googleEarthConfiguration = GoogleEarthConfiguration.Default;
      googleEarthConfiguration.IsForGoogleEarth = pIsEarth;
      MapUrlBuilder mapUrlBuilder = new MapUrlBuilder(this, googleEarthConfiguration);
      ShowActivityIndicator("Please wait ...");
      ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
      {
      mapUrlBuilder.BuildMapUrl(pMapType, pId);
      DisableActivityIndicator(true);
      if (mapUrlBuilder.IsMapUrlBuilt)
      {
        if(pIsEarth)
        {
          OpenInGoogleEarth(mapUrlBuilder.MapUrl);
         }
         else
         {
             string fullUrl = string.Format("{0}{1}", mapUrlBuilder.MapUrl, "&amp;output=embed&hl=en");
             AppDelegate.Instance.OpenUrlInSystemBrowser(fullUrl);
         }
      }
      }));
   }

   private void OpenInGoogleEarth(string url)
   {
      // Just a "try" because .kml file may not be associated with Google Earth on your
      // machine, which will only throw an exception when invoked, not when built.
      try
      {
         AppDelegate.Instance.OpenUrlInSystemBrowser(url);
      }
      catch
      {
      }

   }
   #endregion Show Map

   #region Move Up and Down
   /// <summary>
   /// Reorders the flight within the logbook and redraws at the same page; MoveDownFlight does the
   /// same in the other direction.
   /// </summary>
   private void MoveUpFlight(int pFlightId)
   {
      Flight flight = CSObject<Flight, int>.ReadSafe(pFlightId);
      flight.MoveInLogbook(Flight.MoveOption.MoveUp);
      ReloadLogbook(currentPage);
   }
   private void MoveDownFlight(int pFlightId)
   {
      Flight flight = CSObject<Flight, int>.ReadSafe(pFlightId);
      flight.MoveInLogbook(Flight.MoveOption.MoveDown);
      ReloadLogbook(currentPage);
   }
   #endregion Move Up And Down

   #endregion Bottom Links
   
   #region Filterview
   #region Filter view - init section
   
   /// <summary>
   /// Header, dates, airports and text fields are set synchronously so the panel appears at once;
   /// the filter tree follows from a worker.
   /// </summary>
   public void FlightsView_InitLogbookFilter()
   {
      InitLogbookFilter();//Let view displayed immediately first before loading filter tree
      ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
      {
        InitFilterTree();
      }));
   }
   private void InitLogbookFilter()
   {
      CallJS("flightView_InitFilterHeader", LogbookFilter.Instance.FilterTextDescription);
      InitFilterHelpText();
      InitFilterDateRanges();
      InitFilterControls();
   }

   private void InitFilterHelpText()
   {
      // Hides the help link when no filter help text exists.
      if (TextConstants.HELP_FILTER_HTML == string.Empty)
         CallJS("flightsView_HideFilterHelpLink");
   }
   /// <summary>
   /// Range the filter applies; starts as the full log range, and the quick buttons and date
   /// pickers change it.
   /// </summary>
   private DateRange mFilterDateRange;
   private int mNbDateButtons;
   /// <summary>
   /// Resets the panel's range to the full log range and allocates the eleven quick-button slots;
   /// InitFilterDateControls fills them, so it has to run after this.
   /// </summary>
   private void InitFilterDateRanges()
   {
      mFilterDateRange = Flight.GetLogDateRange();
      mNbDateButtons = 11;
      mDateRanges = new DateRange[mNbDateButtons];
   }

   private void InitFilterControls()
   {      
      InitFilterDateControls();
      InitFilterAirportControls();
      InitFilterSearchText();
   }

   private void InitFilterDateControls()
   {
      // Months are sent zero-based (January as 0), matching JavaScript Date months.
      CallJS("flightsView_SetFromDate", mFilterDateRange.MinDate.Year, mFilterDateRange.MinDate.Month - 1, mFilterDateRange.MinDate.Day);
      CallJS("flightsView_SetToDate", mFilterDateRange.MaxDate.Year, mFilterDateRange.MaxDate.Month - 1, mFilterDateRange.MaxDate.Day);

      string title = string.Empty;
      DateTime todayDate = DataManager.TodayAsUnspecifiedKind();
      DateTime firstDateOfThisMonth = new DateTime(todayDate.Year, todayDate.Month, 1);
      DateTime firstDateOfLastMonth = firstDateOfThisMonth.AddMonths(-1);     
      // Slot i is the range for quick button i, the index FlightsView_DateQuickButtonClicked
      // reads. Both ends are included, so AddDays(-6) spans 7 days, -27 spans 28, -29 spans 30,
      // -59 spans 60 and -89 spans 90.
      mDateRanges[0] = Flight.GetLogDateRange();
      mDateRanges[1] = new DateRange(todayDate.AddDays(-6), todayDate);  //last 7
     
      mDateRanges[2] = new DateRange(todayDate.AddDays(-27), todayDate);//last 28 
      
      mDateRanges[3] = new DateRange(todayDate.AddDays(-29), todayDate);// last 30
      
      mDateRanges[4] = new DateRange(todayDate.AddDays(-59), todayDate);
      
      mDateRanges[5] = new DateRange(todayDate.AddDays(-89), todayDate);
      
      // Last month runs from its first day to one month later minus one day, its last day; the
      // button is titled with the abbreviated month name and four-digit year.
      mDateRanges[6] = new DateRange(firstDateOfLastMonth, firstDateOfLastMonth.AddMonths(1).AddDays(-1));
      title = firstDateOfLastMonth.ToString("MMM yyyy", CultureInfo.InvariantCulture);
      CallJS("flightsView_SetDateButtonTitleById", "flights_view_filter_quick_button6", title);

      mDateRanges[7] = new DateRange(firstDateOfThisMonth, firstDateOfThisMonth.AddMonths(1).AddDays(-1));
      title = firstDateOfThisMonth.ToString("MMM yyyy", CultureInfo.InvariantCulture);
      CallJS("flightsView_SetDateButtonTitleById", "flights_view_filter_quick_button7", title);

      // Year to date, from the first of January.
      mDateRanges[8] = new DateRange(new DateTime(todayDate.Year, 1, 1), todayDate); 

      // Going back six months and forward one day starts the range the day after the same
      // day-of-month six months ago; the next slot spans 365 days back, 366 days counting today.
      mDateRanges[9] = new DateRange(todayDate.AddMonths(-6).AddDays(1), todayDate);

      mDateRanges[10] = new DateRange(todayDate.AddDays(-365), todayDate);
   }

   private void InitFilterTree()
   {
      string structure = LogbookFilterHandler.BuildLogbookFilterTree(string.Empty, string.Empty);
      CallJS("flightsView_InsertFilterTree", structure);
   }

   /// <summary>
   /// The page passes the node path and caption; the sub-branch HTML is built on a worker and
   /// appended to the tree.
   /// </summary>
   public void FlightsView_FilterExpand()
   {
      string nodePath = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
      string thisCaption = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
      ThreadPool.QueueUserWorkItem(new WaitCallback((v) =>
      {
        string subnodes = LogbookFilterHandler.BuildLogbookFilterTree(nodePath, thisCaption);
        CallJS("FlightsView_AppendFilterBranch", subnodes);
      }));
   }
   #region Airport

   /// <summary>
   /// All four airport filters start at -1, meaning none, which FlightsView_ApplyFilter skips.
   /// </summary>
   private void InitFilterAirportControls()
   {
      FlightsView_ClearInrouteAirport();
      FlightsView_ClearFromAirport();
      FlightsView_ClearViaAirport();
      FlightsView_ClearToAirport();
   }
   /// <summary>
   /// Entity-escaped so the label shows three less-than signs before the text.
   /// </summary>
   private readonly string mEmptyAirportName = "&lt;&lt;&lt; Select an airport";
   private int mInRouteAirportId;
   public void FlightsView_ClearInrouteAirport()
   {
      mInRouteAirportId = -1;
      CallJS("flightsView_SetAirportLabelById", "flights_view_inroute_airport", mEmptyAirportName);
   }
   private int mFromAirportId;

   public void FlightsView_ClearFromAirport()
   {
      mFromAirportId = -1;
      CallJS("flightsView_SetAirportLabelById", "flights_view_from_airport", mEmptyAirportName);
   }
   private int mViaAirportId;

   public void FlightsView_ClearViaAirport()
   {
      mViaAirportId = -1;
      CallJS("flightsView_SetAirportLabelById", "flights_view_via_airport", mEmptyAirportName);
   }
   private int mToAirportId;

   public void FlightsView_ClearToAirport()
   {
      mToAirportId = -1;
      CallJS("flightsView_SetAirportLabelById", "flights_view_to_airport", mEmptyAirportName);
   }

   #region Filter view - select airport
   public void SetAirportSelectedTag(int pTag)
   {
      lastAirportSelectedTag = pTag;
   }
   /// <summary>
   /// AIRPORTTAG values 0 to 3 are cast straight to these members, so their order must not change.
   /// </summary>
   private enum AirportButtons { From, Via, To, Inroute }
   private AirportButtons mCurrentButton;
   #endregion Filter view - select airport

   #region Filter view - select date section
   /// <summary>
   /// Preset ranges for the quick buttons, filled by InitFilterDateControls.
   /// </summary>
   private DateRange[] mDateRanges;
   public void FlightsView_DateQuickButtonClicked()
   {
      int rangeIndex = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
      // Copies the preset into a new DateRange, because FlightsView_FromDateChanged and
      // FlightsView_ToDateChanged change mFilterDateRange in place and would otherwise alter the
      // preset. An index outside 0..10 throws.
      mFilterDateRange = new DateRange(mDateRanges[rangeIndex].MinDate, mDateRanges[rangeIndex].MaxDate);
      CallJS("flightsView_SetFromDate", mFilterDateRange.MinDate.Year, mFilterDateRange.MinDate.Month - 1, mFilterDateRange.MinDate.Day);
      CallJS("flightsView_SetToDate", mFilterDateRange.MaxDate.Year, mFilterDateRange.MaxDate.Month - 1, mFilterDateRange.MaxDate.Day);

   }
   public void FlightsView_FromDateChanged()
   {
      DateTime? fromDate = DateHelper.DateTimeFromDatePicker(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
      // Unparsable dates are ignored and the previous bound kept; FlightsView_ToDateChanged does
      // the same for the end date.
      if (fromDate.HasValue)      mFilterDateRange.MinDate = fromDate.Value;
   }
   public void FlightsView_ToDateChanged()
   {
      DateTime? toDate = DateHelper.DateTimeFromDatePicker(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
      if (toDate.HasValue) mFilterDateRange.MaxDate = toDate.Value;
   }
   #endregion Filter view - select date section

   #region Filter view - select airport section

   private void SelectFilterAirport(int pAirportTag)
   {
      // Remembers which airport slot is being filled, then opens the picker with this view as
      // receiver; AirportSelected writes the result to that slot.
      mCurrentButton = (AirportButtons)pAirportTag;
      new AirportsListView(CurrentWebForm, pIsModal: true) {AirportSelectedReceiver = this}.ShowModal("Select Airport", 780, 550);
   }

   public void AirportSelected(int pAirportId)
   {
      // Labels the slot with the airport's long display name and stores its id for the filter
      // expression.
      string pickedAirportName = CSObject<Core.DataModels.Airport, int>.ReadSafe(pAirportId).DisplayNameLong;
      switch (mCurrentButton)
      {
         case AirportButtons.From:
            CallJS("flightsView_SetAirportLabelById", "flights_view_from_airport", pickedAirportName);
            mFromAirportId = pAirportId;
            break;
         case AirportButtons.Via:
            CallJS("flightsView_SetAirportLabelById", "flights_view_via_airport", pickedAirportName);
            mViaAirportId = pAirportId;
            break;
         case AirportButtons.To:
            CallJS("flightsView_SetAirportLabelById", "flights_view_to_airport", pickedAirportName);
            mToAirportId = pAirportId;
            break;
         case AirportButtons.Inroute:
            CallJS("flightsView_SetAirportLabelById", "flights_view_inroute_airport", pickedAirportName);
            mInRouteAirportId = pAirportId;
            break;
            
      }
   }

   #endregion Filter view - select airport section
   #endregion Airport

   #region filterview - search text
   /// <summary>
   /// Tag of the text field to search, ANY for all fields; set from the dropdown through
   /// FlightsView_EtcFieldChanged and sent as PLAINTEXTFIELD.
   /// </summary>
   private string mSelectedSearchTextTag;

   /// <summary>
   /// Search text; when empty, no text condition is added to the filter.
   /// </summary>
   private string mFilterSearchText;

   private void InitFilterSearchText()
   {
     InitFilterSearchFiled();
     InitFilterEtcFields();
   }
   private void InitFilterSearchFiled()
   {
     mFilterSearchText = string.Empty;
     CallJS("flightsView_SetSearchFieldText", mFilterSearchText);
   }
   void InitFilterEtcFields()
   {
     // Builds the field dropdown: ANY, one ETCTEXTTYPE entry per EtcText type index, then each log
     // field whose type is STEXT-prefixed, TEXT, ACREGISTRATION or PERSON.
     mSelectedSearchTextTag = "ANY";

     StringBuilder sbETCFields = new StringBuilder();
     sbETCFields.Append("<option value='ANY' selected>(all text fields)</option>");
     for (int i = 0; i < EtcText.TypeNames.Length; i++)
         sbETCFields.AppendFormat("<option value='ETCTEXTTYPE{0}'>{1}</option>", i, EtcText.TypeNames[i]);
     foreach(LogFieldConfiguration lfc in mLogbookConfiguration)
        if(lfc.TypeName.StartsWith("STEXT", StringComparison.InvariantCultureIgnoreCase) ||
           lfc.TypeName.Equals("TEXT", StringComparison.InvariantCultureIgnoreCase) ||
           lfc.TypeName.Equals("ACREGISTRATION", StringComparison.InvariantCultureIgnoreCase) ||
           lfc.TypeName.Equals("PERSON", StringComparison.InvariantCultureIgnoreCase))
        {
           //the aircraft registration field gets a plain caption so that it is not mixed up
           //with the departure and arrival airport registration fields
           string sectionAndCaption = Flight.DoStandardPrefixReplacements(lfc.Section + " " + lfc.Caption);
           if (lfc.FieldName.Equals("ACREG", StringComparison.InvariantCultureIgnoreCase))
              sectionAndCaption = "Aircraft";
           // Captions are HTML-encoded; field names go into the option value as they are.
           sbETCFields.Append("<option value='" + lfc.FieldName + "'>" + WebUtility.HtmlEncode(sectionAndCaption) + "</option>");
        }

     CallJS("flightsView_SetSearchEtcFields", sbETCFields.ToString());
   }

   public void FlightsView_FilterTextChanged()
   {
     mFilterSearchText = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
   }

   public void FlightsView_FilterXY()
   {
     // With FLIGHTTIME as the third parameter, non-empty values are parsed from their formatted
     // form and sent as the parsed value's text. An empty Y is left out, so the page receives one
     // or two arguments.
     string pFStrX = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
     string pFStrY = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
     if (CurrentWebForm.ParametersHolderArray[2].ToString().Trim() == "FLIGHTTIME")
     {
        pFStrX = pFStrX != string.Empty ? FlightTimeHelper.FromFormattedString(pFStrX).ToString() : string.Empty;
        pFStrY = pFStrY != string.Empty ? FlightTimeHelper.FromFormattedString(pFStrY).ToString() : string.Empty;
     }

     var parameterHolderArray = new List<object>();
      parameterHolderArray.Add(pFStrX);
     
      if (pFStrY != string.Empty) parameterHolderArray.Add(pFStrY);

      CallJS("flightsView_AfterParameterInputBox", parameterHolderArray.ToArray());
   }
   
   public void FlightsView_EtcFieldChanged()
     {
        mSelectedSearchTextTag = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
     }
   #endregion filterview - search text
    
    /// <summary>
    /// Appends the panel's conditions as slash-separated KEY=value segments, adding a slash only
    /// when the expression is non-empty and does not already end with one. Example: empty input, a
    /// date range and departure airport 12 give STARTDATE=(start as yyyyMMdd)/ENDDATE=(end as
    /// yyyyMMdd)/DEPARTURE=12. A search text adds two segments, the field tag and the escaped text.
    /// </summary>
    public void FlightsView_ApplyFilter(string filterExpression)
    {
    // Null only before InitFilterDateRanges has run.
    if (mFilterDateRange != null)
      filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") +
            "STARTDATE=" + mFilterDateRange.MinDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "/" +
            "ENDDATE=" + mFilterDateRange.MaxDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    
    if (mFromAirportId != -1) filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") + "DEPARTURE=" + mFromAirportId;
    if (mViaAirportId != -1) filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") + "VIA=" + mViaAirportId;
    if (mToAirportId != -1) filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") + "ARRIVAL=" + mToAirportId;
    if (mInRouteAirportId != -1) filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") + "INROUTE=" + mInRouteAirportId;

    if (mFilterSearchText != string.Empty) filterExpression = filterExpression + (filterExpression == "" || filterExpression.EndsWith("/") ? "" : "/") + 
                                                              "PLAINTEXTFIELD=" + mSelectedSearchTextTag + "/" + 
                                                              "CONTAINSTEXT=" + LogbookFilter.EscapeSearchText(mFilterSearchText);

    LogbookFilter.Instance.Parse(filterExpression);

    // -1 makes the normal table open on the last page of the new result.
    currentPage = -1;
    ApplyDisplayMode(mDisplayMode);
    CallJS("flightView_InitFilterHeader", LogbookFilter.Instance.FilterTextDescription);
    
    }
    
   /// <summary>
   /// Resets the panel controls first, then the filter itself; the header is sent again after Reset
   /// because InitLogbookFilter sent the old filter's description.
   /// </summary>
   public void FlightsView_ClearFilter()
    {      
      InitLogbookFilter();
      LogbookFilter.Instance.Reset();
      CallJS("flightView_InitFilterHeader", LogbookFilter.Instance.FilterTextDescription);
      currentPage = -1;
      ApplyDisplayMode(mDisplayMode);
    }
   #endregion Filter view - init section
   #endregion Filterview

   #region IMapUrlBuilderUI

   /// <summary>
   /// Called by MapUrlBuilder through IMapUrlBuilderUI.
   /// </summary>
   public void DisplayMapUrlBuilderMessage(string pMessage)
   {
      ShowMessage("Dallatix", pMessage);
   }
   #endregion IMapUrlBuilderUI

   public void ReloadLogbook()
    {
      ReloadLogbook(-1);     
    }
   
   /// <summary>
   /// Stores the page and re-sends the mode; -1 asks for the last page when the table next loads.
   /// </summary>
   public void ReloadLogbook(int pCurrentPage)
    {   
      currentPage = pCurrentPage;       
      ShowDisplayMode(mDisplayMode);
     }

    #endregion Response
}
}
