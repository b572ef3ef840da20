/*
 * Lets a user edit one aircraft record (registration, aircraft type, airline, weight) and choose
 * which characteristic field names are assigned to it. AwakeFromNib builds the helpers and
 * validator and then fills the controls from mAircraft, so the window controller and the aircraft
 * (through Aircraft or AircraftId) must be set before the view loads. Text field edits go through
 * the nested TextFieldDelegate straight into the aircraft object. Two tables share mSection and
 * mListOfFieldNames: picking a section in the header table switches the checkbox table, and
 * ticking boxes edits the list. Save and cancel go through SaveCancelManager, which calls back
 * into CanSave, DoSave and DoCancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.View;
using System.IO;
using Vici.CoolStorage;
using TinyIoC;
using MonoMac.WebKit;
using System.Threading;
using Dallatix.Core;
using System.Text.RegularExpressions;

namespace Dallatix
{
    [Register("AircraftViewController")]
    public class AircraftViewController : NSViewController, ISaveCancelManageable, IAircraftCharacteristicValidationUpdatedReceiver, IAircraftTypeSelectedReceiver, IWindowCloseBehavior
    {  
        /// <summary>
        /// Must equal the number of GeneralRows members (four) because InitGeneralFields loops from
        /// 0 to this count and casts each index to GeneralRows.
        /// </summary>
        private const int kGeneralRowCount = 4;

        /// <summary>
        /// Values double as the Tag of each general input control, so TextFieldDelegate.Changed can
        /// tell which field fired by casting the sender's Tag back to this enum.
        /// </summary>
        public enum GeneralRows
        {
            Registration = 0,
            /// <summary>
            /// Value 1; no text field is tagged with it, because the aircraft type is chosen
            /// through a button and the type list view.
            /// </summary>
            AircraftType,
            Airline,
            Weight
        }

        private ApplicationData mApplicationData;
		private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
        private IAircraftUpdatedReceiver mAircraftUpdatedReceiver;
        private Aircraft mAircraft;
        private bool mIsDirty;
        /// <summary>
        /// Working set of characteristic field names assigned to the aircraft; the checkbox table
        /// reads and edits it, and DoSave writes it back to the configuration.
        /// </summary>
        private List<string> mListOfFieldNames;
        private string mAirlineSearchString;
        private AutocompleteCalculator mAutocompleteCalculator;
        /// <summary>
        /// Cached autocomplete result for mAirlineSearchString; null means stale, and
        /// FilteredElements rebuilds it on next read.
        /// </summary>
        private string[] mFilteredElements;
        /// <summary>
        /// Index of the section selected in the header table; both characteristic table classes
        /// index SectionFieldNameFlatList with it, so it must stay within the bounds of Sections.
        /// </summary>
        private int mSection;
        private AircraftWindowController mAircraftWindowController;
        /// <summary>
        /// Set to true in InitViewsComponents; when false, InitValidationWarningImage skips
        /// validation and keeps the diagnosis button hidden.
        /// </summary>
        private bool mShouldValidateCharacteristics;
        private string mTypeChatacteristicsFileName = "";
        private AircraftTypeListViewController mAircraftTypeListViewController;

        private TextFieldDelegate mTextFieldDelegate;
        private TableViewDelegate mTableViewDelegate;
        private TableDataSource mTableDataSource;
        private CharacteristicTableViewDelegate mCharacteristicTableViewDelegate;
        private CharacteristicsDataSource mCharacteristicsDataSource;

        private int lastAircraftTypeSelectedTag;
		private SaveCancelManager mSaveCancelManager;
		private AircraftCharacteristicValidator mAircraftCharacteristicValidator;

        #region Constructors

        // Called when created from unmanaged code
        public AircraftViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AircraftViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        // Call to load from the XIB/NIB file
        public AircraftViewController () : base ("AircraftView", NSBundle.MainBundle)
        {
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        public IAircraftUpdatedReceiver AircraftUpdatedReceiver {
            set {
                mAircraftUpdatedReceiver = value;
            }
        }

        public Aircraft Aircraft {
            get {
                return mAircraft;
            }
            set {
                this.mAircraft = value;
            }
        }

        /// <summary>
        /// Write-only selector: 0 creates a fresh aircraft with default values, an ID equal to the
        /// current aircraft's ID leaves the loaded object untouched, and any other ID is read from
        /// storage, falling back to a fresh default aircraft when no row is found.
        /// </summary>
        public int AircraftId {
            set {
                if (value == 0) {
                    mAircraft = CSObject<Aircraft>.New().PopulateDefaultValues();
                } else if (mAircraft == null || mAircraft.ID != value) {
                    mAircraft = CSObject<Aircraft, int>.ReadSafe(value);
                    if (mAircraft == null) {
                        mAircraft = CSObject<Aircraft>.New().PopulateDefaultValues();
                    }
                }
            }
        }

        /// <summary>
        /// Getter returns a new array each time, so callers cannot change the list through it; the
        /// setter copies the input and clears mIsDirty because a freshly loaded list has no unsaved
        /// changes.
        /// </summary>
        public string[] ArrayOfFieldNames {
            get {
                return mListOfFieldNames.ToArray();
            }
            set {
                mListOfFieldNames = new List<string>(value);
                mIsDirty = false;
            }
        }

        /// <summary>
        /// Null is stored as an empty string, and the cached suggestions are dropped so the next
        /// FilteredElements read queries the calculator with the new text.
        /// </summary>
        public string AirlineSearchString {
            set {
                mAirlineSearchString = value ?? string.Empty;
                mFilteredElements = null;
            }
        }

        /// <summary>
        /// Lazily computed: the calculator runs only on the first read after the search string
        /// changes, so InitAirlineComboBoxData's repeated reads in its loop reuse one result.
        /// </summary>
        private string[] FilteredElements {
            get {
                if (mFilteredElements == null) {
                    mFilteredElements = mAutocompleteCalculator.GetSuggestions (mAirlineSearchString ?? string.Empty, 0);
                }
                return mFilteredElements;
            }
        }

        public AircraftWindowController AircraftWindowController {
            set {
                mAircraftWindowController = value;
            }
            get {
                return mAircraftWindowController;
            }
        }

        //strongly typed view accessor
        public new AircraftView View {
            get {
                return (AircraftView)base.View;
            }
        }
        
        /// <summary>
        /// Step order matters: InitViewsComponents creates the delegate and autocomplete calculator
        /// that InitWindowControls and InitAirlineComboBoxData use, and InitValidator must run
        /// before LoadAircraftData because InitCharacteristicList refreshes the diagnosis button
        /// through the validator.
        /// </summary>
        public override void AwakeFromNib ()
        {
            mTypeChatacteristicsFileName = "charactericticsTablePage.html";

            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData> ();

            InitViewsComponents ();

            InitValidator ();
            
            InitWindowControls ();
            
            InitAirlineComboBoxData ();
            
            LoadAircraftData ();
        }

        #region General methods

		/// <summary>
		/// Needs mAircraftWindowController to be set already, since its Window is handed to
		/// SaveCancelManager; the TextFieldDelegate also captures the mAircraft instance current at
		/// this point.
		/// </summary>
		private void InitViewsComponents()
		{
			this.mTextFieldDelegate = new TextFieldDelegate(this);
			mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
			this.mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.AIRCRAFT_TYPE | AutocompleteCalculator.Variants.AIRLINE, "AIRLINE");
			this.mSection = 0;
			this.mSaveCancelManager = new SaveCancelManager(this, mAircraftWindowController.Window);
			this.mDiagnosisButton.Image = ResourceHelper.SmallAircraftErrorDiagnosis;
            this.mShouldValidateCharacteristics = true;
		}

        private void InitWindowControls ()
        {
            mRegistration.Tag = (int)GeneralRows.Registration;
            mRegistration.Delegate = mTextFieldDelegate;

            mAirline.Tag = (int)GeneralRows.Airline;
            mAirline.Delegate = mTextFieldDelegate;
            // Activated fires when the user picks or confirms a combo box entry, so the airline is
            // also stored here, not only on each keystroke in TextFieldDelegate.Changed.
            mAirline.Activated += delegate {
                mAircraft.Airline = TextLookup.GetForString(mAirline.StringValue);
            };

            mWeight.Tag = (int)GeneralRows.Weight;
            mWeight.Delegate = mTextFieldDelegate;
        }
        
        /// <summary>
        /// Rebuilds the combo box list from scratch with the current suggestions; it is called on
        /// load and again after each keystroke in the airline field.
        /// </summary>
        private void InitAirlineComboBoxData ()
        {
            mAirline.RemoveAll ();
            for (int i = 0; i < FilteredElements.Length; i++) {
                mAirline.Add (new NSString (FilteredElements [i]));
            }
        }

        /// <summary>
        /// Copies model values into the controls. The airline is filled only when an aircraft type
        /// is set; otherwise the combo box keeps whatever text it has.
        /// </summary>
        private void InitGeneralFields ()
        {
            for (int i = 0; i < kGeneralRowCount; i++) {
                switch ((GeneralRows)i) {
                    case GeneralRows.Registration:
                        mRegistration.StringValue = mAircraft.Registration;
                        break;
                    case GeneralRows.AircraftType:
                        // FormattedManufacturerModel is read only when AircraftType is non-null; a
                        // missing type shows the placeholder title instead.
                        mAircraftType.Title = (mAircraft.AircraftType != null ? mAircraft.FormattedManufacturerModel : "<no aircraft type>");
                        break;
                    case GeneralRows.Airline:
                        if (mAircraft.AircraftType != null) {
                            mAirline.StringValue = (mAircraft.Airline != null ? mAircraft.Airline.Value : string.Empty);
                        }
                        break;
                    case GeneralRows.Weight:
                        mWeight.StringValue = mAircraft.Weight.ToString();
                        break;
                }
            }
        }
        
        /// <summary>
        /// The characteristic list must load before the tables get their data sources, because the
        /// checkbox data source reads mListOfFieldNames.
        /// </summary>
        private void LoadAircraftData ()
        {
            InitGeneralFields ();
            InitCharacteristicList ();
            InitCharacteristicsTable ();
        }

		/// <summary>
		/// New delegate and data source objects are created and attached on every call, so each
		/// reload (for example from FieldChanged) replaces the previous ones.
		/// </summary>
		private void InitCharacteristicsTable ()
		{
			this.mTableViewDelegate	= new TableViewDelegate (this);
			tblHeaderAircraftTypes.Delegate = this.mTableViewDelegate;
			this.mTableDataSource = new TableDataSource (this);
			tblHeaderAircraftTypes.DataSource = this.mTableDataSource;
			this.mCharacteristicTableViewDelegate = new CharacteristicTableViewDelegate (this);
			tblCharacteristics.Delegate = this.mCharacteristicTableViewDelegate;
			this.mCharacteristicsDataSource = new CharacteristicsDataSource (this);
			tblCharacteristics.DataSource = this.mCharacteristicsDataSource;
		}
        
        private void InitCharacteristicList ()
        {
            // Going through the ArrayOfFieldNames setter copies the list and resets mIsDirty, so
            // reloading discards unsaved checkbox changes.
            ArrayOfFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft (this.mAircraft);
			this.InitValidationWarningImage ();
        }

        /// <summary>
        /// Writes the content as UTF-8 into the temporary root folder under
        /// mTypeChatacteristicsFileName; File.WriteAllText replaces any existing file of that name.
        /// </summary>
        private void WriteHtmlContent (string pContent)
        {
            File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mTypeChatacteristicsFileName, pContent, Encoding.UTF8);
        }

        #endregion

        #region Actions

        [Action ("SaveButtonClicked:")]
        void SaveButtonClicked (NSObject sender)
        {
            mSaveCancelManager.TrySave ();
        }

        [Action ("CancelButtonClicked:")]
        void CancelButtonClicked (NSObject sender)
        {
            this.mSaveCancelManager.TryCancel ();
        }

        [Action ("AircraftTypeButtonClicked:")]
        void AircraftTypeButtonClicked (NSObject sender)
        {
            SelectAircraftType ();
        }

        [Action ("SelectAircraftTypeButtonClicked:")]
        void SelectAircraftTypeButtonClicked (NSObject sender)
        {
            SelectAircraftType ();
        }
        #endregion

        /// <summary>
        /// Swaps views inside the same window instead of opening a new one: this view is hidden and
        /// the type list is added to the window controller's AircraftView. The list controller
        /// calls AircraftTypeSelected on this object, which shows this view again.
        /// </summary>
        private void SelectAircraftType ()
        {
            mAircraftTypeListViewController = new AircraftTypeListViewController ();
            mAircraftTypeListViewController.IsClosing = false;
            this.mAircraftTypeListViewController.AircraftTypeSelectedReceiver = this;
            this.mAircraftTypeListViewController.AircraftWindowController = this.mAircraftWindowController;

            View.Hidden = true;
            this.AircraftWindowController.AircraftView.AddSubview (mAircraftTypeListViewController.View);
        }

        [Action ("DiagnosisButtonClicked:")]
        void DiagnosisButtonClicked (NSObject sender)
        {
            // The window setup runs back on the main thread through InvokeOnMainThread, because
            // AppKit windows must be created and shown there; the background item only adds a 100
            // ms delay first.
            ThreadPool.QueueUserWorkItem ((object v) => {  
	            Thread.Sleep (100); 
				InvokeOnMainThread(delegate() {
					AircraftCharacteristicValidationWindowController aircraftCharacteristicValidationWindowController = new AircraftCharacteristicValidationWindowController ();
		            aircraftCharacteristicValidationWindowController.ArrayOfFieldNames = mListOfFieldNames.ToArray ();
		            aircraftCharacteristicValidationWindowController.AircraftCharacteristicValidationUpdatedReceiver = this;
		            aircraftCharacteristicValidationWindowController.Window.Center ();
		            aircraftCharacteristicValidationWindowController.Window.MakeKeyAndOrderFront (this);
					// The current window is pushed onto the shared ModalWindows stack before the
					// modal session for the validation window starts.
					AppDelegate.SharedDelegate.ModalWindows.Push (View.Window);
		            WindowHelper.RunModalSessionForWindow (aircraftCharacteristicValidationWindowController.Window);
				});
            });
        }

        /// <summary>
        /// Reloads the whole form on every call, because pTag is always added to the set and its
        /// count is then at least 1. When an aircraft type is set, its airline (if not null) and
        /// weight (if not 0) overwrite the aircraft's values, and the type's characteristic field
        /// names replace the aircraft's assignment in the configuration, which LoadAircraftData
        /// then reads back.
        /// </summary>
        public void FieldChanged (int pTag)
        {
            HashSet<int> lHashSetOfFieldIdTosave = new HashSet<int> ();
            bool lToReload = false;
            lHashSetOfFieldIdTosave.Add (pTag);

            if (this.mAircraft.AircraftType != null) {
                if (this.mAircraft.AircraftType.Airline != null) {
                    this.mAircraft.Airline = this.mAircraft.AircraftType.Airline;                        
                }
                if (this.mAircraft.AircraftType.Weight != 0) {
                    this.mAircraft.Weight = this.mAircraft.AircraftType.Weight;                        
                }
                string[] lListOfCharacteristic = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(this.mAircraft.AircraftType);
				AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(this.mAircraft, lListOfCharacteristic);
            }

            if (lToReload) {
                LoadAircraftData ();
            } else if (lHashSetOfFieldIdTosave.Count > 0) {
                LoadAircraftData ();
            }
        }

        #region IAricraftTypeSelectedReceiver
        /// <summary>
        /// Called by the type list when it closes. The view is shown and the window title and close
        /// behavior are restored in every case, but the aircraft changes only for a positive ID; a
        /// master type is converted into an AircraftType first.
        /// </summary>
        public void AircraftTypeSelected (int pAircraftTypeId, bool pIsMasterType)
        {
            this.View.Hidden = false;
            this.mAircraftWindowController.Window.Title = "Aircraft";
            this.mAircraftWindowController.WindowCloseBehavior = this;
            if (pAircraftTypeId > 0) {
                if (pIsMasterType) {
                    Dallatix.Core.DataModels.Ralrevia.MasterAircraftType lMasterAircraftType = CSObject<Dallatix.Core.DataModels.Ralrevia.MasterAircraftType, int>.ReadSafe (pAircraftTypeId);
                    AircraftType lAircraftType = lMasterAircraftType.ToAircraftType ();
                    this.mAircraft.AircraftType = lAircraftType;
                } else {
                    this.mAircraft.AircraftType = CSObject<AircraftType, int>.ReadSafe (pAircraftTypeId);
                }
                // Reloads the form so the new type's airline, weight and characteristic list show
                // up at once.
                FieldChanged (0);
            }
        }

        public void SetAircraftTypeSelectedTag (int pTag)
        {
            lastAircraftTypeSelectedTag = pTag;
        }
        #endregion


        #region ISaveCancelManageable
        /// <summary>
        /// Returns one message per failed check joined by newlines, or an empty string when no
        /// check fails. With a null aircraft no checks run; a null Registration does not match
        /// string.Empty, so only an empty registration is reported.
        /// </summary>
        public string CanSave ()
        {
            List<string> lListOfError = new List<string> ();
            if (mAircraft != null) {
                if (mAircraft.Registration == string.Empty) {
                    lListOfError.Add ("Missing aircraft registration");
                }
                if (mAircraft.AircraftType == null) {
                    lListOfError.Add ("Missing aircraft type");
                }
            }

            if (lListOfError.Count > 0) {
                return string.Join (Environment.NewLine, lListOfError.ToArray ());
            } else {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// The characteristic assignment is written to the configuration before the aircraft is
        /// saved, and the receiver is notified after Save with the aircraft's ID at that point,
        /// then the window closes.
        /// </summary>
        public void DoSave ()
        {
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft (this.mAircraft, ArrayOfFieldNames);

			this.mAircraft.Save ();
            
            if (mAircraftUpdatedReceiver != null) {
                mAircraftUpdatedReceiver.AircraftUpdated (this.mAircraft.ID);
            }
            
            this.mAircraftWindowController.Close ();
        }
        
        /// <summary>
        /// Reflects only the aircraft record's own dirty flag; checkbox edits set mIsDirty, which
        /// this method does not read.
        /// </summary>
        public bool IsDirty ()
        {
            return mAircraft != null && mAircraft.IsDirty;
        }
        
        public void DoCancel ()
        {
            this.mAircraftWindowController.Close ();
        }
        #endregion

        #region aircraft characteristicValidationWindow
		private void InitValidator ()
		{
			this.mAircraftCharacteristicValidator = AircraftCharacteristicValidator.Instance;
		}

        /// <summary>
        /// lVisible actually holds the hidden state. The button is hidden when validation is turned
        /// off, when the validator returns no messages, or when the aircraft is new (ID 0); for
        /// example a new aircraft with failing characteristics still has the button hidden.
        /// Validate is called only when mShouldValidateCharacteristics is true.
        /// </summary>
        private void InitValidationWarningImage ()
        {
			bool lVisible = (this.mShouldValidateCharacteristics == false || 
				this.mAircraftCharacteristicValidator.Validate(this.mListOfFieldNames).Length == 0 || this.mAircraft.ID == 0);
			this.mDiagnosisButton.Hidden = lVisible;
        }  

        /// <summary>
        /// Callback from the validation window: the list is replaced by a copy of its result, then
        /// the warning button and checkbox table are refreshed to match. mIsDirty is left as it
        /// was.
        /// </summary>
        public void AircraftCharacteristicValidationUpdated (string[] pArrayOfFieldNames)
        {
            mListOfFieldNames = new List<string>(pArrayOfFieldNames);

            InitValidationWarningImage ();
            tblCharacteristics.ReloadData ();
        }

        public void SetAircraftCharacteristicValidationUpdatedTag (int pTag)
        {
            // We do not need Tag for the moment.
        }

        #endregion

        #region IWindowCloseBehavior
        /// <summary>
        /// Closing the window goes through the same path as the cancel button, so SaveCancelManager
        /// handles unsaved changes the same way in both cases.
        /// </summary>
        public void CloseWindow ()
        {
            mSaveCancelManager.TryCancel ();
        }
        #endregion

        [Outlet]
        private NSButton mDiagnosisButton { get; set; }

        [Outlet]
        private NSTableView tblCharacteristics { get; set; }

        [Outlet]
        private NSTableView tblHeaderAircraftTypes { get; set; }

        [Outlet]
        private NSTextField mRegistration { get; set; }

        [Outlet]
        private NSComboBox mAirline { get; set; }

        [Outlet]
        private NSTextField mWeight { get; set; }

        [Outlet]
        private NSButton mSaveButton { get; set; }

        [Outlet]
        private NSButton mAircraftType { get; set; }

        [Outlet]
        private NSButton mCancelButton { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null only when it is non-null, so calling this a
        /// second time does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets ()
        {
            if (mDiagnosisButton != null) {
                mDiagnosisButton.Dispose ();
                mDiagnosisButton = null;
            }
            if (tblCharacteristics != null) {
                tblCharacteristics.Dispose ();
                tblCharacteristics = null;
            }
            if (tblHeaderAircraftTypes != null) {
                tblHeaderAircraftTypes.Dispose ();
                tblHeaderAircraftTypes = null;
            }
            if (mRegistration != null) {
                mRegistration.Dispose ();
                mRegistration = null;
            }
            if (mAirline != null) {
                mAirline.Dispose ();
                mAirline = null;
            }
            if (mWeight != null) {
                mWeight.Dispose ();
                mWeight = null;
            }
            if (mSaveButton != null) {
                mSaveButton.Dispose ();
                mSaveButton = null;
            }
            if (mAircraftType != null) {
                mAircraftType.Dispose ();
                mAircraftType = null;
            }
            if (mCancelButton != null) {
                mCancelButton.Dispose ();
                mCancelButton = null;
            }
        }

        /// <summary>
        /// Handles the registration, airline and weight fields, which it tells apart by Tag. It
        /// writes edits straight into the aircraft captured in its constructor, so replacing the
        /// controller's mAircraft later does not redirect it.
        /// </summary>
        public class TextFieldDelegate : NSTextFieldDelegate
		{
            private AircraftViewController mAircraftViewController;
            private Aircraft mAircraft;
            private Regex mRxPosIntegerInputValidation;

            public TextFieldDelegate (AircraftViewController pAircraftViewController)
			{
                this.mAircraftViewController = pAircraftViewController;
                this.mAircraft = this.mAircraftViewController.mAircraft;
                // Anchored pattern that matches one or more digits and nothing else, so signs,
                // spaces and decimal points fail.
                this.mRxPosIntegerInputValidation = new Regex ("^\\d+$");
			}

			/// <summary>
			/// After editing ends the controls are reloaded from the model, so a field shows the
			/// value actually stored, for example a weight of 0 after the field was cleared.
			/// </summary>
			public override void EditingEnded (NSNotification notification)
			{
                mAircraftViewController.InitGeneralFields ();
			}

			/// <summary>
			/// Checks each keystroke per field and then either rolls back the text or stores the
			/// new value in the aircraft.
			/// </summary>
			public override void Changed (NSNotification notification)
			{
				bool lIsInsertAllowed = true;
				bool lIsRemoveAllowed = true;
				NSTextField lNSTextField = (NSTextField)notification.Object;
                string lNewValue = lNSTextField.StringValue;
                switch ((GeneralRows)lNSTextField.Tag) {
                    case GeneralRows.Registration:
                        // A 21st character makes this false; the rollback below then drops the
                        // last character, so typing a 21st letter leaves the first 20 in place.
                        lIsInsertAllowed = lNewValue.Length <= 20;
                        break;
                    case GeneralRows.Airline:
                        // Each airline keystroke narrows the suggestions: setting the search
                        // string drops the cache, and the combo box list is rebuilt from the new
                        // result.
                        mAircraftViewController.AirlineSearchString = lNewValue;
                        mAircraftViewController.InitAirlineComboBoxData ();
                        break;
                    case GeneralRows.Weight:
                        // Empty input is accepted and stored as 0; otherwise at most 8 digits are
                        // allowed, so the largest value is 99,999,999, which always fits Int32.
                        bool lIsOk = (lNewValue.Length == 0 ? true : (lNewValue.Length <= 8 && mRxPosIntegerInputValidation.IsMatch (lNewValue)));
                        // Both flags are set false together, which routes rejected weight input to
                        // the branch that writes the text back unchanged and leaves the stored
                        // weight as it was.
                        lIsRemoveAllowed = lIsInsertAllowed = lIsOk;
                        break;
                }
                if (lIsInsertAllowed == false) {
                    if (lIsInsertAllowed == false && lIsRemoveAllowed == false) {
                        // Reached only for the weight field: the text is assigned back to itself
                        // and the model is not updated.
                        lNSTextField.StringValue = lNSTextField.StringValue;
                    } else {
                        // Reached for registration overflow: one trailing character is removed,
                        // which assumes the keystroke added exactly one character at the end.
                        lNSTextField.StringValue = lNSTextField.StringValue.Remove (lNSTextField.StringValue.Length - 1);
                    }
                } else {
                    switch ((GeneralRows)lNSTextField.Tag) {
                        case GeneralRows.Registration:
                            mAircraft.Registration = lNewValue;
                            break;
                        case GeneralRows.Airline:
                            mAircraft.Airline = TextLookup.GetForString(lNewValue);
                            break;
                        case GeneralRows.Weight:
                            int lWeight = 0;
                            // A failed parse falls back to 0; after the check above this happens
                            // mainly for an empty field.
                            if (Int32.TryParse (lNSTextField.StringValue.Trim (), out lWeight) == false) {
                                lWeight = 0;
                            }
                            mAircraft.Weight = lWeight;
                            break;
                    }
                }
			}
		}

        /// <summary>
        /// Delegate for the section header table; selecting a row changes which section's fields
        /// the characteristic table lists.
        /// </summary>
        public class TableViewDelegate : NSTableViewDelegate
        {
            private AircraftViewController mAircraftViewController;

            public TableViewDelegate (AircraftViewController pAircraftViewController)
            {
                mAircraftViewController = pAircraftViewController;
            }

            [Export ("tableView:dataCellForTableColumn:row:")]
            public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
            {
                // A new single-line text cell is returned for every request; no cell is reused.
                return new NSTextFieldCell {
                        UsesSingleLineMode = true
                    };
            }

            /// <summary>
            /// Stores the row as the current section before reloading, because both characteristic
            /// table classes read mSection during the reload. Every row may be selected.
            /// </summary>
            public override bool ShouldSelectRow (NSTableView tableView, int row)
            {
                mAircraftViewController.mSection = (int)row;
                this.mAircraftViewController.tblCharacteristics.ReloadData ();
                return true;
            }
        }

        public class TableDataSource : NSTableViewDataSource
        {
            private AircraftViewController mAircraftViewController;
            
            public TableDataSource (AircraftViewController pAircraftViewController)
            {
                this.mAircraftViewController = pAircraftViewController;
            }

            /// <summary>
            /// One row per configured section, with the section name shown as text in each row.
            /// </summary>
            public override int GetRowCount (NSTableView tableView)
            {
                return this.mAircraftViewController.mAircraftCharacteristicConfiguration.Sections.Length;
            }

            [Export ("tableView:objectValueForTableColumn:row:")]
            public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row)
            {
                return new NSString (mAircraftViewController.mAircraftCharacteristicConfiguration.Sections [row]);  
            }
        }

        /// <summary>
        /// Gives every row of the characteristic table a checkbox cell titled with the display name
        /// of the field at the current section and row.
        /// </summary>
        public class CharacteristicTableViewDelegate : NSTableViewDelegate
        {
            private AircraftViewController mAircraftViewController;
            private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
            
            public CharacteristicTableViewDelegate (AircraftViewController pAircraftViewController)
            {
				this.mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
                this.mAircraftViewController = pAircraftViewController;
            }
            
            [Export ("tableView:dataCellForTableColumn:row:")]
            public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
            {
                NSButtonCell lNSButtonCell = new NSButtonCell ();
                lNSButtonCell.SetButtonType (NSButtonType.Switch);

                string lFieldName = this.mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [this.mAircraftViewController.mSection] [row];

				lNSButtonCell.Title = this.mAircraftCharacteristicConfiguration.GetDisplayNameForFieldName(lFieldName);

                return lNSButtonCell;
            }
        }

        /// <summary>
        /// Maps the current section's field names to checkbox states, using membership in the
        /// controller's mListOfFieldNames as the checked state.
        /// </summary>
        public class CharacteristicsDataSource : NSTableViewDataSource
        {
            private AircraftViewController mAircraftViewController;
            private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
            
            public CharacteristicsDataSource (AircraftViewController pAircraftViewController)
            {
                this.mAircraftViewController = pAircraftViewController;
				this.mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
            }

            public override int GetRowCount (NSTableView tableView)
            {
                return this.mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [this.mAircraftViewController.mSection].Length;
            }

            [Export ("tableView:objectValueForTableColumn:row:")]
            public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row)
            {
                NSNumber lRet;
                string lFieldName = this.mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [this.mAircraftViewController.mSection] [row];

                // Returns 1 for checked and 0 for unchecked, the values a switch-style button cell
                // expects.
                if (this.mAircraftViewController.mListOfFieldNames.Contains (lFieldName)) {
                    lRet = new NSNumber (1);
                } else {
                    lRet = new NSNumber (0);
                }
                return lRet;
            }

            /// <summary>
            /// A value whose text is "1" adds the field once if missing; any other value removes
            /// it. The loop removes every copy, so a name listed twice is fully cleared. mIsDirty
            /// is set only when the list actually changes, and the warning button is refreshed
            /// after each toggle.
            /// </summary>
            public override void SetObjectValue (NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, int row)
            {
                string lFieldName = this.mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [this.mAircraftViewController.mSection] [row];
                
                if (theObject.ToString ().Equals ("1")) {
                    if (!this.mAircraftViewController.mListOfFieldNames.Contains (lFieldName)) {
                        this.mAircraftViewController.mListOfFieldNames.Add (lFieldName);
                        this.mAircraftViewController.mIsDirty = true;
                    }
                } else {
                    if (this.mAircraftViewController.mListOfFieldNames.Contains (lFieldName)) {
                        while (this.mAircraftViewController.mListOfFieldNames.Contains (lFieldName)) {
                            this.mAircraftViewController.mListOfFieldNames.Remove (lFieldName);
                            this.mAircraftViewController.mIsDirty = true;
                        }
                    }
                }

                this.mAircraftViewController.InitValidationWarningImage ();
            }
        }
    }
}
