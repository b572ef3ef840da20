using System;
using System.Drawing;
using System.Threading;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix
{
	/// <summary>
	/// Person window controller.
	/// </summary>
	[Register ("PersonWindowController")]
	public class PersonWindowController : NSWindowController, ISaveCancelManageable, IAirportSelectedReceiver
	{
		const int kNameRowCount = 5;
		
		//Receiver which is notified when the person was saved
		private IPersonUpdatedReceiver mPersonUpdatedReceiver;
		//This variable is here to hold all our person data, initialized with specified id
		private Person mPerson = null;
		
		//This var determines if any data was changed but not saved
		private bool mIsDirty = false;
		
		//This variable holds list of role id - stored because of some NSTableView weird designe which doesn't allow us to use 
		private List<int> mListOfRoleId = null;
		
		//List of Role
		private CSList<Role> mRoles = null;
		
		//Airports search controller
		private AirportsListViewController mAirportsListViewController = null;
		//Photo window controller
		private PhotoWindowController mPhotoWindowController = null;
		
		private TextFieldDelegate mTextFieldDelegate = null;
		private TableViewDelegate mTableViewDelegate = null;
		private TableDataSource mTableDataSource = null;
		
		//Help Window Controller
		private HelpWindowController mHelpWindowController = null;
		
		//This variable is storing last selected tag, so user can select photo, and photo
		//is updated to last selected proper textfield
		private int lastUserFileSelectedTag = 0;
		//This variable is storing last selected tag, so user can select airport, and airport
		//is updated to last selected proper textfield
		private int lastAirportSelectedTag = 0;
		
		//Save Cancel Manager
		private SaveCancelManager mSaveCancelManager = null;
		
		public PersonWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public PersonWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public PersonWindowController () : base ("PersonWindow")
		{
			Initialize ();
		}
		
		public IPersonUpdatedReceiver PersonUpdatedReceiver{
			set{
				this.mPersonUpdatedReceiver = value;
			}
		}
		
		/// <summary>
		/// Gets the person, this is bounded object
		/// </summary>
		/// <value>
		/// The person.
		/// </value>
		public Person Person{
			get{
				return this.mPerson;
			}
			set{
				this.mPerson = value;
			}
		}
		
		/// <summary>
		/// An id of 0 always starts a new record with default values. The same id as the current
		/// person keeps the current object and its unsaved edits. An id that cannot be read also
		/// falls back to a new record.
		/// </summary>
		public int PersonId{
			set{
				if (value == 0)
				{
					//We are creating new entry
					mPerson = Person.New().PopulateDefaultValues();
				}
				else if (mPerson == null || mPerson.ID != value)
				{
					//We are editing existing entry
					mPerson = Person.ReadSafe(value);
					if (mPerson == null){
						mPerson = Person.New().PopulateDefaultValues();
					}
				}
			}
		}
		
		/// <summary>
		/// Replacing the role id list resets the local dirty flag, so loading the person's own
		/// roles does not count as a change.
		/// </summary>
		public int[] ArrayOfRoleId{
			set{
				mListOfRoleId = new List<int>(value);
				mIsDirty = false;
			}
		}
		
		void Initialize ()
		{
			
		}
		
		//strongly typed window accessor
		public new PersonWindow Window {
			get {
				return (PersonWindow)base.Window;
			}
		}
		
		/// <summary>
		/// mPerson must be set through Person or PersonId before the nib loads, because every Init
		/// step reads it. InitControllers has to run before InitWindowControls, which assigns
		/// mTextFieldDelegate. It also has to run before InitPersonRoles, whose table reads mRoles
		/// and mListOfRoleId.
		/// </summary>
		public override void AwakeFromNib ()
		{
			//Window initial setup
			InitWindow();
			//Controllers initial setup
			InitControllers();
			//Window controls initial setup
			InitWindowControls();
			//Init list of roles
			InitPersonRoles();
		}
		
		#region Inits
		
		private void InitWindow(){
			
			Window.BackgroundColor = NSColor.White;
			Window.Title = "Person";
			Window.Delegate = new WindowDelegate(this);
			
		}
		
		private void InitControllers(){
			//We had to set RoldIds at this point because we don't have person's roles before
			ArrayOfRoleId = mPerson.AssignedRoleIds;
			
			//List of Roles
			mRoles = Role.List("Name<>'' AND Name NOT LIKE 'Configure me%'");
			
			//TextField Delegate
			mTextFieldDelegate = new TextFieldDelegate(this);
			
			//Save Cancel Manager
			mSaveCancelManager = new SaveCancelManager(this, this.Window);
		}
		
		private void InitWindowControls(){
			InitHomeAirport();
			InitInputFields ();
			InitPersonThumbnail ();
			InitPersonBadge ();
			InitPersonDetailLabel();
			InitCompanyLogo();
			
			InitSelectClearPhotoButtons();
			InitInactiveChecker();
			
		}
		
		private void InitHomeAirport(){
			Airport tAirport = mPerson.HomeAirport;
			mHomeAirport.StringValue = (tAirport != null) ? tAirport.DisplayNameLong : "";
			
			mSearchAirportButton.Image = ResourceHelper.Search;
			mSearchAirportButton.Activated += (object e, EventArgs i) => {
				//Dirty hack :/
				ThreadPool.QueueUserWorkItem( v => {
					Thread.Sleep(100);
					
					InvokeOnMainThread(delegate {
						mAirportsListViewController = new AirportsListViewController();
						mAirportsListViewController.AirportSelectedReceiver = this;
						
						//We need to push this windows to modal windows stack
						AppDelegate.SharedDelegate.ModalWindows.Push(this.Window);
						
						WindowHelper.ShowSelectWindowWithView("Select airport", mAirportsListViewController);
					});
				});
			};
			
			// The clear button only shows while a home airport is displayed.
			mClearAirportButton.Hidden = string.IsNullOrEmpty(mHomeAirport.StringValue) ? true : false;
			mClearAirportButton.Image = ResourceHelper.Delete;
			mClearAirportButton.Activated += (object e, EventArgs i) => {
				// Passing id 0 is how the home airport is cleared.
				AirportSelected(0); //This is clear ;)
			};
		}
		
		private void InitInputFields(){
			//First Name
			mFirstName.Tag = 0;
			//Setup delegate
			mFirstName.Delegate = mTextFieldDelegate;
			mFirstName.StringValue = mPerson.FirstName;
			
			//Last Name
			mLastName.Tag = 1;
			//Setup delegate
			mLastName.Delegate = mTextFieldDelegate;
			mLastName.StringValue = mPerson.LastName;
			
			//Code
			mCode.Tag = 2;
			//Setup delegate
			mCode.Delegate = mTextFieldDelegate;
			mCode.StringValue = mPerson.Code;
			
			//Company
			mCompany.Tag = 6;
			//Setup delegate
			mCompany.Delegate = mTextFieldDelegate;
			mCompany.StringValue = mPerson.Company;
			
			//Title
			mTitle.Tag = 7;
			//Setup delegate
			mTitle.Delegate = mTextFieldDelegate;
			mTitle.StringValue = mPerson.Title;
			
			//Email
			mEmail.Tag = 8;
			//Setup delegate
			mEmail.Delegate = mTextFieldDelegate;
			mEmail.StringValue = mPerson.Email;
			
			//Work phone
			mWorkPhone.Tag = 9;
			//Setup delegate
			mWorkPhone.Delegate = mTextFieldDelegate;
			mWorkPhone.StringValue = mPerson.WorkPhone;
			
			//Home phone
			mHomePhone.Tag = 10;
			//Setup delegate
			mHomePhone.Delegate = mTextFieldDelegate;
			mHomePhone.StringValue = mPerson.HomePhone;
			
			//Mobile phone
			mMobilePhone.Tag = 11;
			//Setup delegate
			mMobilePhone.Delegate = mTextFieldDelegate;
			mMobilePhone.StringValue = mPerson.MobilePhone;
			
			//Work address
			mWorkAddress.Tag = 12;
			//Setup delegate
			mWorkAddress.Delegate = mTextFieldDelegate;
			mWorkAddress.StringValue = mPerson.WorkAddress;
			
			//Home address
			mHomeAddress.Tag = 13;
			//Setup delegate
			mHomeAddress.Delegate = mTextFieldDelegate;
			mHomeAddress.StringValue = mPerson.HomeAddress;
			
			//Notes
			mNotes.Tag = 14;
			//Setup delegate
			mNotes.Delegate = mTextFieldDelegate;
			mNotes.StringValue = mPerson.Notes;
		}
		
		private void InitPersonThumbnail(){
			mPersonThumbnail.Image = UserFileHelper.GetPhotoForPerson( mPerson.Photo == null ? string.Empty : mPerson.Photo.UniqueName, mPerson.Photo == null ? string.Empty : mPerson.Photo.FileName );
			
			mPersonThumbnail.Activated += (object e, EventArgs i) => {
				// The photo viewer only opens when a photo is set. RunModalForWindow blocks until
				// that window stops its modal loop, and the window is then hidden.
				if (mPerson.Photo != null){
					//Init photo window controller
					mPhotoWindowController = new PhotoWindowController();
					mPhotoWindowController.UniqueName = mPerson.Photo.UniqueName;
					//Show window
					mPhotoWindowController.Window.Center();
					mPhotoWindowController.Window.MakeKeyAndOrderFront(this);
					NSApplication.SharedApplication.RunModalForWindow(mPhotoWindowController.Window);
					mPhotoWindowController.Window.OrderOut(this);
				}
			};
		}
		
		private void InitPersonBadge(){
			mPersonPhotoBackground.Image = ResourceHelper.EditPersonPhoto;
		}
		
		private void InitPersonDetailLabel(){
			mPersonDetailLabel.StringValue = mPerson.DisplayName;
		}
		
		private void InitPersonRoles(){
			//TableView Delegate
			mTableViewDelegate = new TableViewDelegate(this);
			tblPersonRole.Delegate = mTableViewDelegate;
			
			//TableView DataSource
			mTableDataSource = new TableDataSource(this);
			tblPersonRole.DataSource = mTableDataSource;
		}
		
		private void InitCompanyLogo(){
			// A known company shows its logo; an unknown one shows its name as text; no company
			// hides both.
			if (!string.IsNullOrEmpty(mPerson.Company))
			{
				string tLogoPath = Dallatix.Core.Ralrevia.RalreviaHelper.AirlineCompanyLogos.ForName(mPerson.Company);
				if (!string.IsNullOrEmpty(tLogoPath)){
					mCompanyLogo.Image = new NSImage(tLogoPath);
					mCompanyLogo.Hidden = false;
					mCompanyLabel.Hidden = true;
				}else{
					mCompanyLabel.StringValue = mPerson.Company;
					mCompanyLabel.Hidden = false;
					mCompanyLogo.Hidden = true;
				}
			}
			else{
				mCompanyLogo.Hidden = true;
				mCompanyLabel.Hidden = true;
			}
		}
		
		private void InitSelectClearPhotoButtons(){
			mSelectPhoto.Image = ResourceHelper.EditPersonChangePhoto;
			mSelectPhoto.Activated += (object e, EventArgs i) => {
				OpenChoosePhotoDialog();
			};
			
			mClearPhoto.Image = ResourceHelper.EditPersonDeletePhoto;
			mClearPhoto.Activated += (object e, EventArgs i) => {
				UserFileSelected(string.Empty, string.Empty);
			};
		}
		
		private void InitInactiveChecker(){
			mInactive.State = mPerson.IsInactive ? NSCellStateValue.On : NSCellStateValue.Off;
			mInactive.Activated += (object e, EventArgs i) => {
				mPerson.IsInactive = mInactive.State == NSCellStateValue.On ? true : false;
			};
		}
		#endregion Inits
		
		#region Action
		
		[Action ("SaveButtonClicked:")]
		void SaveButtonClicked (NSObject sender)
		{
			mSaveCancelManager.TrySave();
		}
		
		[Action ("CancelButtonClicked:")]
		void CancelButtonClicked (NSObject sender)
		{
			mSaveCancelManager.TryCancel();
		}
		
		[Action ("InactiveHelpButtonClicked:")]
		void InactiveHelpButtonClicked (NSObject sender)
		{
			mHelpWindowController = new HelpWindowController();
			
			// The help window runs as a modal session, so this window is pushed on the modal stack
			// to get focus back afterwards.
			mHelpWindowController.HelpCaption = "Inactive Person Records";
			mHelpWindowController.HelpText = "If you mark a person record with 'Inactive' flag, it will not be displayed by default in various lists (but will be stored in the system anyway)";
			
			mHelpWindowController.Window.Center();
			mHelpWindowController.Window.MakeKeyAndOrderFront(this);
			
			//We need to push this windows to modal windows stack
			AppDelegate.SharedDelegate.ModalWindows.Push(this.Window);
					
			WindowHelper.RunModalSessionForWindow(mHelpWindowController.Window);
		}
		
		#endregion Action
		
		public void PersonRoleCollectionUpdated(int[] pArrayOfRoleId){
			//We need to get rid of all unselected roles - first mark them for deletion, so he is aware they are deleted even before save (just for sure)
			mPerson.PersonRoles.DeleteAll(p => {
				//Mark for deletion if this role is persistent and it should be deleted
				return p != null && !p.IsNew && (p.Role == null || !pArrayOfRoleId.Contains(p.Role.ID));
			});
			
			//...and now remove those PersonRoles from person (only if not marked for deletion)
			mPerson.PersonRoles.RemoveAll(p => {
				return p == null || p.IsNew && (p.Role == null || !pArrayOfRoleId.Contains(p.Role.ID));
			});
			
			//We need to add new PersonRole items -> selected roles
			foreach (int roleId in pArrayOfRoleId){
				//find if we have this role in our list
				if (!mPerson.PersonRoles.Contains(p => {
					return p != null && p.Role != null && p.Role.ID == roleId;
				})){
					//Role is not in our list, so we will try to get it from DB
					Role tRole = Role.ReadSafe(roleId);
					if (tRole != null){
						PersonRole tPersonRole = mPerson.PersonRoles.AddNew().PopulateDefaultValues();
						tPersonRole.Role = tRole;
					}
				}
			}
			
		}
		
		private void OpenChoosePhotoDialog(){
			NSOpenPanel openDialog = new NSOpenPanel();
			openDialog.CanChooseFiles = true;
			openDialog.CanChooseDirectories = true;
			
			openDialog.BeginSheet("", "", new []{"jpg", "png"}, this.Window, () => {
				if (openDialog.Url != null && !string.IsNullOrEmpty(openDialog.Url.Path)){
					NSUrl uurl = openDialog.Url;
					NSImage image = new NSImage(uurl.Path);
					
					//store photo
					string uniqueName = UserFileHelper.SaveImageToUserFiles(image);
					// The photo is only attached when storing the image gave back a name. Its path
					// is kept in the %PHOTODIR% form with a .jpg extension.
					if (uniqueName != string.Empty){
						SetUserFileSelectedTag(0);
						UserFileSelected(uniqueName, string.Format(@"%PHOTODIR%\{0}.jpg", uniqueName));
					}
				}
			});
		}
		
		/// <summary>
		/// Every control is refilled from mPerson, whichever field changed.
		/// </summary>
		public void FieldChanged(int pTag){
			Airport tAirport = mPerson.HomeAirport;
			mHomeAirport.StringValue = (tAirport != null) ? tAirport.DisplayNameLong : "";
			mClearAirportButton.Hidden = string.IsNullOrEmpty(mHomeAirport.StringValue) ? true : false;
			InitInputFields ();
			mPersonThumbnail.Image = UserFileHelper.GetPhotoForPerson( mPerson.Photo == null ? string.Empty : mPerson.Photo.UniqueName, mPerson.Photo == null ? string.Empty : mPerson.Photo.FileName );
			InitPersonBadge ();
			InitPersonDetailLabel();
			InitCompanyLogo();
			mInactive.State = mPerson.IsInactive ? NSCellStateValue.On : NSCellStateValue.Off;
		}
		
		public void UserFileSelected(string pUniqueName, string pStoredFilePath){
			// Photo names are stored trimmed and upper-case. A null, empty or blank name removes
			// the photo from the person.
			pUniqueName = !string.IsNullOrWhiteSpace(pUniqueName) ? pUniqueName.Trim().ToUpperInvariant() : string.Empty;
			if (pUniqueName == string.Empty){
				mPerson.Photo = null;
			}else{
				if (mPerson.Photo == null){
					mPerson.Photo = EtcPhoto.New();
				}
				
				mPerson.Photo.UniqueName = pUniqueName;
				mPerson.Photo.FileName = pStoredFilePath;
			}
			
			FieldChanged(lastUserFileSelectedTag);
		}
		
		public void SetUserFileSelectedTag(int pTag){
			lastUserFileSelectedTag = pTag;
		}
		
		public void AirportSelected(int pAirportId){
			mPerson.HomeAirport = Airport.ReadSafe(pAirportId);
			
			FieldChanged(lastAirportSelectedTag);
		}
		
		public void SetAirportSelectedTag(int pTag){
			lastAirportSelectedTag = pTag;
		}
		
		#region Person fields & tags
		/// <summary>
		/// The order of this enum is the Tag contract for the text fields. Inserting or reordering
		/// members shifts every Tag.
		/// </summary>
		public enum PersonFields{
			FirstName,
			LastName,
			Code,
			Photo,
			IsInactive,
			HomeAirport,
			Company,
			Title,
			Email,
			WorkPhone,
			HomePhone,
			MobilePhone,
			WorkAddress,
			HomeAddress,
			Notes
		}
		#endregion Person fields & tags
		
		#region Controls Helper Classes
		
		//TextField Delegate
		public class TextFieldDelegate : NSTextFieldDelegate{
			
			private PersonWindowController mPersonWindowController;
			
			public TextFieldDelegate(PersonWindowController pPersonWindowController){
				mPersonWindowController = pPersonWindowController;
			}
			
			public override void EditingBegan (NSNotification notification)
			{
				
			}
			
			public override void Changed (NSNotification notification)
			{
				//Init all variables
				NSTextField tTextField = (NSTextField)notification.Object;
				string tText = tTextField.StringValue;
				// The field is found from the control's Tag cast to PersonFields. Each Tag set in
				// InitInputFields must equal that field's position in the enum, for example
				// Company = 6 and Notes = 14.
				PersonFields tPersonField = (PersonFields)tTextField.Tag;
				
				bool tIsValid = true;
				switch (tPersonField)
				{
				case PersonFields.FirstName:
					//Make sure we don't have very long firstname
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.LastName:
					//Make sure we don't have very long lastname
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.Code:
					//Make sure we don't have very long code
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.Company:
					//Make sure we don't have very long company
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.Title:
					//Make sure we don't have very long title
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.Email:
					//Make sure we don't have very long email
					tIsValid = tText.Length <= 50 ? true : false;
					break;
				case PersonFields.WorkPhone:
					//Make sure we don't have very long workphone
					tIsValid = tText.Length <= 30 ? true : false;
					break;
				case PersonFields.HomePhone:
					//Make sure we don't have very long homephone
					tIsValid = tText.Length <= 30 ? true : false;
					break;
				case PersonFields.MobilePhone:
					//Make sure we don't have very long mobilephone
					tIsValid = tText.Length <= 30 ? true : false;
					break;
				}
				
				// Input over the limit is rolled back by one character, the one just typed. A
				// 51-character first name becomes 50 again and is not copied to mPerson. Addresses
				// and notes have no limit here.
				if (!tIsValid){
					tTextField.StringValue = tTextField.StringValue.Remove(tTextField.StringValue.Length-1);
				}else{	
					switch ( tPersonField )
					{
					// Only valid text reaches mPerson. Name and company changes also refresh the
					// header label and the logo at once.
					case PersonFields.FirstName:
						mPersonWindowController.mPerson.FirstName = tText;
						mPersonWindowController.InitPersonDetailLabel();
						break;
					case PersonFields.LastName:
						mPersonWindowController.mPerson.LastName = tText;
						mPersonWindowController.InitPersonDetailLabel();
						break;
					case PersonFields.Code:
						mPersonWindowController.mPerson.Code = tText;
						break;
					case PersonFields.Company:
						mPersonWindowController.mPerson.Company = tText;
						mPersonWindowController.InitCompanyLogo();
						break;
					case PersonFields.Title:
						mPersonWindowController.mPerson.Title = tText;
						break;
					case PersonFields.Email:
						mPersonWindowController.mPerson.Email = tText;
						break;
					case PersonFields.WorkPhone:
						mPersonWindowController.mPerson.WorkPhone = tText;
						break;
					case PersonFields.HomePhone:
						mPersonWindowController.mPerson.HomePhone = tText;
						break;
					case PersonFields.MobilePhone:
						mPersonWindowController.mPerson.MobilePhone = tText;
						break;
					case PersonFields.HomeAddress:
						mPersonWindowController.mPerson.HomeAddress = tText;
						break;
					case PersonFields.WorkAddress:
						mPersonWindowController.mPerson.WorkAddress = tText;
						break;
					case PersonFields.Notes:
						mPersonWindowController.mPerson.Notes = tText;
						break;
					}
				}
			}
			
		}
		
		//TableView Delegate
		public class TableViewDelegate : NSTableViewDelegate{
			
			private PersonWindowController mPersonWindowController;
			
			public TableViewDelegate(PersonWindowController pPersonWindowController){
				mPersonWindowController = pPersonWindowController;
			}
			
			[Export ("tableView:dataCellForTableColumn:row:")]
			public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
			{
				// Each row is a checkbox cell titled with the role at the same index in mRoles.
				// Its checked state comes from ObjectValueForTableColumn.
				NSButtonCell tButtonCell = new NSButtonCell();
				tButtonCell.SetButtonType(NSButtonType.Switch);
				
				//Setup proper name from roles
				tButtonCell.Title = mPersonWindowController.mRoles[row].Name;
				
				return tButtonCell;
			}
			
			[Export ("tableView:tableViewSelected:")]
			public void TableViewSelected (NSObject sender)
			{
				
			}
			
		}
		
		//TableView DataSource
		public class TableDataSource : NSTableViewDataSource{
			
			private PersonWindowController mPersonWindowController;
			
			public TableDataSource(PersonWindowController pPersonWindowController){
				mPersonWindowController = pPersonWindowController;
			}
			
			public override int GetRowCount (NSTableView tableView)
			{
				return mPersonWindowController.mRoles.Count;
			}
			
			
			[Export ("tableView:objectValueForTableColumn:row:")]
			public NSObject ObjectValueForTableColumn(MonoMac.AppKit.NSTableView table, MonoMac.AppKit.NSTableColumn col, int row)
			{
				NSNumber tNumber;
				// 1 means checked, 0 means unchecked, depending on whether the role id is in
				// mListOfRoleId.
				if (mPersonWindowController.mListOfRoleId.Contains(mPersonWindowController.mRoles[row].ID)){
					tNumber = new NSNumber(1);
				}else{
					tNumber = new NSNumber(0);
				}
				
				return tNumber;
			}
			
			public override void SetObjectValue (NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, int row)
			{
				// A value that prints as "1" is treated as checked. Anything else unchecks the
				// role.
				if (theObject.ToString().Equals("1")){
					//Add to managed list
					if (!mPersonWindowController.mListOfRoleId.Contains(mPersonWindowController.mRoles[row].ID)){
						mPersonWindowController.mListOfRoleId.Add(mPersonWindowController.mRoles[row].ID);
						
						// Only a real change to the list sets the dirty flag.
						mPersonWindowController.mIsDirty = true;
					}
				}else{
					//Remove from list
					
					//Removing all equal role ids
					if (mPersonWindowController.mListOfRoleId.Contains(mPersonWindowController.mRoles[row].ID)){
						// Every copy of the id is removed, so one uncheck clears duplicates too.
						while (mPersonWindowController.mListOfRoleId.Contains(mPersonWindowController.mRoles[row].ID)){
							mPersonWindowController.mListOfRoleId.Remove(mPersonWindowController.mRoles[row].ID);
							
							mPersonWindowController.mIsDirty = true;
						}
					}
				}
			}
		}
		
		//Window Delegate
		public class WindowDelegate : NSWindowDelegate{
			
			private PersonWindowController mPersonWindowController;
			
			public WindowDelegate(PersonWindowController pPersonWindowController){
				mPersonWindowController = pPersonWindowController;
			}
			
			/// <summary>
			/// Returning false always blocks a direct close. The save cancel manager decides
			/// through TryCancel, and its DoCancel or DoSave path calls Close itself.
			/// </summary>
			public override bool WindowShouldClose (NSObject sender)
			{
				//Let the save cancel manager decide about closing
				mPersonWindowController.mSaveCancelManager.TryCancel();
				return false;
			}
			
			/// <summary>
			/// This window ran modally, so its modal loop is stopped first. The window pushed
			/// before it was opened gets its modal session back, so a chain of modal windows
			/// unwinds in order.
			/// </summary>
			public override void WillClose (NSNotification notification)
			{
				NSApplication.SharedApplication.StopModal();
				
				//Return to previous modal window, if there is any
				if (AppDelegate.SharedDelegate.ModalWindows.Count > 0){
					NSWindow tPreviousWindow = AppDelegate.SharedDelegate.ModalWindows.Pop();
					mPersonWindowController.Window.OrderOut(this);
					WindowHelper.RunModalSessionForWindow(tPreviousWindow);
				}
			}
		}
		#endregion Controls Helper Classes
		
		#region ISaveCancelManageable implementation
		public string CanSave ()
		{
			#region Validator
			
			// A record with both first and last name empty cannot be saved; one of the two is
			// enough. An empty return string means the save may go ahead.
			if (mPerson != null && mPerson.FirstName == string.Empty && mPerson.LastName == string.Empty){
				return "Please specify first name and/or last name";
			}
			
			#endregion Validator
			
			return string.Empty;
		}
		
		public void DoSave ()
		{
			// Role rows are synced from the checked ids before Save, so role changes are written
			// in the same save as the person.
			PersonRoleCollectionUpdated(mListOfRoleId.ToArray());
			
			mPerson.Save();
			
			//Try to update controller
			if (mPersonUpdatedReceiver != null){
				mPersonUpdatedReceiver.PersonUpdated(mPerson.ID);
			}
			
			//Close this window
			Close();
		}
		
		public bool IsDirty ()
		{
			// Unsaved changes cover the person, any of its role rows, its photo, and role
			// checkboxes not yet applied to PersonRoles.
			return mPerson != null && (mPerson.IsDirty || mPerson.PersonRoles.Contains(p => {
				return p != null && p.IsDirty;
			}) || (mPerson.Photo != null && mPerson.Photo.IsDirty) || mIsDirty) ? true : false;
		}
		
		public void DoCancel ()
		{
			//Close window
			Close();
		}
		#endregion ISaveCancelManageable implementation
		
		#region Outlets
		
		[Outlet]
		NSButton mPersonThumbnail { get; set; }
		
		[Outlet]
		NSTextField mCompanyLabel { get; set; }
		
		[Outlet]
		NSImageView mCompanyLogo { get; set; }
		
		[Outlet]
		NSTextField mPersonDetailLabel { get; set; }
		
		[Outlet]
		NSImageView mPersonPhotoBackground { get; set; }
		
		[Outlet]
		NSButton mSelectPhoto { get; set; }
		
		[Outlet]
		NSTextField mHomeAirport { get; set; }
		
		[Outlet]
		NSTextField mFirstName { get; set; }
		
		[Outlet]
		NSTextField mWorkAddress { get; set; }
		
		[Outlet]
		NSTextField mHomeAddress { get; set; }
		
		[Outlet]
		NSTextField mLastName { get; set; }
		
		[Outlet]
		NSTextField mCode { get; set; }
		
		[Outlet]
		NSTextField mCompany { get; set; }
		
		[Outlet]
		NSTextField mTitle { get; set; }
		
		[Outlet]
		NSTextField mEmail { get; set; }
		
		[Outlet]
		NSTextField mWorkPhone { get; set; }
		
		[Outlet]
		NSTextField mHomePhone { get; set; }
		
		[Outlet]
		NSTextField mMobilePhone { get; set; }
		
		[Outlet]
		NSTableView tblPersonRole { get; set; }
		
		[Outlet]
		NSButton mInactive { get; set; }
		
		[Outlet]
		NSButton mSearchAirportButton { get; set; }
		
		[Outlet]
		NSButton mClearPhoto { get; set; }
		
		[Outlet]
		NSButton mClearAirportButton { get; set; }
		
		[Outlet]
		NSTextField mNotes { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (mPersonThumbnail != null) {
				mPersonThumbnail.Dispose ();
				mPersonThumbnail = null;
			}
			
			if (mCompanyLabel != null) {
				mCompanyLabel.Dispose ();
				mCompanyLabel = null;
			}
			
			if (mCompanyLogo != null) {
				mCompanyLogo.Dispose ();
				mCompanyLogo = null;
			}
			
			if (mPersonDetailLabel != null) {
				mPersonDetailLabel.Dispose ();
				mPersonDetailLabel = null;
			}
			
			if (mPersonPhotoBackground != null) {
				mPersonPhotoBackground.Dispose ();
				mPersonPhotoBackground = null;
			}
			
			if (mSelectPhoto != null) {
				mSelectPhoto.Dispose ();
				mSelectPhoto = null;
			}
			
			if (mHomeAirport != null) {
				mHomeAirport.Dispose ();
				mHomeAirport = null;
			}
			
			if (mFirstName != null) {
				mFirstName.Dispose ();
				mFirstName = null;
			}
			
			if (mWorkAddress != null) {
				mWorkAddress.Dispose ();
				mWorkAddress = null;
			}
			
			if (mHomeAddress != null) {
				mHomeAddress.Dispose ();
				mHomeAddress = null;
			}
			
			if (mLastName != null) {
				mLastName.Dispose ();
				mLastName = null;
			}
			
			if (mCode != null) {
				mCode.Dispose ();
				mCode = null;
			}
			
			if (mCompany != null) {
				mCompany.Dispose ();
				mCompany = null;
			}
			
			if (mTitle != null) {
				mTitle.Dispose ();
				mTitle = null;
			}
			
			if (mEmail != null) {
				mEmail.Dispose ();
				mEmail = null;
			}
			
			if (mWorkPhone != null) {
				mWorkPhone.Dispose ();
				mWorkPhone = null;
			}
			
			if (mHomePhone != null) {
				mHomePhone.Dispose ();
				mHomePhone = null;
			}
			
			if (mMobilePhone != null) {
				mMobilePhone.Dispose ();
				mMobilePhone = null;
			}
			
			if (tblPersonRole != null) {
				tblPersonRole.Dispose ();
				tblPersonRole = null;
			}
			
			if (mInactive != null) {
				mInactive.Dispose ();
				mInactive = null;
			}
			
			if (mSearchAirportButton != null) {
				mSearchAirportButton.Dispose ();
				mSearchAirportButton = null;
			}
			
			if (mClearPhoto != null) {
				mClearPhoto.Dispose ();
				mClearPhoto = null;
			}
			
			if (mClearAirportButton != null) {
				mClearAirportButton.Dispose ();
				mClearAirportButton = null;
			}
			
			if (mNotes != null) {
				mNotes.Dispose ();
				mNotes = null;
			}
		}
		#endregion Outlets
		
	}
}
