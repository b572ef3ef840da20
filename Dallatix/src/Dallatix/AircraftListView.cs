/*
 * Shows the logbook's aircraft list in a web view, keeps a cached set of matching aircraft
 * entries, and turns page callbacks into database queries, dialogs and navigation. On load, a pool
 * thread sets up the controls, renders the list, and then builds three filter trees as nested HTML
 * lists. Each tree item carries a "manufacturer;model;airline" expression. Clicking a tree item or
 * typing a search replaces the cached entries, and LoadAircraftList renders whatever
 * FilteredElements holds at that moment. Delete requests only record which button was pressed, and
 * the later alert confirmation runs the matching delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Vici.CoolStorage;

namespace Dallatix
{
	public class AircraftListView : BaseWebView, IAircraftUpdatedReceiver, IReloadViewReceiver
	{
		#region Properties
		/// <summary>
		/// Computed lazily from the search text and the stored "AIRCRAFT" sort order. Setting it to
		/// null makes the next read run Search again. Assigning an array, as the filter tree does,
		/// keeps that array until something resets the cache.
		/// </summary>
		private Dallatix.Core.DataModels.Aircraft.ListEntry[] FilteredElements {
			get {
				if (mFilteredElements == null)
				{
					mFilteredElements = Dallatix.Core.DataModels.Aircraft.ListEntry.Search(mSearchString ?? string.Empty, (Dallatix.Core.DataModels.Aircraft.OrderVariation)Setting.DefaultSortVariation["AIRCRAFT"], false);
				}
				return mFilteredElements;
			}
			set {
				mFilteredElements = value;
			}
		}
		
		public override string Url {
			get { return AssetHelper.AircraftListViewUrl; }
		}
		
		public override string Path {
			get { return AssetHelper.AircraftListViewPath; }
		}
		
		/// <summary>
		/// Write-only. Null becomes an empty string, and the cache is dropped so that the next read
		/// of FilteredElements searches with the new text.
		/// </summary>
		private string SearchString { set { mSearchString = value ?? string.Empty; mFilteredElements = null; } }
		#endregion
		
		#region Fields
		/// <summary>
		/// Holds the id from the last request that carried AIRCRAFTID. EDIT, DELETE, SELECTED and
		/// the SEELIST actions use it, and so does the later delete confirmation.
		/// </summary>
		private int mCurrentAircraftId;
		private Dallatix.Core.DataModels.Aircraft.Action mSelectedAction;
		/// <summary>
		/// Holds the checked aircraft ids for the GO action. It is replaced with an empty list each
		/// time InitAircraftAction runs, so reloading the view clears all checks.
		/// </summary>
		private List<int> mListOfSelectedAircraft;
		
		private enum FunctionalButton
		{
			Delete = 0,
			DeleteAllDeletable
		}
		
		/// <summary>
		/// Tells FirstAlertButtonClicked which confirmation prompt the user answered.
		/// </summary>
		private FunctionalButton mClickedFunctionalButton;
		
		private bool mInSelectMode;
		
		private IAircraftSelectedReceiver mAircraftSelectedReceiver;
		
		private string mSearchString;
		
		/// <summary>
		/// Used as the airline part of a filter expression to select aircraft whose airline is
		/// NULL. ExecuteFilterExpression compares against the same text as a literal, so both must
		/// change together.
		/// </summary>
		private string mUnspecifiedAirlineName = "[unspecified airline]";
		
		/// <summary>
		/// Sentinel expression. When it comes back from a tree click, the list returns to the plain
		/// search results.
		/// </summary>
		private string mAllAircraftName = "[all aircraft]";
		
		private Dallatix.Core.DataModels.Aircraft.ListEntry[] mFilteredElements;
		#endregion
		
		#region Methods

		public AircraftListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal) {}
		
		public void ShowInMainView()
		{
			// The JS side switches the main area to this view before it is shown.
			CallJS("mainView_LoadAircraftListView");
			Show();
		}
		
		public IAircraftSelectedReceiver AircraftSelectedReceiver
		{
			set
			{
				mAircraftSelectedReceiver = value;
				// Any non-null receiver turns on select mode. Select mode hides the aircraft
				// controls and the issue sections, and SELECTED then reports the chosen id.
				mInSelectMode = mAircraftSelectedReceiver != null;
			}
		}

		#region Event handlers
		public void AircraftListView_Loaded()
		{
			// The indicator is turned on before the work is queued and turned off only after the
			// last step. InitViewControls must run before LoadAircraftList, because
			// InitAircraftAction creates the selection list that later requests use.
			ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(v =>
			{
				InitViewControls();
				LoadAircraftList();
				InitAircraftListFilter();
				DisableActivityIndicator(true);
			});
		}
		
		#region Controls initializations
		private void InitViewControls()
		{
			InitIncludeInactiveControl();
			InitAircraftListOrderControl();
			InitAircraftAction();
		}
		
		private void InitOperatorIssueSection()
		{
			// The section shows only when some record lacks an airline name and the view is not
			// picking an aircraft. Booleans go to JS as the lowercase strings "true" or "false".
			var showSection = AircraftListGenerator.AnyRecordWithoutAirlineName && !mInSelectMode;
			CallJS("aircraftListView_InitOperatorIssueSection", 
			       Aircraft.AirlineFieldDisplayNameWithDefault,
			       showSection.ToString().ToLowerInvariant());
		}
		
		private void InitAircraftIssuesSection()
		{
			// Shown only when the issue flag is set and the view is not in select mode. The three
			// text constants are passed along for the section's message, button and notice.
			var showAircraftIssuesSection = Setting.AIRCRAFT_ISSUES_DETECTED && !mInSelectMode;
			CallJS("aircraftListView_InitAircraftIssuesSection", 
			       RalreviaHelper.TextConstants.AIRCRAFT_ISSUE_DETECTION_MESSAGE_FOUND,
			       RalreviaHelper.TextConstants.AIRCRAFT_ISSUE_DETECTION_BUTTON,
			       RalreviaHelper.TextConstants.AIRCRAFT_ISSUE_DETECTION_SYNC_NOTICE,
			       showAircraftIssuesSection.ToString().ToLowerInvariant());
		}
		#endregion
		
		public void LoadAircraftList()
		{
			// Reading FilteredElements here runs the search if the cache was reset. The JS
			// receives the rendered rows, the total aircraft count, the aircraft type count and
			// the number of shown entries. The issue sections are refreshed afterwards so they
			// match the list.
			string pAircraftList = AircraftListGenerator.GetAircraftList(FilteredElements, mInSelectMode);
			CallJS("aircraftListView_InsertAircraftList", 
			       pAircraftList, 
			       Aircraft.List().CountFast,
			       AircraftType.List().CountFast, FilteredElements.Length);
			InitAircraftIssuesSection();
			InitOperatorIssueSection();
		}
		
		public void AircraftListView_OrderChanged()
		{
			// The first page parameter must be an integer string. Resetting the cache re-runs the
			// search with the new order. This also drops any tree filter, because the search text
			// is whatever is stored in mSearchString.
			var pOrder = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
			Setting.DefaultSortVariation["AIRCRAFT"] = pOrder;
			mFilteredElements = null;
			LoadAircraftList();
		}
		
		private void InitAircraftListOrderControl()
		{
			// Sends the stored sort order so the page control matches the order FilteredElements
			// uses.
			CallJS("aircraftListView_SetAircraftOrder", Setting.DefaultSortVariation["AIRCRAFT"]);
		}
		
		private void InitAircraftAction()
		{
			// A fresh list on every initialization.
			mListOfSelectedAircraft = new List<int>();
			if (mInSelectMode)
			{
				CallJS("aircraftListView_HideAircraftControls");
			}
		}
		
		private void InitIncludeInactiveControl()
		{
			// Sends the stored include-inactive flag as a lowercase "true" or "false" for the page
			// checkbox.
			CallJS("aircraftListView_SetIncludeInactive", Setting.AIRCRAFTLISTINCLUDEINACTIVE.ToString().ToLowerInvariant());
		}
		
		public void AircraftListView_ActionChanged()
		{
			// The first page parameter is an integer cast to the action enum. GO later checks it
			// against NoAction.
			mSelectedAction = (Dallatix.Core.DataModels.Aircraft.Action)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
		}
		
		public void EditSingleRecord(int pAircraftId)
		{
			// Id 0 comes from NEW. It opens the add-new view, unless the master aircraft database
			// is empty, in which case it opens the plain editor with id 0. Both views call
			// AircraftUpdated on this view when they finish.
			if (pAircraftId != 0 || DataManager.IsMasterAircraftDbEmpty)
			{
				var theAircraftView = new AircraftView(CurrentWebForm, true)
				{
					AircraftId = pAircraftId,
					AircraftUpdatedReceiver = this,
				};
				theAircraftView.ShowModal("Aircraft", 700, 540);
			}
			else
			{
				var theAircraftView = new AircraftAddNewView(CurrentWebForm, true)
				{
					AircraftUpdatedReceiver = this,
				};
				theAircraftView.ShowModal("Add New Aircraft", 980, 510);
			}
		}
		
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			// An empty request is ignored. A non-empty one must carry ACTION, or the indexer
			// throws.
			if (pActionType.Count > 0)
			{
				if (pActionType.ContainsKey("AIRCRAFTID"))
				{
					// Int32.Parse throws on text that is not a number. The parsed id stays stored
					// for later requests that omit AIRCRAFTID.
					mCurrentAircraftId = Int32.Parse(pActionType["AIRCRAFTID"]);
				}
				switch (pActionType["ACTION"])
				{
					case "NEW":
						EditSingleRecord(0);
						break;
					case "EDIT":
						EditSingleRecord(mCurrentAircraftId);
						break;
					case "DELETE":
						mClickedFunctionalButton = FunctionalButton.Delete;
						// Nothing is deleted here. The delete runs in FirstAlertButtonClicked when
						// FIRSTALERTBUTTONCLICKED arrives.
						ShowAlertNotification("Dallatix", "Are you sure you want to delete this aircraft?", "Delete", "Cancel", ViewName);
						break;
					case "SELECTED":
						if (mAircraftSelectedReceiver != null)
						{
							// Without a receiver, the modal still closes and nothing is reported.
							mAircraftSelectedReceiver.AircraftSelected(mCurrentAircraftId);
						}
						CloseModal(true);
						break;
					// Opens the logbook filtered by the aircraft's manufacturer. For example,
					// manufacturer ID 7 gives "BYTYP/MANUFACTURERID=7/". If the aircraft, its type
					// or its manufacturer is missing, nothing happens.
					case "SEELISTMAN":
						var searchedAircraft = Aircraft.ReadSafe(mCurrentAircraftId);
						if (searchedAircraft != null && searchedAircraft.AircraftType != null && searchedAircraft.AircraftType.Manufacturer != null)
						{
							var pFilterExpression = string.Format("BYTYP/MANUFACTURERID={0}/", searchedAircraft.AircraftType.Manufacturer.ID);
							ShowFlightsWithFilter(pFilterExpression);
						}
						break;
					// Adds the type to the manufacturer filter. For example, manufacturer 7 with
					// type 12 gives "BYTYP/MANUFACTURERID=7/AIRCRAFTTYPEID=12/".
					case "SEELISTMDL":
						searchedAircraft = Aircraft.ReadSafe(mCurrentAircraftId);
						if (searchedAircraft != null && searchedAircraft.AircraftType != null && searchedAircraft.AircraftType.Manufacturer != null)
						{
							var pFilterExpression = string.Format("BYTYP/MANUFACTURERID={0}/AIRCRAFTTYPEID={1}/", searchedAircraft.AircraftType.Manufacturer.ID, searchedAircraft.AircraftType.ID);
							ShowFlightsWithFilter(pFilterExpression);
						}
						break;
					case "SEELISTAIR":
						// Filters the logbook by the airline's lookup id. Aircraft without an
						// airline are skipped.
						searchedAircraft = Aircraft.ReadSafe(mCurrentAircraftId);
						if (searchedAircraft != null && searchedAircraft.Airline != null)
						{
							var pFilterExpression = string.Format("FIELDTEXT~AIRLINE/TEXTLOOKUPID={0}/", searchedAircraft.Airline.ID);
							ShowFlightsWithFilter(pFilterExpression);
						}
						break;
					case "SEELISTREG":
						searchedAircraft = Aircraft.ReadSafe(mCurrentAircraftId);
						if (searchedAircraft != null)
						{
							var pFilterExpression = string.Format("BYREG/AIRCRAFTID={0}/", searchedAircraft.ID);
							ShowFlightsWithFilter(pFilterExpression);
						}
						break;
					case "HELP":
						HelpClicked();
						break;
					case "CHECKAIRCRAFT":
						// Toggles the id: the first click adds it and a second click removes it
						// again.
						var pAircraftId = Int32.Parse(pActionType["AIRCRAFTID"]);
						if (mListOfSelectedAircraft.Contains(pAircraftId))
						{
							mListOfSelectedAircraft.Remove(pAircraftId);
						}
						else
						{
							mListOfSelectedAircraft.Add(pAircraftId);
						}
						break;
					case "CHECKALL":
						// Only a case-insensitive "true" selects every currently shown entry, so
						// the selection follows any search or tree filter. The Contains check
						// keeps an id from being added twice. Any other value clears the
						// selection.
						if (pActionType["CHECKVALUE"].ToUpperInvariant().Equals("TRUE"))
						{
							mListOfSelectedAircraft.Clear();
							foreach (var l in FilteredElements)
							{
								if (!mListOfSelectedAircraft.Contains(l.AIRCRAFTID))
								{
									mListOfSelectedAircraft.Add(l.AIRCRAFTID);
								}
							}
						}
						else
						{
							mListOfSelectedAircraft.Clear();
						}
						break;
					case "GO":
						ActionGoClicked();
						break;
					case "FIRSTALERTBUTTONCLICKED":
						FirstAlertButtonClicked();
						break;
					case "RESOLVEISSUES":
						ApplicationHelper.OpenUrl_AircraftList(this);
						break;
					case "DELETEDELETABLE":
						// As with DELETE, the prompt only records the choice, and the work happens
						// on confirmation.
						mClickedFunctionalButton = FunctionalButton.DeleteAllDeletable;
						ShowAlertNotification("Dallatix", "Are you sure you want to delete all the aircraft that are not referenced by any other records? (This operation cannot be undone).<br/>Click 'OK' if you are SURE you want to delete such aircraft permanently from your logbook.", "OK", "Cancel", ViewName);
						break;
					case "TOTALSBYAIRCRAFT":
						ShowFlights(FlightsView.DisplayMode.Totals);
						break;
					case "AIRCRAFTREPORTS":
						var thePrintView = new PrintView(CurrentWebForm, true, -1);
						thePrintView.ShowModal("Logbook Printing", 750, 540);
						break;
					case "MANAGEAIRCRAFTTYPES":
						ApplicationHelper.OpenUrl_AircraftTypeList();
						break;
					case "AIRCRAFTTYPELIST":
						var myAircraftTypeListView = new MyAircraftTypeListView(CurrentWebForm, false);
						myAircraftTypeListView.ShowInMainView();
						break;
				}
			}
		}
		
		private void ShowFlightsWithFilter(string pFilterExpression)
		{
			// Loads the expression into the shared logbook filter before the flights view is
			// created, so that view's reload picks it up.
			LogbookFilter.Instance.Parse(pFilterExpression, true);
			ShowFlights();
		}
		
		private void ShowFlights(FlightsView.DisplayMode pDisplayMode)
		{
			// Opens the logbook as the main view, in the given display mode, and reloads it.
			var flightsView = new FlightsView(CurrentWebForm, false)
			{
				IsReloadLogbook = true,
				CurrentDisplayMode = pDisplayMode
			};
			flightsView.ShowInMainView();
			flightsView.ReloadLogbook();
		}
		
		private void ShowFlights()
		{
			ShowFlights(FlightsView.DisplayMode.Normal);
		}
		
		private void ActionGoClicked()
		{
			// GO needs a chosen action. The action view gets an array copy of the selected ids, so
			// later checks here do not change it.
			if (mSelectedAction != Dallatix.Core.DataModels.Aircraft.Action.NoAction)
			{
				var theAircraftActionView = new AircraftActionView(CurrentWebForm, false) 
				{
					ArrayOfSelectedAircraft = mListOfSelectedAircraft.ToArray(),
					SelectedAction = mSelectedAction
				};
				theAircraftActionView.Show();
			}
			else
			{
				ShowMessage("Dallatix", "Please choose an action");
			}
		}
		
		public void AircraftListView_SearchTextTypingEnded()
		{
			// The setter trims nothing itself, so the text is trimmed here before it resets the
			// cache. LoadAircraftList then runs the new search.
			SearchString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			LoadAircraftList();
		}
		
		public void AircraftListView_Close()
		{
			CloseModal(true);
		}
		
		public void InitAircraftListFilter()
		{
			// The trees are built only when at least one aircraft exists, so with none the page's
			// tree areas are not filled.
			if (Aircraft.List().Count > 0)
			{
				FormAirlineManufacturerModelTab();
				FormManufacturerModelAirlineTab();
				FormManufacturerAirlineModelTab();
			}
		}
		
		/// <summary>
		/// Builds the manufacturer &gt; model &gt; airline tree. Each node's expression joins the
		/// dictionary values, and the code relies on them coming out in the order MANUFACTURER,
		/// MODEL, AIRLINE, which ExecuteFilterExpression splits by position. For example,
		/// manufacturer "M1" with model "X" and airline "A1" gives the nodes "M1;;", "M1;X;",
		/// "M1;X;[unspecified airline]" and "M1;X;A1".
		/// </summary>
		public void FormManufacturerModelAirlineTab()
		{
			var theStringBuilder = new StringBuilder();
			var theManufacturerList = new List<string>();
			var theModelList = new List<string>();
			var theAirlineList = new List<string>();
			var theExpression = new Dictionary<string, string>() { {"MANUFACTURER", string.Empty}, {"MODEL", string.Empty}, {"AIRLINE", string.Empty} };
			var manufacturerList = Manufacturer.ListEntry.Search(string.Empty);
			theStringBuilder.Append("<ul id=\"manufacturer_model_airline\">");
			theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(mAllAircraftName), EncodeFilterExpression(mAllAircraftName));
			for (int i = 0; i < manufacturerList.Length; i++)
			{
				var theAircraftTypeList = AircraftType.ListEntry.Search(manufacturerList[i].MANUFACTURER, string.Empty, null, false);
				// Records whether this manufacturer's node was opened, so its tags are closed only
				// then.
				var theCheckFinalTierFlag = false;
				theExpression["MANUFACTURER"] = string.Empty;
				theExpression["MODEL"] = string.Empty;
				theExpression["AIRLINE"] = string.Empty;
				if (theAircraftTypeList.Length > 0)
				{
					for (int j = 0; j < theAircraftTypeList.Length; j++)
					{
						// The model and airline parts are cleared for each type, while the
						// manufacturer part stays set across this manufacturer's models.
						theExpression["MODEL"] = string.Empty;
						theExpression["AIRLINE"] = string.Empty;
						theAirlineList.Clear();
						var theParams = new CSParameterCollection();
						theParams.Add("@Model").Value = theAircraftTypeList[j].MODEL;
						// Aircraft are matched by model name only, in alphabetical order.
						var theAircraftList = Aircraft.ListEntry.FilterBy("MODEL=@Model", theParams, Dallatix.Core.DataModels.Aircraft.OrderVariation.Alphabetically);
						if (theAircraftList.Length > 0)
						{
							// A manufacturer node opens only once its first model actually has
							// aircraft. Manufacturers without aircraft produce no node.
							if (!theManufacturerList.Contains(manufacturerList[i].MANUFACTURER))
							{
								theManufacturerList.Add(manufacturerList[i].MANUFACTURER);
								theExpression["MANUFACTURER"] = manufacturerList[i].MANUFACTURER;
								theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(manufacturerList[i].MANUFACTURER), EncodeFilterExpression(string.Join(";", theExpression.Values)));
								theStringBuilder.Append("<ul>");
								theCheckFinalTierFlag = true;
							}
							// Model names are de-duplicated across the whole tree, not per
							// manufacturer.
							if (!theModelList.Contains(theAircraftTypeList[j].MODEL))
							{
								theModelList.Add(theAircraftTypeList[j].MODEL);
								theExpression["MODEL"] = theAircraftTypeList[j].MODEL;
								theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(theAircraftTypeList[j].MODEL), EncodeFilterExpression(string.Join(";", theExpression.Values)));
								theStringBuilder.Append("<ul>");
								for (int k = 0; k < theAircraftList.Length; k++)
								{
									// The unspecified-airline child is added once per model,
									// before any airline. It appears whether or not an aircraft of
									// that model lacks an airline.
									if (!theAirlineList.Contains(mUnspecifiedAirlineName))
									{
										theAirlineList.Add(mUnspecifiedAirlineName);
										theExpression["AIRLINE"] = mUnspecifiedAirlineName;
										theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(mUnspecifiedAirlineName), EncodeFilterExpression(string.Join(";", theExpression.Values)));
									}
									// Empty airline names are skipped, and each other airline
									// appears once under this model.
									if (!string.IsNullOrEmpty(theAircraftList[k].AIRLINENAME) && !theAirlineList.Contains(theAircraftList[k].AIRLINENAME))
									{
										theAirlineList.Add(theAircraftList[k].AIRLINENAME);
										theExpression["AIRLINE"] = theAircraftList[k].AIRLINENAME;
										theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(theAircraftList[k].AIRLINENAME), EncodeFilterExpression(string.Join(";", theExpression.Values)));
									}
								}
								// Closes the model's inner list and its item.
								theStringBuilder.Append("</ul></li>");
							}
						}
					}
					if (theCheckFinalTierFlag)
					{
						theStringBuilder.Append("</ul></li>");
					}
				}
			}
			theStringBuilder.Append("</ul>");
			CallJS("aircraftListView_InsertManufacturerModelAirlineTab", theStringBuilder.ToString());
		}
		
		/// <summary>
		/// Builds the manufacturer &gt; airline &gt; model tree. Aircraft of each manufacturer are
		/// read in airline order, and each new named airline gets a node listing the models that
		/// this manufacturer and airline share. An unspecified-airline node collects the models of
		/// aircraft with a NULL airline. The airline list is cleared per manufacturer, but the
		/// model list is cleared per aircraft row.
		/// </summary>
		private void FormManufacturerAirlineModelTab()
		{
			var theStringBuilder = new StringBuilder();
			var theModelList = new List<string>();
			var theAirlineList = new List<string>();
			var theExpression = new Dictionary<string, string>() { {"MANUFACTURER", string.Empty}, {"MODEL", string.Empty}, {"AIRLINE", string.Empty} };
			var manufacturerList = Manufacturer.ListEntry.Search(string.Empty);
			theStringBuilder.Append("<ul id=\"manufacturer_airline_model\">");
			theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(mAllAircraftName), EncodeFilterExpression(mAllAircraftName));
			for (int i = 0; i < manufacturerList.Length; i++)
			{
				var theParams = new CSParameterCollection();
				theParams.Add("@Manufacturer").Value = manufacturerList[i].MANUFACTURER;
				// Manufacturers without aircraft produce no node.
				var theAircraftList = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer ORDER BY AIRLINENAME", theParams);
				if (theAircraftList.Length > 0)
				{
					theExpression["AIRLINE"] = string.Empty;
					theExpression["MANUFACTURER"] = manufacturerList[i].MANUFACTURER;
					theAirlineList.Clear();
					theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(manufacturerList[i].MANUFACTURER), EncodeFilterExpression(string.Join(";", theExpression.Values)));
					theStringBuilder.Append("<ul>");
					for (int j = 0; j < theAircraftList.Length; j++)
					{
						theExpression["MODEL"] = string.Empty;
						theModelList.Clear();
						if (!string.IsNullOrEmpty(theAircraftList[j].AIRLINENAME) && !theAirlineList.Contains(theAircraftList[j].AIRLINENAME))
						{
							theParams = new CSParameterCollection();
							theParams.Add("@Manufacturer").Value = manufacturerList[i].MANUFACTURER;
							theParams.Add("@Airline").Value = theAircraftList[j].AIRLINENAME;
							// Re-queries to list only this airline's models for the current
							// manufacturer, ordered by model.
							var theSameAircraftList = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME=@Airline ORDER BY MODEL", theParams);
							if (theSameAircraftList.Length > 0)
							{
								theAirlineList.Add(theAircraftList[j].AIRLINENAME);
								theExpression["AIRLINE"] = theAircraftList[j].AIRLINENAME;
								theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(theAircraftList[j].AIRLINENAME), EncodeFilterExpression(string.Join(";", theExpression.Values)));
								theStringBuilder.Append("<ul>");
								for (int k = 0; k < theSameAircraftList.Length; k++)
								{
									if (!theModelList.Contains(theSameAircraftList[k].MODEL))
									{
										theModelList.Add(theSameAircraftList[k].MODEL);
										theExpression["MANUFACTURER"] = manufacturerList[i].MANUFACTURER;
										theExpression["MODEL"] = theSameAircraftList[k].MODEL;
										theExpression["AIRLINE"] = theAircraftList[j].AIRLINENAME;
										theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(theSameAircraftList[k].MODEL), EncodeFilterExpression(string.Join(";", theExpression.Values)));
									}
								}
								theStringBuilder.Append("</ul></li>");
							}
						}
						// Checked on every row, but added only once per manufacturer. The node
						// appears only if some aircraft of this manufacturer has a NULL airline.
						if (!theAirlineList.Contains(mUnspecifiedAirlineName))
						{
							theParams = new CSParameterCollection();
							theParams.Add("@Manufacturer").Value = manufacturerList[i].MANUFACTURER;
							var theSecondSameAircraftList = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME IS NULL ORDER BY MODEL", theParams);
							if (theSecondSameAircraftList.Length > 0)
							{
								theAirlineList.Add(mUnspecifiedAirlineName);
								theExpression["AIRLINE"] = mUnspecifiedAirlineName;
								theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(mUnspecifiedAirlineName), EncodeFilterExpression(string.Join(";", theExpression.Values)));
								theStringBuilder.Append("<ul>");
								for (int k = 0; k < theSecondSameAircraftList.Length; k++)
								{
									if (!theModelList.Contains(theSecondSameAircraftList[k].MODEL))
									{
										theModelList.Add(theSecondSameAircraftList[k].MODEL);
										theExpression["MANUFACTURER"] = manufacturerList[i].MANUFACTURER;
										theExpression["MODEL"] = theSecondSameAircraftList[k].MODEL;
										theExpression["AIRLINE"] = mUnspecifiedAirlineName;
										theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(theSecondSameAircraftList[k].MODEL), EncodeFilterExpression(string.Join(";", theExpression.Values)));
									}
								}
								theStringBuilder.Append("</ul></li>");
							}
						}
					}
					theStringBuilder.Append("</ul></li>");
				}
			}
			theStringBuilder.Append("</ul>");
			CallJS("aircraftListView_InsertManufacturerAirlineModelTab", theStringBuilder.ToString());
		}
		
		/// <summary>
		/// Builds the airline &gt; manufacturer &gt; model tree in two passes. The first pass
		/// builds the unspecified-airline group from aircraft with a NULL airline, grouped by
		/// manufacturer and then model. The second pass builds one node per named airline, with its
		/// manufacturers and each one's models.
		/// </summary>
		private void FormAirlineManufacturerModelTab()
		{
			var theStringBuilder = new StringBuilder();
			var theManufacturerList = new List<string>();
			var theAirlineList = new List<string>();
			var theModelList = new List<string>();
			var theExpression = new Dictionary<string, string>() { {"MANUFACTURER", string.Empty}, {"MODEL", string.Empty}, {"AIRLINE", string.Empty} };
			var theParams = new CSParameterCollection();
			// The parameter collection is empty because this query has no placeholders.
			var theAircraftList = Aircraft.ListEntry.FilterBy("AIRLINENAME IS NULL ORDER BY MANUFACTURER", theParams);
			theStringBuilder.Append("<ul id=\"airline_manufacturer_model\">");
			theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(mAllAircraftName), EncodeFilterExpression(mAllAircraftName));
			
			// The top unspecified node's expression is ";;[unspecified airline]". It matches every
			// aircraft with a NULL airline.
			theExpression["AIRLINE"] = mUnspecifiedAirlineName;
			theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(mUnspecifiedAirlineName), EncodeFilterExpression(string.Join(";", theExpression.Values)));
			
			theStringBuilder.Append("<ul>");
			for (int i = 0; i < theAircraftList.Length; i++)
			{
				// Each manufacturer appears once in the unspecified group, even though the outer
				// query returns one row per aircraft.
				if (!theManufacturerList.Contains(theAircraftList[i].MANUFACTURER))
				{
					theParams = new CSParameterCollection();
					theParams.Add("@Manufacturer").Value = theAircraftList[i].MANUFACTURER;
					var theSecondSameAircraftList = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME IS NULL ORDER BY MODEL", theParams);
					if (theSecondSameAircraftList.Length > 0)
					{
						theManufacturerList.Add(theAircraftList[i].MANUFACTURER);
						theExpression["AIRLINE"] = mUnspecifiedAirlineName;
						theExpression["MODEL"] = string.Empty;
						theExpression["MANUFACTURER"] = theAircraftList[i].MANUFACTURER;
						theModelList.Clear();
						theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(theAircraftList[i].MANUFACTURER), EncodeFilterExpression(string.Join(";", theExpression.Values)));
						theStringBuilder.Append("<ul>");
						for (int j = 0; j < theSecondSameAircraftList.Length; j++)
						{
							if (!theModelList.Contains(theSecondSameAircraftList[j].MODEL))
							{
								theModelList.Add(theSecondSameAircraftList[j].MODEL);
								theExpression["AIRLINE"] = mUnspecifiedAirlineName;
								theExpression["MODEL"] = theSecondSameAircraftList[j].MODEL;
								theExpression["MANUFACTURER"] = theAircraftList[i].MANUFACTURER;
								theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(theSecondSameAircraftList[j].MODEL), EncodeFilterExpression(string.Join(";", theExpression.Values)));
							}
						}
						theStringBuilder.Append("</li></ul>");
					}
				}
			}
			theStringBuilder.Append("</li></ul>");
			// Clears the expression and the de-dupe lists so the named-airline pass starts fresh.
			theExpression["AIRLINE"] = string.Empty;
			theExpression["MODEL"] = string.Empty;
			theExpression["MANUFACTURER"] = string.Empty;
			theManufacturerList.Clear();
			theModelList.Clear();
			theParams = new CSParameterCollection();
			theAircraftList = Aircraft.ListEntry.FilterBy("AIRLINENAME IS NOT NULL ORDER BY AIRLINENAME", theParams);
			for (int i = 0; i < theAircraftList.Length; i++)
			{
				// Each named airline appears once. The outer query returns one row per aircraft,
				// ordered by airline.
				if (!theAirlineList.Contains(theAircraftList[i].AIRLINENAME))
				{
					theParams = new CSParameterCollection();
					theParams.Add("@Airline").Value = theAircraftList[i].AIRLINENAME;
					var theSecondSameAircraftList = Aircraft.ListEntry.FilterBy("AIRLINENAME=@Airline ORDER BY MANUFACTURER", theParams);
					if (theSecondSameAircraftList.Length > 0)
					{
						theAirlineList.Add(theAircraftList[i].AIRLINENAME);
						theExpression["AIRLINE"] = theAircraftList[i].AIRLINENAME;
						theExpression["MODEL"] = string.Empty;
						theExpression["MANUFACTURER"] = string.Empty;
						theManufacturerList.Clear();
						theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(theAircraftList[i].AIRLINENAME), EncodeFilterExpression(string.Join(";", theExpression.Values)));
						theStringBuilder.Append("<ul>");
						for (int j = 0; j < theSecondSameAircraftList.Length; j++)
						{
							if (!theManufacturerList.Contains(theSecondSameAircraftList[j].MANUFACTURER))
							{
								theParams = new CSParameterCollection();
								theParams.Add("@Manufacturer").Value = theSecondSameAircraftList[j].MANUFACTURER;
								theParams.Add("@Airline").Value = theAircraftList[i].AIRLINENAME;
								// Lists the models of one airline and manufacturer pair, ordered
								// by model.
								var theThirSameAircraftList = Aircraft.ListEntry.FilterBy("AIRLINENAME=@Airline AND MANUFACTURER=@Manufacturer ORDER BY MODEL", theParams);
								if (theThirSameAircraftList.Length > 0)
								{
									theManufacturerList.Add(theSecondSameAircraftList[j].MANUFACTURER);
									theExpression["AIRLINE"] = theAircraftList[i].AIRLINENAME;
									theExpression["MANUFACTURER"] = theSecondSameAircraftList[j].MANUFACTURER;
									theExpression["MODEL"] = string.Empty;
									theModelList.Clear();
									theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span>", HttpUtility.HtmlEncode(theSecondSameAircraftList[j].MANUFACTURER), EncodeFilterExpression(string.Join(";", theExpression.Values)));
									theStringBuilder.Append("<ul>");
									for (int k = 0; k < theThirSameAircraftList.Length; k++)
									{
										if (!theModelList.Contains(theThirSameAircraftList[k].MODEL))
										{
											theModelList.Add(theThirSameAircraftList[k].MODEL);
											theExpression["AIRLINE"] = theAircraftList[i].AIRLINENAME;
											theExpression["MODEL"] = theThirSameAircraftList[k].MODEL;
											theExpression["MANUFACTURER"] = theSecondSameAircraftList[j].MANUFACTURER;
											theStringBuilder.AppendFormat("<li><span class=\"aircraft_list_filter_item\" onclick=\"aircraftListView_TreeItemClicked($(this),'{1}');\">{0}</span></li>", HttpUtility.HtmlEncode(theThirSameAircraftList[k].MODEL), EncodeFilterExpression(string.Join(";", theExpression.Values)));
										}
									}
									theStringBuilder.Append("</li></ul>");
								}
							}
						}
						theStringBuilder.Append("</li></ul>");
					}
				}
			}
			theStringBuilder.Append("</ul>");
			CallJS("aircraftListView_InsertAirlineManufacturerModelTab", theStringBuilder.ToString());
		}
		
		/// <summary>
		/// The JavaScript encoding escapes quotes and backslashes for the single-quoted literal in
		/// onclick. The HTML attribute encoding then protects the double-quoted attribute. The
		/// browser undoes the attribute encoding before it runs the handler.
		/// </summary>
		private static string EncodeFilterExpression(string pExpression)
		{
			return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(pExpression));
		}
		
		public void AircraftListView_FilterItemClicked()
		{
			var theExpression = CurrentWebForm.ParametersHolderArray[0].ToString();
			ExecuteFilterExpression(theExpression);
		}
		
		public void ExecuteExpressionForFilterTree(int pOption, string pFilterExpression)
		{
			// Tells the page to reflect the option and expression, then applies the same
			// expression to the list here.
			CallJS("aircraftListView_ExecuteExpressionForFilterTree", pOption, pFilterExpression);
			ExecuteFilterExpression(pFilterExpression);
		}
		
		public void ExecuteFilterExpression(string pFilterExpression)
		{
			// Clears the search both here and in the page's text box, so the shown list matches
			// the tree choice and not stale text.
			SearchString = string.Empty;
			CallJS("aircraftListView_SetSearchText", mSearchString);
			if (pFilterExpression == mAllAircraftName)
			{
				// The search setter has already reset the cache, so this renders the unfiltered
				// search results.
				LoadAircraftList();
			}
			else
			{
				var theParams = new CSParameterCollection();
				var whereClause = string.Empty;
				var theManufacturer = string.Empty;
				var theModel = string.Empty;
				var theAirline = string.Empty;
				// Needs at least two semicolons, or the indexing throws. Empty parts add no
				// condition. For example, "M1;X;" gives "MANUFACTURER=@Manufacturer AND
				// MODEL=@Model", and ";;[unspecified airline]" gives "AIRLINENAME IS NULL".
				var theParameters = pFilterExpression.Split(';');
				theManufacturer = theParameters[0];
				theModel = theParameters[1];
				theAirline = theParameters[2];
				if (!string.IsNullOrEmpty(theManufacturer))
				{
					whereClause += "MANUFACTURER=@Manufacturer";
					theParams.Add("@Manufacturer").Value = theManufacturer;
				}
				if (!string.IsNullOrEmpty(theModel))
				{
					// IsEmpty tells whether an earlier condition exists, and so whether " AND " is
					// needed.
					whereClause += theParams.IsEmpty ? "MODEL=@Model" : " AND MODEL=@Model";
					theParams.Add("@Model").Value = theModel;
				}
				if (theAirline != "[unspecified airline]")
				{
					if (!string.IsNullOrEmpty(theAirline))
					{
						whereClause += theParams.IsEmpty ? "AIRLINENAME=@Airline" : " AND AIRLINENAME=@Airline";
						theParams.Add("@Airline").Value = theAirline;
					}
				}
				else
				{
					// This branch adds no parameter. Because it is always the last condition, the
					// IsEmpty check above still works.
					whereClause += theParams.IsEmpty ? "AIRLINENAME IS NULL" : " AND AIRLINENAME IS NULL";
				}
				// Replaces the cache, so the tree result stays until a reload, a sort change or a
				// search resets it.
				FilteredElements = Aircraft.ListEntry.FilterBy(whereClause, theParams, Dallatix.Core.DataModels.Aircraft.OrderVariation.Alphabetically);
				LoadAircraftList();
			}
		}
		
		public void FirstAlertButtonClicked()
		{
			switch (mClickedFunctionalButton)
			{
				case FunctionalButton.Delete:
					// A non-empty return is the reason the delete failed, and it is shown to the
					// user. The list is reloaded either way.
					var myWarning = Aircraft.DeleteAircraftWithId(mCurrentAircraftId);
					if (!string.IsNullOrEmpty(myWarning))
					{
						var myMessage = string.Format("<b>Sorry, but I could not delete this aircraft:</b><br/>{0}", myWarning);
						ShowPopup(myMessage);
					}
					mFilteredElements = null;
					LoadAircraftList();
					break;
				case FunctionalButton.DeleteAllDeletable:
					ShowActivityIndicator("Please wait ...");
					// Runs off the calling thread behind the indicator. The indicator is turned
					// off before the list reloads.
					ThreadPool.QueueUserWorkItem(v =>
					{
						// Passes the ids of every entry shown now, so a search or tree filter
						// narrows the candidates. Which ids are actually removed is left to
						// DeleteAircraftByIdArray.
						Aircraft.DeleteAircraftByIdArray(FilteredElements.Select(x => x.AIRCRAFTID).ToArray());
						DisableActivityIndicator(true);
						mFilteredElements = null;
						LoadAircraftList();
					});
					break;
			}
		}
		
		public void HelpClicked()
		{
			var theHelpView = new HelpView(CurrentWebForm, true);
			// Shows the fixed aircraft-list help text in a modal.
			theHelpView.HelpText = RalreviaHelper.TextConstants.HELP_AIRCRAFTLIST_HTML;
			theHelpView.ShowModalSuccessTitle("Help - Aircraft List", 800, 444);
		}
		
		public void AircraftListView_IncludeInactiveChanged()
		{
			// Flips the stored flag, then resets the cache so the next read searches again.
			Setting.AIRCRAFTLISTINCLUDEINACTIVE = !Setting.AIRCRAFTLISTINCLUDEINACTIVE;
			FilteredElements = null;
			LoadAircraftList();
		}
		#endregion
		#endregion
		
		/// <summary>
		/// Called back by the editor views. The id is not used, and the whole list is reloaded.
		/// </summary>
		public void AircraftUpdated(int pAircraftId)
		{
			mFilteredElements = null;
			LoadAircraftList();
		}
		
		/// <summary>
		/// The reset drops any tree filter, so the list returns to the stored search.
		/// </summary>
		public void Reload()
		{
			mFilteredElements = null;
			LoadAircraftList();
		}
	}
}
