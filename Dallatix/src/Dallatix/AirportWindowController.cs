/*
 * Drives a window for adding or editing one airport record, either by choosing an entry from a
 * searchable master list or by typing a custom airport or a bare latitude/longitude location.
 * Typing in the search field resets a cached result set, rebuilds an HTML page into a temporary
 * file and reloads it in the web view. Clicking an entry in that page is caught by the navigation
 * policy delegate, which links the record to that master entry and shows the edit form. Keystrokes
 * in the form go through one shared delegate that checks them and writes them into the airport
 * model, and LoadAirportData copies the model back into the controls. The airport must be set
 * through Airport, AirportId or MasterAirportId before the window loads, because AwakeFromNib
 * reads it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using System.IO;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.MasterDatabase;
using TinyIoC;

namespace Dallatix
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so the XIB can create it
	/// and the outlets and actions below can be connected.
	/// </summary>
	[Register ("AirportWindowController")]
	public class AirportWindowController : NSWindowController, ISaveCancelManageable
	{
		/// <summary>
		/// The outlets below are filled from the XIB when the window loads and are null before
		/// then, so any code that touches them must run from AwakeFromNib onward.
		/// </summary>
		[Outlet]
		NSButton mAddLatLonLocationButton { get; set; }

		[Outlet]
		NSButton mAddMasterAirportButton { get; set; }

		[Outlet]
		NSButton mAddCustomAirportButton { get; set; }

		[Outlet]
		NSImageView mPilotNavLogo { get; set; }

		[Outlet]
		NSBox mLeftPanel { get; set; }

		[Outlet]
		NSButton mSaveButton { get; set; }

		[Outlet]
		NSButton mCancelButton { get; set; }

		[Outlet]
		NSTextField mFAACodeLabel { get; set; }

		[Outlet]
		NSTextField mICAOCodeLabel { get; set; }

		[Outlet]
		NSTextField mIATACodeLabel { get; set; }

		[Outlet]
		NSTextField mNameLabel { get; set; }

		[Outlet]
		NSTextField mCityLabel { get; set; }

		[Outlet]
		NSTextField mStateLabel { get; set; }

		[Outlet]
		NSTextField mCountryLabel { get; set; }

		[Outlet]
		NSTextField mLatitudeLabel { get; set; }

		[Outlet]
		NSTextField mLongitudeLabel { get; set; }

		[Outlet]
		NSTextField mAltitudeLabel { get; set; }

		[Outlet]
		NSTextField mTimeZoneLabel { get; set; }

		[Outlet]
		NSTextField mLinkStatusLabel { get; set; }

		[Outlet]
		NSTextField mSearchPilotNavLabel { get; set; }

		[Outlet]
		NSButton mLinkToAnotherMasterAirportButton { get; set; }

		[Outlet]
		NSPopUpButton mTimeZone { get; set; }

		[Outlet]
		NSButton mUnlinkButton { get; set; }

		[Outlet]
		NSButton mAutoUpdateCheck { get; set; }

		[Outlet]
		WebView wvMasterAirports { get; set; }

		[Outlet]
		NSSearchField searchField { get; set; }

		[Outlet]
		NSTextField mICAOCode { get; set; }

		[Outlet]
		NSTextField mIATACode { get; set; }

		[Outlet]
		NSTextField mFAACode { get; set; }

		[Outlet]
		NSTextField mName { get; set; }

		[Outlet]
		NSTextField mCity { get; set; }

		[Outlet]
		NSTextField mState { get; set; }

		[Outlet]
		NSComboBox mCountry { get; set; }

		[Outlet]
		NSTextField mLatitude { get; set; }

		[Outlet]
		NSTextField mLongitude { get; set; }

		[Outlet]
		NSTextField mAltitude { get; set; }

		/// <summary>
		/// Member order matters: InitPilotNavFields casts loop indexes 0 to kPilotNavRowCount-1 to
		/// this enum, so the count must match the number of members.
		/// </summary>
		public enum PilotNavRows
		{
			LinkStatus,
			AutoUpdate
		}
		;
		/// <summary>
		/// Each value becomes the Tag of its input control, which is how the shared
		/// TextFieldDelegate tells which field changed; InitGeneralFields also walks indexes 0 to
		/// 10, so kGeneralRowCount must stay equal to the 11 members.
		/// </summary>
		public enum GeneralRows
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
			IanaTimeZone
		}
		;
		/// <summary>
		/// Vertical distance, in points, that the name-through-timezone rows shift when the three
		/// code rows are hidden in lat/lon mode.
		/// </summary>
		private const int NON_LAT_LON_FIELDS_HEIGHT            = 90;
		private const int kGeneralRowCount                     = 11;
		private const int kPilotNavRowCount                    = 2;

		private ApplicationData mApplicationData;
		/// <summary>
		/// Records whether that shift is currently applied, so repeated mode clicks never stack
		/// offsets.
		/// </summary>
		private bool mIsFieldsMoved                            = false;
		private IAirportUpdatedReceiver mAirportUpdatedReceiver;
		string mMasterAirportsListFileName                     = "";

		string mSearchString;
		/// <summary>
		/// Cached search result; null means it has not been computed for the current search string
		/// yet.
		/// </summary>
		MasterAirport.ListEntry[] mMasterFilteredElements;

		Airport mAirport;

		string mCountrySearchString;
		AutocompleteCalculator mAutocompleteCalculator;
		string[] mCountryFilteredElements;

		string[] mTimeZoneFilteredElements;

		public IAirportUpdatedReceiver AirportUpdatedReceiver {
			set { mAirportUpdatedReceiver = value; }
		}

		/// <summary>
		/// Null becomes empty, and clearing the cache forces the next MasterFilteredElements read
		/// to search again.
		/// </summary>
		string SearchString {
			set {
				mSearchString = value ?? string.Empty;
				mMasterFilteredElements = null;
			}
		}

		/// <summary>
		/// A search runs only when at least three characters are typed: "KS" leaves the result
		/// null, while "KSF" calls Search, and that result is reused until SearchString is set
		/// again.
		/// </summary>
		MasterAirport.ListEntry[] MasterFilteredElements {
			get {
				if (mMasterFilteredElements == null && !string.IsNullOrEmpty(mSearchString) && mSearchString.Length > 2) {
					mMasterFilteredElements =  MasterAirport.ListEntry.Search(mSearchString);
				}
				return mMasterFilteredElements;
			}
		}

		public Airport Airport {
			get { return mAirport; }
			set { mAirport = value; }
		}

		/// <summary>
		/// Zero means a fresh airport with default values. Any other ID reloads only if it differs
		/// from the current record, so setting 5 twice keeps the same instance and its unsaved
		/// edits. If ReadSafe returns null, it falls back to a fresh airport.
		/// </summary>
		public int AirportId {
			set {
				if (value == 0) {
					mAirport = Airport.New().PopulateDefaultValues();
				} else if (mAirport == null || mAirport.ID != value) {
					mAirport = Airport.ReadSafe(value);
					if (mAirport == null) {
						mAirport = Airport.New().PopulateDefaultValues();
					}
				}
			}
		}

		/// <summary>
		/// Replaces the current record with the airport tied to the given master entry, whether
		/// found or newly created by FindOrCreateForMasterAirportId.
		/// </summary>
		public int MasterAirportId {
			set {
				mAirport = Airport.FindOrCreateForMasterAirportId(value);
			}
		}

		/// <summary>
		/// A record linked to a master airport is read-only in the form; InitGeneralFields disables
		/// every general control when this is true. It requires mAirport to be non-null.
		/// </summary>
		public bool IsReadonly {
			get {
				return mAirport.MasterAirport != 0;
			}
		}

		/// <summary>
		/// Text typed into the country box; clearing the cache makes the next
		/// CountryFilteredElements read ask for new suggestions.
		/// </summary>
		public string CountrySearchString {
			set {
				mCountrySearchString = value ?? string.Empty;
				mCountryFilteredElements = null;
			}
		}

		/// <summary>
		/// Uses whatever calculator mAutocompleteCalculator holds at that moment, which is shared
		/// with the time-zone list; InitContryComboBoxData installs the country variant before
		/// reading this.
		/// </summary>
		string[] CountryFilteredElements {
			get {
				if (mCountryFilteredElements == null) {
					mCountryFilteredElements = mAutocompleteCalculator.GetSuggestions(mCountrySearchString ?? string.Empty);
				}
				return mCountryFilteredElements;
			}
		}

		/// <summary>
		/// Computed once with an empty prefix, which gives the whole list, and kept for the
		/// controller's lifetime.
		/// </summary>
		string[] TimeZoneFilteredElements {
			get {
				if (mTimeZoneFilteredElements == null) {
					mTimeZoneFilteredElements = mAutocompleteCalculator.GetSuggestions(string.Empty);
				}
				return mTimeZoneFilteredElements;
			}
		}

		/// <summary>
		/// Read only by InitWindowControls, so it must be set before the window loads to choose
		/// between the new-airport and edit layouts.
		/// </summary>
		private bool mIsNewAirport;
		public bool IsNewAirport {
			set { mIsNewAirport = value; }
		}

		private TextFieldDelegate mTextFieldDelegate;
		private MasterAirportsListPolicyDelegate mMasterAirportsListPolicyDelegate;

		#region Constructors

		// Called when created from unmanaged code
		public AirportWindowController (IntPtr handle) : base(handle) {
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AirportWindowController (NSCoder coder) : base(coder) {
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public AirportWindowController() : base("AirportWindow") {
			Initialize();
		}

		// Shared initialization code
		void Initialize() {
		}

		#endregion

		/// <summary>
		/// Casts the base window; the XIB's window must be an AirportWindow or this cast throws.
		/// </summary>
		public new AirportWindow Window {
			get {
				return (AirportWindow)base.Window;
			}
		}

		/// <summary>
		/// Order matters. Controllers come first so mTextFieldDelegate exists before
		/// InitWindowControls assigns it. InitMasterAirportPage sets the data source and file name
		/// that LoadMasterAirportsList needs. The time-zone popup is filled inside
		/// InitWindowControls, before LoadAirportData tries to select an item in it.
		/// </summary>
		public override void AwakeFromNib()
		{
			InitWindow();
			InitControllers();
			InitMasterAirportPage();
			InitPolicyDelegate();
			InitWindowControls();
			LoadMasterAirportsList();
			LoadAirportData();
		}

		private void InitWindow()
		{
			Window.BackgroundColor = NSColor.White;
			Window.Title = "Add new airport";
			
			// Routes the window's close button through the save/cancel flow.
			Window.Delegate = new WindowDelegate(this);
		}

		private void InitMasterAirportPage()
		{
			// Supplies TemporaryRootFolder, where the list page is written.
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			mMasterAirportsListFileName = "masterAirportsListPage.html";
		}

		private SaveCancelManager mSaveCancelManager;

		private void InitPolicyDelegate() {
			mMasterAirportsListPolicyDelegate = new MasterAirportsListPolicyDelegate(this);
			// Every navigation inside the list page, including clicks on airport entries, now
			// passes through this delegate.
			wvMasterAirports.PolicyDelegate = mMasterAirportsListPolicyDelegate;
		}

		private void InitControllers()
		{
			// Save, Cancel and the window's close button all end up in this manager, which calls
			// back into CanSave, IsDirty, DoSave and DoCancel below.
			mSaveCancelManager = new SaveCancelManager(this, Window);

			// Each keystroke in the search field regenerates the list, and focus starts in this
			// field.
			searchField.Delegate = new SearchDelegate(this);
			searchField.BecomeFirstResponder();

			mTextFieldDelegate = new TextFieldDelegate(this);
		}

		/// <summary>
		/// Tags each input with its GeneralRows value and connects it to the shared delegate, hooks
		/// up the country, time-zone and unlink handlers, and then sets up the mode buttons for
		/// either a new or an existing airport.
		/// </summary>
		private void InitWindowControls()
		{
			mICAOCode.Tag = (int)GeneralRows.IcaoCode;
			mICAOCode.Delegate = mTextFieldDelegate;

			mIATACode.Tag = (int)GeneralRows.IataCode;
			mIATACode.Delegate = mTextFieldDelegate;

			mFAACode.Tag = (int)GeneralRows.FaaCode;
			mFAACode.Delegate = mTextFieldDelegate;

			mName.Tag = (int)GeneralRows.Name;
			mName.Delegate = mTextFieldDelegate;

			mState.Tag = (int)GeneralRows.State;
			mState.Delegate = mTextFieldDelegate;

			mCity.Tag = (int)GeneralRows.City;
			mCity.Delegate = mTextFieldDelegate;

			mCountry.Tag = (int)GeneralRows.Country;
			mCountry.Delegate = mTextFieldDelegate;
			// A country choice is stored as an ID looked up from the displayed name, not through
			// the delegate's Changed path.
			mCountry.Activated += (sender, e) => mAirport.Country = Country.GetIdForName(mCountry.StringValue);

			InitContryComboBoxData();

			mLatitude.Tag = (int)GeneralRows.Latitude;
			mLatitude.Delegate = mTextFieldDelegate;

			mLongitude.Tag = (int)GeneralRows.Longitude;
			mLongitude.Delegate = mTextFieldDelegate;

			mAltitude.Tag = (int)GeneralRows.Altitude;
			mAltitude.Delegate = mTextFieldDelegate;

			mTimeZone.Tag = (int)GeneralRows.IanaTimeZone;
			// The time zone is stored as the ID that matches the selected item's display title.
			mTimeZone.Activated += (e, i) => mAirport.TZId = IanaTimeZone.GetIdForDisplayName(mTimeZone.SelectedItem.Title);
			InitTimeZonePopUp();

			mUnlinkButton.Hidden = mAirport.MasterAirport == 0 ? true : false;
			mUnlinkButton.Activated += (e, i) => {
				var alert = new NSAlert();
				alert.MessageText = "Do you want to unlink this airport?";
				alert.AddButton("Keep linked");
				alert.AddButton("Unlink");
				alert.AlertStyle = NSAlertStyle.Informational;
				// Shown as a sheet; the choice arrives in alertDidEnd through this selector. "Keep
				// linked" is the first button (1000) and "Unlink" is the second (1001).
				alert.BeginSheet(this.Window, this, new Selector("alertDidEnd:returnCode:contextInfo:"), IntPtr.Zero);
			};

			// Returns to search mode so the user can pick a different master entry.
			mLinkToAnotherMasterAirportButton.Activated += (e, i) => {
				SetVisibilityOfSearchInPilotNav(true);
				SetVisibilityOfGeneralFields(false);
			};

			mLeftPanel.FillColor = NSColor.FromDeviceRgba(0.329F, 0.416F, 0.607F, 1F);

			mPilotNavLogo.Image = ResourceHelper.PilotNavLogo;

			// When editing an existing airport, the two add-mode buttons are hidden and the form
			// is shown at once. The master button gets no click handler here.
			if (!mIsNewAirport) {
				mAddMasterAirportButton.Image = ResourceHelper.EditMasterActive;
				mAddCustomAirportButton.Hidden = true;
				mAddLatLonLocationButton.Hidden = true;
				SetVisibilityOfSearchInPilotNav(false);
				SetVisibilityOfGeneralFields(true);
			} else {
				mAddMasterAirportButton.Image = ResourceHelper.AddMasterActive;
				// A named handler, not a lambda, so alertDidEnd can detach it later.
				mAddMasterAirportButton.Activated += AddMasterAirportButtonClicked;
				mAddCustomAirportButton.Image = ResourceHelper.AddCustomInactive;
				mAddCustomAirportButton.Activated += (e, i) => {
					mAddCustomAirportButton.Image = ResourceHelper.AddCustomActive;
					mAddMasterAirportButton.Image = ResourceHelper.AddMasterInactive;
					mAddLatLonLocationButton.Image = ResourceHelper.AddLatLonLocationInactive;
					SetVisibilityOfSearchInPilotNav(false);
					SetVisibilityOfGeneralFields(true);
					// Custom mode puts back any lat/lon shift, swaps in a fresh default airport
					// and refreshes the form.
					MoveDownLatLonFields();
					AirportId = 0;
					LoadAirportData();
				};
				mAddLatLonLocationButton.Image = ResourceHelper.AddLatLonLocationInactive;
				mAddLatLonLocationButton.Activated += (e, i) => {
					mAddCustomAirportButton.Image = ResourceHelper.AddCustomInactive;
					mAddMasterAirportButton.Image = ResourceHelper.AddMasterInactive;
					mAddLatLonLocationButton.Image = ResourceHelper.AddLatLonLocationActive;
					SetVisibilityOfSearchInPilotNav(false);
					SetVisibilityOfGeneralFields(true);
					// Lat/lon mode hides the three code rows and raises the remaining rows by 90
					// points into the space they leave.
					SetVisibilityNonLatLonFields(false);
					MoveUpLatLonFields();
					AirportId = 0;
					LoadAirportData();
				};

				// A new airport starts in search mode with the form hidden.
				SetVisibilityOfSearchInPilotNav(true);
				SetVisibilityOfGeneralFields(false);
			}
		}

		[Export("alertDidEnd:returnCode:contextInfo:")]
		public void alertDidEnd(NSAlert alert, int returnCode, NSObject contextInfo)
		{
			// 1001 is the second button, "Unlink". The record loses its master link and
			// auto-update, the master button stops reopening the search, and LoadAirportData runs
			// again so the fields become editable now that IsReadonly is false.
			if (returnCode == 1001) {
				mAirport.MasterAirport = 0;
				mAirport.DontAutoUpdate = true;
				mUnlinkButton.Hidden = true;
				mAddMasterAirportButton.Image = ResourceHelper.EditMasterActive;
				mAddMasterAirportButton.Activated -= AddMasterAirportButtonClicked;
				mAddCustomAirportButton.Hidden = true;
				LoadAirportData();
			}
		}

		private void InitContryComboBoxData()
		{
			// Replaces the shared calculator with the country variant and refills the combo box
			// from suggestions for the current typed text.
			mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.ContriesAlphabetical2);
			mCountry.RemoveAll();
			for (int i = 0; i < CountryFilteredElements.Length; i++) {
				mCountry.Add(new NSString(CountryFilteredElements[i]));
			}
		}

		private void InitTimeZonePopUp()
		{
			// Replaces the shared calculator with the time-zone variant; the popup gets the full
			// list.
			mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.Timezones);
			mTimeZone.RemoveAllItems();
			for (int i = 0; i < TimeZoneFilteredElements.Length; i++) {
				mTimeZone.AddItem(TimeZoneFilteredElements[i]);
			}
		}

		private void LoadMasterAirportsList()
		{
			// The flag is true when fewer than three characters are typed, which is the same
			// threshold at which MasterFilteredElements stays null. The page is written to disk
			// and then loaded by file URL; if building the request throws, a null request is
			// passed on.
			WriteHtmlContent(MasterAirportsListGenarator.GetMasterAirportsList(MasterFilteredElements, mSearchString == null ? true : mSearchString.Length <= 2));
			NSUrlRequest rUrlRequest = null;
			try
			{
				rUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mMasterAirportsListFileName));
			}
			catch (Exception)
			{
				rUrlRequest = null;
			}
			wvMasterAirports.MainFrame.LoadRequest(rUrlRequest);
		}

		private void WriteHtmlContent(string pContent)
		{
			// Overwrites the same UTF-8 file on every search.
			File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mMasterAirportsListFileName, pContent, Encoding.UTF8);
		}

		/// <summary>
		/// Walks each GeneralRows value, shows the model's value in the matching control and
		/// enables it only for unlinked records. Country is shown by name and the time zone is
		/// selected by display name.
		/// </summary>
		void InitGeneralFields()
		{
			for (int i = 0; i < kGeneralRowCount; ++i) {
				switch ((GeneralRows)i) {
					case GeneralRows.IcaoCode:
						mICAOCode.StringValue = mAirport.IcaoCode;
						mICAOCode.Enabled = !IsReadonly;
						break;
					case GeneralRows.IataCode:
						mIATACode.StringValue = mAirport.IataCode;
						mIATACode.Enabled = !IsReadonly;
						break;
					case GeneralRows.FaaCode:
						mFAACode.StringValue = mAirport.FaaCode;
						mFAACode.Enabled = !IsReadonly;
						break;
					case GeneralRows.Name:
						mName.StringValue = mAirport.Name;
						mName.Enabled = !IsReadonly;
						break;
					case GeneralRows.City:
						mCity.StringValue = mAirport.City;
						mCity.Enabled = !IsReadonly;
						break;
					case GeneralRows.State:
						mState.StringValue = mAirport.State;
						mState.Enabled = !IsReadonly;
						break;
					case GeneralRows.Country:
						mCountry.StringValue = Country.GetNameForId(mAirport.Country);
						mCountry.Enabled = !IsReadonly;
						break;
					case GeneralRows.Latitude:
						mLatitude.StringValue = mAirport.LatitudeString;
						mLatitude.Enabled = !IsReadonly;
						break;
					case GeneralRows.Longitude:
						mLongitude.StringValue = mAirport.LongitudeString;
						mLongitude.Enabled = !IsReadonly;
						break;
					case GeneralRows.Altitude:
						mAltitude.StringValue = mAirport.AltitudeString;
						mAltitude.Enabled = !IsReadonly;
						break;
					case GeneralRows.IanaTimeZone:
						string rDisplayName = IanaTimeZone.GetDisplayNameForId(mAirport.TZId);
						mTimeZone.SelectItem(rDisplayName);
						mTimeZone.Enabled = !IsReadonly;
						break;
				}
			}
		}

		/// <summary>
		/// The relink button and the auto-update checkbox appear only for linked records; the
		/// checkbox is On when DontAutoUpdate is false.
		/// </summary>
		void InitPilotNavFields()
		{
			for (int i = 0; i < kPilotNavRowCount; ++i) {
				switch ((PilotNavRows)i) {
					case PilotNavRows.LinkStatus:
						mLinkToAnotherMasterAirportButton.Hidden = mAirport.MasterAirport == 0;
						break;
					case PilotNavRows.AutoUpdate:
						mAutoUpdateCheck.State = !mAirport.DontAutoUpdate ? NSCellStateValue.On : NSCellStateValue.Off;
						mAutoUpdateCheck.Hidden = mAirport.MasterAirport == 0;
						break;
				}
			}
		}

		/// <summary>
		/// Pushes the whole model back into the controls; it is called after every change that
		/// replaces or edits mAirport outside the text delegate.
		/// </summary>
		private void LoadAirportData()
		{
			InitGeneralFields();
			InitPilotNavFields();
		}

		private void SetVisibilityOfSearchInPilotNav(bool pVisible)
		{
			searchField.Hidden = !pVisible;
			wvMasterAirports.Hidden = !pVisible;
			mSearchPilotNavLabel.Hidden = !pVisible;
		}

		/// <summary>
		/// Save and Cancel are hidden along with the form, so saving is only possible in form mode.
		/// </summary>
		private void SetVisibilityOfGeneralFields(bool pVisible)
		{
			mICAOCode.Hidden = !pVisible;
			mICAOCodeLabel.Hidden = !pVisible;

			mIATACode.Hidden = !pVisible;
			mIATACodeLabel.Hidden = !pVisible;

			mFAACode.Hidden = !pVisible;
			mFAACodeLabel.Hidden = !pVisible;

			mName.Hidden = !pVisible;
			mNameLabel.Hidden = !pVisible;

			mCity.Hidden = !pVisible;
			mCityLabel.Hidden = !pVisible;

			mState.Hidden = !pVisible;
			mStateLabel.Hidden = !pVisible;

			mCountry.Hidden = !pVisible;
			mCountryLabel.Hidden = !pVisible;

			mLatitude.Hidden = !pVisible;
			mLatitudeLabel.Hidden = !pVisible;

			mLongitude.Hidden = !pVisible;
			mLongitudeLabel.Hidden = !pVisible;

			mAltitude.Hidden = !pVisible;
			mAltitudeLabel.Hidden = !pVisible;

			mTimeZone.Hidden = !pVisible;
			mTimeZoneLabel.Hidden = !pVisible;

			mSaveButton.Hidden = !pVisible;
			mCancelButton.Hidden = !pVisible;
		}

		/// <summary>
		/// Hides only the three code rows, leaving the name-through-timezone rows for
		/// MoveLatLonFields to shift.
		/// </summary>
		private void SetVisibilityNonLatLonFields(bool pVisible)
		{
			mICAOCode.Hidden = !pVisible;
			mICAOCodeLabel.Hidden = !pVisible;

			mIATACode.Hidden = !pVisible;
			mIATACodeLabel.Hidden = !pVisible;

			mFAACode.Hidden = !pVisible;
			mFAACodeLabel.Hidden = !pVisible;
		}

		/// <summary>
		/// Shifts each row and its label vertically by pMoveValue; a positive value raises them in
		/// AppKit's default unflipped coordinates.
		/// </summary>
		private void MoveLatLonFields(int pMoveValue)
		{
			mName.Frame = new RectangleF(mName.Frame.X, mName.Frame.Y + pMoveValue, mName.Frame.Width, mName.Frame.Height);
			mNameLabel.Frame = new RectangleF(mNameLabel.Frame.X, mNameLabel.Frame.Y + pMoveValue, mNameLabel.Frame.Width, mNameLabel.Frame.Height);

			mCity.Frame = new RectangleF(mCity.Frame.X, mCity.Frame.Y + pMoveValue, mCity.Frame.Width, mCity.Frame.Height);
			mCityLabel.Frame = new RectangleF(mCityLabel.Frame.X, mCityLabel.Frame.Y + pMoveValue, mCityLabel.Frame.Width, mCityLabel.Frame.Height);

			mState.Frame = new RectangleF(mState.Frame.X, mState.Frame.Y + pMoveValue, mState.Frame.Width, mState.Frame.Height);
			mStateLabel.Frame = new RectangleF(mStateLabel.Frame.X, mStateLabel.Frame.Y + pMoveValue, mStateLabel.Frame.Width, mStateLabel.Frame.Height);

			mCountry.Frame = new RectangleF(mCountry.Frame.X, mCountry.Frame.Y + pMoveValue, mCountry.Frame.Width, mCountry.Frame.Height);
			mCountryLabel.Frame = new RectangleF(mCountryLabel.Frame.X, mCountryLabel.Frame.Y + pMoveValue, mCountryLabel.Frame.Width, mCountryLabel.Frame.Height);

			mLatitude.Frame = new RectangleF(mLatitude.Frame.X, mLatitude.Frame.Y + pMoveValue, mLatitude.Frame.Width, mLatitude.Frame.Height);
			mLatitudeLabel.Frame = new RectangleF(mLatitudeLabel.Frame.X, mLatitudeLabel.Frame.Y + pMoveValue, mLatitudeLabel.Frame.Width, mLatitudeLabel.Frame.Height);

			mLongitude.Frame = new RectangleF(mLongitude.Frame.X, mLongitude.Frame.Y + pMoveValue, mLongitude.Frame.Width, mLongitude.Frame.Height);
			mLongitudeLabel.Frame = new RectangleF(mLongitudeLabel.Frame.X, mLongitudeLabel.Frame.Y + pMoveValue, mLongitudeLabel.Frame.Width, mLongitudeLabel.Frame.Height);

			mAltitude.Frame = new RectangleF(mAltitude.Frame.X, mAltitude.Frame.Y + pMoveValue, mAltitude.Frame.Width, mAltitude.Frame.Height);
			mAltitudeLabel.Frame = new RectangleF(mAltitudeLabel.Frame.X, mAltitudeLabel.Frame.Y + pMoveValue, mAltitudeLabel.Frame.Width, mAltitudeLabel.Frame.Height);

			mTimeZone.Frame = new RectangleF(mTimeZone.Frame.X, mTimeZone.Frame.Y + pMoveValue, mTimeZone.Frame.Width, mTimeZone.Frame.Height);
			mTimeZoneLabel.Frame = new RectangleF(mTimeZoneLabel.Frame.X, mTimeZoneLabel.Frame.Y + pMoveValue, mTimeZoneLabel.Frame.Width, mTimeZoneLabel.Frame.Height);
		}

		private void MoveUpLatLonFields()
		{
			// Clicking lat/lon twice still shifts by only 90 once; custom or master mode then
			// undoes it with -90.
			if (!mIsFieldsMoved) {
				MoveLatLonFields(NON_LAT_LON_FIELDS_HEIGHT);
			}
			mIsFieldsMoved = true;
		}

		private void MoveDownLatLonFields()
		{
			if (mIsFieldsMoved) {
				MoveLatLonFields(-NON_LAT_LON_FIELDS_HEIGHT);
			}
			mIsFieldsMoved = false;
		}

		/// <summary>
		/// One instance serves every general input; the sender's Tag selects the rule to apply.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate
		{
			private AirportWindowController mAirportWindowController;
			private Regex mRxPosFloatInputValidation;
			private Regex mRxFloatInputValidation;

			public TextFieldDelegate(AirportWindowController pAirportWindowController)
			{
				mAirportWindowController = pAirportWindowController;
				// The positive pattern accepts digits with at most one comma or dot, and the other
				// also allows a leading minus. Both match empty text. "-12.5" passes only the
				// signed pattern, and "1.2.3" passes neither.
				mRxPosFloatInputValidation = new Regex(@"^\d*[,.]?\d*$");
				mRxFloatInputValidation = new Regex(@"^\-?\d*[,.]?\d*$");
			}

			public override void EditingEnded(NSNotification notification)
			{
				// When editing ends, the form is refreshed from the model, so the field shows the
				// value as the model formats it.
				mAirportWindowController.LoadAirportData();
			}

			/// <summary>
			/// Runs on every keystroke. Code and text fields get length limits, while latitude,
			/// longitude and altitude get pattern checks that set both flags. Country only
			/// refreshes its suggestions here.
			/// </summary>
			public override void Changed(NSNotification notification)
			{
				bool rIsValid = true;
				bool rMaxLengthValid = true;
				var rViewElement = (NSTextField)notification.Object;
				var rFieldText = rViewElement.StringValue;

				switch ((GeneralRows)rViewElement.Tag) {
					case GeneralRows.IcaoCode:
						rMaxLengthValid = rFieldText.Length <= 4;
						break;
					case GeneralRows.IataCode:
						rMaxLengthValid = rFieldText.Length <= 5;
						break;
					case GeneralRows.FaaCode:
						rMaxLengthValid = rFieldText.Length <= 4;
						break;
					case GeneralRows.Name:
						rMaxLengthValid = rFieldText.Length <= 100;
						break;
					case GeneralRows.City:
						rMaxLengthValid = rFieldText.Length <= 30;
						break;
					case GeneralRows.Country:
						mAirportWindowController.CountrySearchString = rFieldText;
						mAirportWindowController.InitContryComboBoxData();
						break;
					case GeneralRows.State:
						rMaxLengthValid = rFieldText.Length <= 20;
						break;
					case GeneralRows.Latitude:
						bool rRxValidLatitude = rFieldText.Length == 0 || mRxFloatInputValidation.IsMatch(rFieldText);
						rMaxLengthValid = rRxValidLatitude;
						rIsValid = rRxValidLatitude;
						break;
					case GeneralRows.Longitude:
						bool rRxValidLongitude = rFieldText.Length == 0 || mRxFloatInputValidation.IsMatch(rFieldText);
						rMaxLengthValid = rRxValidLongitude;
						rIsValid = rRxValidLongitude;
						break;
					case GeneralRows.Altitude:
						bool rRxValidAltitude = rFieldText.Length == 0 || mRxPosFloatInputValidation.IsMatch(rFieldText);
						rMaxLengthValid = rRxValidAltitude;
						rIsValid = rRxValidAltitude;
						break;
				}

				// If the check fails, the model is not touched. On a pattern failure the field's
				// text is assigned back to itself. On a length overflow the last character is
				// dropped, so typing "KSFOX" as an ICAO code leaves "KSFO".
				if (!rMaxLengthValid) {
					if (!rIsValid) {
						rViewElement.StringValue = rViewElement.StringValue;
					} else {
						rViewElement.StringValue = rViewElement.StringValue.Remove(rViewElement.StringValue.Length - 1);
					}
				} else {
					// Accepted text goes straight into the model; country and time zone are stored
					// by their own Activated handlers.
					switch ((GeneralRows)rViewElement.Tag) {
						case GeneralRows.IcaoCode:
							mAirportWindowController.mAirport.IcaoCode = rFieldText;
							break;
						case GeneralRows.IataCode:
							mAirportWindowController.mAirport.IataCode = rFieldText;
							break;
						case GeneralRows.FaaCode:
							mAirportWindowController.mAirport.FaaCode = rFieldText;
							break;
						case GeneralRows.Name:
							mAirportWindowController.mAirport.Name = rFieldText;
							break;
						case GeneralRows.City:
							mAirportWindowController.mAirport.City = rFieldText;
							break;
						case GeneralRows.State:
							mAirportWindowController.mAirport.State = rFieldText;
							break;
						case GeneralRows.Latitude:
							mAirportWindowController.mAirport.LatitudeString = rFieldText;
							break;
						case GeneralRows.Longitude:
							mAirportWindowController.mAirport.LongitudeString = rFieldText;
							break;
						case GeneralRows.Altitude:
							mAirportWindowController.mAirport.AltitudeString = rFieldText;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Each change in the search field updates the search string and regenerates the list page.
		/// </summary>
		public class SearchDelegate : NSTextFieldDelegate {
			private AirportWindowController mAirportWindowController;

			public SearchDelegate (AirportWindowController pAirportWindowController) {
				mAirportWindowController = pAirportWindowController;
			}

			public override void Changed (NSNotification notification)
			{
				var rSearchField = (NSSearchField)notification.Object;
				mAirportWindowController.SearchString = rSearchField.StringValue;
				mAirportWindowController.LoadMasterAirportsList();
			}
		}

		/// <summary>
		/// Checks every navigation request from the list page; a query whose ACTION is ADDAIRPORT
		/// links the record to AIRPORTID and switches to the form.
		/// </summary>
		public class MasterAirportsListPolicyDelegate : WebPolicyDelegate
		{
			private AirportWindowController mAirportWindowController;

			public MasterAirportsListPolicyDelegate(AirportWindowController pAirportWindowController)
			{
				mAirportWindowController = pAirportWindowController;
			}

			public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string, string> rUrlParameters = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);

				if (rUrlParameters.Count > 0 && rUrlParameters["ACTION"].Equals("ADDAIRPORT")) {
					mAirportWindowController.SetVisibilityOfSearchInPilotNav(false);
					mAirportWindowController.SetVisibilityOfGeneralFields(true);
					mAirportWindowController.MasterAirportId = int.Parse(rUrlParameters["AIRPORTID"]);
					mAirportWindowController.LoadAirportData();
				}

				// The navigation is allowed whether or not it was an airport selection.
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Sends the Objective-C "use" message straight to the decision listener to let the
			/// navigation go ahead; a null token throws.
			/// </summary>
			public void DecisionUse(NSObject decisionToken)
			{
				if (decisionToken == null)
					throw new ArgumentNullException("token");

				Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
			}
		}

		public class WindowDelegate : NSWindowDelegate
		{
			private AirportWindowController mAirportWindowController;
			
			public WindowDelegate(AirportWindowController pAirportWindowController)
			{
				mAirportWindowController = pAirportWindowController;
			}

			/// <summary>
			/// Always refuses the direct close; closing goes through TryCancel, which can end in
			/// DoCancel.
			/// </summary>
			public override bool WindowShouldClose(NSObject sender)
			{
				mAirportWindowController.mSaveCancelManager.TryCancel();
				return false;
			}

			/// <summary>
			/// Ends the current modal session. If a parent modal window is stacked, it pops that
			/// window, hides this one and restarts modal for the parent.
			/// </summary>
			public override void WillClose(NSNotification notification)
			{
				NSApplication.SharedApplication.StopModal();
				if (AppDelegate.SharedDelegate.ModalWindows.Count > 0) {
					NSWindow rParentWindow = AppDelegate.SharedDelegate.ModalWindows.Pop();
					mAirportWindowController.Window.OrderOut(this);
					WindowHelper.RunModalSessionForWindow(rParentWindow);
				}
			}
		}

		[Action("SaveButtonClicked:")]
		private void SaveButtonClicked(NSObject sender)
		{
			mSaveCancelManager.TrySave();
		}

		[Action("CancelButtonClicked:")]
		private void CancelButtonClicked(NSObject sender)
		{
			mSaveCancelManager.TryCancel();
		}

		[Action("AutoUpdateButtonClicked:")]
		private void AutoUpdateButtonClicked(NSObject sender) {
			var rButton = (NSButton)sender;
			// Flips the flag and advances the checkbox; LoadAirportData then sets the checkbox
			// from the model again.
			mAirport.DontAutoUpdate = !mAirport.DontAutoUpdate;
			rButton.SetNextState();
			LoadAirportData();
		}

		/// <summary>
		/// Returns to search mode and undoes any lat/lon shift; the current airport record is kept.
		/// </summary>
		public void AddMasterAirportButtonClicked(object sender, EventArgs e) {
			mAddMasterAirportButton.Image = ResourceHelper.AddMasterActive;
			mAddCustomAirportButton.Image = ResourceHelper.AddCustomInactive;
			mAddLatLonLocationButton.Image = ResourceHelper.AddLatLonLocationInactive;
			SetVisibilityOfSearchInPilotNav(true);
			SetVisibilityOfGeneralFields(false);
			MoveDownLatLonFields();
		}

		/// <summary>
		/// Returns a message when ICAO, IATA, FAA and Name are all empty strings, and an empty
		/// string when saving may go ahead; a null airport passes.
		/// </summary>
		public string CanSave()
		{
			if (mAirport != null &&
				mAirport.IcaoCode == string.Empty &&
				mAirport.IataCode == string.Empty &&
				mAirport.FaaCode == string.Empty &&
				mAirport.Name == string.Empty) {
				return "Please specify at least one of the following:  ICAO Code, IATA Code, FAA Code, or Name";
			}
			return string.Empty;
		}

		/// <summary>
		/// The receiver gets mAirport.ID as read after Save, then the window closes.
		/// </summary>
		public void DoSave()
		{
			mAirport.Save();
			if (mAirportUpdatedReceiver != null) {
				mAirportUpdatedReceiver.AirportUpdated(mAirport.ID);
			}
			Close();
		}

		public bool IsDirty()
		{
			return mAirport != null && mAirport.IsDirty;
		}

		public void DoCancel()
		{
			Close();
		}

		/// <summary>
		/// Disposes each outlet's native wrapper and nulls the property, so later access sees null
		/// and not a released object.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (mAddLatLonLocationButton != null) {
				mAddLatLonLocationButton.Dispose();
				mAddLatLonLocationButton = null;
			}

			if (mAddMasterAirportButton != null) {
				mAddMasterAirportButton.Dispose();
				mAddMasterAirportButton = null;
			}

			if (mAddCustomAirportButton != null) {
				mAddCustomAirportButton.Dispose();
				mAddCustomAirportButton = null;
			}

			if (mPilotNavLogo != null) {
				mPilotNavLogo.Dispose();
				mPilotNavLogo = null;
			}

			if (mLeftPanel != null) {
				mLeftPanel.Dispose();
				mLeftPanel = null;
			}

			if (mSaveButton != null) {
				mSaveButton.Dispose();
				mSaveButton = null;
			}

			if (mCancelButton != null) {
				mCancelButton.Dispose();
				mCancelButton = null;
			}

			if (mFAACodeLabel != null) {
				mFAACodeLabel.Dispose();
				mFAACodeLabel = null;
			}

			if (mICAOCodeLabel != null) {
				mICAOCodeLabel.Dispose();
				mICAOCodeLabel = null;
			}

			if (mIATACodeLabel != null) {
				mIATACodeLabel.Dispose();
				mIATACodeLabel = null;
			}

			if (mNameLabel != null) {
				mNameLabel.Dispose();
				mNameLabel = null;
			}

			if (mCityLabel != null) {
				mCityLabel.Dispose();
				mCityLabel = null;
			}

			if (mStateLabel != null) {
				mStateLabel.Dispose();
				mStateLabel = null;
			}

			if (mCountryLabel != null) {
				mCountryLabel.Dispose();
				mCountryLabel = null;
			}

			if (mLatitudeLabel != null) {
				mLatitudeLabel.Dispose();
				mLatitudeLabel = null;
			}

			if (mLongitudeLabel != null) {
				mLongitudeLabel.Dispose();
				mLongitudeLabel = null;
			}

			if (mAltitudeLabel != null) {
				mAltitudeLabel.Dispose();
				mAltitudeLabel = null;
			}

			if (mTimeZoneLabel != null) {
				mTimeZoneLabel.Dispose();
				mTimeZoneLabel = null;
			}

			if (mLinkStatusLabel != null) {
				mLinkStatusLabel.Dispose();
				mLinkStatusLabel = null;
			}

			if (mSearchPilotNavLabel != null) {
				mSearchPilotNavLabel.Dispose();
				mSearchPilotNavLabel = null;
			}

			if (mLinkToAnotherMasterAirportButton != null) {
				mLinkToAnotherMasterAirportButton.Dispose();
				mLinkToAnotherMasterAirportButton = null;
			}

			if (mTimeZone != null) {
				mTimeZone.Dispose();
				mTimeZone = null;
			}

			if (mUnlinkButton != null) {
				mUnlinkButton.Dispose();
				mUnlinkButton = null;
			}

			if (mAutoUpdateCheck != null) {
				mAutoUpdateCheck.Dispose();
				mAutoUpdateCheck = null;
			}

			if (wvMasterAirports != null) {
				wvMasterAirports.Dispose();
				wvMasterAirports = null;
			}

			if (searchField != null) {
				searchField.Dispose();
				searchField = null;
			}

			if (mICAOCode != null) {
				mICAOCode.Dispose();
				mICAOCode = null;
			}

			if (mIATACode != null) {
				mIATACode.Dispose();
				mIATACode = null;
			}

			if (mFAACode != null) {
				mFAACode.Dispose();
				mFAACode = null;
			}

			if (mName != null) {
				mName.Dispose();
				mName = null;
			}

			if (mCity != null) {
				mCity.Dispose();
				mCity = null;
			}

			if (mState != null) {
				mState.Dispose();
				mState = null;
			}

			if (mCountry != null) {
				mCountry.Dispose();
				mCountry = null;
			}

			if (mLatitude != null) {
				mLatitude.Dispose();
				mLatitude = null;
			}

			if (mLongitude != null) {
				mLongitude.Dispose();
				mLongitude = null;
			}

			if (mAltitude != null) {
				mAltitude.Dispose();
				mAltitude = null;
			}
		}
	}
}
