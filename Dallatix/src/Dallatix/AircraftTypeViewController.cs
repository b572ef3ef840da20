/*
 * Edits one aircraft type in a form with manufacturer and airline combo boxes that offer
 * autocomplete suggestions, model, short form and weight text fields, and two linked tables.
 * Picking a section in the header table lists that section's characteristics as checkboxes. One
 * TextFieldDelegate serves all five fields, tells them apart by Tag, and writes accepted input
 * straight into the AircraftType; checkbox toggles go into mListOfFieldNames and set mIsDirty.
 * AwakeFromNib wires everything up, so the window controller and aircraft type must be set before
 * the nib loads. Save and cancel go through a SaveCancelManager built with this controller as its
 * ISaveCancelManageable.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.Collections.Generic;
using System.Threading;
using TinyIoC;

namespace Dallatix
{
	[Register ("AircraftTypeViewController")]
	public class AircraftTypeViewController : NSViewController, ISaveCancelManageable, IAircraftCharacteristicValidationUpdatedReceiver, IWindowCloseBehavior
	{
		
		#region Enum

		/// <summary>
		/// Field identifiers; each value is stored in the matching control's Tag so the shared text
		/// delegate can tell the fields apart.
		/// </summary>
		public enum GeneralRows : int
		{
			Manufacturer,
			Model,
			Abbreviation,
			Airline,
			Weight
		}

		/// <summary>
		/// Must equal the number of GeneralRows members, because InitGeneralFields loops from 0 to
		/// this count and casts each index to GeneralRows.
		/// </summary>
		private const int kGeneralRowCount = 5;

		#endregion

		#region Nested Class

		/// <summary>
		/// Shared delegate for all five general fields; it checks each change and copies accepted
		/// text into the aircraft type.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate
		{
			private AircraftTypeViewController mAircraftTypeViewController;
			/// <summary>
			/// Captured once at construction, so assigning a different AircraftType to the
			/// controller afterwards is not seen by this delegate.
			/// </summary>
			private AircraftType mAircraftType;
			private System.Text.RegularExpressions.Regex mRxPosIntegerInputValidation;

			public TextFieldDelegate(AircraftTypeViewController pAircraftTypeViewController)
			{
				this.mAircraftTypeViewController = pAircraftTypeViewController;
				this.mAircraftType = this.mAircraftTypeViewController.mAircraftType;
				// Matches one or more digits only, so signs, spaces and decimal points are
				// rejected.
				this.mRxPosIntegerInputValidation = new System.Text.RegularExpressions.Regex("^\\d+$");
			}

			public override void EditingEnded(NSNotification notification)
			{
				// Rewrites every field from the model and rebuilds the table objects, so the
				// display shows what the model holds; for example, a weight left empty shows as 0.
				this.mAircraftTypeViewController.LoadAircraftTypeData();
			}

			public override void Changed(NSNotification notification)
			{
				// isValid false rejects the input; isInteger false marks a rejected weight, which
				// takes a different branch from over-long text.
				bool isValid = true;
				bool isInteger = true;

				NSTextField textField = (NSTextField)notification.Object;
				string stringValue = textField.StringValue;

				switch ((GeneralRows)textField.Tag)
				{
					case GeneralRows.Manufacturer:
						{
							// Narrows the suggestion list to the typed text; setting the search
							// string clears the cached suggestions, so the refill recomputes them.
							this.mAircraftTypeViewController.ManufacturerSearchString = stringValue;
							this.mAircraftTypeViewController.InitManufacturerComboBoxData();
							break;
						}
					case GeneralRows.Model:
						{
							// Model accepts at most 50 characters; a typed 51st character is
							// removed below.
							isValid = stringValue.Length <= 50;
							break;
						}
					case GeneralRows.Abbreviation:
						{
							isValid = stringValue.Length <= 20;
							break;
						}
					case GeneralRows.Airline:
						{
							this.mAircraftTypeViewController.AirlineSearchString = stringValue;
							// Same refilter as for the manufacturer, using the airline
							// suggestions.
							this.mAircraftTypeViewController.InitAirlineComboBoxData();
							break;
						}
					case GeneralRows.Weight:
						{
							// Empty is allowed; otherwise up to 8 digits. For example, "12345678"
							// passes, while "123456789" and "12a" fail.
							bool isNumeric = stringValue.Length == 0 || (stringValue.Length <= 8 && mRxPosIntegerInputValidation.IsMatch(stringValue));
							isInteger = isNumeric;
							isValid = isNumeric;
							break;
						}
				}

				if (!isValid)
				{
					if (!isInteger)
					{
						textField.StringValue = textField.StringValue;
					}
					else
					{
						// Over-long text loses its last character; for example, a 21-character
						// short form is cut back to 20.
						textField.StringValue = textField.StringValue.Remove(textField.StringValue.Length - 1);
					}
				}
				else
				{
					switch ((GeneralRows)textField.Tag)
					{
						case GeneralRows.Manufacturer:
							{
								// The manufacturer is looked up from the trimmed text on every
								// accepted change, so the model follows partial input too.
								this.mAircraftType.Manufacturer = Manufacturer.GetForString(textField.StringValue.Trim());
								break;
							}
						case GeneralRows.Model:
							{
								this.mAircraftType.Model = stringValue;
								break;
							}
						case GeneralRows.Abbreviation:
							{
								this.mAircraftType.Abbreviation = stringValue;
								break;
							}
						case GeneralRows.Airline:
							{
								// The airline is looked up as a text lookup entry from the trimmed
								// text on every accepted change.
								this.mAircraftType.Airline = TextLookup.GetForString(textField.StringValue.Trim());
								break;
							}
						case GeneralRows.Weight:
							{
								int retVal = 0;
								// Empty input fails to parse and stores 0.
								if (!Int32.TryParse(textField.StringValue.Trim(), out retVal))
								{
									retVal = 0;
								}

								this.mAircraftType.Weight = retVal;
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Aicraft Type Table ViewDelegate
		/// </summary>
		public class TableViewDelegate : NSTableViewDelegate 
		{
			private AircraftTypeViewController mAircraftTypeViewController;
			
			public TableViewDelegate (AircraftTypeViewController pAircraftTypeViewController)
			{
				this.mAircraftTypeViewController = pAircraftTypeViewController;
			}
			
			/// <summary>
			/// Every header cell is a single-line text cell.
			/// </summary>
			[Export ("tableView:dataCellForTableColumn:row:")]
			public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
			{
				NSTextFieldCell cell = new NSTextFieldCell ();
				cell.UsesSingleLineMode = true;
				return cell;
			}

			/// <summary>
			/// Records the chosen section before reloading, so the characteristic table's data
			/// source and delegate read that section's field names; selection is never refused.
			/// </summary>
			public override bool ShouldSelectRow (NSTableView tableView, int row)
			{
				mAircraftTypeViewController.mSection = row;
				mAircraftTypeViewController.tblCharacteristics.ReloadData ();
				return true;
			}
		}
		
		/// <summary>
		/// Aircraft Type Table Data Source
		/// </summary>
		public class TableDataSource : NSTableViewDataSource
		{
			private AircraftTypeViewController mAircraftTypeViewController;
			
			public TableDataSource (AircraftTypeViewController pAircraftTypeViewController)
			{
				this.mAircraftTypeViewController = pAircraftTypeViewController;

			}
			
			public override int GetRowCount (NSTableView tableView)
			{
				// One header row per configured section, each showing the section's name.
				return (mAircraftTypeViewController.mAircraftCharacteristicConfiguration.Sections.Length);
			}
			
			[Export ("tableView:objectValueForTableColumn:row:")]
			public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row)
			{
				return new NSString (mAircraftTypeViewController.mAircraftCharacteristicConfiguration.Sections [row]);
			}
		}
		
		/// <summary>
		/// Draws each characteristic row as a checkbox titled with the field's display name; the
		/// checked state comes from CharacteristicsDataSource.
		/// </summary>
		public class CharacteristicTableViewDelegate : NSTableViewDelegate 
		{
			private AircraftTypeViewController mAircraftTypeViewController;
			private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
			
			public CharacteristicTableViewDelegate (AircraftTypeViewController pAircraftTypeViewController)
			{
				this.mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
				this.mAircraftTypeViewController = pAircraftTypeViewController;
			}
			
			[Export ("tableView:dataCellForTableColumn:row:")]
			public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
			{
				NSButtonCell cell = new NSButtonCell ();
				
				cell.SetButtonType (NSButtonType.Switch);
				
				// The row indexes the field-name list of the section currently selected in the
				// header table.
				string fieldName  = mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [mAircraftTypeViewController.mSection][row];
				
				cell.Title = mAircraftCharacteristicConfiguration.GetDisplayNameForFieldName (fieldName);
				
				return cell;
			}
			
		
		}

		public class CharacteristicsDataSource : NSTableViewDataSource
		{
			private AircraftTypeViewController mAircraftTypeViewController;
			private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;

			public CharacteristicsDataSource (AircraftTypeViewController pAircraftTypeViewController)
			{
				this.mAircraftTypeViewController = pAircraftTypeViewController;
				mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
			}

			public override int GetRowCount (NSTableView tableView)
			{
				// The row count follows the selected section, so it changes whenever
				// ShouldSelectRow updates mSection.
				return (mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [mAircraftTypeViewController.mSection].Length);
			}

			[Export ("tableView:objectValueForTableColumn:row:")]
			public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row)
			{
				string fieldName  = mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [mAircraftTypeViewController.mSection][row];

				NSNumber val;
				// Checked (1) when the field is assigned to the aircraft type, unchecked (0)
				// otherwise.
				if (mAircraftTypeViewController.mListOfFieldNames.Contains (fieldName))
				{
					val = new NSNumber(1);
				}
				else
				{
					val = new NSNumber(0);
				}

				return val;
			}

			/// <summary>
			/// Applies a checkbox toggle to the controller's field-name list.
			/// </summary>
			public override void SetObjectValue (NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, int row)
			{
				string fieldName  = this.mAircraftCharacteristicConfiguration.SectionFieldNameFlatList [mAircraftTypeViewController.mSection][row];

				// A ticked checkbox delivers 1; any other value is treated as unticked.
				if (theObject.ToString ().Equals ("1")) 
				{
					// Adds the field only once, and marks the controller dirty only when the list
					// actually changes.
					if (!mAircraftTypeViewController.mListOfFieldNames.Contains (fieldName))
					{
						mAircraftTypeViewController.mListOfFieldNames.Add(fieldName);
						mAircraftTypeViewController.mIsDirty = true;
					}
				} 
				else if (mAircraftTypeViewController.mListOfFieldNames.Contains (fieldName)){
					// Removes every occurrence, so a name that appears twice in the loaded list is
					// fully cleared.
					while(mAircraftTypeViewController.mListOfFieldNames.Contains (fieldName))
					{
						mAircraftTypeViewController.mListOfFieldNames.Remove(fieldName);
						mAircraftTypeViewController.mIsDirty = true;
					}
				}
				// Wir haben Werte geändert, also sofort die Evaluation der ValidationImage neu prüfen
				mAircraftTypeViewController.InitValidationWarningImage();
			}
		}

		#endregion
		
		#region Constructors
		
		// Called when created from unmanaged code
		public AircraftTypeViewController (IntPtr handle)
			: base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AircraftTypeViewController (NSCoder coder)
			: base(coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public AircraftTypeViewController () : base ("AircraftTypeView", NSBundle.MainBundle)
		{
			Initialize ();	
		}

		/// <summary>
		/// The getter returns a new array. The setter copies the input into a new list and clears
		/// the dirty flag, so loading field names never counts as an edit.
		/// </summary>
		public string[] ArrayOfFieldNames {
			get { return mListOfFieldNames.ToArray(); }
			set {
				mListOfFieldNames = new List<string>(value);
				mIsDirty = false;
			}
		}

		public AircraftType AircraftType {
			get { return mAircraftType; }
			set { mAircraftType = value; }
		}

		/// <summary>
		/// 0 creates a new aircraft type with default values. The ID of the already loaded object
		/// keeps that object and its edits. Any other ID is read from storage, falling back to a
		/// new default object when the read yields null.
		/// </summary>
		public int AircraftTypeId {
			set {
				if(value == 0)
				{
					mAircraftType = AircraftType.New().PopulateDefaultValues();
				}
				else if(((CSObject)mAircraftType == null) || (mAircraftType.ID != value))
				{
					mAircraftType = AircraftType.ReadSafe(value);
					if((CSObject)mAircraftType == null)
					{
						mAircraftType = AircraftType.New().PopulateDefaultValues();
					}
				}
			}
		}

		public IAircraftTypeUpdatedReceiver AircraftTypeUpdatedReceiver {
			set { mAircraftTypeUpdatedReceiver = value; }
		}

		public string ManufacturerSearchString {
			// A null search string becomes empty; clearing the cache forces
			// ManufacturerFilteredElements to recompute on its next read.
			set { mManufacturerSearchString = value ?? string.Empty; mManufacturerFilteredElements = null; }
		}

		/// <summary>
		/// Lazily computes suggestions for the current search string and caches them until the
		/// search string changes.
		/// </summary>
		private string[] ManufacturerFilteredElements
		{
			get {
				if(mManufacturerFilteredElements == null) {
					mManufacturerFilteredElements = mManufacturerAutocompleteCalculator.GetSuggestions(mManufacturerSearchString ?? string.Empty, 0);
				}

				return mManufacturerFilteredElements;
			}
		}

		public string AirlineSearchString {
			// Same null handling and cache reset as ManufacturerSearchString.
			set { mAirlineSearchString = value ?? string.Empty; mAirlineFilteredElements = null; }
		}

		private string[] AirlineFilteredElements
		{
			get {
				if(mAirlineFilteredElements == null) {
					mAirlineFilteredElements = mAirlineAutocompleteCalculator.GetSuggestions(mAirlineSearchString ?? string.Empty, 0);
				}

				return mAirlineFilteredElements;
			}
		}

		public AircraftWindowController AircraftWindowController {
			get { return mAircraftWindowController; }
			set { mAircraftWindowController = value; }
		}

		#endregion

		#region Lifecycle

		// Shared initialization code
		void Initialize ()
		{
		}
	
		/// <summary>
		/// Typed access to the nib's root view, which must be an AircraftTypeView or the cast
		/// throws.
		/// </summary>
		public new AircraftTypeView View {
			get { return (AircraftTypeView)base.View; }
		}

		/// <summary>
		/// Order matters here. AircraftWindowController and the aircraft type must be set before
		/// InitViewsWindow and InitViewsComponents read them. The text delegate is created in
		/// InitViewsComponents before InitWindowControls assigns it, and the validator must exist
		/// before InitValidationWarningImage calls it.
		/// </summary>
		public override void AwakeFromNib ()
		{
			mTypeChatacteristicsFileName = "charactericticsTablePage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

			InitViewsWindow ();
			InitViewsComponents ();

			InitValidator ();
			InitValidationWarningImage ();

			InitWindowControls ();

			LoadAircraftTypeData ();
		}

		#endregion

		#region Window Init
		/// <summary>
		/// Sets up the Window
		/// </summary>
		private void InitViewsWindow ()
		{
			// Sets the title and registers this controller as the window's close behavior.
			mAircraftWindowController.Window.Title = "Add new aircraft type";

			mAircraftWindowController.WindowCloseBehavior = this;
		}
		/// <summary>
		/// Sets up the Views (i.e Characteristics table, Characteristics Button)
		/// </summary>
		private void InitViewsComponents ()
		{
			mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;

			// Loads the field names already assigned to this aircraft type; going through the
			// property also resets mIsDirty.
			ArrayOfFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType (mAircraftType);

			mManufacturerAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.ManufacturerList);
			mAirlineAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.GenericEntity, "AIRLINE");

			// Seeds the search strings with the current values, so the first suggestion lists are
			// filtered by them.
			ManufacturerSearchString = mAircraftType.Manufacturer != null ? mAircraftType.Manufacturer.Name : string.Empty;
			AirlineSearchString = mAircraftType.Airline != null ? mAircraftType.Airline.Value : string.Empty;

			mSaveCancelManager = new SaveCancelManager (this, mAircraftWindowController.Window);

			mTextFieldDelegate = new TextFieldDelegate (this);
			mDiagnosisButton.Image = ResourceHelper.SmallAircraftErrorDiagnosis;
			// Enables the diagnosis check used by InitValidationWarningImage.
			mShouldValidateCharacteristics = true;

		}
		/// <summary>
		/// Loads the Aircraft Type Data
		/// </summary>
		private void LoadAircraftTypeData ()
		{
			// Called from AwakeFromNib, after each field edit ends, and after the validation
			// dialog reports back.
			InitGeneralFields();
			InitTypeCharacteristicsTables ();
		}
		/// <summary>
		/// Initializes the Window Controlls
		/// </summary>
		private void InitWindowControls()
		{
			// ManufacturerTypeField
			((NSTextField)this.mManufacturer).Delegate = this.mTextFieldDelegate;
			this.mManufacturer.Tag = (int)GeneralRows.Manufacturer;

			// Commits the combo box text to the model when the control is activated.
			this.mManufacturer.Activated += delegate(object e, EventArgs i)
			{ 
				mAircraftType.Manufacturer = Manufacturer.GetForString(mManufacturer.StringValue.Trim());
			};

			InitManufacturerComboBoxData();

			// ModelTextField
			this.mModel.Delegate = this.mTextFieldDelegate;
			this.mModel.Tag = (int)GeneralRows.Model;

			// ShortForm TextField
			this.mShortForm.Delegate = this.mTextFieldDelegate;
			this.mShortForm.Tag = (int)GeneralRows.Abbreviation;

			// AirlineTypeField
			((NSTextField)this.mAirline).Delegate = this.mTextFieldDelegate;
			this.mAirline.Tag = (int)GeneralRows.Airline;

			this.mAirline.Activated += delegate(object e, EventArgs i)
			{ 
				mAircraftType.Airline = TextLookup.GetForString(mAirline.StringValue.Trim());
			};

			InitAirlineComboBoxData();

			// WeightTextField
			this.mWeight.Delegate = this.mTextFieldDelegate;
			this.mWeight.Tag = (int)GeneralRows.Weight;
		}

		private void InitManufacturerComboBoxData()
		{
			this.mManufacturer.RemoveAll();

			// The loop condition reads the property, which fills mManufacturerFilteredElements;
			// indexing the backing field inside the loop relies on that read happening first.
			for (int i = 0; i < this.ManufacturerFilteredElements.Length; i++) {
				this.mManufacturer.Add (new NSString (this.mManufacturerFilteredElements[i]));
			}
		}

		private void InitAirlineComboBoxData()
		{
			this.mAirline.RemoveAll ();

			// Same pattern as the manufacturer list: the property read in the condition fills the
			// backing field that the body indexes.
			for (int i = 0; i < this.AirlineFilteredElements.Length; i++) {
				this.mAirline.Add(new NSString (this.mAirlineFilteredElements[i]));
			}
		}
		/// <summary>
		/// Initializes the General Fields
		/// </summary>
		private void InitGeneralFields ()
		{
			// Each pass fills one field from the model; a null manufacturer or airline shows as
			// empty text.
			for (int _i = 0; _i < kGeneralRowCount; ++_i)
			{
				switch ((GeneralRows)_i)
				{
					case GeneralRows.Manufacturer : 
						{
							this.mManufacturer.StringValue = this.mAircraftType.Manufacturer != null ? this.mAircraftType.Manufacturer.Name : string.Empty;
							break;
						}
					case GeneralRows.Model : 
						{
							this.mModel.StringValue = this.mAircraftType.Model;
							break;
						}
					case GeneralRows.Abbreviation : 
						{
							this.mShortForm.StringValue = this.mAircraftType.Abbreviation;
							break;
						}
					case GeneralRows.Airline : 
						{
							this.mAirline.StringValue = this.mAircraftType.Airline != null ? this.mAircraftType.Airline.Value : string.Empty;
							break;
						}
					case GeneralRows.Weight : 
						{
							this.mWeight.StringValue = this.mAircraftType.Weight.ToString();
							break;
						}
				}
			}
		}
		/// <summary>
		/// Initializes the Type Characteristics Tables
		/// </summary>
		private void InitTypeCharacteristicsTables ()
		{
			// New delegate and data source objects are created on every call and replace the
			// previous ones; the controller keeps them in fields while the tables use them.
			this.mTableViewDelegate = new AircraftTypeViewController.TableViewDelegate (this);
			this.tblHeaderAircraftTypes.Delegate = this.mTableViewDelegate;

			this.mTableDataSource = new AircraftTypeViewController.TableDataSource (this);
			this.tblHeaderAircraftTypes.DataSource = this.mTableDataSource;

			// The table rows...

			this.mCharacteristicTableViewDelegate = new AircraftTypeViewController.CharacteristicTableViewDelegate (this);
			this.tblCharacteristics.Delegate = this.mCharacteristicTableViewDelegate;


			this.mCharacteristicsDataSource = new AircraftTypeViewController.CharacteristicsDataSource (this);
			this.tblCharacteristics.DataSource = this.mCharacteristicsDataSource;
		}

		#endregion

		#region Actions
		
		[Action ("SaveButtonClicked:")]
		private void SaveButtonClicked (NSObject sender)
		{
			// Save and cancel are passed to the SaveCancelManager built with this controller and
			// its window.
			mSaveCancelManager.TrySave ();
		}
		
		[Action ("CancelButtonClicked:")]
		private void CancelButtonClicked (NSObject sender)
		{
			mSaveCancelManager.TryCancel ();
		}

		[Action ("DiagnosisButtonClicked:")]
		private void DiagnosisButtonClicked (NSObject sender)
		{
			// The dialog receives a copy of the current field names and reports back through
			// AircraftCharacteristicValidationUpdated; the 100 ms wait runs off the main thread so
			// the UI keeps updating meanwhile.
			ThreadPool.QueueUserWorkItem (delegate
			{
				// Wir haben noch UI-Änderungen zu erwarten, also liefere den Main-Thread mal 100ms, zudem braucht
				// bisher das UI etwas länger um sich aufzubauen
				System.Threading.Thread.Sleep(100);

				// es darf auf keinen Fall in unserem gerade laufenden Background-Thread-Kontext geöffnet werden,
				// da ergeben sich jede Menge Synchronisationsthemen
				InvokeOnMainThread (delegate 
				{
					// Controller aufbauen und Feldnamen übergeben
					mAircraftCharacteristicValidationWindowController = new AircraftCharacteristicValidationWindowController();
					mAircraftCharacteristicValidationWindowController.ArrayOfFieldNames = mListOfFieldNames.ToArray();
					// den Empfänger des Ergebnisses ebenfalls übergeben
					mAircraftCharacteristicValidationWindowController.AircraftCharacteristicValidationUpdatedReceiver = this;
					// Fenster zentrieren
					mAircraftCharacteristicValidationWindowController.Window.Center();
					// Fenster anzeigen
					mAircraftCharacteristicValidationWindowController.Window.MakeKeyAndOrderFront (this);
					// und globale Infos updaten
					AppDelegate.SharedDelegate.ModalWindows.Push(View.Window);
					// Fenster als modalen Dialog
					WindowHelper.RunModalSessionForWindow(mAircraftCharacteristicValidationWindowController.Window);
				});
			});
		}
		
		#endregion
		
		#region ValidationLogic

		private void InitValidator ()
		{
			mAircraftCharacteristicValidator = AircraftCharacteristicValidator.Instance;
		}

		/// <summary>
		/// The diagnosis button shows only when validation is enabled and Validate returns at least
		/// one entry for the current field names; an empty result array hides it.
		/// </summary>
		private void InitValidationWarningImage()
		{
			bool show = mShouldValidateCharacteristics && !(0 == mAircraftCharacteristicValidator.Validate (mListOfFieldNames).Length);

			mDiagnosisButton.Hidden = !show;
		}

		/// <summary>
		/// Receives the field names confirmed in the validation dialog and replaces the list as a
		/// whole.
		/// </summary>
		public void AircraftCharacteristicValidationUpdated(string[] pArrayOfFieldNames)
		{
			mListOfFieldNames = new List<string> (pArrayOfFieldNames);
			InitValidationWarningImage ();
			// Bei Bestätigung muss die Darstellung aller Felder erneut angestoßen werden
			LoadAircraftTypeData ();
		}

		public void SetAircraftCharacteristicValidationUpdatedTag (int pTag)
		{
			// Nichts zu tun, aber das Interface besagt, dass es das gibt, weil z.B. die Trip-VC eine TextView hat
		}

		#endregion
		#region Dialogs

		/// <summary>
		/// Closing the window is handled like pressing Cancel, so it goes through the same
		/// TryCancel path.
		/// </summary>
		public void CloseWindow ()
		{
			mSaveCancelManager.TryCancel ();
		}

		#endregion
	
		#region ISaveCancelManageable implementation
	
		/// <summary>
		/// Returns the problems joined by newlines, for example "Missing manufacturer" and "Missing
		/// model" on two lines, or an empty string when nothing is missing; a null aircraft type
		/// yields no errors.
		/// </summary>
		public string CanSave ()
		{
			List<String> errors = new List<String>();

			if(mAircraftType != null)
			{
				if(mAircraftType.Manufacturer == null)
				{
					errors.Add("Missing manufacturer");
				}
				if(mAircraftType.Model == String.Empty)
				{
					errors.Add("Missing model");
				}
				if(mAircraftType.Abbreviation == String.Empty)
				{
					errors.Add("Missing short form");
				}
			}

			if(errors.Count > 0)
			{
				return String.Join(Environment.NewLine, errors.ToArray());
			}

			return string.Empty;
		}
		
		/// <summary>
		/// Assigns the field names to the aircraft type before Save is called, then reports the
		/// saved ID to the receiver and detaches the view.
		/// </summary>
		public void DoSave ()
		{
			// die gerade eingestellten FieldNames speichern. Entweder enthält die Property die Informationen aus dem DB-String oder sie sind
			// mit neuen Werten gefüllt, die auch gespeichert werden wollen.
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType (mAircraftType, ArrayOfFieldNames);

			mAircraftType.Save();

			if(mAircraftTypeUpdatedReceiver != null)
			{
				mAircraftTypeUpdatedReceiver.AircraftTypeUpdated(mAircraftType.ID);
			}

			View.RemoveFromSuperview();
		}
		
		public bool IsDirty ()
		{
			// Dirty when the persisted object has unsaved changes or the characteristic checkboxes
			// were changed.
			return ((CSObject)mAircraftType != null && ((CSObject)mAircraftType).IsDirty) || mIsDirty;
		}
		
		/// <summary>
		/// Detaches the view and reports 0 to the receiver instead of an ID.
		/// </summary>
		public void DoCancel ()
		{
			View.RemoveFromSuperview();

			mAircraftTypeUpdatedReceiver.AircraftTypeUpdated(0);
		}
		
		#endregion

		#region Members

		private ApplicationData mApplicationData;

		private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
		/// <summary>
		/// Set by checkbox edits; cleared whenever ArrayOfFieldNames is assigned.
		/// </summary>
		private bool mIsDirty;
		/// <summary>
		/// Names of the characteristic fields assigned to the aircraft type; the checkbox table
		/// reads and edits this list.
		/// </summary>
		private List<String> mListOfFieldNames;
		private AircraftTypeViewController.TextFieldDelegate mTextFieldDelegate;
		private AircraftTypeViewController.TableViewDelegate mTableViewDelegate;
		private AircraftTypeViewController.TableDataSource mTableDataSource;
		private AircraftTypeViewController.CharacteristicTableViewDelegate mCharacteristicTableViewDelegate;
		private AircraftTypeViewController.CharacteristicsDataSource mCharacteristicsDataSource;
		private AircraftType mAircraftType;
		private IAircraftTypeUpdatedReceiver mAircraftTypeUpdatedReceiver;
		private AutocompleteCalculator mManufacturerAutocompleteCalculator;
		private AutocompleteCalculator mAirlineAutocompleteCalculator;
		private string mManufacturerSearchString;
		private string[] mManufacturerFilteredElements;
		private string mAirlineSearchString;
		private string[] mAirlineFilteredElements;
		private AircraftWindowController mAircraftWindowController;
		/// <summary>
		/// Index into the configuration's sections, chosen in the header table; it starts at 0.
		/// </summary>
		private int mSection;

		private String mTypeChatacteristicsFileName = "";

		/// <summary>
		/// Writes the content as UTF-8 into the application's temporary folder, under the file name
		/// set in AwakeFromNib.
		/// </summary>
		private void WriteHtmlContent(String pContent)
		{
			System.IO.File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mTypeChatacteristicsFileName, pContent, System.Text.Encoding.UTF8);
		}

		private bool mShouldValidateCharacteristics;
		private AircraftCharacteristicValidationWindowController mAircraftCharacteristicValidationWindowController;
		private AircraftCharacteristicValidator mAircraftCharacteristicValidator;
		private SaveCancelManager mSaveCancelManager;

		#endregion

		#region Outlets

		[Outlet]
		private NSTableView tblHeaderAircraftTypes { get; set; }

		[Outlet]
		private NSComboBox mManufacturer { get; set; }

		[Outlet]
		private NSTextField mModel { get; set; }

		[Outlet]
		private NSTextField mShortForm { get; set; }

		[Outlet]
		private NSComboBox mAirline { get; set; }

		[Outlet]
		private NSTextField mWeight { get; set; }

		[Outlet]
		private NSTableView tblCharacteristics { get; set; }

		[Outlet]
		private NSButton mCancel { get; set; }

		[Outlet]
		private NSButton mSave { get; set; }

		[Outlet]
		private NSButton mDiagnosisButton { get; set; }

		/// <summary>
		/// Disposes each outlet's native wrapper and clears the reference; the null checks make
		/// repeated calls harmless.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (tblHeaderAircraftTypes != null) {
				tblHeaderAircraftTypes.Dispose ();
				tblHeaderAircraftTypes = null;
			}

			if (mManufacturer != null) {
				mManufacturer.Dispose ();
				mManufacturer = null;
			}

			if (mModel != null) {
				mModel.Dispose ();
				mModel = null;
			}

			if (mShortForm != null) {
				mShortForm.Dispose ();
				mShortForm = null;
			}

			if (mAirline != null) {
				mAirline.Dispose ();
				mAirline = null;
			}

			if (mWeight != null) {
				mWeight.Dispose ();
				mWeight = null;
			}

			if (tblCharacteristics != null) {
				tblCharacteristics.Dispose ();
				tblCharacteristics = null;
			}

			if (mCancel != null) {
				mCancel.Dispose ();
				mCancel = null;
			}

			if (mSave != null) {
				mSave.Dispose ();
				mSave = null;
			}

			if (mDiagnosisButton != null) {
				mDiagnosisButton.Dispose ();
				mDiagnosisButton = null;
			}
		}

		#endregion
	}
}
