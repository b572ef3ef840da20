/*
 * Drives the flight entry screen, rendered as a web page. It loads one flight, or every flight of
 * a duty period, into DutyFlights and renders one cell per configured logbook field through
 * CallJS. It then reacts to edits coming back from the page. Callers set FlightId, the copy/return
 * ids and RecordType before Show; FlightView_Loaded then builds the flight list and runs a full
 * FieldChanged(-1) pass. Most edit paths write into the current flight and call FieldChanged,
 * which recomputes durations, distances, UTC/local explanations and autofill, then redraws.
 * Pickers report back through the receiver interfaces, using the last*Tag field recorded before
 * they open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Dallatix.Cells;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Earth;
using Dallatix.Core.FieldSuggestions;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Utilities;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix
{
	/// <summary>
	/// Implements every receiver interface itself, so each picker or dialog it opens calls straight
	/// back into this instance, and the matching Set*Tag method tells it which field the answer
	/// belongs to.
	/// </summary>
	public class FlightView : BaseWebView, IAircraftSelectedReceiver, IAirportSelectedReceiver, IPersonSelectedReceiver, IApproachCollectionUpdatedReceiver, ICopyFromPreviousReceiver, ISuggestionFillReceiver, IAutocompleteUpdatedReceiver, ITimeOfDayUpdatedReceiver, IRouteViaCollectionUpdatedReceiver, IDateUpdatedReceiver, ISaveCancelManageable, ITextUpdatedReceiver, ILogPhotoCollectionUpdatedReceiver, ILogDocumentCollectionUpdatedReceiver
	{
		/// <summary>
		/// Tells AirportSelected whether a picked airport fills the field at lastAirportSelectedTag
		/// or is appended to the route-via list.
		/// </summary>
		private enum AirportSelectedType
		{
			Airport,
			RouteVia
		}

		/// <summary>
		/// Screen to open after DoSave. The page exchanges these as integers 0, 1 and 2, and
		/// FlightView_OnSaveOptionChanged casts the number straight back, so member order must stay
		/// as it is.
		/// </summary>
		private enum OnSaveOption
		{
			Nothing,
			StartNewFlight,
			StartReturnFlight
		}

		/// <summary>
		/// Section part of a cell tag as decoded by TableViewHelper.GetSectionRowForTag. Other
		/// methods compare the decoded section with 0 for flight fields and 1 for comments, so
		/// member order matters.
		/// </summary>
		public enum Sections
		{
			FlightFields,
			Comments,
			Photos,
			Documents
		}

		/// <summary>
		/// Matches the number of Sections members.
		/// </summary>
		private const int kSectionCount = 4;

		private OnSaveOption mOnSaveOption;

		private IFlightUpdatedReceiver mFlightUpdatedReceiver;

		/// <summary>
		/// Zero means no saved flight was passed, which makes InitPassedFlightData build a new
		/// record instead of reading one.
		/// </summary>
		private int mPassedFlightId;

		/// <summary>
		/// Set by any of the three copy/return setters. It keeps the NOTFORRETURNORCOPYFLIGHT
		/// autolink settings from applying and is passed to Cache.UpdateCacheForFlight on save.
		/// </summary>
		private bool mIsCopyReturnFlight;

		private int mPassedCopyFlightId;

		private int mPassedCopyDutyId;

		private int mPassedReturnFlightId;

		/// <summary>
		/// Page handed to FlightsView.ReloadLogbook and to follow-on FlightView instances; stays -1
		/// when no page was set.
		/// </summary>
		private int mLogbookPage = -1;

		/// <summary>
		/// Recreated for the current flight whenever the tab changes; FieldChanged asks it for
		/// fresh suggestions on every pass.
		/// </summary>
		private SuggestionCalculator mSuggestionCalculator;

		/// <summary>
		/// All flights shown as tabs. CurrentFlight is the one at SelectedFlightIndex and is the
		/// target of every edit made in this view.
		/// </summary>
		private DutyFlights mDutyFlights;

		/// <summary>
		/// Index of the active tab; InitFlightTabs compares each tab with it to pick the active
		/// style.
		/// </summary>
		private int mSelectedTab;

		/// <summary>
		/// True when the record type is the scheduled type. It selects which quick-date list the
		/// date cell and the date buttons use, and both must use the same list.
		/// </summary>
		private bool isShedule;

		private string mRecordType;

		/// <summary>
		/// Container for cells rendered by default. Date and duty-section time cells go to
		/// FIXED_SECTION_ID instead when smart duty time is on and the record is not prior totals.
		/// </summary>
		private const string CHANGABLE_SECTION_ID = "flight_changable_container";

		private const string FIXED_SECTION_ID = "flight_fixed_container";

		private AirportSelectedType mAirportSelectedType;

		private FlightsView.DisplayMode mDisplayMode;

		private string mCalendarModeMode = string.Empty;

		private DateTime mCalendarModeDate = DataManager.TodayAsUnspecifiedKind();

		/// <summary>
		/// Accepts digits with at most one separator, such as "1:30", "1.5", ":30" or an empty
		/// string, and rejects "1:3:0".
		/// </summary>
		private System.Text.RegularExpressions.Regex mRxFlightTimeInputValidation = new System.Text.RegularExpressions.Regex(@"^\d*[,.:]?\d*$");

		/// <summary>
		/// Same shape as the flight time pattern, but ':' is not a separator, so "12,50" passes and
		/// "12:50" does not.
		/// </summary>
		private System.Text.RegularExpressions.Regex mRxMoneyInputValidation = new System.Text.RegularExpressions.Regex(@"^\d*[,.]?\d*$");

		/// <summary>
		/// Needs at least one digit and nothing else; the distance pattern below is identical.
		/// </summary>
		private System.Text.RegularExpressions.Regex mRxPosIntegerInputValidation = new System.Text.RegularExpressions.Regex(@"^\d+$");

		private System.Text.RegularExpressions.Regex mRxDistanceInputValidation = new System.Text.RegularExpressions.Regex(@"^\d+$");

		/// <summary>
		/// Tag of the first cell hidden for lack of a matching aircraft. The aircraft alert is
		/// anchored to that cell's container; zero means no anchor yet.
		/// </summary>
		private int mAircraftHiddenFieldAlertTag;

		private FieldSuggestionConfigurationCollection mFieldSuggestionConfigurationCollection;

		/// <summary>
		/// Local copy of the update-on-load setting. During a full refresh, suggestions are written
		/// into fields only while this is true.
		/// </summary>
		private bool mUpdateAutoLinkedFieldsSetting;

		/// <summary>
		/// Offset string ("+", "-" or "") a time field had just before the latest
		/// TimeOfDay_SetDateOffset call. FieldChanged compares it with the current offset to tell
		/// whether the user just switched the day offset.
		/// </summary>
		private string mTimeOfDayOldDateOffset;

		/// <summary>
		/// Re-entry guard for TrySaveFlight.
		/// </summary>
		private bool isFlightSaving;

		/// <summary>
		/// These fields hold the tag of the cell that opened a picker or dialog. Each Set*Tag
		/// method records one before the dialog opens, and the matching callback resolves the field
		/// to update from it.
		/// </summary>
		private int lastTextUpdatedTag;

		private int lastRouteViaCollectionUpdatedTag;

		private int lastAutocompleteUpdatedTag;

		private int lastTimeOfDayUpdatedTag;

		private int lastDateUpdatedTag;

		private int lastAircraftSelectedTag;

		private int lastAirportSelectedTag;

		private int lastPersonSelectedTag;

		private int lastLogPhotoCollectionUpdatedTag;

		private int lastLogDocumentCollectionUpdatedTag;

		// Interface member data
		readonly Dallatix.Classes.SaveCancelManager _SaveCancelManagerInstance;
		// Interface member functions
		public string CanSave()
		{
			// Returns an empty string when saving may go ahead, otherwise the alert text. Only the
			// current flight's prior-totals flag is tested; after that, any flight in the duty
			// period without a date blocks the save.
			string msg = string.Empty;
			if (!mDutyFlights.CurrentFlight.IsPriorTotals && mDutyFlights.FlightsInDutyPeriod.Any(x => x.FLIGHTDATE == null))
			{
				msg = RalreviaHelper.TextConstants.ALERT_PLEASE_ENTER_A_DATE;
			}
			return msg;
		}

		// Interface member data accessors
		public Dallatix.Classes.SaveCancelManager SaveCancelManagerInstance { get { return _SaveCancelManagerInstance; } }

		public IFlightUpdatedReceiver FlightUpdatedReceiver
		{
			set
			{
				mFlightUpdatedReceiver = value;
			}
		}

		public int FlightId
		{
			set
			{
				mPassedFlightId = value;
			}
		}

		/// <summary>
		/// Each of these three id setters also marks the view as a copy or return, which later
		/// changes autolinking and cache updates.
		/// </summary>
		public int CopyFlightId
		{
			set
			{
				mPassedCopyFlightId = value;
				mIsCopyReturnFlight = true;
			}
		}

		public int CopyDutyId
		{
			set
			{
				mPassedCopyDutyId = value;
				mIsCopyReturnFlight = true;
			}
		}

		public int ReturnFlightId
		{
			set
			{
				mPassedReturnFlightId = value;
				mIsCopyReturnFlight = true;
			}
		}

		public SuggestionCalculator SuggestionCalculator
		{
			get
			{
				return mSuggestionCalculator;
			}
		}

		public DutyFlights DutyFlights
		{
			get
			{
				return mDutyFlights;
			}
		}

		/// <summary>
		/// Prior-totals records without an aircraft keep class-specific time fields visible and
		/// editable, since there is no aircraft to decide which of them apply.
		/// </summary>
		private bool IsPriorTotalsWithoutAircraft
		{
			get
			{
				var flight = mDutyFlights.CurrentFlight;
				return (flight.ACREG == null) && flight.IsPriorTotals;
			}
		}

		private int SelectedTab
		{
			set
			{
				// Moves the current flight to the new tab and rebuilds the suggestion calculator
				// for it, so suggestions always refer to the flight being edited.
				mSelectedTab = value;
				if (mDutyFlights != null)
				{
					mDutyFlights.SelectedFlightIndex = mSelectedTab;
				}
				mSuggestionCalculator = new SuggestionCalculator(mDutyFlights.CurrentFlight);
			}
		}

		public string RecordType
		{
			set
			{
				mRecordType = value;
				// Needs to be set before the view loads, because InitPassedFlightData stamps this
				// value onto every new flight it creates.
				isShedule = (value == RecordTypeHelper.FlightScheduled);
			}
		}

		public int LogbookPage
		{
			set
			{
				mLogbookPage = value;
			}
		}

		public FlightsView.DisplayMode DisplayMode
		{
			set
			{
				mDisplayMode = value;
			}
		}

		public string CalendarModeMode
		{
			set
			{
				mCalendarModeMode = value;
			}
		}

		public DateTime CalendarModeDate
		{
			set
			{
				mCalendarModeDate = value;
			}
		}

		public FlightView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			// The manager receives this view, which implements ISaveCancelManageable;
			// TrySaveFlight goes through the manager instead of calling DoSave directly.
			_SaveCancelManagerInstance = new Dallatix.Classes.SaveCancelManager(this);
		}

		public override void Show(bool pIsLoadOnly)
		{
			// Starts the page-side loading before the base view is shown.
			CallJS("flightView_LoadFlightView");
			base.Show(pIsLoadOnly);
		}

		/// <summary>
		/// Order matters. InitJSVariables gives the page the suggestion settings,
		/// InitPassedFlightData creates mDutyFlights, which every later step reads, and
		/// FieldChanged() with its default tag -1 performs the full refresh that renders the cells
		/// and time explanations.
		/// </summary>
		public void FlightView_Loaded()
		{
			InitJSVariables();
			InitPassedFlightData();
			InitHeader();
			InitTopControlsButtons();
			InitUpdateAutoLinkedFields();
			InitOnSaveSection();
			InitFlightTabs();
			FieldChanged();
			// Prior-totals records get no comments, photos or documents section.
			if (!mDutyFlights.CurrentFlight.IsPriorTotals)
			{
				InitAttachmentSection();
			}
			else
			{
				HideAttachmentSection();
			}
		}

		private void InitJSVariables()
		{
			// Builds the JSON by hand. The collection JSON, FLIGHTTIME_FORMAT and the
			// approach-type list are inserted unquoted, so each must already be a valid JSON
			// value, and only the last entry lacks a trailing comma.
			System.Text.StringBuilder varsJson = new System.Text.StringBuilder();
			varsJson.Append("{");
			mFieldSuggestionConfigurationCollection = FieldSuggestionConfigurationCollection.GetInstance();
			string fieldSuggestionConfigurationCollection = mFieldSuggestionConfigurationCollection.ToJson();
			// Captured here so that later full refreshes know whether they may autofill.
			mUpdateAutoLinkedFieldsSetting = Setting.UPDATE_AUTOLINKED_FIELDS_ON_LOAD;
			varsJson.AppendFormat("\"fieldSuggestionConfigurationCollection\":{0},", fieldSuggestionConfigurationCollection);
			varsJson.AppendFormat("\"flightTimeFormat\":{0},", Setting.FLIGHTTIME_FORMAT);
			varsJson.AppendFormat("\"useMilitaryTimeCalculationRules\":{0},", Setting.USE_USMILITARY_TIME_CALCULATION_RULES ? "true" : "false");
			varsJson.AppendFormat("\"updateAutoLinkedFieldsSetting\":{0},", mUpdateAutoLinkedFieldsSetting ? "true" : "false");
			varsJson.AppendFormat("\"Global_IAPTypes\":{0}", JsonConvert.SerializeObject(ApproachType.AllEnabled));
			varsJson.Append("}");
			CallJS("flightView_InitJSVariables", varsJson.ToString());
		}

		private void InitPassedFlightData()
		{
			// The flight tabs are hidden when smart duty time is off or the record is prior
			// totals.
			if (!DutyPeriod.UseSmartDutyTimeCalculation || mRecordType == Core.RecordTypeHelper.PriorTotal)
			{
				CallJS("flightView_HideFlightsTab");
			}
			mDutyFlights = new DutyFlights();
			// A passed flight id takes priority over the copy and return ids. Among those, copy
			// flight, copy duty and return are tried in that order, and only the first non-zero
			// one is used.
			if (mPassedFlightId == 0)
			{
				// Every new record starts from default values plus configured defaults and the
				// view's record type before any copy or return data is applied.
				Flight newFlightTemp = CSObject<Flight>.New().PopulateDefaultValues();
				newFlightTemp.LoadConfiguredDefaults();
				newFlightTemp.RecordType = mRecordType;
				if (mPassedCopyFlightId != 0)
				{
					newFlightTemp.FillFromFlightAsCopy(CSObject<Flight, int>.ReadSafe(mPassedCopyFlightId));
					mDutyFlights.AddFlight(newFlightTemp);
				}
				else if (mPassedCopyDutyId != 0)
				{
					List<int> dutyIdArray = null;
					if (DutyPeriod.UseSmartDutyTimeCalculation)
					{
						// With smart duty time the whole duty period of the source flight is
						// copied, one new flight per source flight, and the tab of the source
						// flight is selected. If the lookup returns 7, 8, 9 and 8 was passed,
						// three flights are added and tab 1 is selected.
						dutyIdArray = Flight.GetFlightIdsInSameDutyAs(mPassedCopyDutyId);
					}
					else
					{
						dutyIdArray = new List<int>{ mPassedCopyDutyId };
					}
					foreach (int dutyId in dutyIdArray)
					{
						Flight copyFlight = CSObject<Flight, int>.ReadSafe(dutyId);
						newFlightTemp = CSObject<Flight>.New().PopulateDefaultValues();
						newFlightTemp.LoadConfiguredDefaults();
						newFlightTemp.RecordType = mRecordType;
						newFlightTemp.FillFromFlightAsCopy(copyFlight);
						mDutyFlights.AddFlight(newFlightTemp);
						if (dutyId == mPassedCopyDutyId)
						{
							SelectedTab = mDutyFlights.Count - 1;
						}
					}
				}
				else if (mPassedReturnFlightId != 0)
				{
					newFlightTemp.FillFromFlightAsReturn(CSObject<Flight, int>.ReadSafe(mPassedReturnFlightId));
					mDutyFlights.AddFlight(newFlightTemp);
				}
				else
				{
					if (newFlightTemp.IsPriorTotals)
					{
						// Prior totals carry no date; CanSave skips its date check for them.
						newFlightTemp.FLIGHTDATE = null;
					}
					mDutyFlights.AddFlight(newFlightTemp);
				}
			}
			else
			{
				List<int> dutyIdArray = null;
				// An existing flight is loaded together with the rest of its duty period, unless
				// the record is prior totals or smart duty time is off.
				if (DutyPeriod.UseSmartDutyTimeCalculation && mRecordType != Core.RecordTypeHelper.PriorTotal)
				{
					dutyIdArray = Flight.GetFlightIdsInSameDutyAs(mPassedFlightId);
				}
				else
				{
					dutyIdArray = new List<int>{ mPassedFlightId };
				}
				foreach (int dutyId in dutyIdArray)
				{
					Flight passedFlight = CSObject<Flight, int>.ReadSafe(dutyId);
					// When ReadSafe gives null, a default flight takes its place so the view still
					// has a tab to show.
					if (passedFlight == null)
					{
						passedFlight = CSObject<Flight>.New().PopulateDefaultValues();
						passedFlight.LoadConfiguredDefaults();
					}
					if (passedFlight.IsPriorTotals)
					{
						passedFlight.FLIGHTDATE = null;
					}
					mDutyFlights.AddFlight(passedFlight);
					if (dutyId == mPassedFlightId)
					{
						SelectedTab = mDutyFlights.Count - 1;
					}
				}
			}
			// Duty time fields are recalculated across all loaded flights before the first render.
			if (DutyPeriod.UseSmartDutyTimeCalculation)
			{
				mDutyFlights.UpdateDutyTimeFields();
			}
			// Recreated after loading because SelectedTab is not set on every path, for example
			// for a single new or copied flight.
			mSuggestionCalculator = new SuggestionCalculator(mDutyFlights.CurrentFlight);
		}

		/// <summary>
		/// The header image depends on the record kind and on whether the current flight already
		/// has a database id (edit) or not (new).
		/// </summary>
		private void InitHeader()
		{
			string imageName = string.Empty;
			if (DutyFlights.CurrentFlight.IsScheduled)
			{
				imageName = mDutyFlights.CurrentFlight.ID != 0 ? "single_scheduled_flight_edit_header.png" : "single_scheduled_flight_new_header.png";
			}
			else if (DutyFlights.CurrentFlight.IsPriorTotals)
			{
				imageName = mDutyFlights.CurrentFlight.ID != 0 ? "single_prior_totals_edit_header.png" : "single_prior_totals_new_header.png";
			}
			else
			{
				imageName = mDutyFlights.CurrentFlight.ID != 0 ? "single_flight_edit_header.png" : "single_flight_new_header.png";
			}
			CallJS("flightView_InitHeader", imageName);
		}

		private void InitTopControlsButtons()
		{
			// No top buttons are shown for prior totals, or when no back-to-log image is
			// configured.
			if (!mDutyFlights.CurrentFlight.IsPriorTotals && !(RalreviaHelper.Images.BUTTON_BACKTOLOG == string.Empty))
			{
				// Delete is offered only for a flight that already exists; the flag is passed as
				// "true" or "false".
				bool showDeleteButton = !mDutyFlights.CurrentFlight.IsNew;
				CallJS("flightView_InitTopButtonsSection",
					RalreviaHelper.Images.BUTTON_BACKTOLOG.ToFileUrl(),
					RalreviaHelper.Images.BUTTON_BACKTOLOG_OVER.ToFileUrl(),
					RalreviaHelper.Images.BUTTON_SAVERECORD.ToFileUrl(),
					RalreviaHelper.Images.BUTTON_SAVERECORD_OVER.ToFileUrl(),
					RalreviaHelper.Images.BUTTON_DELETERECORD.ToFileUrl(),
					RalreviaHelper.Images.BUTTON_DELETERECORD_OVER.ToFileUrl(),
					showDeleteButton.ToString().ToLowerInvariant());
			}
		}

		private void InitUpdateAutoLinkedFields()
		{
			CallJS("flightView_InitUpdateAutolinkedFields");
		}

		private void InitOnSaveSection()
		{
			// When the option section is hidden, mOnSaveOption keeps its default Nothing, so
			// DoSave returns to the logbook.
			if (DutyPeriod.UseSmartDutyTimeCalculation)
			{
				CallJS("flightView_HideOnSaveSection", null);
				return;
			}
			if (mDutyFlights.CurrentFlight.IsPriorTotals)
			{
				CallJS("flightView_HideOnSaveSection", null);
				return;
			}
			// Only Nothing or StartNewFlight can come from the setting; StartReturnFlight is
			// reachable only through FlightView_OnSaveOptionChanged.
			mOnSaveOption = (Setting.ONSAVENEWFLIGHT ? OnSaveOption.StartNewFlight : OnSaveOption.Nothing);
			CallJS("flightView_InitOnSaveOption", (int)mOnSaveOption);
		}

		private void InitFlightTabs()
		{
			// Each tab is titled "DEP-ARR" from the short airport names, or "Flight n" with a
			// 1-based n when either airport is unset. The 0-based index is what
			// flightView_ReloadTab sends back to FlightView_ReloadTab.
			System.Text.StringBuilder tabsHTML = new System.Text.StringBuilder();
			for (int i = 0; i < mDutyFlights.Count; i++)
			{
				string title = string.Empty;
				if ((mDutyFlights.FlightsInDutyPeriod[i].DEPARTUREAIRPORT != null) && (mDutyFlights.FlightsInDutyPeriod[i].ARRIVALAIRPORT != null))
				{
					title = string.Format("{0}-{1}", mDutyFlights.FlightsInDutyPeriod[i].DEPARTUREAIRPORT.DisplayNameShort, mDutyFlights.FlightsInDutyPeriod[i].ARRIVALAIRPORT.DisplayNameShort);
				}
				else
				{
					title = string.Format("Flight {0}", i + 1);
				}
				string styles = i == mSelectedTab ? "flight_tab_active" : "flight_tab";
				tabsHTML.AppendFormat(@"<li class=""{0}"" onclick=""flightView_ReloadTab('{1}');"">{2}</li>", styles, i, title);
			}
			// The trailing link reaches ProcessRequest as ACTION=ADDNEWFLIGHT.
			tabsHTML.Append(@"<li><a class=""flight_tab"" style=""text-decoration:none;"" href=""?ACTION=ADDNEWFLIGHT"">Add Flight</a></li>");
			CallJS("flightView_AddTabs", tabsHTML.ToString());
		}

		/// <summary>
		/// Renders every cell first, then has the page attach its event handlers to them.
		/// </summary>
		private void InitFlightCells()
		{
			InitInputCells();
			SetEventHandlersForCells();
		}

		/// <summary>
		/// Walks the logbook configuration in order, builds one cell per field with a kind chosen
		/// by TypeName, and renders each into the changeable or fixed container. Alert cells are
		/// collected in a dictionary keyed by target container and rendered after all field cells.
		/// The approaches cell is rendered last of all.
		/// </summary>
		private void InitInputCells()
		{
			Dallatix.Cells.InputCell cell;
			string lastSection = string.Empty;
			string lastRenderCellName = string.Empty;
			// Prior totals get an empty suggestion object instead of calculated suggestions.
			string currentFlightSuggestionsJson = "{}";
			if (!mDutyFlights.CurrentFlight.IsPriorTotals)
			{
				currentFlightSuggestionsJson = mSuggestionCalculator.CurrentSuggestions.ToJson();
			}
			var alertCells = new System.Collections.Generic.Dictionary<string, Dallatix.Cells.InputCell>();
			int approachesTag = 0; // the approaches cell is rendered after all other cells
			for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++)
			{
				IApproachCollectionUpdatedReceiver approachCollectionUpdatedReceiver = null;
				ICopyFromPreviousReceiver copyFromPreviousReceiver = null;
				int mylastFieldOfThisTypeIndex = -1;
				string renderCellName = CHANGABLE_SECTION_ID;
				FlightFieldConfiguration currentFieldConfiguration = LogbookConfiguration.Instance[i];
				FlightFieldConfiguration nextFieldConfiguration;
				bool hiddenByUser = Setting.HIDEFIELD_EDIT[currentFieldConfiguration.FieldName];
				// set the isLast flag
				bool isLast = false;
				// A field is last when the next field belongs to another section, or when it has
				// no section at all. The final configured field with a section stays false because
				// there is no next field to compare.
				if (currentFieldConfiguration.Section != "")
				{
					if (i < (LogbookConfiguration.Instance.FieldCount - 1))
					{
						nextFieldConfiguration = LogbookConfiguration.Instance[(i + 1)];
						if (currentFieldConfiguration.Section != nextFieldConfiguration.Section)
						{
							isLast = true;
						}
					}
					if (currentFieldConfiguration.Section != lastSection)
					{
						lastSection = currentFieldConfiguration.Section;
					}
				}
				else
				{
					isLast = true;
				}
				// The tag encodes row i in section 0, the flight fields; GetSectionRowForTag turns
				// it back into [section, row].
				int tag = TableViewHelper.GetTagForIndexPath(i, 0);
				string displayName = currentFieldConfiguration.DisplayName;

				if (!currentFieldConfiguration.HasTotal && mDutyFlights.CurrentFlight.IsPriorTotals)
				{
					switch (currentFieldConfiguration.FieldName)
					{
						case "ACTYPE":
						case "ACREG":
							break;
						default:
							// of the fields without totals only class item (ACTYPE) and registration (ACREG) are displayed.
							continue;
					}
				}
				switch (currentFieldConfiguration.TypeName)
				{
					case "ACREGISTRATION":
						string color = string.Empty;
						// An aircraft with characteristic validation errors gets an orange label
						// and a visible alert below its cell. Otherwise an empty, hidden alert is
						// registered for the same container, which replaces any earlier one.
						if (IsCurrentAircraftHasValidationProblems())
						{
							color = "#FF6A00";
							isLast = true;
							AddAlertCell(alertCells, tag, false, "search_with_cache2_", RalreviaHelper.TextConstants.ALERT_AIRCRAFT_HAS_CHARACTERISTIC_PROBLEMS, "#FF6A00", "#FFFFFF");
						}
						else
						{
							color = "#000000";
							AddAlertCell(alertCells, tag, true, "search_with_cache2_", "");
						}
						cell = new Dallatix.Cells.SearchWithCache2(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], "Select Aircraft", Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("AIRCRAFT"), this, lastRenderCellName, color, isLast && !hiddenByUser);
						break;
					case "ACTYPE":
						cell = new Dallatix.Cells.Value1View(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "AIRPORT":
						// Airport fields read the Airport object rather than text, so the cell can
						// show bolded codes and distances.
						Dallatix.Core.DataModels.Airport airport = (Airport)mDutyFlights.CurrentFlight.FieldValue[currentFieldConfiguration.FieldName];
						string value = string.Empty;
						if (airport != null)
						{
							value = GetCompressedAirportNameWithFormattedCode(airport);
						}
						string actionLable = string.Empty;
						switch (currentFieldConfiguration.FieldName)
						{
							case "ARRIVALAIRPORT":
								// add total distance and leg distance for the origin
								Core.Earth.Route lCurrentRoute = Core.Earth.Route.FromFlight(mDutyFlights.CurrentFlight);
								double lTotalDistance = lCurrentRoute.GetDistanceForWayPoint(lCurrentRoute.Count);
								double lLegDistance = lCurrentRoute.GetLegForWayPoint(lCurrentRoute.Count);
								if (lLegDistance != 0 && lLegDistance != lTotalDistance)
								{
									value = value + "<span style='position:relative;color:#206fac; margin-left:5px;'>[" + lLegDistance + " nm leg]</span>";
								}
								if (lTotalDistance != 0)
								{
									value = value + "<span style='position:relative;color:#206fac; margin-left:5px;'>[" + lTotalDistance + " nm" + ((mDutyFlights.CurrentFlight.DEPARTUREAIRPORT != null && lLegDistance != lTotalDistance) ? " total]</span>" : "]</span>");
								}
								actionLable = "Select Destination";
								break;
							case "DEPARTUREAIRPORT":
								actionLable = "Select Origin";
								break;
						}
						cell = new Dallatix.Cells.SearchWithCacheView(CurrentWebForm, tag, hiddenByUser, displayName, value, actionLable, Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("AIRPORT2"), (IAirportSelectedReceiver)this, lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "PERSON":
						actionLable = string.Format("Select {0}", displayName);
						cell = new Dallatix.Cells.SearchWithCacheView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], actionLable, Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("PERSON", currentFieldConfiguration.FieldName), (IPersonSelectedReceiver)this, lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "SIMULATORTYPE":
					case "STEXT10":
					case "TEXT":
						// Text-like types get an autocomplete cell backed by text lookups; the
						// extra true argument is passed only for these types.
						cell = new AutoCompleteView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], Core.DataModels.Cache.GetCacheNameValuePairs(currentFieldConfiguration.TypeName), new AutocompleteCalculator(AutocompleteCalculator.Variants.TextLookup, currentFieldConfiguration.FieldName), this, true, lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "DATE":
						// Remembers the date cell's tag so DateUpdated, reached from the picker
						// and the date buttons, knows which field to write.
						lastDateUpdatedTag = tag;
						cell = new Dallatix.Cells.DateFieldView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], "Select date", Dallatix.Core.DataModels.Flight.GetNameDateValuePairArray(isShedule), lastRenderCellName, isLast && !hiddenByUser);
						// With smart duty time, and when the record is not prior totals, the date
						// cell goes to the fixed container instead of the changeable one.
						renderCellName = DutyPeriod.UseSmartDutyTimeCalculation && !mDutyFlights.CurrentFlight.IsPriorTotals ? FIXED_SECTION_ID : CHANGABLE_SECTION_ID;
						break;
					case "POSINTEGER":
						switch (currentFieldConfiguration.FieldName)
						{
							case "NUMPINSTRUMENTAPPROACHES":
							case "NUMNPINSTRUMENTAPPROACHES":
							case "NUMINSTRUMENTAPPROACHES":
							case "NUMVISUALAPPROACHES":
							{
								// The four approach count fields share one approaches cell,
								// anchored to the tag of whichever of them comes first, and this
								// view becomes their approach receiver.
								approachesTag = approachesTag == 0 ? tag : approachesTag;
								approachCollectionUpdatedReceiver = this;
								break;
							}
							default:
							{
								// Copy-from-previous is offered only for editable fields that have
								// an earlier field of the same type.
								mylastFieldOfThisTypeIndex = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(i);
								if (!currentFieldConfiguration.IsReadonlyField && mylastFieldOfThisTypeIndex >= 0 && mylastFieldOfThisTypeIndex != i)
								{
									copyFromPreviousReceiver = this;
								}
								break;
							}
						}
						// Flight number and number of legs are shown only for prior totals.
						hiddenByUser = hiddenByUser || ((currentFieldConfiguration.FieldName == "FLIGHTNUMBER" || currentFieldConfiguration.FieldName == "NBLEGS") && !mDutyFlights.CurrentFlight.IsPriorTotals);
						cell = new Dallatix.Cells.TextFieldView(CurrentWebForm, tag, currentFieldConfiguration.FieldName, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], !currentFieldConfiguration.IsReadonlyField, currentFlightSuggestionsJson, copyFromPreviousReceiver, approachCollectionUpdatedReceiver, isLast && !hiddenByUser);
						break;
					case "FLIGHTTIME":
						mylastFieldOfThisTypeIndex = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(i);
						if (!currentFieldConfiguration.IsReadonlyField || IsPriorTotalsWithoutAircraft) // cannot copyFromPrevious if this field is a 'readonly' field - such as ACTYPE - but priortotals shows these fields readonly so.....I did this hack so that the screen can re-calculate these fields forced by the users.
						{
							if (mylastFieldOfThisTypeIndex >= 0 && mylastFieldOfThisTypeIndex != i)
							{
								if (!DutyPeriod.UseSmartDutyTimeCalculation || currentFieldConfiguration.FieldName != "DUTYDURATION")
							 		copyFromPreviousReceiver = this;
							}
						}
						// Starts true when no aircraft is chosen and is cleared for fields that do
						// not depend on aircraft class. With an aircraft set, a field hidden only
						// because of its class does not raise the alert.
						bool hideByClassType = mDutyFlights.CurrentFlight.ACREG == null;
						if (currentFieldConfiguration.IsCategoryField)
						{
							// Category fields are hidden when they are not part of the aircraft's
							// category and class; engine and glider fields are hidden with no
							// aircraft or one of another kind. Prior totals without an aircraft
							// keep category and glider fields visible, but not the engine fields.
							hiddenByUser = hiddenByUser || (!mDutyFlights.CurrentFlight.IsFieldInCatClassParade(currentFieldConfiguration.FieldName) && !IsPriorTotalsWithoutAircraft);
						}
						else if (currentFieldConfiguration.IsSingleEngineField)
						{
							hiddenByUser = hiddenByUser || ((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsSingleEngineAircraft);
						}
						else if (currentFieldConfiguration.IsMultiEngineField)
						{
							hiddenByUser = hiddenByUser || ((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsMultiEngineAircraft);
						}
						else if (currentFieldConfiguration.IsGliderField)
						{
							hiddenByUser = hiddenByUser || (((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsGliderAircraft) && !IsPriorTotalsWithoutAircraft);
						}
						else
						{
							hideByClassType = false;
						}
						string value1 = string.Empty;
						// Prior totals without an aircraft read the stored time directly rather
						// than through FieldText.
						if(IsPriorTotalsWithoutAircraft)
						{
							value1 = mDutyFlights.CurrentFlight.GetFlightTimeTextDirectly(currentFieldConfiguration.FieldName);
						}
						else
						{
							value1 = mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName];
						}
						cell = new Dallatix.Cells.TextFieldView(CurrentWebForm, tag, currentFieldConfiguration.FieldName, hiddenByUser, displayName, value1, !currentFieldConfiguration.IsReadonlyField, currentFlightSuggestionsJson, copyFromPreviousReceiver, null, isLast && !hiddenByUser);

						// Duty-section times follow the same fixed-or-changeable rule as the date.
						if (currentFieldConfiguration.Section.Equals("Duty"))
						{
							renderCellName = DutyPeriod.UseSmartDutyTimeCalculation && !mDutyFlights.CurrentFlight.IsPriorTotals ? FIXED_SECTION_ID : CHANGABLE_SECTION_ID;
						}
						// The first class-hidden field's tag anchors the alert. While that anchor
						// is unset, the single-field message is used; afterwards, the
						// several-fields message overwrites the same dictionary entry. The break
						// only leaves the switch, so the field cell itself is still rendered.
						if (hideByClassType)
						{
							string message = string.Empty;
							if (mAircraftHiddenFieldAlertTag == 0)
							{
								message = RalreviaHelper.TextConstants.ALERT_SHOW_ONE_HIDDEN_FIELD;
								mAircraftHiddenFieldAlertTag = tag;
							}
							else
							{
								message = RalreviaHelper.TextConstants.ALERT_SHOW_SEVERAL_HIDDEN_FIELDS;
							}
							AddAlertCell(alertCells, mAircraftHiddenFieldAlertTag, false, "text_field_view_container_", message, "#FFE691", "#000000");
							break;
						}
						else if (IsAircraftRelatedField(currentFieldConfiguration) && (mAircraftHiddenFieldAlertTag != 0))
						{
							AddAlertCell(alertCells, mAircraftHiddenFieldAlertTag, true, "text_field_view_container_", "");
						}
						break;
					case "MONEY":
						mylastFieldOfThisTypeIndex = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(i);
						if (!currentFieldConfiguration.IsReadonlyField && mylastFieldOfThisTypeIndex >= 0 && mylastFieldOfThisTypeIndex != i)
						{
							copyFromPreviousReceiver = this;
						}
						cell = new Dallatix.Cells.TextFieldView(CurrentWebForm, tag, currentFieldConfiguration.FieldName, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], !currentFieldConfiguration.IsReadonlyField, currentFlightSuggestionsJson, copyFromPreviousReceiver, null, isLast && !hiddenByUser);
						break;
					case "TIMEOFDAY":
						TimeOfDay_GetDateOffset(currentFieldConfiguration.FieldName);
						cell = new Dallatix.Cells.TimeOfDayView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], currentFieldConfiguration.FieldName, this, lastRenderCellName, isLast && !hiddenByUser);

						if (currentFieldConfiguration.Section.Equals("Duty"))
						{
							renderCellName = DutyPeriod.UseSmartDutyTimeCalculation && !mDutyFlights.CurrentFlight.IsPriorTotals ? FIXED_SECTION_ID : CHANGABLE_SECTION_ID;
						}
						break;
					case "BOOL":
						// A stored boolean is the text "TRUE"; anything else renders unchecked.
						// BoolField_Changed stores upper-case text to match this test.
						bool value2 = mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName] == "TRUE" ? true : false;
						cell = new Dallatix.Cells.BoolField(CurrentWebForm, tag, hiddenByUser, displayName, value2, lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "ROUTEVIA":
						// Via airports become display strings, with an empty string for items
						// without an airport. The id array passed to the cell below uses 0 for
						// those items, so positions stay aligned.
						string[] viaArray = mDutyFlights.CurrentFlight.RouteViaItems.Select(p => p.Airport != null ? GetCompressedAirportNameWithFormattedCode(p.Airport) : string.Empty).ToArray();
						var currentRoute = Core.Earth.Route.FromFlight(mDutyFlights.CurrentFlight);

						// add total and leg distance for each intermediate point
						for (int viaNum = 0; viaNum < viaArray.Length; viaNum++)
						{
							// Via item viaNum is looked up as waypoint viaNum + 2. The labels
							// follow the same leg-and-total rule as the arrival, except that the "
							// total" suffix does not depend on a departure being set.
							double lViaTotalDistance = currentRoute.GetDistanceForWayPoint(viaNum + 2);
							double lViaLegDistance = currentRoute.GetLegForWayPoint(viaNum + 2);
							if (lViaLegDistance != 0 && lViaLegDistance != lViaTotalDistance)
							{
								viaArray[viaNum] = viaArray[viaNum] + "<span style='position:relative;color:#206fac; margin-left:5px;'>[" + lViaLegDistance + " nm leg]</span>";
							}
							if (lViaTotalDistance != 0)
							{
								viaArray[viaNum] = viaArray[viaNum] + "<span style='position:relative;color:#206fac; margin-left:5px;'>[" + lViaTotalDistance;
								viaArray[viaNum] = viaArray[viaNum] + (lViaLegDistance != lViaTotalDistance ? " nm total]</span>" : " nm]</span>");
							}
						}
						cell = new MultiLineView(CurrentWebForm, tag, hiddenByUser, displayName, viaArray, Core.DataModels.Cache.GetCacheNameValuePairs("AIRPORT2"), false, mDutyFlights.CurrentFlight.RouteViaItems.Select(p => p.Airport != null ? p.Airport.ID : 0).ToArray(), this, lastRenderCellName, isLast && !hiddenByUser);
						break;
					case "DISTANCE":
						// The computed flight distance is shown read-only; other distance fields
						// are editable and are validated in DistanceField_Changed.
						if (currentFieldConfiguration.FieldName == "FLIGHTDISTANCE")
						{
							cell = new Dallatix.Cells.Value1View(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], lastRenderCellName, isLast && !hiddenByUser);
						}
						else
						{
							cell = new Dallatix.Cells.DistanceFieldView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], lastRenderCellName, isLast && !hiddenByUser);
						}
						break;
					default:
						// Unknown types that are field options get an option autocomplete; any
						// other type is rendered as a hidden value cell.
						if (Dallatix.Core.DataModels.FieldOption.IsFieldOptionField(currentFieldConfiguration.TypeName))
						{
							cell = new Dallatix.Cells.AutoCompleteView(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs(currentFieldConfiguration.TypeName), new AutocompleteCalculator(AutocompleteCalculator.Variants.FieldOption, currentFieldConfiguration.FieldName), this, lastRenderCellName, isLast && !hiddenByUser);
						}
						else
						{
							hiddenByUser = true;
							cell = new Dallatix.Cells.Value1View(CurrentWebForm, tag, hiddenByUser, displayName, mDutyFlights.CurrentFlight.FieldText[currentFieldConfiguration.FieldName], isLast && !hiddenByUser);
						}
						break;
				}
				// Fields skipped by the prior-totals check above never reach this render call.
				cell.RenderCell(renderCellName);
			}
			// Alert cells render after all field cells, into containers named by prefix plus tag,
			// such as text_field_view_container_12.
			if (alertCells != null)
			{
				foreach (var kvp in alertCells)
				{
					string cellName = kvp.Key;
					kvp.Value.RenderCell(cellName);
				}
			}
			// Approaches cell and the Approach button are rendered separately so that they are always at the bottom,
			// since the Aircraft characteristic alert cell could be rendered after it, depending on the logbook appearance.
			if (approachesTag != 0)
			{
				ApproachesFieldView approachesCell = new ApproachesFieldView(CurrentWebForm, approachesTag, mDutyFlights.CurrentFlight);
				approachesCell.RenderCell(string.Format("text_field_view_container_{0}", approachesTag));
			}
		}

		private void AddAlertCell(System.Collections.Generic.Dictionary<string, Dallatix.Cells.InputCell> alerts, int pTag, bool pHidden, string pRenderCellName, string pMessage = "" , string pBackgroundColor = "", string textColor = "")
		{
			// The key is prefix plus tag, so a later call for the same container replaces the
			// earlier alert instead of adding a second one. An empty message always yields a
			// hidden alert.
			string cellName = string.Format("{0}{1}", pRenderCellName, pTag);
			// hide if no message has been passed
			pHidden = pHidden || (pMessage == string.Empty);
			InputCell cell = new AlertFieldView(CurrentWebForm, pTag, pHidden, pMessage, pBackgroundColor, textColor);
			alerts[cellName] = cell;
		}

		/// <summary>
		/// True only when an aircraft is set and the characteristic validator returns at least one
		/// error.
		/// </summary>
		private bool IsCurrentAircraftHasValidationProblems()
		{
			bool isCurrentAircraftHasValidationProblems = false;
			if (mDutyFlights.CurrentFlight.ACREG != null)
			{
				var errors = AircraftCharacteristicValidator.Instance.Validate(mDutyFlights.CurrentFlight.ACREG);
				if (errors.Length > 0)
				{
					isCurrentAircraftHasValidationProblems = true;
				}
			}
			return isCurrentAircraftHasValidationProblems;
		}

		private bool IsAircraftRelatedField(Dallatix.Core.DataModels.Auxiliary.FlightFieldConfiguration pFfc)
		{
			bool isAircraftRelatedField = false;
			if (pFfc != null)
			{
				// The same four class kinds that InitInputCells and IsFieldHidden use to hide time
				// fields.
				isAircraftRelatedField = pFfc.IsCategoryField || pFfc.IsSingleEngineField || pFfc.IsMultiEngineField || pFfc.IsGliderField;
			}
			return isAircraftRelatedField;
		}

		private string GetCompressedAirportNameWithFormattedCode(Dallatix.Core.DataModels.Airport pAirport)
		{
			string displayNameCompressedWithFormattedCodes = string.Empty;
			if (pAirport != null)
			{
				displayNameCompressedWithFormattedCodes = pAirport.DisplayNameCompressed;
				List<string> codeList = new List<string>();
				foreach (char c in Setting.AIRPORTDISPLAYORDER.ToCharArray())
				{
					switch (c)
					{
						case 'C':
							if (pAirport.IcaoCode != string.Empty)
							{
								codeList.Add(pAirport.IcaoCode);
							}
							break;
						case 'I':
							if (pAirport.IataCode != string.Empty)
							{
								codeList.Add(pAirport.IataCode);
							}
							break;
						case 'F':
							if (pAirport.FaaCode != string.Empty)
							{
								codeList.Add(pAirport.FaaCode);
							}
							break;
					}
				}
				if (codeList != null && codeList.Count > 0)
				{
					//sort by descending length not descending alphabetically.
					codeList.Sort(delegate(string a, string b) {return b.Length.CompareTo(a.Length);});
					foreach (string code in codeList)
					{
						// Only the first occurrence of each code is bolded.
						displayNameCompressedWithFormattedCodes = displayNameCompressedWithFormattedCodes.ReplaceFirstOccurrance(code, string.Format("<b>{0}</b>", code));
					}
				}
			}
			return displayNameCompressedWithFormattedCodes;
		}

		private void SetEventHandlersForCells()
		{
			CallJS("fligthView_SetEventHandlersForCells");
		}

		/// <summary>
		/// Central recompute after any edit. pTag names the changed cell; the default -1 means a
		/// full refresh (load, tab change or update request). A pass derives dependent values for
		/// the changed field, applies suggestions, may recurse for one chained duration, redraws
		/// the cells and refreshes the UTC/local explanations.
		/// </summary>
		public void FieldChanged(int pTag = -1, int pSanityCounter = 0)
		{
			//limits recursive behavior
			if (pSanityCounter < 0)
				pSanityCounter = 0;
			// Each nested call adds one. With a variant list of three groups, calls with counters
			// 1 to 3 do their work and a fourth nested call returns at once.
			pSanityCounter++;
			if (pSanityCounter > StartFinishDurationVariant.List.Count)
			{
				return;
			}
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(pTag);
			System.Collections.Generic.HashSet<int> changedFieldTags = new System.Collections.Generic.HashSet<int>();
			bool shouldInitCells      = false                        ;
			// A negative tag means no single field changed, so every dependent value is treated as
			// affected.
			bool isAnyLocationFields  = pTag < 0                     ;
			bool airportChanged       = false                        ;
			bool aircraftChanged      = false                        ;
			bool dateChanged          = false                        ;
			bool timeOfDayChanged     = false                        ;
			bool durationChanged      = false                        ;
			bool holdersCapacityChange= false                        ;
			bool handlingRoleChanged  = false                        ;
			// changedConfiguration is null when the decoded row is not a configured field; the
			// per-field switch below is then skipped.
			FlightFieldConfiguration changedConfiguration = LogbookConfiguration.Instance[sectionRowArr[1]];
			if ((Sections)sectionRowArr[0] == Sections.FlightFields && changedConfiguration != null)
			{
				changedFieldTags.Add(pTag);
				string fieldName = changedConfiguration.FieldName;
				string fieldType = changedConfiguration.TypeName;
				string textValue = string.Empty;
				switch (fieldType)
				{
					case "DATE":
						dateChanged = true;
						break;
					case "ACREGISTRATION":
						// An aircraft change redraws the cells because class-dependent fields may
						// appear or disappear.
						shouldInitCells = true;
						aircraftChanged = true;
						break;
					case "AIRPORT":
						airportChanged = true;
						shouldInitCells = true;
						break;
					case "PERSON":
						shouldInitCells = true;
						break;
					case "ROUTEVIA":
						airportChanged = true;
						shouldInitCells = true;
						break;
					case "STEXT10":
					case "TEXT":
						textValue = mDutyFlights.CurrentFlight.FieldText[fieldName];
						// An airline flight number can fill in the route and time pairs remembered
						// for it. Each setting applies when it is "YES", or when it is
						// "NOTFORRETURNORCOPYFLIGHT" and this view is not a copy or return. A time
						// pair is also skipped when either of its fields is hidden.
						if (fieldName == "AIRLINEFLIGHTNUMBER" && textValue != string.Empty)
						{
							bool shouldAutolinkRoute = Setting.REMEMBERAIRLINEFLIGHTROUTE == "YES" || (Setting.REMEMBERAIRLINEFLIGHTROUTE == "NOTFORRETURNORCOPYFLIGHT" && !mIsCopyReturnFlight);
							bool shouldAutolinkDepartureArrivalTimes = Setting.REMEMBERAIRLINEFLIGHTDEPARRTIME == "YES" || (Setting.REMEMBERAIRLINEFLIGHTDEPARRTIME == "NOTFORRETURNORCOPYFLIGHT" && !mIsCopyReturnFlight);
							shouldAutolinkDepartureArrivalTimes = shouldAutolinkDepartureArrivalTimes && !IsFieldHidden("DEPARTURETIME") && !IsFieldHidden("ARRIVALTIME");
							bool shouldAutolinkBlockOffOnTimes = Setting.REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME == "YES" || (Setting.REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME == "NOTFORRETURNORCOPYFLIGHT" && !mIsCopyReturnFlight);
							shouldAutolinkBlockOffOnTimes = shouldAutolinkBlockOffOnTimes && !IsFieldHidden("BLOCKTIMEOFF") && !IsFieldHidden("BLOCKTIMEON");
							bool shouldAutolinkDutyStartFinishTimes = Setting.REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME == "YES" || (Setting.REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME == "NOTFORRETURNORCOPYFLIGHT" && !mIsCopyReturnFlight);
							shouldAutolinkDutyStartFinishTimes = shouldAutolinkDutyStartFinishTimes && !IsFieldHidden("DUTYTIMESTART") && !IsFieldHidden("DUTYTIMEFINISH");
							if (shouldAutolinkRoute || shouldAutolinkDepartureArrivalTimes || shouldAutolinkBlockOffOnTimes || shouldAutolinkDutyStartFinishTimes)
							{
								if (shouldAutolinkRoute)
								{
									// The route is replaced only when both a departure and an
									// arrival are remembered; via points are set only when the
									// logbook has a ROUTEVIA field.
									Airport airlineFlightNumberDepartureAirport = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberDepartureAirport(textValue);
									if (airlineFlightNumberDepartureAirport != null)
									{

										Airport airlineFlightNumberArrivalAirport = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberArrivalAirport(textValue);
										if (airlineFlightNumberArrivalAirport != null)
										{
											mDutyFlights.CurrentFlight.FieldValue["DEPARTUREAIRPORT"] = airlineFlightNumberDepartureAirport;
											mDutyFlights.CurrentFlight.FieldValue["ARRIVALAIRPORT"] = airlineFlightNumberArrivalAirport;
											if (LogbookConfiguration.Instance["ROUTEVIA"] != null)
											{
												mDutyFlights.CurrentFlight.CreateRouteViaItemsFromAirportIdArray(Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberRouteViaAirportIdArray(textValue));
											}
											airportChanged = true;
											shouldInitCells = true;
										}
									}
								}
								// Each start/finish/duration group is matched to its remembered
								// pair by the name of its duration field; groups with any other
								// duration field get no times.
								for (int j = 0; j < StartFinishDurationVariant.List.Count; j++)
								{
									StartFinishDurationVariant startFinishDurationVariant = StartFinishDurationVariant.List[j];
									bool shouldFillTimesForTheCurrentPair = false;
									string startTime = "";
									string finishTime = "";
									string highestUnitWithMaxValue = startFinishDurationVariant.Start;
									string     lowestUnitWithMinValue = startFinishDurationVariant.Finish;
									string DurationField = startFinishDurationVariant.Duration;
									switch (DurationField)
									{
										case "TOTALFLIGHTTIME":
											shouldFillTimesForTheCurrentPair = shouldAutolinkDepartureArrivalTimes;
											startTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberDepartureTime(textValue).TimeOfDay;
											finishTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberArrivalTime(textValue).TimeOfDay;
											break;
										case "BLOCKDURATION":
											shouldFillTimesForTheCurrentPair = shouldAutolinkBlockOffOnTimes;
											startTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberBlockTimeOff(textValue).TimeOfDay;
											finishTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberBlockTimeOn(textValue).TimeOfDay;
											break;
										case "DUTYDURATION":
											shouldFillTimesForTheCurrentPair = shouldAutolinkDutyStartFinishTimes;
											startTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberDutyTimeStart(textValue).TimeOfDay;
											finishTime = Dallatix.Core.DataModels.Cache.GetAirlineFlightNumberDutyTimeFinish(textValue).TimeOfDay;
											break;
									}
									// Both remembered times must be non-empty. They are normalised
									// by GetValidatedFormatted before being stored.
									if (shouldFillTimesForTheCurrentPair && startTime != "" && finishTime != "")
									{
										mDutyFlights.CurrentFlight.FieldText[highestUnitWithMaxValue] = Dallatix.Core.TimeOfDayHelper.GetValidatedFormatted(startTime);
										mDutyFlights.CurrentFlight.FieldText[lowestUnitWithMinValue] = Dallatix.Core.TimeOfDayHelper.GetValidatedFormatted(finishTime);
										timeOfDayChanged = true;
										shouldInitCells = true;
									}
								}
								if (timeOfDayChanged)
								{
									// The explanations are refreshed right away so the new times
									// show their local/UTC context.
									PopulateUtcAndLocalForAllGroups(!isAnyLocationFields);
								}
							}
						}
						break;
					case "TIMEOFDAY":
					{
						//
						// Smart Time-of-Day behavior
						//
						textValue = mDutyFlights.CurrentFlight.FieldText[fieldName];

						// Use whichever time-of-day type (Zulu or Local) is passed in.  If
						// the user wishes to change the Time-of-Day type, they first change
						// the type in the Type header panel and then edit the time of day field.
						if (fieldName == "DEPARTURETIME")
							mDutyFlights.CurrentFlight.FieldText["ARRIVALTIME"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["ARRIVALTIME"], textValue);
						else if (fieldName == "ARRIVALTIME")
							mDutyFlights.CurrentFlight.FieldText["DEPARTURETIME"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["DEPARTURETIME"], textValue);
						else if (fieldName == "BLOCKTIMEOFF")
							mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEON"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEON"], textValue);
						else if (fieldName == "BLOCKTIMEON")
							mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEOFF"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEOFF"], textValue);
						else if (fieldName == "DUTYTIMESTART")
							mDutyFlights.CurrentFlight.FieldText["DUTYTIMEFINISH"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["DUTYTIMEFINISH"], textValue);
						else if (fieldName == "DUTYTIMEFINISH")
							mDutyFlights.CurrentFlight.FieldText["DUTYTIMESTART"] = Core.TimeOfDayHelper.ConvertToSameTimeType(mDutyFlights.CurrentFlight.FieldText["DUTYTIMESTART"], textValue);


						// The matching duration is recomputed from the pair, using the flight date
						// and both airports. A negative result leaves the stored duration as it
						// is, but the cells are redrawn either way. A result of 150 is stored as
						// FlightTimeHelper.ToFormattedString(150).
						if (fieldName == "DEPARTURETIME" || fieldName == "ARRIVALTIME")
						{
							int lTotalFlightTimeMinutes = Core.TimeOfDayHelper.DifferenceMinutes(mDutyFlights.CurrentFlight.FLIGHTDATE,
							                                                                     mDutyFlights.CurrentFlight.FieldText["DEPARTURETIME"],
							                                                                     mDutyFlights.CurrentFlight.FieldText["ARRIVALTIME"],
							                                                                     mDutyFlights.CurrentFlight.DEPARTUREAIRPORT,
							                                                                     mDutyFlights.CurrentFlight.ARRIVALAIRPORT);
							if (lTotalFlightTimeMinutes >= 0)
							{
								mDutyFlights.CurrentFlight.FieldText["TOTALFLIGHTTIME"] = Core.FlightTimeHelper.ToFormattedString(lTotalFlightTimeMinutes);
								timeOfDayChanged = true;
							}
							shouldInitCells = true;						
						}
						else if (fieldName == "BLOCKTIMEOFF" || fieldName == "BLOCKTIMEON")
						{
							int lCalculatedBlockMinutes = Core.TimeOfDayHelper.DifferenceMinutes(mDutyFlights.CurrentFlight.FLIGHTDATE,
							                                                                     mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEOFF"],
							                                                                     mDutyFlights.CurrentFlight.FieldText["BLOCKTIMEON"],
							                                                                     mDutyFlights.CurrentFlight.DEPARTUREAIRPORT,
							                                                                     mDutyFlights.CurrentFlight.ARRIVALAIRPORT);
							if (lCalculatedBlockMinutes >= 0)
							{
								mDutyFlights.CurrentFlight.FieldText["BLOCKDURATION"] = Core.FlightTimeHelper.ToFormattedString(lCalculatedBlockMinutes);
								timeOfDayChanged = true;
							}
							shouldInitCells = true;
						}
						else if (fieldName == "DUTYTIMESTART" || fieldName == "DUTYTIMEFINISH")
						{
							// The duty pair does not set timeOfDayChanged, so on its own it does
							// not start the suggestion pass below.
							int lCalculatedDutyMinutes = Core.TimeOfDayHelper.DifferenceMinutes(mDutyFlights.CurrentFlight.FLIGHTDATE,
							                                                                    mDutyFlights.CurrentFlight.FieldText["DUTYTIMESTART"],
							                                                                    mDutyFlights.CurrentFlight.FieldText["DUTYTIMEFINISH"],
							                                                                    mDutyFlights.CurrentFlight.DEPARTUREAIRPORT,
							                                                                    mDutyFlights.CurrentFlight.ARRIVALAIRPORT);
							if (lCalculatedDutyMinutes >= 0)
							{
								mDutyFlights.CurrentFlight.FieldText["DUTYDURATION"] = Core.FlightTimeHelper.ToFormattedString(lCalculatedDutyMinutes);
							}
							shouldInitCells = true;
						}

						//
						// Optional Time-of-Day formatting behavior
						//
						if (timeOfDayChanged || shouldInitCells)
						{
							// If this time is part of a "group", update the Explanation fields for the related fields.
							StartFinishDurationVariant variant = StartFinishDurationVariant.ForFieldName(fieldName);
							if ( variant != null)
							{
								string userSelectedOffsetType = TimeOfDay_GetStringDateOffset(fieldName);
								// True when a previous offset was recorded and differs from the
								// current one, such as "" before and "+" now. If the start was
								// edited, preferFinishDateOffset becomes true unless that
								// happened; if the finish was edited, it becomes true only if it
								// did.
								bool userChangedOffsetType = (mTimeOfDayOldDateOffset != null && mTimeOfDayOldDateOffset != userSelectedOffsetType);
								bool preferFinishDateOffset = false;
								string otherFieldName = string.Empty;
								// if the user selects an offset string then immediately selects an intermediate field
								// the other end should not be updated to the same string as the user selected.
								// the paring end should always follow the changed end
								if (variant.Start == fieldName)
								{
									otherFieldName = variant.Finish;
									preferFinishDateOffset = !userChangedOffsetType;
								}
								else if (variant.Finish == fieldName)
								{
									otherFieldName = variant.Start;
									preferFinishDateOffset = userChangedOffsetType;
								}
								
								if (!string.IsNullOrWhiteSpace(otherFieldName) && !IsFieldHidden(otherFieldName))
								{
									PopulateUtcAndLocalForSingleGroup(variant, preferFinishDateOffset, !isAnyLocationFields);
								}
							}
						}
						break;
					}
					case "FLIGHTTIME":
						textValue = mDutyFlights.CurrentFlight.FieldText[fieldName];
						switch (fieldName)
						{
							case "TOTALFLIGHTTIME":
							case "BLOCKDURATION":
							case "DUTYDURATION":
								// Editing a duration directly lets the suggestion pass recompute
								// the fields that depend on it.
								durationChanged = true;
								break;
						}
						break;
					case "POSINTEGER":
						textValue = mDutyFlights.CurrentFlight.FieldText[fieldName];
						switch (fieldName)
						{
							case "NUMPINSTRUMENTAPPROACHES":
							case "NUMNPINSTRUMENTAPPROACHES":
							case "NUMINSTRUMENTAPPROACHES":
							case "NUMVISUALAPPROACHES":
								// Tells the flight that one of its approach counts was edited.
								mDutyFlights.CurrentFlight.ApproachNumbersChanged();
								break;
						}
						break;
					default:
						switch (fieldName)
						{
							case "HOLDERSOPERATINGCAPACITY":
								// These two fields feed suggestions, so they start the suggestion
								// pass.
								holdersCapacityChange = true;
								break;
							case "HANDLINGROLE":
								handlingRoleChanged = true;
								break;
						}
						break;
				}
			}
			switch ((Sections)sectionRowArr[0])
			{
				// A comment edit marks both its own row and row 0 of the comments section as
				// changed.
				case Sections.Comments:
				{
					changedFieldTags.Add(pTag);
					changedFieldTags.Add(TableViewHelper.GetTagForSectionRow(new int[]{sectionRowArr[0], 0}));
					break;
				}
				case Sections.Photos:
				{
					changedFieldTags.Add(pTag);
					break;
				}
				case Sections.Documents:
				{
					changedFieldTags.Add(pTag);
					break;
				}
			}

			// Distance and number of legs are recomputed from the whole route whenever an airport
			// or via point changes.
			if (airportChanged)
			{
				var route = Core.Earth.Route.FromFlight(mDutyFlights.CurrentFlight);
				mDutyFlights.CurrentFlight.FLIGHTDISTANCE = route.TotalDistance;
				mDutyFlights.CurrentFlight.NBLEGS = route.NbLegs;
			}
			if (aircraftChanged)
			{
				shouldInitCells = true;
			}
			
			string changeChainFieldName = string.Empty;
			// Calculate runs on every pass, but its result is used only for the autofill below;
			// the prompt check further down reads CurrentSuggestions.
			SuggestionCollection suggestionCollection = mSuggestionCalculator.Calculate();
			// Autofill runs only for records that are not prior totals, and only when something
			// that feeds suggestions changed or this is a full refresh.
			if (mDutyFlights.CurrentFlight.IsPriorTotals == false && (dateChanged || airportChanged || aircraftChanged || isAnyLocationFields || timeOfDayChanged || durationChanged || holdersCapacityChange || handlingRoleChanged))
			{
				foreach (FieldSuggestionConfiguration configuration in mFieldSuggestionConfigurationCollection.Configurations)
				{
					if (!IsFieldHidden(configuration.FieldName))
					{
						Suggestion suggestion = suggestionCollection.GetSuggestion(configuration);
						if (suggestion.Text != null)
						{
							string suggestedValue = FormattedValueFromSuggestion(configuration, suggestion);
							//When not on startup, and (entering the screen/tabs or updateautolinkedfields checkbox is clicked)
							if (!isAnyLocationFields || mUpdateAutoLinkedFieldsSetting)
							{
								// A suggestion is written only if the field is set to autofill,
								// the suggestion changed (or this is a full refresh), the value is
								// non-empty and it differs from the current text.
								if (configuration.AutoFill && (suggestion.Changed || isAnyLocationFields) && (suggestedValue != "") && mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] != suggestedValue)
								{
									mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = suggestedValue;
									switch (configuration.FieldName)
									{
										case "TOTALFLIGHTTIME":
										case "BLOCKDURATION":
										case "DUTYDURATION":
											// Avoid the ricochet effects started by a change on the duty section fields by excluding those fields from the recursion
											string currentFieldName = changedConfiguration != null ? changedConfiguration.FieldName : string.Empty;
											// Only the first duration changed by autofill, other
											// than the field being edited, is chained.
											if (changeChainFieldName == "" && configuration.FieldName != currentFieldName)
												changeChainFieldName = configuration.FieldName;
											break;
									}
								}
							}
						}
					}
				}
			}
			// The chained field is reprocessed as if the user had edited it, and the counter is
			// passed along so the recursion stays bounded.
			if (changeChainFieldName != "")
			{
				var lChangedConfigurationIndex = Array.FindIndex(LogbookConfiguration.Instance.FlightFieldConfigurationList, x => x.FieldName == changeChainFieldName);
				if (lChangedConfigurationIndex >= 0)
				{
					int lTag = TableViewHelper.GetTagForIndexPath(lChangedConfigurationIndex, 0);
					FieldChanged(lTag, pSanityCounter);
				}
			}
			
			/*Prompts users to use the most recent suggestions if the ones in the suggestions are different from teh ones in the cells*/
			bool lAreThereAnyAutoLinkedFieldsWithDifferentValue = false;
			// Compares visible autofill fields with the current suggestions and stops checking
			// after the first mismatch. ZeroAwareEquals keeps "0:00" against "" from counting as a
			// difference.
			foreach (FieldSuggestionConfiguration configuration in mFieldSuggestionConfigurationCollection.Configurations)
			{
				if(!lAreThereAnyAutoLinkedFieldsWithDifferentValue)
				{
					//we do not need to check hidden fields
					if( IsFieldHidden(configuration.FieldName) || !configuration.AutoFill)
						continue;
					//get the suggestion for each field
					Suggestion suggestion = mSuggestionCalculator.CurrentSuggestions.GetSuggestion(configuration);
					if (suggestion.Text == null)
						continue;
					//we need strings
					string lSuggestedValue = FormattedValueFromSuggestion(configuration, suggestion);
					//if they are checked and different from the values currently stored in the database, return true to prompts users with an alert
					if(!ZeroAwareEquals(mDutyFlights.CurrentFlight.FieldText[configuration.FieldName], lSuggestedValue))
					{
						lAreThereAnyAutoLinkedFieldsWithDifferentValue = true;
					}
				}
			}
			// The page shows or hides its update-autolinked prompt based on this flag.
			UpdateAutolinkedFieldsTable(lAreThereAnyAutoLinkedFieldsWithDifferentValue);
			// Any change, including comments and attachments, redraws every flight cell.
			if (shouldInitCells || isAnyLocationFields || changedFieldTags.Count > 0)
			{
				InitFlightCells();
			}

			// Date and airport changes alter the local/UTC conversions. A full refresh passes
			// false, so durations that already hold a value are not overwritten.
			if (dateChanged || airportChanged || isAnyLocationFields)
			{
				PopulateUtcAndLocalForAllGroups(!isAnyLocationFields);
			}
		}

		private void UpdateAutolinkedFieldsTable(bool pAreThereAnyAutoLinkedFieldsWithDifferentValue)
		{
			CallJS("fligthView_UpdateAutolinkedFieldsTable", pAreThereAnyAutoLinkedFieldsWithDifferentValue ? "true" : "false");
		}

		/// <summary>
		/// True when the strings are equal after trimming, or when both contain only zeros,
		/// separators (. , :) and spaces. So "0:00", "0.0" and "" all match each other, while
		/// "0:00" and "0:01" do not.
		/// </summary>
		private bool ZeroAwareEquals(string pValue1, string pValue2)
		{
			bool isValueZeroAwareEquals = false;
			pValue1 = pValue1.Trim() ?? string.Empty;
			pValue2 = pValue2.Trim() ?? string.Empty;
			if (pValue1 == pValue2)
			{
				isValueZeroAwareEquals = true;
			}
			else
			{
				var zeroRx = new System.Text.RegularExpressions.Regex(@"[^\.\,\:\s0]");
				isValueZeroAwareEquals = !zeroRx.IsMatch(pValue1) && !zeroRx.IsMatch(pValue2);
			}
			return isValueZeroAwareEquals;
		}

		/// <summary>
		/// TIME suggestions are parsed as a number, with 0 if parsing fails, then adjusted: unit
		/// "P" adds a rounded percentage, any other unit adds ValueAdjustment as it is. The result
		/// is clamped at 0 and formatted. 90 with 10 P becomes 90 + 9 = 99; 90 with -120 becomes 0.
		/// Other variants pass the text through.
		/// </summary>
		private string FormattedValueFromSuggestion(FieldSuggestionConfiguration pConfiguration, Suggestion pSuggestion)
		{
			string formattedValue = string.Empty;
			if (pConfiguration.ValueVariantName == "TIME")
			{
				double value = 0;
				double.TryParse(pSuggestion.Text, out value);
				if (pConfiguration.ValueAdjustmentUnit == "P")
				{
					value += Math.Round(value * 0.01 * pConfiguration.ValueAdjustment);
				}
				else
				{
					value += pConfiguration.ValueAdjustment;
				}
				formattedValue = Core.FlightTimeHelper.ToFormattedString(Math.Max(0, value), true);
			}
			else
			{
				formattedValue = pSuggestion.Text;
			}
			return formattedValue;
		}

		/// <summary>
		/// A field counts as hidden when it is not configured, is hidden by the user, or is an
		/// engine or glider field that does not fit the current aircraft (or there is no aircraft).
		/// Category fields get no class check here.
		/// </summary>
		private bool IsFieldHidden(string fieldName)
		{
			bool isHidden = false;
			fieldName = fieldName.Trim().ToUpperInvariant();
			FlightFieldConfiguration configuration = LogbookConfiguration.Instance[fieldName];
			if (configuration != null)
			{
				isHidden = Setting.HIDEFIELD_EDIT[configuration.FieldName];
				if (configuration.IsSingleEngineField)
				{
					isHidden = isHidden || ((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsSingleEngineAircraft);
				}
				else if (configuration.IsMultiEngineField)
				{
					isHidden = isHidden || ((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsMultiEngineAircraft);
				}
				else if (configuration.IsGliderField)
				{
					isHidden = isHidden || ((mDutyFlights.CurrentFlight.ACREG == null) || !mDutyFlights.CurrentFlight.ACREG.IsGliderAircraft);
				}
			}
			else
			{
				isHidden = true;
			}
			return isHidden;
		}

		/// <summary>
		/// Only groups whose start and finish are both visible are refreshed, and none of them with
		/// a preferred finish offset.
		/// </summary>
		private void PopulateUtcAndLocalForAllGroups(bool pUpdateNonEmptyDurationControl)
		{
			foreach (StartFinishDurationVariant group in StartFinishDurationVariant.List)
			{
				if (!IsFieldHidden(group.Start) && !IsFieldHidden(group.Finish))
				{
					PopulateUtcAndLocalForSingleGroup(group, false, pUpdateNonEmptyDurationControl);
				}
			}
		}

		/// <summary>
		/// Has Flight compute local and UTC times for one start/finish group. The result becomes
		/// explanation texts, day-offset labels and arrow states, optionally a new duration, and
		/// all of it goes to the page as one JSON object.
		/// </summary>
		private void PopulateUtcAndLocalForSingleGroup(StartFinishDurationVariant pStartFinishDurationVariant, bool pPreferFinishDateOffset, bool pUpdateNonEmptyDurationControl)
		{
			UtcAndLocalResult lUtcAndLocalResult = Core.DataModels.Flight.PopulateUtcAndLocalForSingleGroup(mDutyFlights, pStartFinishDurationVariant, pPreferFinishDateOffset, pUpdateNonEmptyDurationControl);
			string startExplanation = string.Empty;
			DateTime? startExplanationDateTime = null;
	        string startExplanationZone = "";
	        if (lUtcAndLocalResult.StartLocalAndUtcTime != null)
	        {
		        // Item3 tells whether the time was entered as UTC or local. The format uses XXX as
		        // a placeholder because letters in the zone text, such as the m in "Time", would
		        // otherwise be read as format specifiers; the result looks like "14:05 UTC Mar 3".
		        if (lUtcAndLocalResult.StartLocalAndUtcTime.Item3 == "utc")
		        {
			        startExplanationZone = "UTC";
					startExplanationDateTime = lUtcAndLocalResult.StartLocalAndUtcTime.Item2;
		        	startExplanation = "&nbsp;&nbsp;" + lUtcAndLocalResult.StartAirportDisplayName + " " + startExplanationDateTime.Value.ToString("HH:mm XXX MMM d").Replace("XXX", startExplanationZone);
		        	
		        }
		        else if (lUtcAndLocalResult.StartLocalAndUtcTime.Item3 == "local")
		        {
		        	// Local times show Item1, with the offset text from Item4 placed in the zone
		        	// label.
		        	startExplanationZone = "Local Time (UTC" + lUtcAndLocalResult.StartLocalAndUtcTime.Item4 + ")";
		          	startExplanationDateTime = lUtcAndLocalResult.StartLocalAndUtcTime.Item1;
					startExplanation = "&nbsp;&nbsp;" + lUtcAndLocalResult.StartAirportDisplayName + " " + startExplanationDateTime.Value.ToString("HH:mm XXX MMM d").Replace("XXX", startExplanationZone);
		        }
	        }

			string finishExplanation = string.Empty;
			DateTime? finishExplanationDateTime = null;
	        string finishExplanationZone = "";
	        if (lUtcAndLocalResult.FinishLocalAndUtcTime != null)
	        {
		        if (lUtcAndLocalResult.FinishLocalAndUtcTime.Item3 == "utc")
		        {
			        finishExplanationZone = "UTC";
		        	finishExplanationDateTime = lUtcAndLocalResult.FinishLocalAndUtcTime.Item2;
		        	finishExplanation = "&nbsp;&nbsp;" + lUtcAndLocalResult.FinishAirportDisplayName + " " + finishExplanationDateTime.Value.ToString("HH:mm XXX MMM d").Replace("XXX", finishExplanationZone);
		        	
		        }
		        else if (lUtcAndLocalResult.FinishLocalAndUtcTime.Item3 == "local")
		        {
		        	finishExplanationZone = "Local Time (UTC" + lUtcAndLocalResult.FinishLocalAndUtcTime.Item4 + ")";
		          	finishExplanationDateTime = lUtcAndLocalResult.FinishLocalAndUtcTime.Item1;
		          	finishExplanation = "&nbsp;&nbsp;" + lUtcAndLocalResult.FinishAirportDisplayName + " " + finishExplanationDateTime.Value.ToString("HH:mm XXX MMM d").Replace("XXX", finishExplanationZone);
		          	
		        }
			
	        }
				string startAdjustedDateLabel = string.Empty;
				string startAdjustedDateDecrementClass = string.Empty;
				string startAdjustedDateIncrementClass = string.Empty;
				bool startAdjustedDateDivVisible = false;
				// The adjusted-date control appears only when the start has a time. Offset -1
				// disables the left arrow and +1 the right one, which keeps the offset within
				// -1..1.
				if (lUtcAndLocalResult.StartAdjustedDate != null && lUtcAndLocalResult.StartTimeOfDayWithDateOffset.TimeOfDay != "")
				{
					startAdjustedDateLabel = lUtcAndLocalResult.StartAdjustedDate.Value.ToString("MMM d");
					if (lUtcAndLocalResult.StartTimeOfDayWithDateOffset.DateOffset == -1)
					{
						startAdjustedDateDecrementClass = "btn_arrow_left_disabled";
					}
					if (lUtcAndLocalResult.StartTimeOfDayWithDateOffset.DateOffset == 1)
					{
						startAdjustedDateIncrementClass = "btn_arrow_right_disabled";
					}
					startAdjustedDateDivVisible = true;
				}
				
				string finishAdjustedDateLabel = string.Empty;
				string finishAdjustedDateDecrementClass = string.Empty;
				string finishAdjustedDateIncrementClass = string.Empty;
				bool finishAdjustedDateDivVisible = false;
				if (lUtcAndLocalResult.FinishAdjustedDate != null && lUtcAndLocalResult.FinishTimeOfDayWithDateOffset.TimeOfDay != "")
				{
					finishAdjustedDateLabel = lUtcAndLocalResult.FinishAdjustedDate.Value.ToString("MMM d");
					if (lUtcAndLocalResult.FinishTimeOfDayWithDateOffset.DateOffset == -1)
					{
						finishAdjustedDateDecrementClass = "btn_arrow_left_disabled";
					}
					if (lUtcAndLocalResult.FinishTimeOfDayWithDateOffset.DateOffset == 1)
					{
						finishAdjustedDateIncrementClass = "btn_arrow_right_disabled";
					}
					finishAdjustedDateDivVisible = true;
				}
				
				// Tags tell the page which two time cells the explanations belong to.
				int startTag = GetTagForFieldName(pStartFinishDurationVariant.Start);
				int finishTag = GetTagForFieldName(pStartFinishDurationVariant.Finish);
				
				// Both offsets are written back. Because TimeOfDay_SetDateOffset records the
				// previous offset each time, mTimeOfDayOldDateOffset ends up holding the finish
				// field's previous offset.
				TimeOfDay_SetDateOffset(pStartFinishDurationVariant.Start, lUtcAndLocalResult.StartTimeOfDayWithDateOffset.DateOffset);
				TimeOfDay_SetDateOffset(pStartFinishDurationVariant.Finish, lUtcAndLocalResult.FinishTimeOfDayWithDateOffset.DateOffset);
				// A computed duration is written only when its start/finish pair is being logged,
				// and either overwriting is allowed or the stored duration is zero.
				if (lUtcAndLocalResult.DurationFromTo.HasValue)
				{
					switch (pStartFinishDurationVariant.Duration)
					{
						case "DUTYDURATION":
							if ((!pUpdateNonEmptyDurationControl && mDutyFlights.CurrentFlight.DUTYDURATION != 0) || !LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
								break;
							mDutyFlights.CurrentFlight.FieldText["DUTYDURATION"] = Dallatix.Core.FlightTimeHelper.ToFormattedString((double)lUtcAndLocalResult.DurationFromTo);
							break;
						case "BLOCKDURATION":
							if ((!pUpdateNonEmptyDurationControl && mDutyFlights.CurrentFlight.BLOCKDURATION != 0) || !LogbookConfiguration.Instance.IsLoggingBlockOffOn)
								break;
							mDutyFlights.CurrentFlight.FieldText["BLOCKDURATION"] = Dallatix.Core.FlightTimeHelper.ToFormattedString((double)lUtcAndLocalResult.DurationFromTo);
							break;
						case "TOTALFLIGHTTIME":
						{
							if (pUpdateNonEmptyDurationControl || mDutyFlights.CurrentFlight.TOTALFLIGHTTIME == 0)
							{
								if (LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime)
								{
									mDutyFlights.CurrentFlight.FieldText["TOTALFLIGHTTIME"] = Dallatix.Core.FlightTimeHelper.ToFormattedString((double)lUtcAndLocalResult.DurationFromTo);
								}
							}
							break;
						}
					}
				}
				// Text values are JSON-escaped; tags are sent as strings and the visibility flags
				// as booleans.
				var lStringBuilder = new System.Text.StringBuilder();
				lStringBuilder.Append("{");
				lStringBuilder.AppendFormat("\"startTag\":\"{0}\",", startTag);
				lStringBuilder.AppendFormat("\"startExplanation\":\"{0}\",", StringsHelper.JsonEscapeString(startExplanation));
				lStringBuilder.AppendFormat("\"finishTag\":\"{0}\",", finishTag);
				lStringBuilder.AppendFormat("\"finishExplanation\":\"{0}\",", StringsHelper.JsonEscapeString(finishExplanation));
				lStringBuilder.AppendFormat("\"startAdjustedDateLabel\":\"{0}\",", StringsHelper.JsonEscapeString(startAdjustedDateLabel));
				lStringBuilder.AppendFormat("\"startAdjustedDateDecrementClass\":\"{0}\",", StringsHelper.JsonEscapeString(startAdjustedDateDecrementClass));
				lStringBuilder.AppendFormat("\"startAdjustedDateIncrementClass\":\"{0}\",", StringsHelper.JsonEscapeString(startAdjustedDateIncrementClass));
				lStringBuilder.AppendFormat("\"startAdjustedDateDivVisible\":{0},", startAdjustedDateDivVisible ? "true" : "false");
				lStringBuilder.AppendFormat("\"finishAdjustedDateLabel\":\"{0}\",", StringsHelper.JsonEscapeString(finishAdjustedDateLabel));
				lStringBuilder.AppendFormat("\"finishAdjustedDateDecrementClass\":\"{0}\",", StringsHelper.JsonEscapeString(finishAdjustedDateDecrementClass));
				lStringBuilder.AppendFormat("\"finishAdjustedDateIncrementClass\":\"{0}\",", StringsHelper.JsonEscapeString(finishAdjustedDateIncrementClass));
				lStringBuilder.AppendFormat("\"finishAdjustedDateDivVisible\":{0}", finishAdjustedDateDivVisible ? "true" : "false");
				lStringBuilder.Append("}");
				CallJS("flightView_UpdateDateAdjustFields", lStringBuilder.ToString());
		}

		private bool IsTextFieldType(string pFieldType)
		{
			// These are the three types whose cells are TextFieldView in InitInputCells.
			return pFieldType == "POSINTEGER" || pFieldType == "FLIGHTTIME" || pFieldType == "MONEY";
		}

		private int GetTagForFieldName(string pFieldName)
		{
			// Tag of a field looked up by name, in the flight-field section.
			return TableViewHelper.GetTagForIndexPath(LogbookConfiguration.Instance.GetIndexByFieldName(pFieldName), 0);
		}

		public FlightFieldConfiguration GetFlightFieldConfigurationForTag(int pTag)
		{
			FlightFieldConfiguration configuration = null;
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(pTag);
			// Returns null for any tag outside the flight-field section (section 0).
			if (sectionRowArr[0] == 0)
			{
				configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
			}
			return configuration;
		}

		private void InitAttachmentSection()
		{
			// Each section receives a lower-case true/false telling whether the current flight
			// already has content of that kind.
			InitCommentsSection();
			InitPhotoSection();
			InitDocumentsSection();
		}

		private void InitCommentsSection()
		{
			bool showCommentsSection = EtcText.FlightHasAnyNonEmptyUserEditableEtcText(mDutyFlights.CurrentFlight);
			CallJS("flightView_InitCommentsSection", showCommentsSection.ToString().ToLowerInvariant());
		}

		private void InitPhotoSection()
		{
			bool showPhotoSection = mDutyFlights.CurrentFlight.LogPhotos.Count > 0;
			CallJS("flightView_InitPhotosSection", showPhotoSection.ToString().ToLowerInvariant());
		}

		private void InitDocumentsSection()
		{
			bool showDocumentsSection = mDutyFlights.CurrentFlight.LogDocuments.Count > 0;
			CallJS("flightView_InitDocumentSection", showDocumentsSection.ToString().ToLowerInvariant());
		}

		private void HideAttachmentSection()
		{
			CallJS("flightView_HideAttachmentSection");
		}

		public void FlightView_TextChanged()
		{
			// Called from the page with [tag, value]. Only flight-field values of type FLIGHTTIME,
			// MONEY or POSINTEGER can pass validation. Rejected input is rolled back by sending
			// the value without its last character, so "1:3a" becomes "1:3". Nothing is stored
			// here; FlightView_EditingEnded does that.
			int tag = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			string value = CurrentWebForm.ParametersHolderArray[1].ToString();
			bool isValid = false;
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(tag);
			FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
			if (configuration != null)
			{
				if (sectionRowArr[0] == 0 && value.Length > 0)
				{
					switch (configuration.TypeName)
					{
						case "FLIGHTTIME":
							isValid = mRxFlightTimeInputValidation.IsMatch(value);
							break;
						case "MONEY":
							isValid = mRxMoneyInputValidation.IsMatch(value);
							break;
						case "POSINTEGER":
							isValid = mRxPosIntegerInputValidation.IsMatch(value);
							break;
					}
				}
				if (!isValid && !string.IsNullOrWhiteSpace(value))
				{
					string valueMinusLeadingKeyPressed = value.Remove(value.Length - 1);
					CallJS("flightView_SetTextValueByTag", valueMinusLeadingKeyPressed, tag);
				}
			}
		}

		public void FlightView_EditingEnded()
		{
			// Stores the trimmed text and starts a fresh FieldChanged chain with counter 0.
			int tag = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			string value = CurrentWebForm.ParametersHolderArray[1].ToString();
			FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(tag);
			if (configuration != null)
			{
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = value.Trim();
				FieldChanged(tag, 0);
			}
		}

		public void FlightView_DateChanged()
		{
			// Converts the picker text to a date and passes it through DateUpdated, which uses the
			// tag recorded when the date cell was rendered.
			DateTime? pickerDate = DateHelper.DateTimeFromDatePicker(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			//note: dateChanged cannot use the date formatted by ToFormattedString since ToFormattedString converts the datetime type to unspecified.
			DateUpdated(Dallatix.Core.DateHelper.ToFormattedString(pickerDate));
		}

		public override void ProcessRequest(System.Collections.Generic.Dictionary<string, string> pActionType)
		{
			// Dispatches page requests by their ACTION entry, with the other keys carrying
			// arguments; an empty request is ignored.
			if (pActionType.Count == 0)
			{
				return;
			}
			switch (pActionType["ACTION"])
			{
				case "SEARCHWITHCACHESELECT":
					SearchWithCacheSelect(pActionType["TYPE"], Convert.ToInt32(pActionType["TAG"]));
					break;
				case "SEARCHWITHCACHECLEAR":
					SearchWithCacheClear(pActionType["TYPE"], Convert.ToInt32(pActionType["TAG"]));
					break;
				case "SEARCHCHACHEBUTTON":
					SearchWithCache_CacheButtonClicked(Convert.ToInt32(pActionType["BUTTONINDEX"]), Convert.ToInt32(pActionType["TAG"]), pActionType["TYPE"]);
					break;
				case "SEARCHCHACHEBUTTON2":
					SearchWithCache2_CacheButtonClicked(Convert.ToInt32(pActionType["ID"]), Convert.ToInt32(pActionType["TAG"]), pActionType["TYPE"]);
					break;
				case "SEARCHWITHCACHE2SELECTBYEXPRESSION":
					SearchWithCache2_SelectByExpression(pActionType["EXPRESSION"], Convert.ToInt32(pActionType["TAG"]), pActionType["TYPE"]);
					break;
				case "MULTILINECACHEBUTTON":
					AddAirportById(Convert.ToInt32(pActionType["VALUE"]), Convert.ToInt32(pActionType["TAG"]));
					break;
				case "MULTILINEADD":
					MultilineAdd();
					break;
				case "MULTILINEREMOVE":
					MultilineRemove(Convert.ToInt32(pActionType["TAG"]), Convert.ToInt32(pActionType["INDEX"]));
					break;
				case "AUTOCOMPLETECACHEBUTTON":
					Autocomplete_CacheButtonClicked(pActionType["VALUE"], Convert.ToInt32(pActionType["TAG"]));
					break;
				case "SAVEFLIGHT":
					TrySaveFlight();
					break;
				case "ADDCOMMENTS":
					AddComments();
					break;
				case "ADDPHOTOS":
					AddPhotos();
					break;
				case "ADDDOCUMENTS":
					AddDocuments();
					break;
				case "TEXTFIELDAPPROACHES":
					ShowApproachesView(Convert.ToInt32(pActionType["TAG"]));
					break;
				case "ADDNEWFLIGHT":
					FlightView_AddNewFlight();
					break;
				case "RETURNTOLOGBOOK":
					ShowFlightsView();
					break;
				case "DELETEFLIGHT":
					DeleteFlightClicked();
					break;
				// The confirmation of the delete alert arrives here.
				case "FIRSTALERTBUTTONCLICKED":
					DeleteFlight();
					break;
				case "SAVE_SINGLE_SUGGESTION_CONFIGURATION":
					int lTag;
					// The tag must parse to a non-negative number; any other value ends the
					// request.
					if (!int.TryParse(System.Uri.UnescapeDataString((pActionType["TAG"] ?? string.Empty).Trim()), out lTag))
					{
						lTag = -1;
					}
					if (lTag < 0)
					{
						break;
					}
					string lSettingString = System.Uri.UnescapeDataString((pActionType["SETTING"] ?? string.Empty).Trim());
					string lAutoFill = System.Uri.UnescapeDataString((pActionType["AUTOFILL"] ?? string.Empty).Trim());
					string lFormattedValue = System.Uri.UnescapeDataString((pActionType["FORMATTEDVALUE"] ?? string.Empty).Trim());
					string lOnSuccessMethod = System.Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
					
					//This is wrapped in a Thread, and all UIs are updated in each thread to prevent an ExternalException caused by CALLJS
					System.Threading.ThreadPool.QueueUserWorkItem(delegate(object v) {
						FlightFieldConfiguration    lConfiguration              = GetFlightFieldConfigurationForTag(lTag);
						if (lConfiguration != null)
						{
							// The setting is saved only for a log field, and only when the setting
							// string validates; FIELDSUGGESTION_LIST is then cleared.
							System.Collections.Generic.HashSet<string>  lFieldNameSet = new System.Collections.Generic.HashSet<string>(Core.DataModels.Flight.GetLogFields(null, false).Select(x => x.FieldName.ToUpperInvariant()));
							if(lFieldNameSet.Contains(lConfiguration.FieldName))
							{
								string lValidatedSettingString = FieldSuggestionConfigurationCollection.ValidateSettingString(lSettingString);
								if (lValidatedSettingString != null)
								{
									Dallatix.Core.DataModels.Setting.SetSettingValue(string.Format("FIELDSUGGESTION_{0}", lConfiguration.FieldName), lValidatedSettingString);
									Setting.FIELDSUGGESTION_LIST = null;
								}
							}
							// The shared configuration collection is reloaded on the worker thread
							// in every case. The refreshed JSON goes to the page callback named in
							// ONSUCCESS, if one was given.
							mFieldSuggestionConfigurationCollection = FieldSuggestionConfigurationCollection.GetInstance();
							string lFieldSuggestionConfigurationCollection = mFieldSuggestionConfigurationCollection.ToJson();
							string lSuggestions = "{}";
							if (mSuggestionCalculator != null && !mDutyFlights.CurrentFlight.IsPriorTotals)
							{
								lSuggestions = mSuggestionCalculator.CurrentSuggestions.ToJson();
							}
							System.Text.StringBuilder lOnSuccessArgument = new System.Text.StringBuilder();
							lOnSuccessArgument.Append("{");
							lOnSuccessArgument.AppendFormat("\"fieldSuggestionConfigurationCollection\":{0},", lFieldSuggestionConfigurationCollection);
							lOnSuccessArgument.AppendFormat("\"suggestions\":{0},", lSuggestions);
							lOnSuccessArgument.AppendFormat("\"tag\":{0},", lTag);
							lOnSuccessArgument.AppendFormat("\"fieldName\":\"{0}\",", lConfiguration.FieldName);
							lOnSuccessArgument.AppendFormat("\"autoFill\":{0},", (lAutoFill == "1" ? "true" : "false"));
							lOnSuccessArgument.AppendFormat("\"formattedValue\":\"{0}\"", lFormattedValue);
							lOnSuccessArgument.Append("}");
							if (!string.IsNullOrEmpty(lOnSuccessMethod))
							{
								CallJS(lOnSuccessMethod, lOnSuccessArgument.ToString());
							}
						}
					});
					break;
				case "UPDATEAUTOLINKEDFIELDS":
					// Turns the update setting on for one full refresh so suggestions are written
					// into fields, then restores the user's own setting.
					bool lTempUpdateAutoLinkedFieldsSetting = mUpdateAutoLinkedFieldsSetting;
					mUpdateAutoLinkedFieldsSetting = true;
					FieldChanged(-1, 0);
					mUpdateAutoLinkedFieldsSetting = lTempUpdateAutoLinkedFieldsSetting;
					break;
				case "APPROACHQUICKBUTTON":
					//Because this is done when changes are not yet saved changes in approach will be lost when exiting...... 
					string lKey = System.Uri.UnescapeDataString((pActionType["KEY"] ?? string.Empty).Trim());
					// Approaches are updated in memory only, then a full refresh redraws the
					// screen.
					mDutyFlights.CurrentFlight.UpdateApproaches(lKey);
					FieldChanged(-1, 0);
					break;
			}
		}

		private void TrySaveFlight()
		{
			// Blocks a save request that arrives while TrySave is still running; the flag is
			// cleared once TrySave returns.
			if (isFlightSaving)
			{
				return;
			}
			isFlightSaving = true;
			SaveCancelManagerInstance.TrySave();
			isFlightSaving = false;
		}

		private void DeleteFlightClicked()
		{
			string message = "You are going to delete this record now.";
			// The warning grows when other flights are loaded, because DeleteFlight removes only
			// the current flight and then leaves without saving the rest.
			if (mDutyFlights.Count > 1)
			{
				message = message + " Any changes that you may have made to other flight records in this duty period will not be saved.";
			}
			message = message + "</br></br>Continue?";
			ShowAlertNotification("Dallatix", message, "OK", "Cancel", ViewName);
		}

		private void DeleteFlight()
		{
			Flight.DeleteFlightWithId(mDutyFlights.CurrentFlight.ID);
			ShowFlightsView();
		}

		private void SearchWithCacheSelect(string pType, int pTag)
		{
			// Each case records the field's tag before opening the picker, so the selection
			// callback knows which field to fill.
			switch (pType)
			{
				case "AIRPORT":
					mAirportSelectedType = AirportSelectedType.Airport;
					SetAirportSelectedTag(pTag);
					new AirportsListView(CurrentWebForm, true){AirportSelectedReceiver = this}.ShowModal("Select Airport", 780, 550);
					break;
				case "AIRCRAFT":
					SetAircraftSelectedTag(pTag);
					new AircraftListView(CurrentWebForm, true){AircraftSelectedReceiver = this}.ShowModal("Select Aircraft", 780, 550);
					break;
				case "PERSON":
					SetPersonSelectedTag(pTag);
					new PeopleListView(CurrentWebForm, true){PersonSelectedReceiver = this}.ShowModal("Select Person", 780, 550);
					break;
			}
		}

		private void SearchWithCacheClear(string pType, int pTag)
		{
			// Clearing reuses the selection callbacks with id -1.
			switch (pType)
			{
				case "AIRPORT":
					mAirportSelectedType = AirportSelectedType.Airport;
					SetAirportSelectedTag(pTag);
					AirportSelected(-1);
					break;
				case "AIRCRAFT":
					SetAircraftSelectedTag(pTag);
					AircraftSelected(-1);
					break;
				case "PERSON":
					SetPersonSelectedTag(pTag);
					PersonSelected(-1);
					break;
			}
		}

		private void SearchWithCache2_SelectByExpression(string pExpression, int pTag, string pType)
		{
			// Only aircraft support selection by expression; the list is filtered before it opens.
			switch (pType)
			{
				case "AIRCRAFT":
					SetAircraftSelectedTag(pTag);
					AircraftListView aircraftSelector = new AircraftListView(CurrentWebForm, true){AircraftSelectedReceiver = this};
					aircraftSelector.ExecuteFilterExpression(pExpression);
					aircraftSelector.ShowModal("Select Aircraft", 780, 550);
					break;
			}
		}

		private void MultilineAdd()
		{
			// Switches the airport callback into route-via mode, so the chosen airport is appended
			// to the via list.
			mAirportSelectedType = AirportSelectedType.RouteVia;
			new AirportsListView(CurrentWebForm, true){AirportSelectedReceiver = this}.ShowModal("Select Airport", 780, 550);
		}

		private void MultilineRemove(int pTag, int pIndex)
		{
			// Negative indexes are ignored. The id list keeps 0 for items without an airport, so
			// indexes match the displayed rows.
			if (pIndex >= 0)
			{
				mAirportSelectedType = AirportSelectedType.RouteVia;
				List<int> viaAirportIdList = mDutyFlights.CurrentFlight.RouteViaItems.Select(p => p.Airport != null ? p.Airport.ID : 0).ToList();
				viaAirportIdList.RemoveAt(pIndex);
				SetRouteViaCollectionUpdatedTag(pTag);
				RouteViaCollectionUpdated(viaAirportIdList.ToArray());
			}
		}

		private void AddComments()
		{
			new CommentsView(CurrentWebForm, true)
			{
				IsEditable = true,
				Flight = mDutyFlights.CurrentFlight,
				TextUpdatedReceiver = this
			}.ShowModal("Notes, comments, journal entries, etc.", 600, 367);
		}

		private void AddPhotos()
		{
			new PhotoListView(CurrentWebForm, true)
			{
				IsEditable = true,
				Flight = mDutyFlights.CurrentFlight,
				LogPhotoCollectionUpdatedReceiver = this
			}.ShowModal("Photos and images", 600, 400);
		}

		private void AddDocuments()
		{
			new DocumentListView(CurrentWebForm, true)
			{
				IsEditable = true,
				Flight = mDutyFlights.CurrentFlight,
				LogDocumentCollectionUpdatedReceiver = this
			}.ShowModal("Files and documents", 600, 400);
		}

		private void ShowApproachesView(int pTag)
		{
			new ApproachView(CurrentWebForm, true)
			{
				ApproachCollectionUpdatedReceiver = this
			}.ShowModal("Approaches (IAP & Visual)", 490, 460);
		}

		public void DateFiled_DateButtonClicked()
		{
			// The button index refers to the same quick-date list the date cell was built with.
			// Months are sent 0-based because JavaScript Date months start at 0, so March goes as
			// 2.
			int indexForMatchedButton = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			NameDateValuePair[] suggestions = Core.DataModels.Flight.GetNameDateValuePairArray(isShedule);
			CallJS("dateCell_SetDate", suggestions[indexForMatchedButton].DateValue.Year, suggestions[indexForMatchedButton].DateValue.Month - 1, suggestions[indexForMatchedButton].DateValue.Day);
			//note: dateChanged cannot use the date formatted by ToFormattedString since ToFormattedString converts the datetime type to unspecified.
			string value = Dallatix.Core.DateHelper.ToFormattedString(suggestions[indexForMatchedButton].DateValue);
			DateUpdated(value);
		}

		public void DateField_AddDaysToFlightDate()
		{
			// Does nothing without a date, and an unparsable offset counts as 0 days. Offset 1 on
			// 31 Jan gives 1 Feb, sent to the page as month 1.
			if (mDutyFlights.CurrentFlight.FLIGHTDATE != null)
			{
				int offset;
				if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out offset) )
				{
					offset = 0;
				}
				DateTime addedDate = ((DateTime)mDutyFlights.CurrentFlight.FLIGHTDATE).AddDays(offset);
				CallJS("dateCell_SetDate", addedDate.Year, addedDate.Month - 1, addedDate.Day);
				//note: dateChanged cannot use the date formatted by ToFormattedString since ToFormattedString converts the datetime type to unspecified.
				string value = Dallatix.Core.DateHelper.ToFormattedString(addedDate);
				DateUpdated(value);
			}
		}

		public void SearchWithCache_CacheButtonClicked(int pButtonIndex, int pTag, string pType)
		{
			// The button index is resolved against the cache list read at click time, so it relies
			// on that list still being in the order the cell was rendered with.
			switch (pType)
			{
				case "AIRPORT":
					mAirportSelectedType = AirportSelectedType.Airport;
					SetAirportSelectedTag(pTag);
					Dallatix.Core.NameValuePair[] airportNameValuePairArray = Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("AIRPORT2");
					AirportSelected(airportNameValuePairArray[pButtonIndex].Value);
					break;
				case "AIRCRAFT":
					SetAircraftSelectedTag(pTag);
					Dallatix.Core.NameValuePair[] aircraftNameValuePairArray = Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("AIRCRAFT");
					AircraftSelected(aircraftNameValuePairArray[pButtonIndex].Value);
					break;
				case "PERSON":
					SetPersonSelectedTag(pTag);
					FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(pTag);
					Dallatix.Core.NameValuePair[] cacheArray = Dallatix.Core.DataModels.Cache.GetCacheNameValuePairs("PERSON", configuration.FieldName);
					PersonSelected(cacheArray[pButtonIndex].Value);
					break;
			}
		}

		private void SearchWithCache2_CacheButtonClicked(int pId, int pTag, string pType)
		{
			// SearchWithCache2 buttons already carry the aircraft id, so no cache lookup is
			// needed.
			switch (pType)
			{
				case "AIRCRAFT":
					SetAircraftSelectedTag(pTag);
					AircraftSelected(pId);
					break;
			}
		}

		public void TextField_CopyFromPrevious()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			CopyFromPrevious(tag);
		}

		public void TextField_ClearText()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(tag);
			if (configuration != null)
			{
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = string.Empty;
				FieldChanged(tag, 0);
			}
		}

		public void TextField_SuggestionFill()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			string suggestionText = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			SuggestionFill(tag, suggestionText);
		}

		public void MultiLine_RowSorted()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			int fromIndex = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
			int toIndex = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[2].ToString().Trim());
			// toIndex counts positions in the list before removal, so it is reduced by one when
			// moving an item down. [A,B,C] moved from 0 to 2 gives [B,A,C]; from 0 to 3 gives
			// [B,C,A].
			List<int> viaAirportIdList = mDutyFlights.CurrentFlight.RouteViaItems.Select(p => p.Airport != null ? p.Airport.ID : 0).ToList();
			int selectedItem = viaAirportIdList[fromIndex];
			viaAirportIdList.RemoveAt(fromIndex);
			if (toIndex > fromIndex)
			{
				toIndex--;
			}
			viaAirportIdList.Insert(toIndex, selectedItem);
			SetRouteViaCollectionUpdatedTag(tag);
			RouteViaCollectionUpdated(viaAirportIdList.ToArray());
		}

		public void Autocomplete_VariantChanged()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			string autocompleteText = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			SetAutocompleteUpdatedTag(tag);
			// Passes false, so an airline flight number is stored without autolinking until a
			// variant is selected or the cache button is used.
			AutocompleteUpdated(autocompleteText, false);
		}

		public void Autocomplete_VariantSelected()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			string autocompleteText = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			SetAutocompleteUpdatedTag(tag);
			AutocompleteUpdated(autocompleteText, true);
		}

		public void Autocomplete_CacheButtonClicked(string pCacheValue, int pTag)
		{
			SetAutocompleteUpdatedTag(pTag);
			// Cache values arrive URL-escaped; the unescaped text is stored and written back into
			// the page field.
			string autocompleteText = System.Uri.UnescapeDataString(pCacheValue);
			AutocompleteUpdated(autocompleteText, true);
			CallJS("autocomplete_SetAutocompleteTextValue", autocompleteText, pTag);
		}

		public void Autocomplete_ClearText()
		{
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			SetAutocompleteUpdatedTag(tag);
			AutocompleteUpdated(string.Empty, true);
			CallJS("autocomplete_SetAutocompleteTextValue", string.Empty, tag);
		}
		
		public void TimeOfDay_TimeChanged()
		{
			string hour = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			string minutes = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			string label = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();
			int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[3].ToString().Trim());
			SetTimeOfDayUpdatedTag(tag);
			// Builds "hour:minutes label" from the parts the page sends. Both numbers must be
			// present: "9" and "5" pass as "9:5", while "9" with empty minutes gives "9:" and is
			// ignored. Two empty parts clear the field.
			string time = string.Empty;
			if (hour != string.Empty || minutes != string.Empty)
			{
				time = string.Format("{0}:{1}", hour, minutes);
			}
			System.Text.RegularExpressions.Regex timeOfDayInputValidation = new System.Text.RegularExpressions.Regex(@"^\d+[,.:]?\d+$");
			if (timeOfDayInputValidation.IsMatch(time) || time == string.Empty)
			{
				if (time != string.Empty)
				{
					time = string.Format("{0} {1}", time, label);
				}
				TimeOfDayUpdated(time);
			}
		}
		
		public void TimeOfDay_AdjustedDateDecrementClicked()
		{
			int pTag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			string pFieldName = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			int dateOffset = TimeOfDay_GetDateOffset(pFieldName);
			// The offset stays within -1..1; a click at the limit changes nothing.
			if (dateOffset > -1)
			{
				TimeOfDay_SetDateOffset(pFieldName, dateOffset - 1);
				FieldChanged(pTag);
			}
		}
		
		public void TimeOfDay_AdjustedDateIncrementClicked()
		{
			int pTag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			string pFieldName = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			int dateOffset = TimeOfDay_GetDateOffset(pFieldName);
			if (dateOffset < 1)
			{
				// Same limit as the decrement: at +1 the click is ignored.
				TimeOfDay_SetDateOffset(pFieldName, dateOffset + 1);
				FieldChanged(pTag);
			}
		}

		private void TimeOfDay_SetDateOffset(string pFieldName, int pDateOffset)
		{
			// Records the old offset string before changing it, for the offset-switch test in
			// FieldChanged.
			mTimeOfDayOldDateOffset = TimeOfDay_GetStringDateOffset(pFieldName);
			mDutyFlights.CurrentFlight.SetDateOffsetForFieldName(pFieldName, pDateOffset);
		}

		private int TimeOfDay_GetDateOffset(string pFieldName)
		{
			return mDutyFlights.CurrentFlight.GetDateOffsetForFieldName(pFieldName);
		}
		
		private string TimeOfDay_GetStringDateOffset(string pFieldName)
		{
			// +1 maps to "+", -1 to "-" and any other offset to "".
			string returnValue = "";
			int dateOffset = TimeOfDay_GetDateOffset(pFieldName);
			if (dateOffset == 1)
			{
				returnValue = "+";
			}
			else if (dateOffset == -1)
			{
				returnValue = "-";
			}
			return returnValue;
		}

		public void DistanceField_Changed()
		{
			int tag = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			string value = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			// An empty value counts as "0". Only DISTANCEFLOWN can validate; rejected input is
			// sent back without its last character, and valid input is stored without running
			// FieldChanged.
			value = value == string.Empty ? "0" : value;
			bool isValid = false;
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(tag);
			FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
			if (configuration != null)
			{
				if (sectionRowArr[0] == 0 && value.Length > 0)
				{
					switch (configuration.FieldName)
					{
						case "DISTANCEFLOWN":
							isValid = mRxDistanceInputValidation.IsMatch(value);
							break;
					}
				}
				if (!isValid)
				{
					if (!string.IsNullOrWhiteSpace(value))
					{
						value = value.Remove(value.Length - 1);
					}
					CallJS("flightView_SetTextValueByTag", value, tag);
				}
				else
				{
					mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = value;
				}
			}
		}

		public void BoolField_Changed()
		{
			int tag = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			// The upper-cased text matches the "TRUE" test in InitInputCells; no recalculation
			// follows.
			string value = CurrentWebForm.ParametersHolderArray[1].ToString().Trim().ToUpperInvariant();
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(tag);
			FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
			if (configuration != null && configuration.TypeName == "BOOL")
			{
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = value;
			}
		}

		public void FlightView_ReloadTab()
		{
			// With smart duty time, the duty period data is brought up to date before the current
			// tab changes.
			if (DutyPeriod.UseSmartDutyTimeCalculation)
			{
				mDutyFlights.UpdateFlightDateAndDutyPeriodDataIfNecessary();
			}
			int tabIndex = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			ChangeTab(tabIndex);
		}

		public void FlightView_AddNewFlight()
		{
			// The new flight is appended, and its tab, the last one, becomes active.
			mDutyFlights.AddNewFlight();
			int tabIndex = mDutyFlights.Count - 1;
			ChangeTab(tabIndex);
		}

		private void ChangeTab(int pTabIndex)
		{
			// Switching rebuilds the suggestion calculator, redraws the tab strip and runs a full
			// refresh for the new current flight.
			SelectedTab = pTabIndex;
			InitFlightTabs();
			FieldChanged();
		}

		public void FlightView_OnSaveOptionChanged()
		{
			// The page sends the option's integer value. The setting stores only whether it is not
			// Nothing, so choosing 2 stores true and the next view starts with StartNewFlight.
			mOnSaveOption = (OnSaveOption)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			Setting.ONSAVENEWFLIGHT = mOnSaveOption != OnSaveOption.Nothing;
		}

		public void FlightView_UpdateAutolinkedFieldsCheckbox()
		{
			// Toggles the persisted setting and keeps the local copy in step with it.
			Setting.UPDATE_AUTOLINKED_FIELDS_ON_LOAD = !Setting.UPDATE_AUTOLINKED_FIELDS_ON_LOAD;
			mUpdateAutoLinkedFieldsSetting = Setting.UPDATE_AUTOLINKED_FIELDS_ON_LOAD;
		}

		private void AddAirportById(int pAirportId, int pTag)
		{
			// Appends to the via list in memory and reprocesses the route through the recorded
			// tag.
			List<int> viaAirportIdList = mDutyFlights.CurrentFlight.RouteViaItems.Select(p => p.Airport != null ? p.Airport.ID : 0).ToList();
			viaAirportIdList.Add(pAirportId);
			SetRouteViaCollectionUpdatedTag(pTag);
			RouteViaCollectionUpdated(viaAirportIdList.ToArray());
		}

		#region Selected Field Update Protocol
		
		public void TextUpdated(string pText)
		{
			int[] sectionRowArray = TableViewHelper.GetSectionRowForTag(lastTextUpdatedTag);
			// Applies only when the recorded tag points into the comments section (1) at a row
			// within the user-editable text types; the row selects the text type.
			if (sectionRowArray[0] == 1 && sectionRowArray[1] >= 0 && sectionRowArray[1] < EtcText.UserEditableTypeList.Count)
			{
				EtcText.EtcTextType curreType = EtcText.UserEditableTypeList[sectionRowArray[1]];
				EtcText.SetEtcTextForFlightAndType(mDutyFlights.CurrentFlight, curreType.TypeId, pText);
				InitCommentsSection();
			}
		}

		public void SetTextUpdatedTag(int pTag)
		{
			lastTextUpdatedTag = pTag;
		}
		
		public void RouteViaCollectionUpdated(int[] pArrayOfAirportId)
		{
			// Rebuilds the via items from the ids, with 0 for an empty slot, and reprocesses the
			// route field.
			mDutyFlights.CurrentFlight.CreateRouteViaItemsFromAirportIdArray(pArrayOfAirportId);
			FieldChanged(lastRouteViaCollectionUpdatedTag);
		}

		public void SetRouteViaCollectionUpdatedTag(int pTag)
		{
			lastRouteViaCollectionUpdatedTag = pTag;
		}

		public void AutocompleteUpdated(string pText, bool pIsEditingEnded)
		{
			FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(lastAutocompleteUpdatedTag);
			if (configuration != null)
			{
				// The trimmed text is always stored, but only the airline flight number (when
				// editing ended), holder's capacity and handling role start FieldChanged.
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = pText.Trim();
				switch (configuration.FieldName)
				{
					case "AIRLINEFLIGHTNUMBER":
						// need to make sure this update occurs after the initiating dialog is closed - setting to auto update 
						// prevents the dialog from closing - if the airline flight number field is changed via the dialog, make sure to resend the
						// data to the actual field
						if (pIsEditingEnded)
						{
							FieldChanged(lastAutocompleteUpdatedTag);
						}
						break;
					case "HOLDERSOPERATINGCAPACITY":
					case "HANDLINGROLE":
						FieldChanged(lastAutocompleteUpdatedTag);
						break;
				}
			}
		}

		public void SetAutocompleteUpdatedTag(int pTag)
		{
			lastAutocompleteUpdatedTag = pTag;
		}

		public void TimeOfDayUpdated(string pText)
		{
			FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(lastTimeOfDayUpdatedTag);
			if (configuration != null)
			{
				// Stores the trimmed time and runs FieldChanged, which also converts the paired
				// time and recomputes the duration.
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = pText.Trim();
				FieldChanged(lastTimeOfDayUpdatedTag);
			}
		}

		public void SetTimeOfDayUpdatedTag(int pTag)
		{
			lastTimeOfDayUpdatedTag = pTag;
		}

		public void DateUpdated(string pText)
		{
			FlightFieldConfiguration configuration = GetFlightFieldConfigurationForTag(lastDateUpdatedTag);
			//note: FieldChanged must be called even when the configuration is null since the date field is redrawn with the new date.
			if (configuration != null)
			{
				mDutyFlights.CurrentFlight.FieldText[configuration.FieldName] = pText.Trim();
			}
			FieldChanged(lastDateUpdatedTag);
		}

		public void SetDateUpdatedTag(int pTag)
		{
			lastDateUpdatedTag = pTag;
		}

		public void AircraftSelected(int pAircraftId)
		{
			string fieldName = string.Empty;
			// Writes only when the recorded tag is a flight-field row of type ACREGISTRATION;
			// ReadSafe receives the id as given, including -1 from a clear.
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(lastAircraftSelectedTag);
			if (sectionRowArr[0] == 0)
			{
				FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
				if (configuration != null && configuration.TypeName == "ACREGISTRATION")
				{
					fieldName = configuration.FieldName;
				}
			}
			if (!string.IsNullOrEmpty(fieldName))
			{
				mDutyFlights.CurrentFlight.FieldValue[fieldName] = CSObject<Core.DataModels.Aircraft, int>.ReadSafe(pAircraftId);
				FieldChanged(lastAircraftSelectedTag);
			}
		}

		public void SetAircraftSelectedTag(int pTag)
		{
			lastAircraftSelectedTag = pTag;
		}

		public void AirportSelected(int pAirportId)
		{
			switch (mAirportSelectedType)
			{
				case AirportSelectedType.Airport:
					string fieldName = string.Empty;
					int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(lastAirportSelectedTag);
					FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
					if (configuration != null && configuration.TypeName == "AIRPORT")
					{
						fieldName = configuration.FieldName;
					}
					if (!string.IsNullOrEmpty(fieldName))
					{
						mDutyFlights.CurrentFlight.FieldValue[fieldName] = CSObject<Core.DataModels.Airport, int>.ReadSafe(pAirportId);
						FieldChanged(lastAirportSelectedTag);
					}
					// The tabs are redrawn as well, since their titles show departure and arrival.
					InitFlightTabs();
					break;
				case AirportSelectedType.RouteVia:
					// Route-via mode appends the airport, using the tag recorded for the airport
					// picker.
					AddAirportById(pAirportId, lastAirportSelectedTag);
					break;
			}
		}

		public void SetAirportSelectedTag(int pTag)
		{
			lastAirportSelectedTag = pTag;
		}

		public void PersonSelected(int pPersonId)
		{
			string fieldName = string.Empty;
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(lastPersonSelectedTag);
			if (sectionRowArr[0] == 0)
			{
				FlightFieldConfiguration configuration = LogbookConfiguration.Instance[sectionRowArr[1]];
				if (configuration != null && configuration.TypeName == "PERSON")
				{
					fieldName = configuration.FieldName;
				}
			}
			if (!string.IsNullOrEmpty(fieldName))
			{
				mDutyFlights.CurrentFlight.FieldValue[fieldName] = CSObject<Core.DataModels.Person, int>.ReadSafe(pPersonId);
				FieldChanged(lastPersonSelectedTag);
			}
		}

		public void SetPersonSelectedTag(int pTag)
		{
			lastPersonSelectedTag = pTag;
		}

		public void CopyFromPrevious(int pTag)
		{
			int[] sectionRowArr = TableViewHelper.GetSectionRowForTag(pTag);
			// Walks back through earlier fields of the same type until one has non-empty text.
			// With A = "1:00", B empty and the edited field C all of one type, C gets "1:00".
			// Nothing changes when no earlier field has text.
			int prevFieldIdx = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(sectionRowArr[1]);
			string prevFieldValue = string.Empty;
			while (prevFieldIdx >= 0)
			{
				string configuration = mDutyFlights.CurrentFlight.FieldText[LogbookConfiguration.Instance[prevFieldIdx].FieldName];
				if (configuration != string.Empty)
				{
					prevFieldValue = configuration;
					break;
				}
				prevFieldIdx = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(prevFieldIdx);
			}
			if (prevFieldValue != string.Empty)
			{
				FlightFieldConfiguration currentConfiguration = GetFlightFieldConfigurationForTag(pTag);
				if (currentConfiguration != null)
				{
					mDutyFlights.CurrentFlight.FieldText[currentConfiguration.FieldName] = prevFieldValue;
					FieldChanged(pTag);
				}
			}
		}

		public void SuggestionFill(int pTag, string pSuggestionText)
		{
			FlightFieldConfiguration currentConfiguration = GetFlightFieldConfigurationForTag(pTag);
			if (currentConfiguration != null)
			{
				mDutyFlights.CurrentFlight.FieldText[currentConfiguration.FieldName] = pSuggestionText;
				FieldChanged(pTag);
			}
		}

		#endregion
		
		#region Delegates
		
		public void ApproachCollectionUpdated()
		{
			// Unlike -1, tag 0 does not count as a full refresh.
			FieldChanged(0);
		}

		public Core.DataModels.Flight ApproachCollectionUpdatedGetFlight()
		{
			return mDutyFlights.CurrentFlight;
		}


		public void LogPhotoCollectionUpdated()
		{
			// Only the section state is refreshed here; nothing is saved.
			InitPhotoSection();
		}

		public void SetLogPhotoCollectionUpdatedTag(int pTag)
		{
			lastLogPhotoCollectionUpdatedTag = pTag;
		}

		public Core.DataModels.Flight LogPhotoCollectionUpdatedGetFlight()
		{
			return mDutyFlights.CurrentFlight;
		}

		public void LogDocumentCollectionUpdated()
		{
			InitDocumentsSection();
		}

		public void SetLogDocumentCollectionUpdatedTag(int pTag)
		{
			lastLogDocumentCollectionUpdatedTag = pTag;
		}

		public Core.DataModels.Flight LogDocumentCollectionUpdatedGetFlight()
		{
			return mDutyFlights.CurrentFlight;
		}

		#endregion

		public override void ProcessKey(int keyCode, KeyboardModifier modifier)
		{
			// Only Ctrl+S is handled (83 is the key code of S), and keys without a modifier are
			// ignored.
			if (modifier == 0)
			{
				return;
			}
			
			switch (modifier)
			{
				case KeyboardModifier.ControlDown:
				{
					switch (keyCode)
					{
						case 83: // S
						{
							TrySaveFlight();
							break;
						}
					}
					break;
				}
			}
		}

		public void DoSave()
		{
			// Brings duty data up to date, sorts the flights and saves them all in one
			// read-committed transaction, collecting the aircraft, type, airport and person ids
			// they use. The cache is updated after each flight; after the loop come the
			// last-touched lists, and Commit is the final step inside the using block.
			Flight savedFlight = new Flight();
			if (DutyPeriod.UseSmartDutyTimeCalculation)
			{
				mDutyFlights.UpdateFlightDateAndDutyPeriodDataIfNecessary();
			}
			mDutyFlights.SortFlights();
			List<int> aircraftTypeIdList = new List<int>();
			List<int> aircraftIdList = new List<int>();
			List<int> airportIdList = new List<int>();
			List<int> personIdList = new List<int>();
			using (CSTransaction transaction = new CSTransaction(System.Data.IsolationLevel.ReadCommitted))
			{
				for (int i = 0; i < mDutyFlights.Count; i++)
				{
					// After the loop, savedFlight is the last flight in sorted order. Its aircraft
					// becomes the remembered aircraft, and it drives duty recalculation and the
					// return flight.
					savedFlight = mDutyFlights.FlightsInDutyPeriod[i];
					// Only new flights are checked, and only when a default prefix is set; if the
					// prefix has no lookup entry, its id counts as 0.
					if (!string.IsNullOrWhiteSpace(Setting.DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX) && savedFlight.AIRLINEFLIGHTNUMBER != null && savedFlight.IsNew)
					{
						// a flight number that only holds the default prefix is not stored
						int prefixLookupId = TextLookup.GetForString(Setting.DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX)?.ID ?? 0;
						if (savedFlight.AIRLINEFLIGHTNUMBER.ID == prefixLookupId)
						{
							savedFlight.AIRLINEFLIGHTNUMBER = null;
						}
					}
					savedFlight.Save();
					if (savedFlight.ACREG != null)
					{
						aircraftIdList.Add(savedFlight.ACREG.ID);
						if (savedFlight.ACREG.AircraftType != null)
						{
							aircraftTypeIdList.Add(savedFlight.ACREG.AircraftType.ID);
						}
					}
					if (savedFlight.ARRIVALAIRPORT != null)
					{
						airportIdList.Add(savedFlight.ARRIVALAIRPORT.ID);
					}
					if (savedFlight.DEPARTUREAIRPORT != null)
					{
						airportIdList.Add(savedFlight.DEPARTUREAIRPORT.ID);
					}
					int[] viaAirportIdArray = savedFlight.RouteViaItems.Select(p => p.Airport != null ? p.Airport.ID : 0).ToArray();
					for (int viaNum = 0; viaNum < viaAirportIdArray.Length; viaNum++)
					{
						if (viaAirportIdArray[viaNum] != 0)
						{
							airportIdList.Add(viaAirportIdArray[viaNum]);
						}
					}
					// Person fields are found through the configuration list for each flight, so
					// ids may repeat across flights.
					foreach (FlightFieldConfiguration personConfiguration in FlightFieldConfiguration.List("TypeName='PERSON'").ToArray())
					{
						string personFieldName = personConfiguration.FieldName;
						Person person = (Person)savedFlight.FieldValue[personFieldName];
						if (person != null)
						{
							personIdList.Add(person.ID);
						}
					}
					// The copy/return flag is passed on to the cache update.
					Dallatix.Core.DataModels.Cache.UpdateCacheForFlight(savedFlight, mIsCopyReturnFlight);
				}
				if (savedFlight.ACREG != null && savedFlight.ACREG.ID != 0)
				{
					Setting.LASTSELECTEDAIRCRAFTID = savedFlight.ACREG.ID;
					// STARTSAMEAIRCRAFTID holds the aircraft only while STARTSAMEAIRCRAFT is on,
					// and 0 otherwise.
					if (Setting.STARTSAMEAIRCRAFT)
					{
						Setting.STARTSAMEAIRCRAFTID = savedFlight.ACREG.ID;
					}
					else
					{
						Setting.STARTSAMEAIRCRAFTID = 0;
					}
				}
				Dallatix.Core.DataModels.Cache.ResetMemoization();
				AircraftType.SetLastTouched(aircraftTypeIdList);
				Aircraft.SetLastTouched(aircraftIdList);
				Airport.SetLastTouched(airportIdList);
				Person.SetLastTouched(personIdList);
				transaction.Commit();
			}
			if (mFlightUpdatedReceiver != null)
			{
				// The receiver gets the current tab's flight id, which may differ from
				// savedFlight.
				mFlightUpdatedReceiver.FlightUpdated(mDutyFlights.CurrentFlight.ID);
			}
			DutyPeriod.RecalculateDutyPeriodsForDate(savedFlight);
			// The on-save option decides the next screen, and every choice leaves this view.
			switch (mOnSaveOption)
			{
				case OnSaveOption.Nothing:
					ShowFlightsView();
					break;
				case OnSaveOption.StartNewFlight:
					NewFlight();
					break;
				case OnSaveOption.StartReturnFlight:
					ReturnFlight(savedFlight.ID);
					break;
			}
		}

		/// <summary>
		/// Every flight of the duty period and its child records are checked, so edits on any tab
		/// count as dirty.
		/// </summary>
		public bool IsDirty()
		{
			bool isDirty = false;
			foreach (Flight currentFlight in mDutyFlights.FlightsInDutyPeriod)
			{
			if (currentFlight != null)
			{
				// A flight's child records are checked only when the flight itself is clean; the
				// loop does not stop early.
				if (currentFlight.IsDirty)
				{
					isDirty = true;
				}
				else if (currentFlight.RouteViaItems.Contains(p => p != null && p.IsDirty))
				{
					isDirty = true;
				}
				else if (currentFlight.EtcTexts.Contains(p => p != null && p.IsDirty))
				{
					isDirty = true;
				}
				else if (currentFlight.LogPhotos.Contains(p => p != null && p.IsDirty))
				{
					isDirty = true;
				}
				else if (currentFlight.LogDocuments.Contains(p => p != null && p.IsDirty))
				{
					isDirty = true;
				}
			}
			}
			return isDirty;
		}

		public void DoCancel()
		{
			ShowFlightsView();
		}

		private void ShowFlightsView()
		{
			// Prior totals return to their own view. Otherwise the logbook reopens with the
			// display mode, calendar state and page this view was given.
			if (mDutyFlights.CurrentFlight.IsPriorTotals)
			{
				PriorTotalsView priorTotalsView = new PriorTotalsView(CurrentWebForm, false);
				priorTotalsView.ShowInMainView();
			}
			else
			{
				FlightsView flightsView = new FlightsView(CurrentWebForm, false)
				{
					IsReloadLogbook = true,
					CurrentDisplayMode = mDisplayMode,
					CalendarModeDate = mCalendarModeDate,
					CalendarModeMode = mCalendarModeMode
				};
				flightsView.ShowInMainView();
				flightsView.ReloadLogbook(mLogbookPage);
			}
		}

		private void NewFlight()
		{
			// Demo limits send the user to the subscription view instead. Unload runs before the
			// next FlightView is shown, and FlightId 0 makes that view build a blank flight.
			if (DataManager.DisallowNewFlightEntry)
			{
				ShowDemoSubscriptionView();
				return;
			}
			Unload();
			new FlightView(CurrentWebForm, false)
			{
				RecordType = ApplicationData.Instance.LogbookMode,
				FlightId = 0,
				LogbookPage = mLogbookPage
			}.Show(false);
		}

		private void ReturnFlight(int pFlightId)
		{
			if (DataManager.DisallowNewFlightEntry)
			{
				ShowDemoSubscriptionView();
				return;
			}
			Unload();
			// ReturnFlightId makes the next view fill its new flight as a return of the saved one,
			// and it also marks that view as a copy or return.
			new FlightView(CurrentWebForm, false)
			{
				RecordType = ApplicationData.Instance.LogbookMode,
				ReturnFlightId = pFlightId,
				LogbookPage = mLogbookPage
			}.Show(false);
		}

		private void ShowDemoSubscriptionView()
		{
			// When the store host is reachable, the subscription wizard opens; offline, a plain
			// message explains the demo limit.
			if (TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.lanrotecbook.example"))
			{
				WizardView.ShowSubscriptionStatusWizard(WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(AppDelegate.Instance.ProductDetailsString, WizardView.StoreName, WizardHelper.NORMAL_DISPLAY_MODE), new string[] { "SubscriptionStatusWizard", "main", "spin" });
			}
			else
			{
				string message = "<p>Welcome back!</p><p>You have now reached the limit of flights allowed under a demo account.</p><p>To continue using Dallatix, please purchase a subscription today. After you do, the flights you have already entered will remain intact and you can start adding more flights right away.</p>";
				ShowMessage("Dallatix", message);
			}
		}
	}
}
