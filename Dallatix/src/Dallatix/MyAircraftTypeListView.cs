/*
 * Drives an HTML page listing the user's aircraft types. It answers JavaScript callbacks and
 * action requests, and filters the list by free-text search, by manufacturer or by a set of
 * characteristics. Rendered HTML and JSON go back to the page through CallJS. The three filter
 * setters each drop the cached result in mFilteredElements, so the next read of FilteredElements
 * searches again and sends a new filter description. Loading and reloading run on thread-pool
 * threads between ShowActivityIndicator and DisableActivityIndicator. Deletes take two steps:
 * ProcessRequest records the clicked button and asks for confirmation, and FirstAlertButtonClicked
 * carries it out when the page reports the first alert button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dallatix.Core.Utilities;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core;
using Dallatix.Core.Classes;

namespace Dallatix
{
	public class MyAircraftTypeListView : BaseWebView, IAircraftTypeUpdatedReceiver, IAircraftTypeSelectedReceiver, IAircraftUpdatedReceiver
	{
		/// <summary>
		/// Filter inputs; null means the value was never set, since the setters below turn null
		/// into an empty value.
		/// </summary>
		private string mSearchString = null;
		private string mManufacturerName = null;
		private string[] mCharacteristics = null;
		/// <summary>
		/// Cached search result; null means stale and makes the next FilteredElements read search
		/// again.
		/// </summary>
		private AircraftType.ListEntry[] mFilteredElements = null;
		private AircraftType.Action mSelectedAction;
		/// <summary>
		/// IDs of aircraft types ticked in the page: toggled by CHECKAIRCRAFTTYPE, filled or
		/// cleared by CHECKALL, and handed to AircraftTypeActionView by ActionGoClicked.
		/// </summary>
		private List<int> mListOfSelectedAircraftTypes;
		private enum FunctionalButton
		{
			Delete,
			DeleteAllDeletable
		}

		/// <summary>
		/// Remembers which confirmation was shown, so FirstAlertButtonClicked knows whether to
		/// delete one type or every filtered one.
		/// </summary>
		private FunctionalButton mClickedFunctionalButton;

		/// <summary>
		/// Type named by the latest request that carried AIRCRAFTTYPEID; later requests without
		/// that key, such as the alert confirmation, reuse it.
		/// </summary>
		private int mCurrentAircraftTypeId;

		#region Data members

		public override string Url
		{
			get { return AssetHelper.MyAircraftTypeListViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.MyAircraftTypeListViewPath; }
		}

		/// <summary>
		/// Write-only; storing any filter value invalidates the cache so the next FilteredElements
		/// read reflects it.
		/// </summary>
		private string SearchString
		{
			set
			{
				this.mSearchString = value ?? string.Empty;
				this.mFilteredElements = null;
			}
		}

		private string ManufacturerName
		{
			set
			{
				this.mManufacturerName = value ?? string.Empty;
				this.mFilteredElements = null;
			}
		}

		private string[] Characteristics
		{
			set
			{
				this.mCharacteristics = value ?? new string[0];
				this.mFilteredElements = null;
			}
		}

		/// <summary>
		/// Searches by manufacturer name, search text and characteristics only when the cache is
		/// null, then stores the result and sends the new filter description to the page. Repeated
		/// reads with no filter change return the same array and send nothing.
		/// </summary>
		private AircraftType.ListEntry[] FilteredElements
		{
			get
			{
				var vElements = this.mFilteredElements;
				if (vElements == null)
				{
					// Null text filters become empty here, but mCharacteristics is passed as is,
					// so it is null until the Characteristics setter or ClearFilter has run.
					vElements = AircraftType.ListEntry.Search(this.mManufacturerName ?? string.Empty,
						this.mSearchString ?? string.Empty,
						this.mCharacteristics);
					this.mFilteredElements = vElements;

					this.UpdateFilterDescription();
				}

				return vElements;
			}
		}

		#endregion

		#region Constructor

		public MyAircraftTypeListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
			this.mListOfSelectedAircraftTypes = new List<int>();
		}

		#endregion

		// Called when the html file is first loaded
		public void ShowInMainView()
		{
			this.CallJS("mainView_LoadAircraftTypeListView");
			this.Show();
		}

		// Called when the document is completely loaded in mainView
		public void MyAircraftTypeListView_Loaded()
		{
			// The indicator shown here is switched off by the background work once the list and
			// filters have been sent.
			this.ShowActivityIndicator("Please wait ...");

			// Load aircraft type list
			ThreadPool.QueueUserWorkItem(v =>
			{
				this.Initialize();
				this.DisableActivityIndicator();
			});
		}

		/// <summary>
		/// Runs on a thread-pool thread and sends three payloads in order: the list HTML with
		/// counters, then the filter tree data, then the characteristic filter JSON.
		/// </summary>
		private void Initialize()
		{
			// Filter aircraft type list
			var vFilteredElements = FilteredElements;
			// The counters JSON built next holds the escaped list HTML, the total aircraft and
			// aircraft type counts, and the number of filtered results; e.g. 3 matches out of 40
			// types gives totalResults 3 and aircraftTypeNumber 40.
			string vAircraftTypeListHtml = MyAircraftTypeListGenerator.GetAircraftTypeList(vFilteredElements);

			// Count aircraft
			string vCounters = string.Format(@"{{ ""aircraftTypeListHtml"": ""{0}"", ""aircraftNumber"": {1}, ""aircraftTypeNumber"":{2}, ""totalResults"":{3} }}",
				vAircraftTypeListHtml.JsonEscapeString(),
				CSObject<Aircraft>.List().CountFast,
				CSObject<AircraftType>.List().CountFast,
				vFilteredElements.Length);

			// Insert aircraft type list & count
			this.CallJS("myAircraftTypeListView_InitializeAircraftTypeList", vCounters);

			// Prepare filter tree data
			string vFilterTreeData = AircraftType.GetAircraftTypeFilterTrees();

			// Insert filter tree data
			this.CallJS("myAircraftTypeListView_InitializeFilterTree", vFilterTreeData);

			// Prepare characteristic filter data
			string vCharacteristicFilterJson = GetCharacteristicFilterJson();

			// Insert characteristic filter data
			this.CallJS("myAircraftTypeListView_InitializeCharacteristicFilter", vCharacteristicFilterJson);
		}
		/// <summary>
		/// Builds a JSON object with two members. aircraftCharacteristicFieldAndDisplayNames maps
		/// each configured field name, in upper case, to its display name.
		/// characteristicFilterState is an array built from
		/// AircraftType.GetCharacteristicFilterState, where an entry with key K and values a and b
		/// becomes {"field":"K","list":["a","b"]}.
		/// </summary>
		private string GetCharacteristicFilterJson(string[] characteristics = null)
		{
			// Initialize calls with no argument, so null is passed on here as the selection.
			var vData = AircraftType.GetCharacteristicFilterState(characteristics);

			var vConfiguration = AircraftCharacteristicConfiguration.Instance;

			string vDisplayNameMappingJson = "{" +
				string.Join(",", vConfiguration.DisplayNameByFieldName.Select(x =>
					string.Format(@"""{0}"":""{1}""", x.Key.ToUpperInvariant().JsonEscapeString(), x.Value.JsonEscapeString()))) +
				"}";

			string vDisplayNameMappingEntry = string.Format(@"""aircraftCharacteristicFieldAndDisplayNames"":{0}",
				vDisplayNameMappingJson);

			string vCharacteristicFilterStateJson = "[" +
				string.Join(",", vData.Select(x =>
					string.Format(@"{{""field"":""{0}"",""list"":[{1}]}}",
						x.Key.JsonEscapeString(),
						string.Join(",", x.Value.Select(y => "\"" + y.JsonEscapeString() + "\""))))) +
				"]";

			vCharacteristicFilterStateJson = string.Format(@"""characteristicFilterState"":{0}",
				vCharacteristicFilterStateJson);

			string vCharacteristicFilterJson = "{" +
				vDisplayNameMappingEntry +
				", " +
				vCharacteristicFilterStateJson +
				"}";

			return vCharacteristicFilterJson;
		}

		/// <summary>
		/// Dispatches a page request by its ACTION value; an empty dictionary is ignored and
		/// unknown actions do nothing. AIRCRAFTTYPEID, when present, is parsed first so every case
		/// below sees this request's type. int.Parse throws on non-numeric text, and a request
		/// without ACTION throws from the indexer.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if(pActionType.Count > 0)
			{
				if(pActionType.ContainsKey("AIRCRAFTTYPEID"))
				{
					this.mCurrentAircraftTypeId = int.Parse(pActionType["AIRCRAFTTYPEID"]);
				}

				switch (pActionType["ACTION"])
				{
					case "AIRCRAFTLIST":
						AircraftListView vAircraftListView = new AircraftListView(CurrentWebForm, false);
						vAircraftListView.ShowInMainView();
						break;

					case "SEELISTAIRCRAFT":
						// Nothing is shown unless both the type and its manufacturer can be read.
						AircraftType vAircraftType = CSObject<AircraftType>.ReadSafe(this.mCurrentAircraftTypeId);

						if(vAircraftType != null && vAircraftType.Manufacturer != null)
						{
							// The filter tree expression is manufacturer name and model, each
							// followed by a semicolon, e.g. "M;X;" for manufacturer M and model X.
							string vFilterExpression = vAircraftType.Manufacturer.Name + ";" + vAircraftType.Model + ";";

							AircraftListView vTempAircraftListView = new AircraftListView(CurrentWebForm, false);

							vTempAircraftListView.ExecuteExpressionForFilterTree(0, vFilterExpression);

							vTempAircraftListView.ShowInMainView();
						}
						
						break;

					case "NEW":
						AddSingleRecord();
						break;

					case "EDIT":
						EditSingleRecord(this.mCurrentAircraftTypeId);
						break;

					case "DELETE":
						// Only records the choice and asks for confirmation; the delete runs when
						// the page later sends FIRSTALERTBUTTONCLICKED.
						this.mClickedFunctionalButton = FunctionalButton.Delete;

						ShowAlertNotification("Dallatix",
							"Are you sure you want to delete this aircraft type?",
							"Delete",
							"Cancel",
							this.ViewName);
						break;

					case "DELETEDELETABLE":
						this.mClickedFunctionalButton = FunctionalButton.DeleteAllDeletable;

						ShowAlertNotification("Dallatix",
							"Are you sure you want to delete all the aircraft types that are not referenced by any other records? (This operation cannot be undone).<br/>Click 'OK' if you are SURE you want to delete such aircraft permanently from your logbook.",
							"OK",
							"Cancel",
							this.ViewName);
						break;

					case "SEELISTMAN":
						AircraftType vAircraftTypeManufacturer = CSObject<AircraftType>.ReadSafe(this.mCurrentAircraftTypeId);

						if(vAircraftTypeManufacturer != null && vAircraftTypeManufacturer.Manufacturer != null)
						{
							// Flights filter for the type's manufacturer, e.g. manufacturer ID 7
							// gives "BYTYP/MANUFACTURERID=7/".
							string vLogFilterManu = string.Format("BYTYP/MANUFACTURERID={0}/", vAircraftTypeManufacturer.Manufacturer.ID);
							
							this.ShowFlightsWithFilter(vLogFilterManu);
						}
						
						break;

					case "SEELISTMDL":
						AircraftType vAircraftTypeModel = CSObject<AircraftType>.ReadSafe(this.mCurrentAircraftTypeId);

						if(vAircraftTypeModel != null && vAircraftTypeModel.Manufacturer != null)
						{
							// Narrows the flights to one type, e.g. manufacturer 7 and type 12
							// give "BYTYP/MANUFACTURERID=7/AIRCRAFTTYPEID=12/".
							string vLogFilterModel = string.Format("BYTYP/MANUFACTURERID={0}/AIRCRAFTTYPEID={1}/", 
								vAircraftTypeModel.Manufacturer.ID, 
								vAircraftTypeModel.ID);
							
							this.ShowFlightsWithFilter(vLogFilterModel);
						}
						
						break;

					case "FIRSTALERTBUTTONCLICKED":
						FirstAlertButtonClicked();
						break;

					case "TOTALSBYAIRCRAFT":
						this.ShowFlights(FlightsView.DisplayMode.Totals);
						break;

					case "AIRCRAFTREPORTS":
						PrintView vPrintView = new PrintView(CurrentWebForm, true);
						vPrintView.ShowModal("Logbook Printing", 750, 540);
						break;

					case "GO":
						this.ActionGoClicked();
						break;

					case "CHECKAIRCRAFTTYPE":
						// Toggle: a second click on the same ID removes it again.
						var id = int.Parse(pActionType["AIRCRAFTTYPEID"]);
						if(this.mListOfSelectedAircraftTypes.Contains(id))
						{
							this.mListOfSelectedAircraftTypes.Remove(id);
						}
						else
						{
							this.mListOfSelectedAircraftTypes.Add(id);
						}

						break;

					case "CHECKALL":
						// Any value other than "true", in any letter case, clears the selection.
						string _checkAll = pActionType["CHECKVALUE"];
						if(_checkAll.ToUpperInvariant().Equals("TRUE"))
						{
							// Clearing first makes the selection match the current filter exactly;
							// the Contains check skips an ID that appears twice in the result.
							this.mListOfSelectedAircraftTypes.Clear();
							foreach(AircraftType.ListEntry vAircraft in this.FilteredElements)
							{
								if(!this.mListOfSelectedAircraftTypes.Contains(vAircraft.AIRCRAFTTYPEID))
								{
									this.mListOfSelectedAircraftTypes.Add(vAircraft.AIRCRAFTTYPEID);
								}
							}
						}
						else
						{
							this.mListOfSelectedAircraftTypes.Clear();
						}
						break;

					case "ADDAIRCRAFT":
						// Opens a modal new-aircraft form prefilled with the current type;
						// AircraftUpdated on this view then reloads the list.
						AircraftView addAircraftView = new AircraftView(CurrentWebForm, true)
						{
							Prefill = new Prefill(new Dictionary<string, string>() { { "AIRCRAFTTYPEID", this.mCurrentAircraftTypeId.ToString() } }),
							AircraftId = 0,
							AircraftUpdatedReceiver = this
						};

						addAircraftView.ShowModal("Aircraft", 700, 540);
						break;

					case "CLEARFILTER":
						// ClearFilter resets the filters and the page's filter controls, then the
						// whole view reloads as on first load.
						ClearFilter();
						MyAircraftTypeListView_Loaded();
						break;
				}				
			}
		}

		/// <summary>
		/// Opens the action view only once an action has been chosen through
		/// AircraftTypeListView_ActionChanged; the selected IDs are copied into an array at this
		/// point.
		/// </summary>
		private void ActionGoClicked()
		{
			if (this.mSelectedAction != AircraftType.Action.NoAction)
			{
				(new AircraftTypeActionView(CurrentWebForm, false)
					{
						ArrayOfSelectedAircraft = this.mListOfSelectedAircraftTypes.ToArray(),
						SelectedAction = this.mSelectedAction
					}).Show();
			}
			else
			{
				this.ShowMessage("Dallatix", "Please choose an action");
			}
		}

		// Called when hitting Enter or stop typing in search text field
		public void MyAircraftTypeListView_SearchTextTypingEnded()
		{
			// Obtain var from js
			this.SearchString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();

			// Reset filter
			this.ManufacturerName = string.Empty;
			// Characteristics are cleared only when some were active, and the page's
			// characteristic filter is then redrawn from the now-empty selection; otherwise the
			// page control is left as it is.
			if (this.mCharacteristics != null && this.mCharacteristics.Any())
			{
				this.Characteristics = new string[0];

				// Update characteristic filter in view
				string vCharacteristicFilterJson = this.GetCharacteristicFilterJson(this.mCharacteristics);
				this.CallJS("myAircraftTypeListView_InitializeCharacteristicFilter", vCharacteristicFilterJson);
			}

			// Load my aircraft type list
			this.LoadAircraftTypeList();
		}

		// Called when selecting a manufacturer in the tree and when clicking apply filter button
		public void MyAircraftTypeListView_SelectManufacturer()
		{
			// Reset filter
			this.SearchString = string.Empty;
			this.mFilteredElements = null;
			
			// Obtain var from js
			string _idArray = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();

			int vManufacturerId = 0;
			// The "~manufacturerid" marker is removed and the rest parsed; non-numeric text leaves
			// the ID at 0. If no manufacturer is read, the name filter becomes empty and the list
			// is not limited by manufacturer. Characteristics are kept.
			string vManufacturerIdString = _idArray.Replace("~manufacturerid", string.Empty);
			Int32.TryParse(vManufacturerIdString, out vManufacturerId);

			Manufacturer manufacturer = CSObject<Manufacturer>.ReadSafe(vManufacturerId);

			this.ManufacturerName = manufacturer?.Name ?? string.Empty;
			
			// Load my aircraft type list
			this.LoadAircraftTypeList();
		}

		/// <summary>
		/// Reads a comma-separated list of characteristic field names from the page and drops blank
		/// items, e.g. "A,,NOT_B" gives two entries. A NOT_ prefix marks a characteristic that
		/// UpdateFilterDescription reports as excluded. The search text is cleared but a chosen
		/// manufacturer stays.
		/// </summary>
		public void MyAircraftTypeListView_SelectCharacteristics()
		{
			// Obtain var from js
			this.Characteristics = CurrentWebForm.ParametersHolderArray[0].ToString().Trim().Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();

			// Reset filter
			this.SearchString = string.Empty;

			// Update characteristic filter in view
			string vCharacteristicFilterJson = this.GetCharacteristicFilterJson(this.mCharacteristics);
			this.CallJS("myAircraftTypeListView_InitializeCharacteristicFilter", vCharacteristicFilterJson);

			// Load my aircraft type list
			this.LoadAircraftTypeList();
		}

		// Reloads aircraft type list
		private void LoadAircraftTypeList()
		{
			// Does the same list-and-counter update as the first step of Initialize, but leaves
			// the filter tree and characteristic filter in the page untouched.
			this.ShowActivityIndicator("Please wait ...");

			ThreadPool.QueueUserWorkItem(v =>
			{
				// Filter aircraft type list
				var vFilteredElements = FilteredElements;
				string vAircraftTypeListHtml = MyAircraftTypeListGenerator.GetAircraftTypeList(vFilteredElements);

				// Count aircraft
				string vCounters = string.Format(@"{{ ""aircraftTypeListHtml"": ""{0}"", ""aircraftNumber"": {1}, ""aircraftTypeNumber"":{2}, ""totalResults"":{3}  }}",
					vAircraftTypeListHtml.JsonEscapeString(),
					CSObject<Aircraft>.List().CountFast,
					CSObject<AircraftType>.List().CountFast,
					vFilteredElements.Length);

				// Insert aircraft type list & count
				this.CallJS("myAircraftTypeListView_InitializeAircraftTypeList", vCounters);

				this.DisableActivityIndicator();
			});
		}

		private void EditSingleRecord(int pAircraftTypeId)
		{
			// The modal editor reports back through AircraftTypeUpdated, which reloads the list
			// with the current filters.
			var editAircraftTypeView = new AircraftTypeView(CurrentWebForm, true)
			{
				AircraftTypeId = pAircraftTypeId,
				AircraftTypeUpdatedReceiver = this
			};

			editAircraftTypeView.ShowModal("Edit aircraft type", 900, 500);
		}

		private void AddSingleRecord()
		{
			// Opens a modal aircraft type picker rather than an editor; the choice comes back
			// through AircraftTypeSelected.
			var addAircraftTypeView = new AircraftTypeListView(CurrentWebForm, true)
			{
				AircraftTypeSelectedReceiver = this
			};

			addAircraftTypeView.ShowModal("Add new aircraft type", 900, 500);
		}

		// Clears filter - Triggered by the X button
		private void ClearFilter()
		{
			// Resets all three filters in memory and clears the page controls; callers reload the
			// view afterwards to show the unfiltered list.
			this.mFilteredElements = null;
			this.Characteristics = new string[0];
			this.SearchString = string.Empty;
			this.ManufacturerName = string.Empty;
			this.CallJS("myAircraftTypeListView_ClearFilter");
		}

		#region Functional Buttons

		public void FirstAlertButtonClicked()
		{
			switch (this.mClickedFunctionalButton)
			{
				case FunctionalButton.Delete:
					{
						// A non-empty result is the reason the type could not be deleted and is
						// shown to the user; an empty or null result means success, after which
						// the filters are cleared and the view reloaded.
						string vResult = AircraftType.DeleteAircraftTypeWithId(this.mCurrentAircraftTypeId);

						if (!string.IsNullOrEmpty(vResult))
						{
							string vMessage = string.Format("<b>Sorry, but I could not delete this aircraft type:</b><br/>{0}", vResult);
							
							this.ShowPopup(vMessage);
						}
						else
						{
							ClearFilter();
							MyAircraftTypeListView_Loaded();
						}

					}
					break;

				case FunctionalButton.DeleteAllDeletable:
					{
						this.ShowActivityIndicator("Please wait ...");
						// IDs are taken from the filtered list before the background work starts,
						// so only the types visible under the active filter are passed for
						// deletion; the read may run the search again if the cache is stale.
						int[] vIdsToDelete = FilteredElements.Select(x => x.AIRCRAFTTYPEID).ToArray();
						ThreadPool.QueueUserWorkItem(v =>
						{
							AircraftType.DeleteAircraftTypeByIdArray(vIdsToDelete);

							this.DisableActivityIndicator();

							// Reloading shows the indicator again and runs Initialize on another
							// pool thread.
							ClearFilter();
							this.MyAircraftTypeListView_Loaded();
						});
					}
					break;
			}
		}

		#endregion

		/// <summary>
		/// Parses the expression into the shared LogbookFilter instance, then opens the flights
		/// view in normal display mode.
		/// </summary>
		private void ShowFlightsWithFilter(string pFilterExpression)
		{
			LogbookFilter.Instance.Parse(pFilterExpression);

			ShowFlights();
		}

		private void ShowFlights(FlightsView.DisplayMode pDisplayMode)
		{
			// The reload flag and display mode are set before ShowInMainView, and ReloadLogbook is
			// called explicitly afterwards.
			var vFlightsView = new FlightsView(CurrentWebForm, false);
			vFlightsView.IsReloadLogbook = true;
			vFlightsView.CurrentDisplayMode = pDisplayMode;
			vFlightsView.ShowInMainView();
			vFlightsView.ReloadLogbook();
		}
		private void ShowFlights()
		{
			this.ShowFlights(FlightsView.DisplayMode.Normal);
		}

		/// <summary>
		/// Builds one phrase per active filter and sends them as {"filterDescription":[...]}; with
		/// no filters the array is empty. Characteristics A, B and NOT_C give "with characteristics
		/// 'a', 'b'" and "without characteristic 'c'", where a, b and c are the configured display
		/// names.
		/// </summary>
		private void UpdateFilterDescription()
		{
			var filterDescriptions = new List<string>();

			if (!string.IsNullOrWhiteSpace(this.mSearchString))
			{
				filterDescriptions.Add(
					string.Format(
						"manufacturer, model, or short name contains '{0}'",
						this.mSearchString));
			}

			if (!string.IsNullOrWhiteSpace(this.mManufacturerName))
			{
				filterDescriptions.Add(
					string.Format(
						"manufacturer is '{0}'",
						this.mManufacturerName));
			}

			if(this.mCharacteristics != null && this.mCharacteristics.Any())
			{
				var requiredCharacteristicFieldNames = this.mCharacteristics.Where(x => !x.StartsWith("NOT_")).ToArray();
				// The NOT_ prefix is stripped before the display name is looked up.
				var forbiddenCharacteristicFieldNames = this.mCharacteristics.Where(x => x.StartsWith("NOT_")).Select(x => x.Substring("NOT_".Length)).ToArray();

				var acConfiguration = AircraftCharacteristicConfiguration.Instance;

				string[] requiredCharacteristicDisplayNames = (requiredCharacteristicFieldNames ?? new string[0])
					.Select(x => acConfiguration.GetDisplayNameForFieldName(x))
					.ToArray();

				string[] forbiddenCharacteristicDisplayNames = (forbiddenCharacteristicFieldNames ?? new string[0])
					.Select(x => acConfiguration.GetDisplayNameForFieldName(x))
					.ToArray();

				if (requiredCharacteristicDisplayNames.Length > 0)
				{
					filterDescriptions.Add(
						string.Format(
							"with characteristic{0} {1}",
							requiredCharacteristicDisplayNames.Length > 1 ? "s" : string.Empty,
							string.Join(", ", requiredCharacteristicDisplayNames.Select(x => "'" + x + "'"))));
				}
				if (forbiddenCharacteristicDisplayNames.Length > 0)
				{
					filterDescriptions.Add(
						string.Format(
							"without characteristic{0} {1}",
							forbiddenCharacteristicDisplayNames.Length > 1 ? "s" : string.Empty,
							string.Join(", ", forbiddenCharacteristicDisplayNames.Select(x => "'" + x + "'"))));
				}
			}

			var vFilterDescriptionJson = string.Format(@"{{""filterDescription"":[{0}]}}",
				string.Join(",", filterDescriptions.Select(x => "\"" + x.JsonEscapeString() + "\"")));

			this.CallJS("myAircraftTypeListView_UpdateFilterDescription", vFilterDescriptionJson);
		}

		#region Interface Implementation

		/// <summary>
		/// Any edit invalidates the cache and reloads only the list, keeping the current filters.
		/// </summary>
		public void AircraftTypeUpdated(int pAircraftTypeId)
		{
			this.mFilteredElements = null;
			LoadAircraftTypeList();
		}

		public void AircraftTypeListView_ActionChanged()
		{
			// The page sends the action as its integer value, which is cast directly to the enum.
			this.mSelectedAction = (AircraftType.Action) Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
		}

		/// <summary>
		/// For a master type with a positive ID, the master record is converted to an aircraft type
		/// and saved. In every case the filters are then cleared and the view reloaded.
		/// </summary>
		public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
		{
			if (pAircraftTypeId > 0 & pIsMasterType)
			{
				Dallatix.Core.DataModels.Ralrevia.MasterAircraftType vMasterAircraftType = CSObject<Dallatix.Core.DataModels.Ralrevia.MasterAircraftType>.ReadSafe(pAircraftTypeId);
				AircraftType vaAircraftType = vMasterAircraftType.ToAircraftType();
				vaAircraftType.Save();
			}

			ClearFilter();
			MyAircraftTypeListView_Loaded();
		}

		#endregion

		private int lastAircraftTypeSelectedTag;

		public void SetAircraftTypeSelectedTag(int pTag)
		{
			this.lastAircraftTypeSelectedTag = pTag;
		}

		/// <summary>
		/// Adding or changing an aircraft changes the aircraft counter, so the list is reloaded
		/// with the current filters.
		/// </summary>
		public void AircraftUpdated(int pAircraftId)
		{
			this.mFilteredElements = null;
			LoadAircraftTypeList();
		}
	}
}
