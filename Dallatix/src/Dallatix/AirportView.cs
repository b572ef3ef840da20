/*
 * Drives an airport edit form that runs in a web view: C# pushes field values and option lists
 * into the page through CallJS, and the page calls back into the public AirportView_* methods with
 * edits, searches and button clicks. One Airport object is the shared state. It is chosen through
 * AirportId or MasterAirportId, filled into the fields by LoadAirportData, changed by
 * AirportView_TextChanged, and saved or discarded through the SaveCancelManager. Linking to a
 * master airport makes the fields read-only. The master airport search list is rebuilt only when
 * the search text changes.
 */
namespace Dallatix
{
	using System;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;

	using Dallatix.Classes;
	using Dallatix.Core;
	using Dallatix.Core.DataModels;
	using Dallatix.Core.DataModels.MasterDatabase;
	using Dallatix.Core.Earth;

	/// <summary>
	/// The Airport view class providing interactions with the 
	/// corresponding HTC, JavaScript and CSS
	/// </summary>
	internal class AirportView : BaseWebView, ISaveCancelManageable
	{
		/// <summary>
		/// Optional listener that DoSave tells the saved airport's ID; it is skipped when null.
		/// </summary>
		private IAirportUpdatedReceiver mAirportUpdatedReceiver;

		private string mSearchString;
		/// <summary>
		/// Cached search result; it is cleared whenever SearchString is set and rebuilt lazily by
		/// MasterFilteredElements.
		/// </summary>
		private MasterAirport.ListEntry[] mMasterFilteredElements;

		private Airport mAirport;
		/// <summary>
		/// Replaced by InitCountry and again by InitTimeZone, so it holds whichever list variant
		/// was built last.
		/// </summary>
		private AutocompleteCalculator mAutocompleteCalculator;
		private string[] mCountryFilteredElements;
		private string[] mTimeZoneFilteredElements;

		private bool mIsNewAirport;
		/// <summary>
		/// Set by every user edit, link change and ADDAIRPORT; IsDirty also requires the model's
		/// own IsDirty.
		/// </summary>
		private bool mIsDirty = false;

		private Regex mRxPosFloatInputValidation = new Regex(@"^\d*[,.]?\d*$"); // floats // the minus sign isn't allowed
		/// <summary>
		/// Accepts an optional leading minus, digits, and at most one comma or dot, so "-120.5" and
		/// "12," match but "12a" and "1.2.3" do not.
		/// </summary>
		private Regex mRxFloatInputValidation = new Regex(@"^\-?\d*[,.]?\d*$"); // floats // the minus sign is allowed

		public AirportView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			// The manager receives this view so it can call back into CanSave, IsDirty, DoSave and
			// DoCancel.
			this.saveCancelManagerInstance = new SaveCancelManager(this);
		}

		/// <summary>
		/// The integer values match the field tags the page sends as the first parameter of
		/// AirportView_TextChanged and receives in airportView_SetTextValueByTag.
		/// </summary>
		public enum AirportFields
		{
			IcaoCode,
			IataCode,
			FaaCode,
			Name,
			City,
			State,
			Country,
			Latitude,
			Longitude,
			Altitude,
			IanaTimeZone,
			Notes,
		}

		public override string Url { get { return AssetHelper.AirportViewUrl; } }

		public override string Path { get { return AssetHelper.AirportViewPath; } }

		public IAirportUpdatedReceiver AirportUpdatedReceiver { set { this.mAirportUpdatedReceiver = value; } }

		#region IAirportUpdatedReceiver

		#region private properties

		private string SearchString
		{
			// Null becomes empty, and any cached result is dropped so the next read of
			// MasterFilteredElements searches again.
			set
			{
				this.mSearchString = value ?? string.Empty;
				this.mMasterFilteredElements = null;
			}
		}

		private MasterAirport.ListEntry[] MasterFilteredElements
		{
			get
			{
				// The search runs only for text longer than two characters, so "LA" gives null and
				// "LAX" triggers a search; the result is cached until the text changes.
				if (this.mMasterFilteredElements == null && !String.IsNullOrEmpty(this.mSearchString) && this.mSearchString.Length > 2)
					this.mMasterFilteredElements = MasterAirport.ListEntry.Search(this.mSearchString);
				return this.mMasterFilteredElements;
			}
		}

		public Airport Airport
		{
			get { return this.mAirport; }
			set { this.mAirport = value; }
		}

		public int AirportId
		{
			// 0 starts a blank airport with default values. Any other ID is read only when it
			// differs from the current airport. If the read returns null, a blank airport is used
			// but it is still not flagged as new.
			set
			{
				if (value == 0) // create a new (empty) one
				{
					this.mAirport = Airport.New().PopulateDefaultValues();
					this.mIsNewAirport = true;
				}
				else if (this.mAirport == null || this.mAirport.ID != value)
				{
					this.mAirport = Airport.ReadSafe(value);

					if (this.mAirport == null)
					{
						this.mAirport = Airport.New().PopulateDefaultValues();
					}

					this.mIsNewAirport = false;
				}
			}
		}

		public int MasterAirportId
		{
			set
			{
				// Replaces the current airport with the one tied to this master airport ID, found
				// or created by the model; mIsNewAirport is left unchanged.
				this.mAirport = Airport.FindOrCreateForMasterAirportId(value);
			}
		}

		private string[] CountryFilteredElements
		{
			get
			{
				// The list is built once with an empty prefix, so it holds every suggestion. The
				// calculator must already be the country variant, which InitCountry sets up just
				// before the first read.
				if (this.mCountryFilteredElements == null)
					this.mCountryFilteredElements = this.mAutocompleteCalculator.GetSuggestions(String.Empty, 0);

				return this.mCountryFilteredElements;
			}
		}

		private string[] TimeZoneFilteredElements
		{
			get
			{
				if (this.mTimeZoneFilteredElements == null)
					this.mTimeZoneFilteredElements = this.mAutocompleteCalculator.GetSuggestions(String.Empty, 0);

				return this.mTimeZoneFilteredElements;
			}
		}

		#endregion private properties

		#endregion IAirportUpdatedReceiver

		#region HTCJSBinding

		/// <summary>
		/// A nonzero master airport link makes the fields read-only. The bool is passed to JS as a
		/// lowercase "true" or "false" string, the same as everywhere else in this view.
		/// </summary>
		public bool IsFieldReadonly { get { return this.mAirport.MasterAirport != 0; } }

		/// <summary>
		/// Called by the page once it has loaded. Existing airports switch the page to
		/// custom-airport mode and set the tab view and auto-update checkbox before the fields are
		/// filled.
		/// </summary>
		public void AirportView_Loaded()
		{
			if (!this.mIsNewAirport)
			{
				this.CallJS("airportView_CreateCustomAirport");

				this.CallJS("airportView_FormEditAirportTabView", new Object[] { this.IsFieldReadonly.ToString().ToLowerInvariant() });
				this.CallJS("airportView_SetAutoUpdateCheckbox", new Object[] { (!this.mAirport.DontAutoUpdate).ToString().ToLowerInvariant() });
			}

			this.LoadAirportData();
		}

		private void LoadAirportData()
		{
			this.LoadMasterAirportsList();
			this.InitInputFields();
		}

		/// <summary>
		/// Each Init call pushes one field value plus the read-only flag. Country and time zone
		/// instead send prebuilt option HTML.
		/// </summary>
		private void InitInputFields()
		{
			this.InitIcaoCode();
			this.InitIataCode();
			this.InitFaaCode();
			this.InitName();
			this.InitCity();
			this.InitState();
			this.InitCountry();
			this.InitLatitude();
			this.InitLongitude();
			this.InitAltitude();
			this.InitTimeZone();
			this.InitNotes();
		}

		private void InitIcaoCode()
		{
			this.CallJS("airportView_InitIcaoCode", new Object[] { this.mAirport.IcaoCode, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitIataCode()
		{
			this.CallJS("airportView_InitIataCode", new Object[] { this.mAirport.IataCode, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitFaaCode()
		{
			this.CallJS("airportView_InitFaaCode", new Object[] { this.mAirport.FaaCode, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitName()
		{
			this.CallJS("airportView_InitName", new Object[] { this.mAirport.Name, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitCity()
		{
			this.CallJS("airportView_InitCity", new Object[] { this.mAirport.City, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitState()
		{
			this.CallJS("airportView_InitState", new Object[] { this.mAirport.State, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitCountry()
		{
			// This must come before the first read of CountryFilteredElements, because that read
			// asks this calculator for the full list.
			this.mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.Country);

			StringBuilder storage = new StringBuilder();
			String selectedValue = Country.GetNameForId(this.mAirport.Country);
			for (int i = 0; i < this.CountryFilteredElements.Length; i++)
			{
				String selected = String.Empty;
				// The airport's country ID is converted to its display name and compared with each
				// suggestion, so only a matching entry gets the selected attribute.
				selected = selectedValue == this.CountryFilteredElements[i] ? "selected" : String.Empty;
				storage.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", this.CountryFilteredElements[i], selected);
			}

			this.CallJS("airportView_InitCountry", new Object[] { storage.ToString(), this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitLatitude()
		{
			this.CallJS("airportView_InitLatitude", new Object[] { this.mAirport.LatitudeString, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitLongitude()
		{
			this.CallJS("airportView_InitLongitude", new Object[] { this.mAirport.LongitudeString, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitAltitude()
		{
			this.CallJS("airportView_InitAltitude", new Object[] { this.mAirport.AltitudeString, this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitTimeZone()
		{
			// This swaps in the time-zone calculator; the cached country list is unaffected
			// because it is already filled.
			this.mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.IanaTimeZone);

			StringBuilder storage = new StringBuilder();
			String selectedValue = IanaTimeZone.GetDisplayNameForId(this.mAirport.TZId);
			for (int i = 0; i < this.TimeZoneFilteredElements.Length; i++)
			{
				String selected = String.Empty;
				selected = selectedValue == this.TimeZoneFilteredElements[i] ? "selected" : String.Empty;
				storage.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", this.TimeZoneFilteredElements[i], selected);
			}

			this.CallJS("airportView_InitTimeZone", new Object[] { storage.ToString(), this.IsFieldReadonly.ToString().ToLowerInvariant() });
		}

		private void InitNotes()
		{
			this.CallJS("airportView_InitNotes", new Object[] { this.mAirport.Notes });
		}

		public void LoadMasterAirportsList()
		{
			// The second argument is true when the search text is missing or two characters or
			// fewer, the same cases in which MasterFilteredElements returns null.
			String resultHtcJsInstructions = MasterAirportsListGenarator.GetMasterAirportsList(this.MasterFilteredElements,
				this.mSearchString == null || this.mSearchString.Length <= 2);

			this.CallJS("airportView_InsertMasterAirportsList", new Object[] { resultHtcJsInstructions });
		}

		public void AirportView_ToggleAutoUpdateMode()
		{
			this.mIsDirty = true;
			this.mAirport.DontAutoUpdate = !this.mAirport.DontAutoUpdate;
		}

		/// <summary>
		/// Breaking the link clears MasterAirport, so IsFieldReadonly turns false. Auto-update is
		/// switched off, then the tab view and all fields are redrawn as editable.
		/// </summary>
		public void AirportView_btnUnlinkClicked()
		{
			this.mIsDirty = true;
			this.mAirport.MasterAirport = 0;
			this.mAirport.DontAutoUpdate = true;

			this.CallJS("airportView_FormEditAirportTabView", new Object[] { this.IsFieldReadonly.ToString().ToLowerInvariant() });

			this.LoadAirportData();
		}

		public void AirportView_btnLinkClicked()
		{
			// An unlinked airport lets the page pick a master airport; a linked one opens the
			// change-suggestion page instead.
			if (this.mAirport.MasterAirport == 0)
				this.CallJS("airportView_SelectFromPilotnav");
			else
				this.AirportView_SuggestChanges();
		}

		public void AirportView_SuggestChanges()
		{
			ApplicationHelper.OpenUrl_SuggestChangeToMasterAirport(this.mAirport.MasterAirport);
		}

		public void AirportView_SearchTextChanged()
		{
			String searchString = this.CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			// The list is rebuilt only when the trimmed text differs from the last search, so
			// repeated events with the same text do nothing.
			if (this.mSearchString != searchString)
			{
				this.SearchString = searchString;
				this.LoadMasterAirportsList();
			}
		}

		public void AirportView_TextChanged()
		{
			// Parameter 0 is the AirportFields tag as an integer string, and parameter 1 is the
			// new text. int.Parse throws if the tag is not numeric.
			AirportFields airportField = (AirportFields)(int.Parse(this.CurrentWebForm.ParametersHolderArray[0].ToString()));
			String text = this.CurrentWebForm.ParametersHolderArray[1].ToString().Trim();

			// The view is marked dirty before validation, including when an altitude value is
			// rejected below.
			this.mIsDirty = true;
			switch (airportField)
			{
				case AirportFields.IcaoCode:
					this.mAirport.IcaoCode = text;
					break;
				case AirportFields.IataCode:
					this.mAirport.IataCode = text;
					break;
				case AirportFields.FaaCode:
					this.mAirport.FaaCode = text;
					break;
				case AirportFields.Name:
					this.mAirport.Name = text;
					break;
				case AirportFields.City:
					this.mAirport.City = text;
					break;
				case AirportFields.State:
					this.mAirport.State = text;
					break;
				case AirportFields.Country:
					this.mAirport.Country = Country.GetIdForName(text);
					break;
				case AirportFields.Latitude:
					{
						// The text is parsed to decimal degrees and rounded to four places, so a
						// parsed 12.345678 is stored as "12.3457". A result of 0 clears the field,
						// and the normalised value is written back to the page.
						Double parsedLatitude = Math.Round(LatitudeLongitudeFunctions.LonLatDecimal(text), 4);
						if (parsedLatitude != 0)
							this.mAirport.LatitudeString = parsedLatitude.ToString(CultureInfo.InvariantCulture);
						else
							this.mAirport.LatitudeString = String.Empty;

						this.CallJS("airportView_SetTextValueByTag", new Object[] { (int)airportField, this.mAirport.LatitudeString });
					}
					break;
				case AirportFields.Longitude:
					{
						Double parsedLongitude = Math.Round(LatitudeLongitudeFunctions.LonLatDecimal(text), 4);
						if (parsedLongitude != 0)
							this.mAirport.LongitudeString = parsedLongitude.ToString(CultureInfo.InvariantCulture);
						else
							this.mAirport.LongitudeString = String.Empty;

						this.CallJS("airportView_SetTextValueByTag", new Object[] { (int)airportField, this.mAirport.LongitudeString });
					}
					break;
				case AirportFields.Altitude:
					{
						// Empty input or input matching the signed float pattern is stored as
						// typed. Otherwise the page is reset to the previous value, or to a single
						// space when the previous value was empty.
						if (text.Length == 0 || this.mRxFloatInputValidation.IsMatch(text))
						{
							this.mAirport.AltitudeString = text;
						}
						else
						{
							String beforeNotMatchValue = (this.mAirport.AltitudeString != String.Empty) ? this.mAirport.AltitudeString : " ";
							this.CallJS("airportView_SetTextValueByTag", new Object[] { (int)airportField, beforeNotMatchValue });
						}
					}
					break;
				case AirportFields.IanaTimeZone:
					this.mAirport.TZId = IanaTimeZone.GetIdForDisplayName(text);
					break;
				case AirportFields.Notes:
					this.mAirport.Notes = text;
					break;
			}
		}

		public void AirportView_Close()
		{
			// Closing takes the same guarded path as Cancel, leaving the manager to decide whether
			// to prompt about unsaved changes.
			this.AirportView_Cancel();
		}

		public void AirportView_Save()
		{
			this.SaveCancelManagerInstance.TrySave();
		}

		public void AirportView_Cancel()
		{
			this.SaveCancelManagerInstance.TryCancel();
		}

		public void AirportView_CancelChangesClicked()
		{
			// Closes directly, bypassing the manager's TryCancel check.
			this.DoCancel();
		}

		public void AirportView_SaveChangesClicked()
		{
			this.SaveCancelManagerInstance.TrySave();
		}
		#endregion HTCJSBinding

		#region Processing Request

		public override void ProcessRequest(System.Collections.Generic.Dictionary<String, String> pActionType)
		{
			// An empty dictionary is ignored; a non-empty one must contain "ACTION", and
			// unrecognised actions do nothing.
			if (pActionType.Count == 0)
				return;
			switch (pActionType["ACTION"])
			{
				case "ADDAIRPORT":
					{
						this.CallJS("airportView_CreateCustomAirport");

						// AIRPORTID is parsed and linked as a master airport. The view is then
						// marked dirty and the fields are reloaded with the linked values.
						this.MasterAirportId = Int32.Parse(pActionType["AIRPORTID"]);

						this.CallJS("airportView_SetAutoUpdateCheckbox", new Object[] { (!this.mAirport.DontAutoUpdate).ToString().ToLowerInvariant() });
						this.CallJS("airportView_MasterAirportSelected");

						this.mIsDirty = true;
						this.LoadAirportData();
					}
					break;
				case "UNLINK_MASTER":
					this.AirportView_btnUnlinkClicked();
					break;
				case "SUGGEST_CHANGES":
					this.AirportView_SuggestChanges();
					break;
			}
		}

		#endregion Processing Request

		public void AirportView_CreateCustomAirportClicked()
		{
			// Resets to a blank airport and refills the form;
			// AirportView_CreateLatLonLocationClicked below does exactly the same.
			this.AirportId = 0;
			LoadAirportData();
		}

		public void AirportView_CreateLatLonLocationClicked()
		{
			this.AirportId = 0;
			LoadAirportData();
		}

		#region ISaveCancelManageable

		private readonly SaveCancelManager saveCancelManagerInstance;

		public SaveCancelManager SaveCancelManagerInstance { get { return this.saveCancelManagerInstance; } }

		public String CanSave()
		{
			// Saving is refused only when the ICAO, IATA and FAA codes and the name are all empty
			// strings; an empty result means saving may proceed.
			if (this.mAirport != null && this.mAirport.IcaoCode == String.Empty && this.mAirport.IataCode == String.Empty && this.mAirport.FaaCode == String.Empty && this.mAirport.Name == String.Empty)
				return "Please specify at least one of the following:  ICAO Code, IATA Code, FAA Code, or Name";
			return String.Empty;
		}

		public void DoSave()
		{
			// The model is saved before the receiver is told, so the ID passed on is the saved
			// record's ID, and the modal closes last.
			this.mAirport.Save();

			if (this.mAirportUpdatedReceiver != null)
				this.mAirportUpdatedReceiver.AirportUpdated(this.mAirport.ID);

			this.CloseModal(true);
		}

		public Boolean IsDirty()
		{
			// Both the view's edit flag and the model's own flag must be set; a null airport
			// counts as clean.
			return this.mAirport != null && this.mIsDirty && (this.mAirport.IsDirty);
		}

		public void DoCancel()
		{
			this.CloseModal(true);
		}

		#endregion ISaveCancelManageable
	}
}
