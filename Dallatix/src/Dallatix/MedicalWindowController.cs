/*
 * Drives a window for editing one medical certificate record. AwakeFromNib works out the holder's
 * age from Setting.DateOfBirth, builds the helper objects and then loads the record's fields into
 * the controls. Each control writes straight back into the shared mMedicalData. A change of type
 * or class re-runs ShowInfoForSelectedCertificate, which writes an HTML explanation to a temporary
 * file and loads it into the web view. That change, and any change of basis or date, also rebuilds
 * the events table, whose data source recomputes the caption array mEvents. Save reads the expiry
 * from the selected caption before handing off to the SaveCancelManager, and the window's close
 * button is routed to cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MonoMac.Foundation;
using MonoMac.AppKit;

using MonoMac.WebKit;

using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    [Register ("MedicalWindowController")]
    public partial class MedicalWindowController : NSWindowController, ISaveCancelManageable
    {
        /// <summary>
        /// Each value doubles as the Tag of a text field, so the single shared TextFieldDelegate
        /// can tell which field changed and which length limit and MedicalData property apply.
        /// </summary>
        public enum InputMedicalField
	    {
            MedicalCertificationId = 0,
            CustomType = 1,
            Doctor = 2,
            ExaminerCertificate = 3,
            Height = 4,
            Weight = 5,
            Hair = 6,
            Eyes = 7,
            Limitations = 8,
            Comments = 9,
        }
        #region Constructors

        // Called when created from unmanaged code
        public MedicalWindowController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public MedicalWindowController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Initializes the object representation of an Objective-C NSWindowsController
        // instance loaded from the application's "MedicalWindow" XIB file.
        public MedicalWindowController () : base ("MedicalWindow")
        {
            Initialize ();
        }

        #endregion

        /// <summary>
        /// Resolved from the TinyIoC container in InitControllers; its TemporaryRootFolder is where
        /// the certificate-info HTML page is written and loaded from.
        /// </summary>
        private ApplicationData mApplicationData;

      
        /// <summary>
        /// The record being edited; every control reads from and writes into this one object, and
        /// it must be set through MedicalData or MedicalDataId before AwakeFromNib, since the init
        /// code dereferences it without a null check.
        /// </summary>
        private MedicalData mMedicalData;
        public MedicalData MedicalData
        {
            get { return mMedicalData; }
            set { mMedicalData = value;  }
        }
        /// <summary>
        /// Write-only selector: 0 gives a new record with default values; any other ID loads that
        /// record with ReadSafe, falling back to a new default record when ReadSafe returns null.
        /// Setting the ID already held keeps the current object and any unsaved edits in it.
        /// </summary>
        public int MedicalDataId
        {
            set
            {
                if (value == 0)
                    mMedicalData = Core.DataModels.MedicalData.New().PopulateDefaultValues();
                else if (mMedicalData == null || mMedicalData.ID != value)
                {
                    mMedicalData = Core.DataModels.MedicalData.ReadSafe(value);
                    if (mMedicalData == null)
                        mMedicalData = Core.DataModels.MedicalData.New().PopulateDefaultValues();
                }
            }
        }

        /// <summary>
        /// Optional; DoSave notifies it only when it has been set.
        /// </summary>
        private IMedicalUpdatedReceiver mMedicalUpdatedReceiver;
        public IMedicalUpdatedReceiver MedicalUpdatedReceiver { set { mMedicalUpdatedReceiver = value; } }

        /// <summary>
        /// Captions rebuilt by each TableDataSource constructor; the table rows and the Save
        /// handler index this same array, so row N always means mEvents[N].
        /// </summary>
        private string[] mEvents = null;
        /// <summary>
        /// Whole years of age from CalculateAge; it stays 0 when no birth date is stored, which the
        /// Canada rule text then treats as under 40.
        /// </summary>
        private int mAge = 0;
        private TextFieldDelegate mTextFieldDelegate;
        private TableViewDelegate mTableViewDelegate;
        private TableDataSource mTableDataSource;
        private SaveCancelManager mSaveCancelManager;
        /// <summary>
        /// Set by ShowInfoForSelectedCertificate when the record falls into its default (custom)
        /// branch; TableDataSource reads it to take the expiry from the custom date picker, so it
        /// must be refreshed before the events table is rebuilt.
        /// </summary>
        private bool mIsCustom = false;
       
        private void Initialize()
        {
           

        }

        #region For Window

        // Shortcut for getting access to the strongly typed Window
        public new MedicalWindow Window
        {
            get { return (MedicalWindow)base.Window; }
        }

        // Load the window and do any other initialization you need here
        public override void AwakeFromNib()
        {
            // Order matters: mAge must be known before the controls are filled, because the
            // based-on list and the Canada text use it. InitControllers must run before
            // InitWindowControls, since the text field delegate, the save-cancel manager and
            // mApplicationData (needed to write the HTML page) are used there.
            InitWindow();
            CalculateAge();
            InitControllers();
            InitWindowControls();
        }

        private void InitWindow()
        {
            Window.BackgroundColor = NSColor.White;
            Window.Title = "Medical Certificate";
            // The window delegate turns the close button into a cancel request and ends the modal
            // session when the window closes.
            Window.Delegate = new WindowDelegate(this);
            
        }


        private void InitControllers()
        {
            mTextFieldDelegate = new TextFieldDelegate(this);

            mSaveCancelManager = new SaveCancelManager(this, Window);

            mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
        }

        private void CalculateAge()
        {
            // Difference in years, minus one if this year's birthday has not yet come. Example:
            // someone born in June is checked in March, 44 calendar years later: 44 - 1 = 43; from
            // the June birthday on it stays 44.
            if (Setting.DateOfBirth != null)
                mAge = DateTime.Today.Year - Setting.DateOfBirth.Value.Year - (DateTime.Today < Setting.DateOfBirth.Value.Date.AddYears(DateTime.Today.Year - Setting.DateOfBirth.Value.Year) ? 1 : 0);
        }

        private void InitWindowControls()
        {
            InitSaveCancelButtons();
            InitCertificationDetailsTab();
            InitMedicalDetailsTab();
        }

        private void InitSaveCancelButtons()
        {
            // Before saving, the expiry in the selected event caption is copied into DATEEXPIRED.
            // The first 12 characters are parsed as "MMM dd, yyyy" (three-letter month, space,
            // two-digit day, comma, space and four-digit year fill exactly 12) with the current
            // culture. With no row selected, or on a parse failure, DATEEXPIRED keeps its value.
            mSaveButton.Activated += (e, i) =>
            {
                if (mAsociatedEventsTable.SelectedRow >= 0)
                {
                    string expirationDate = mEvents[mAsociatedEventsTable.SelectedRow].Substring(0, 12);
                    string format = "MMM dd, yyyy";
                    DateTime result;
                    if (DateTime.TryParseExact(expirationDate, format, null, System.Globalization.DateTimeStyles.None, out result))
                        mMedicalData.DATEEXPIRED = result;
                }
                
                
                mSaveCancelManager.TrySave();
            };

            mCancelButton.Activated += (e, i) =>
            {
                mSaveCancelManager.TryCancel();
            };
        }

        /// <summary>
        /// Builds the HTML explanation for the current DOCTYPE and DOCCLASS: title describes the
        /// class, basedOn adds the rule text, and the validity reminder is appended for each listed
        /// authority. It also resets mIsCustom, which only the default branch sets again, so
        /// callers run it before rebuilding the events table.
        /// </summary>
        private void ShowInfoForSelectedCertificate()
        {
            string title = string.Empty;
            string basedOn = string.Empty;
            string limitation = string.Empty;
            mIsCustom = false;

            string validationPeriodsReminder = @"Under most if not all pilot certification regimes, should your medical situation change, either in a temporary (for example: a cold or flu or use of alcohol) or permanent (for example: onset of heart condition) way while holding a medical certificate, your existing medical certificate may be invalidated should your present medical situation change to the extent that you would not be capable of passing the exam for the medical certificate that you currently hold.  In most if not all medical certification regimes, it is up to the individual pilot to reasonably recognize when ones medical situation changes as such and to report to the relevant authorities as required.";
            
            // FAA, EUROPEAN_JAA, CANADA and AUSTRALIA have their own cases; NOT_SELECTED and any
            // other value fall to default, which treats the record as custom.
            switch ((MedicalData.MedicalDocumentType)mMedicalData.DOCTYPE)
            {
                case MedicalData.MedicalDocumentType.FAA:
                    {
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                title = @"The FAA first class medical certificate is typically required of people engaging in airline pilot and similar profesisonal pilot operations. <P><CENTER><IMG SRC=""MedCertImageCl1.png""></CENTER><P>The duration of the first class medical certificate is as follows:  If you have not yet reached your 40th birthday on the date of issue, then it is valid for 12 calendar months.  If you receive the certificate on your 40th birthday or later, then it is valid for 6 calendar months. In the latter case after 6 calendar months, it reverts to a second class medical certificate for another 6 months and then to a third class certificate for another 12 or 48 months, depending on the date of your first class medical exam (if you had not yet reached your 40th birthday by the time of your first class medical exam, then it is valid for a further 48 months, otherwise, 12).";
                                break;
                            case 2:
                                title = @"The FAA second class medical certificate is typically required of those engaging in flight instruction and those engaging in certain comercial operations.<P><CENTER><IMG SRC=""MedCertImageCl2.png""></CENTER><P>It has a validity of 12 calendar months from the date of issue. After 12 months, it reverts to a third class medical certificate.  In other words, if you have not reached your 40th birthday at the time of the issuance of the second-class certificate, then after 12 calendar months, the second class certificate will still be valid as a third class certificate for another 48 months.  If, on the other hand, you have already reached your 40th birthday on the date of issue, then you will have an additional 12 calendar months of third-class certification after the second-class certification period is complete.";
                                break;
                            case 3:
                                // Class 3 splits on ISSTUDENT, matching the two FAA radio rows
                                // that both store class 3.
                                if(mMedicalData.ISSTUDENT)
                                    title = @"The FAA student pilot medical certificate, typically printed on orange/yellow paper, is a combination student pilot certificate and third class medical certificate.<P><CENTER><IMG SRC=""MedCertImageStudent.png""></CENTER><P>The medical certficate portion's validity is equal to that of a standard third class medical certificate.  That is, if you have already reached your 40th birthday at the time it is issued, it is valid for 24 calendar months.  If you have not yet reached your 40th birthday, then it is valid for 60 calendar months.  The duration of the pilot certificate portion is equal to that of the medical certficate portion, except for student pilots seeking a glider rating, balloon rating, or a sport pilot certificate.  In the latter case it is valid for 60 months regardless of age.";
                                else
                                    title = @"The FAA third class medical certificate is typically required of private pilots and others not giving instruction or flying for compensation or for hire.<P><CENTER><IMG SRC=""MedCertImageCl3.png""></CENTER><P>The duration of the third class medical certificate is as follows:  If you have not yet reached your 40th birthday on the date of issue, then it is valid for 60 calendar months.  If you receive the certificate on your 40th birthday or later, then it is valid for 24 calendar months.";
                                break;

                        }
                        // Shared by every FAA class, including a class that matches none of the
                        // cases above, in which case the title stays empty and only this text and
                        // the reminder appear.
                        basedOn = @"The FAA defines a 'calendar month' as such:  for example, if something is issued on Jan 15th and has a validity of 12 calendar months, then its last day of validity is on the last day of the month 12 months forward, or, Jan 31, next year.  If something has a validity of 3 calendar months, and you were issued it on May 1 this year, then the last day that it is valid is August 31 (effectively 4 months duration!)";



                        break;
                    }
                
                case MedicalData.MedicalDocumentType.EUROPEAN_JAA:
                    {
                        basedOn = "Users are alerted that in recent years JAR regulations have been changing rapidly.  Please use the information in this program as a general guide only.  If something changes that this program does not recognize correctly, please contact us and let us know.";
                        // Only classes 1 and 2 have JAA text; any other class leaves the title
                        // empty.
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                title = @"The JAR Class I certificate is typically required for pilots exercising CPL and/or ATPL priviliges.  The validity of this depends on whether or not you will be engaging in single pilot commercial operations with passengers.";
                                title += "<UL><LI>For single-pilot commercial operations with passengers:";
                                title += "<UL><LI>Under 40 years of age: 12 months from the date of issue<LI>aged 40+: 6 months from the date of issue</UL>";
                                title += "<LI>For other commercial operations:<UL>Under 60 years of age: 12 months from the date of issue<LI>aged 60+: 6 months from the date of issue</UL></UL>";

                                break;
                            case 2:
                                title = "The JAR Class II certificate is typically required of student pilots wishing to solo and for those using a PPL certificate.  The validity is as follows:<UL><LI>Under 40 years of age:  60 months from the date of issue<LI>aged 40-49:  24 months from the date of issue<LI>aged 50+: 12 months from the date of issue</UL>";
                               

                                break;
                        }
                        break;
                    }
                case MedicalData.MedicalDocumentType.CANADA:
                    {
                        basedOn = (mAge < 40 ? "If the holder is less than 40 years of age" : "If the holder is 40 years of age or older") +
                              @" the maximum period of validity of a medical certificate is <ol type=""a""><li>" + (mAge < 40 ? 12 : 6) +
                              @" months for the holder of an airline transport pilot licence - aeroplane or helicopter;</li><li>" + (mAge < 40 ? 12 : 6) +
                              @" months for the holder of a commercial pilot licence - aeroplane or helicopter;</li><li>" + (mAge < 40 ? 60 : 24) +
                              @" months for the holder of a private pilot licence - aeroplane or helicopter;</li><li>60 months for the holder of a pilot licence - glider;</li><li>" + (mAge < 40 ? 60 : 24) +
                              @" months for the holder of a pilot licence - balloon;</li><li>" + (mAge < 40 ? 60 : 24) +
                              @" months for the holder of a pilot permit - recreational;</li><li>" + (mAge < 40 ? 60 : 24) +
                              @" months for the holder of a pilot permit - gyroplane;</li><li>60 months for the holder of a pilot permit - ultra-light aeroplane;</li><li>60 months for the holder of a flight instructor rating - glider or ultra-light aeroplane;</li><li>12 months for the holder of a flight engineer licence;</li><li>" + (mAge < 40 ? 24 : 12) +
                              @" months for the holder of an air traffic controller licence; and</li><li>60 months for the holder of a student pilot permit - aeroplane, helicopter, glider, gyroplane, balloon, or ultra-light aeroplane.</li></ol>";

                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                title = @"A Category 1 medical certificate is required for the following licences:<OL TYPE=""a""><LI>commercial pilot licence - aeroplane or helicopter; and <LI>airline transport pilot licence - aeroplane or helicopter.</OL>";
                                break;
                            case 2:
                                title = @"A Category 1 or 2 medical certificate is required for the following licences:<OL TYPE=""a""><LI>air traffic controller licence; and <LI>flight engineer licence</OL>.";
                                break;
                            case 3:
                                title = @"A Category 1 or 3 medical certificate is required for the following permits, licences and ratings:<OL TYPE=""a""><LI>student pilot permit - helicopter;<LI>pilot permit - gyroplane;<LI>private pilot licence - aeroplane or helicopter;<LI>pilot licence - balloon;<LI>flight instructor rating - glider; and<LI>flight instructor rating - ultra-light aeroplane.</OL>";
                                break;
                            case 4:
                                title = @"A Category 1, 3 or 4 medical certificate is required for the following permits and licences:<OL TYPE=""a""><LI>student pilot permit - aeroplane;<LI>pilot permit - recreational;<LI>student pilot permit or pilot permit - ultra-light aeroplane;<LI>student pilot permit - glider; and<LI>pilot licence - glider.</OL>";
                                break;
                        }
                        break;

                    }
                case MedicalData.MedicalDocumentType.AUSTRALIA:
                    {
                        // No Australian class adds any text, so the page shows only the validity
                        // reminder.
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:

                                break;
                            case 2:

                                break;
                            case 3:

                                break;

                        }
                        break;
                    }
                // The custom branch also clears the validity reminder, so a custom record's page
                // carries no explanatory text.
                default:
                    limitation = mCustomTypeTextField.StringValue;
                    mIsCustom = true;
                    validationPeriodsReminder = string.Empty;
                    break;
            }
            title += @"<P>" + basedOn;
            title += @"<P>" + validationPeriodsReminder;

            // The fragments are wrapped in a full page with a yellow background; the IMG SRC names
            // are relative, so they resolve against the folder the page is loaded from.
            title = @"<html><head></head><body bgcolor=""#FFFFC6"">" + title + "</body></html>";
            WriteHtmlContent(title);

            NSUrlRequest request = null;
            // The page is written first and then loaded by file URL from the same path in
            // TemporaryRootFolder; any exception while building the URL leaves the request null.
            try { 
                request = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/infoForSelectedCertificate.html"));
            }
            catch (Exception) { request = null; }
            mCertificateInfoWebView.MainFrame.LoadRequest(request);
        }
        private void WriteHtmlContent(string pContent)
        {
            // Overwrites the same file with UTF-8 text on each call; this path must match the one
            // ShowInfoForSelectedCertificate loads.
            System.IO.File.WriteAllText(mApplicationData.TemporaryRootFolder + "/infoForSelectedCertificate.html", pContent, Encoding.UTF8);
        }

        #endregion

        #region Certification Tab
        /// <summary>
        /// Initializes certification fields
        /// </summary>
        private void InitCertificationDetailsTab()
        {
            // The date picker goes first because it defaults DATERECEIVED, which the captions use.
            // The events table goes last because InitMedicalTypeTab settles the document class and
            // mIsCustom that it depends on.
            InitDatePicker();
            InitMedicalCertification();
            InitMedicalTypeTab();
            InitAsociatedEventsTable();
        }

        private void InitDatePicker()
        {
            // A record without a receipt date gets today, so the HasValue test below always passes
            // here and the captions always have a start date.
            if (mMedicalData.DATERECEIVED == null)
                mMedicalData.DATERECEIVED = DateTime.Today;

            mExaminationDate.DateValue = mMedicalData.DATERECEIVED.HasValue ? (NSDate)mMedicalData.DATERECEIVED.Value : null;

            // Round-trips the picked date through "MM/dd/yyyy" in the system time zone, keeping
            // only the local calendar day at midnight; if the string does not parse, today is
            // stored instead. The events table is rebuilt because the captions depend on this
            // date.
            mExaminationDate.Activated += (e, i) =>
            {
                NSDateFormatter dateFormatter = new NSDateFormatter();
                dateFormatter.TimeZone = NSTimeZone.SystemTimeZone;
                dateFormatter.DateFormat = "MM/dd/yyyy";
                string dateString = dateFormatter.StringFor(mExaminationDate.DateValue);
                DateTime result;
                mMedicalData.DATERECEIVED = DateTime.TryParseExact(dateString.Trim(), "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result) ? result : DateTime.Today;
                InitAsociatedEventsTable();
            };
        }

        private void InitMedicalCertification()
        {
            mMedicalCertificationId.Delegate = mTextFieldDelegate;
            mMedicalCertificationId.Tag = (int)InputMedicalField.MedicalCertificationId;
            mMedicalCertificationId.StringValue = mMedicalData.DOCNUMBER;
        }

        private void InitMedicalTypeTab()
        {
            // SetDocumentType must run before SetDocumentClass, since a zero DOCTYPE becomes FAA
            // there and the class default depends on the type; the info page must follow both.
            InitBaseOnPopUp();
            SetDocumentType();
            SetDocumentClass();
            ShowInfoForSelectedCertificate();
            InitTabRadioGroups();

            mMedicalTypeTab.DidSelect += (e, i) =>
            {
                // Each tab's Identifier must hold the numeric MedicalDocumentType value, because
                // it is parsed with int.Parse and cast straight to the enum.
                MedicalData.MedicalDocumentType documentType = (MedicalData.MedicalDocumentType)int.Parse(mMedicalTypeTab.Selected.Identifier.ToString());

                // Switching type resets the class to a default that SetDocumentClass maps to an
                // existing radio cell: FAA 1 (row 3), JAA 2 (row 0), Canada 4 (cell 0,0),
                // Australia 3 (row 0). NOT_SELECTED gets class 0, which SetDocumentClass leaves
                // alone.
                switch (documentType)
                {
                    case MedicalData.MedicalDocumentType.NOT_SELECTED:
                        mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.NOT_SELECTED;
                        mMedicalData.DOCCLASS = 0;
                        break;
                    case MedicalData.MedicalDocumentType.FAA:
                        mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.FAA;
                        mMedicalData.DOCCLASS = 1;  // default class is first
                        mMedicalData.ISSTUDENT = false;
                        break;
                    case MedicalData.MedicalDocumentType.EUROPEAN_JAA:
                        mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.EUROPEAN_JAA;
                        mMedicalData.DOCCLASS = 2;
                        
                        break;
                    case MedicalData.MedicalDocumentType.CANADA:
                        mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.CANADA;
                        mMedicalData.DOCCLASS = 4;
                       
                        break;
                    case MedicalData.MedicalDocumentType.AUSTRALIA:
                        mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.AUSTRALIA;
                        mMedicalData.DOCCLASS = 3;
                        
                        break;

                }
                // Same order as at load: radios first, then the info page that updates mIsCustom,
                // then the events table that reads it.
                SetDocumentClass();
                ShowInfoForSelectedCertificate();
                InitAsociatedEventsTable();
            };

            InitCustomTypeTab();
        }

        /// <summary>
        /// Initializes the based on pop up menu.
        /// </summary>
        private void InitBaseOnPopUp()
        {
            // The list is built from mAge, so CalculateAge must already have run. BASEDONID is
            // stored as an item index, and that index is selected here when the window opens.
            string[] items = Core.DataModels.MedicalData.GetCanadaBasedOnAge(mAge);
            mBasedOnPopUp.AddItems(items);
            mBasedOnPopUp.SelectItem(mMedicalData.BASEDONID);

            mBasedOnPopUp.Activated += (e, i) =>
            {
                // Stores the index, not the title, and rebuilds the events because GetDateExpired
                // receives BASEDONID.
                mMedicalData.BASEDONID = mBasedOnPopUp.IndexOfSelectedItem;
                InitAsociatedEventsTable();
            };
        }

        /// <summary>
        /// Sets the document type.
        /// </summary>
        private void SetDocumentType()
        {
            // A zero DOCTYPE is treated as unset and becomes FAA; a value outside the cases below
            // shows the FAA tab without changing DOCTYPE.
            if (mMedicalData.DOCTYPE == 0)
                mMedicalData.DOCTYPE = (int)MedicalData.MedicalDocumentType.FAA;

            MedicalData.MedicalDocumentType type = (MedicalData.MedicalDocumentType)mMedicalData.DOCTYPE;

            // Tab positions: FAA 0, JAA 1, Canada 2, Australia 3, NOT_SELECTED (the custom tab) 4.
            switch (type)
            {
                case MedicalData.MedicalDocumentType.NOT_SELECTED:
                    mMedicalTypeTab.SelectAt(4);
                    break;
                case MedicalData.MedicalDocumentType.FAA:
                    mMedicalTypeTab.SelectAt(0);
                    break;
                case MedicalData.MedicalDocumentType.EUROPEAN_JAA:
                    mMedicalTypeTab.SelectAt(1);
                    break;
                case MedicalData.MedicalDocumentType.CANADA:
                    mMedicalTypeTab.SelectAt(2);
                    break;
                case MedicalData.MedicalDocumentType.AUSTRALIA:
                    mMedicalTypeTab.SelectAt(3);
                    break;
                default:
                    mMedicalTypeTab.SelectAt(0);
                    break;
            };
        }

        /// <summary>
        /// Sets the document class.
        /// </summary>
        private void SetDocumentClass()
        {
            // Class 0 means none: it becomes 1 for any type other than NOT_SELECTED, while a
            // NOT_SELECTED (custom) record keeps 0.
            if (mMedicalData.DOCCLASS == 0 && mMedicalData.DOCTYPE != (int)MedicalData.MedicalDocumentType.NOT_SELECTED)
                mMedicalData.DOCCLASS = 1;

            MedicalData.MedicalDocumentType type = (MedicalData.MedicalDocumentType)mMedicalData.DOCTYPE;

            switch (type)
            {
                case MedicalData.MedicalDocumentType.NOT_SELECTED:
                    break;
                case MedicalData.MedicalDocumentType.FAA:
                    {
                        // Cells are addressed as (row, column) and mirror the FAA handler in
                        // InitTabRadioGroups: row 3 is class 1, row 2 class 2, and rows 0 and 1
                        // are class 3 student and non-student. An unknown class selects the
                        // non-student class 3 row without changing DOCCLASS.
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                mFaaRadioGroup.SelectCell(3, 0);
                                break;
                            case 2:
                                mFaaRadioGroup.SelectCell(2, 0);
                                break;
                            case 3:
                                if (mMedicalData.ISSTUDENT)
                                    mFaaRadioGroup.SelectCell(0, 0);
                                else
                                    mFaaRadioGroup.SelectCell(1, 0);
                                break;
                            default:
                                mFaaRadioGroup.SelectCell(1, 0);
                                break;

                        }
                        break;
                    }
                case MedicalData.MedicalDocumentType.EUROPEAN_JAA:
                    {
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                mJaaRadioGroup.SelectCell(1, 0);
                                break;
                            case 2:
                                mJaaRadioGroup.SelectCell(0, 0);
                                break;
                            default:
                                mJaaRadioGroup.SelectCell(0, 0);
                                break;
                        }
                        break;
                    }
                case MedicalData.MedicalDocumentType.CANADA:
                    {
                        // Canada uses four cells: (0,0) is class 4, (0,1) class 2, (1,0) class 3
                        // and (1,1) class 1.
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                mCanadaRadioGroup.SelectCell(1, 1);
                                break;
                            case 2:
                                mCanadaRadioGroup.SelectCell(0, 1);
                                break;
                            case 3:
                                mCanadaRadioGroup.SelectCell(1, 0);
                                break;
                            case 4:
                                mCanadaRadioGroup.SelectCell(0, 0);
                                break;
                            default:
                                mCanadaRadioGroup.SelectCell(0, 0);
                                break;
                        }
                        break;
                    }
                case MedicalData.MedicalDocumentType.AUSTRALIA:
                    {
                        switch (mMedicalData.DOCCLASS)
                        {
                            case 1:
                                mAustraliaRadioGroup.SelectCell(2, 0);
                                break;
                            case 2:
                                mAustraliaRadioGroup.SelectCell(1, 0);
                                break;
                            case 3:
                                mAustraliaRadioGroup.SelectCell(0, 0);
                                break;
                            default:
                                mAustraliaRadioGroup.SelectCell(0, 0);
                                break;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Inititlizes the radio group in every mdeical document type tab
        /// </summary>
        private void InitTabRadioGroups()
        {
            // Each handler writes the class for the clicked row, the reverse of SetDocumentClass,
            // then refreshes the info page before the events table. A row outside the cases leaves
            // DOCCLASS unchanged but still refreshes both.
            mFaaRadioGroup.Activated += (e, i) =>
            {
                switch (mFaaRadioGroup.SelectedRow)
                {
                    case 0:
                        mMedicalData.DOCCLASS = 3;
                        mMedicalData.ISSTUDENT = true;
                        break;
                    case 1:
                        mMedicalData.DOCCLASS = 3;
                        mMedicalData.ISSTUDENT = false;
                        break;
                    case 2:
                        // Classes 1 and 2 do not touch ISSTUDENT; ShowInfoForSelectedCertificate
                        // consults it only for class 3.
                        mMedicalData.DOCCLASS = 2;
                        break;
                    case 3:
                        mMedicalData.DOCCLASS = 1;
                        break;
                }
                ShowInfoForSelectedCertificate();
                InitAsociatedEventsTable();
            };

            mJaaRadioGroup.Activated += (e, i) =>
            {
                switch (mJaaRadioGroup.SelectedRow)
                {
                    case 0:
                        mMedicalData.DOCCLASS = 2;
                        break;
                    case 1:
                        mMedicalData.DOCCLASS = 1;
                        break;
                }
                ShowInfoForSelectedCertificate();
                InitAsociatedEventsTable();
            };

            mCanadaRadioGroup.Activated += (e, i) =>
            {
                // Row and column together pick the class: row 0 gives 4 or 2 and row 1 gives 3 or
                // 1, for column 0 or 1 respectively.
                switch (mCanadaRadioGroup.SelectedRow)
                {
                    case 0:
                        if (mCanadaRadioGroup.SelectedColumn == 0)
                            mMedicalData.DOCCLASS = 4;
                        else
                            mMedicalData.DOCCLASS = 2;

                        break;
                    case 1:
                        if (mCanadaRadioGroup.SelectedColumn == 0)
                            mMedicalData.DOCCLASS = 3;
                        else
                            mMedicalData.DOCCLASS = 1;
                        break;
                }
                ShowInfoForSelectedCertificate();
                InitAsociatedEventsTable();
            };


            mAustraliaRadioGroup.Activated += (e, i) =>
            {
                // Rows run in the reverse order of the class numbers: row 0 is class 3 and row 2
                // is class 1.
                switch (mAustraliaRadioGroup.SelectedRow)
                {
                    case 0:
                        mMedicalData.DOCCLASS = 3;
                        break;
                    case 1:
                        mMedicalData.DOCCLASS = 2;
                        break;
                    case 2:
                        mMedicalData.DOCCLASS = 1;
                        break;
                }
                ShowInfoForSelectedCertificate();
                InitAsociatedEventsTable();
            };
        }

        /// <summary>
        /// Initializes user defined medical type tab
        /// </summary>
        private void InitCustomTypeTab()
        {
            // Custom type text goes through the shared delegate, which caps it at 50 characters
            // and copies it into CUSTOMTYPE.
            mCustomTypeTextField.Delegate = mTextFieldDelegate;
            mCustomTypeTextField.Tag = (int)InputMedicalField.CustomType;
            mCustomTypeTextField.StringValue = mMedicalData.CUSTOMTYPE;
            // The custom expiry picker opens on the stored expiry date, or on today for a record
            // without one, so Save keeps a stored custom expiry unless the user picks a date.
            mOtherExpiresDate.DateValue = mMedicalData.DATEEXPIRED ?? DateTime.Today;
            // Only the events table is rebuilt here; the chosen date reaches DATEEXPIRED through
            // the selected caption that the Save handler parses.
            mOtherExpiresDate.Activated += (e, i) =>
            {
                InitAsociatedEventsTable();
            };
        }

        /// <summary>
        /// Recalculates events and initializes associated table.
        /// </summary>
        private void InitAsociatedEventsTable()
        {
            // A new delegate and data source are made on each call, and the TableDataSource
            // constructor is what recomputes mEvents from the current record, so creating it is
            // the refresh. Both are kept in fields so the managed objects stay referenced while
            // the table uses them.
            mTableViewDelegate = new TableViewDelegate(this);
            mAsociatedEventsTable.Delegate = mTableViewDelegate;

            mTableDataSource = new TableDataSource(this);
            mAsociatedEventsTable.DataSource = mTableDataSource;
            // Selecting the first row gives the Save handler a caption to parse; with no rows,
            // Save leaves DATEEXPIRED as it is.
            if (mAsociatedEventsTable.RowCount > 0)
                mAsociatedEventsTable.SelectRow(0, false);
        }
        #endregion

        #region Details Tab

        private void InitMedicalDetailsTab()
        {
            // Each detail field gets its tag and its current value; edits are copied back on each
            // change by TextFieldDelegate.Changed, subject to the length caps there.
            mDoctorTextField.Delegate = mTextFieldDelegate;
            mDoctorTextField.Tag = (int)InputMedicalField.Doctor;
            mDoctorTextField.StringValue = mMedicalData.DOCTORNAME;

            mExaminerCertificateTextField.Delegate = mTextFieldDelegate;
            mExaminerCertificateTextField.Tag = (int)InputMedicalField.ExaminerCertificate;
            mExaminerCertificateTextField.StringValue = mMedicalData.DOCTORCERTIFICATE;

            mHeightTextField.Delegate = mTextFieldDelegate;
            mHeightTextField.Tag = (int)InputMedicalField.Height;
            mHeightTextField.StringValue = mMedicalData.HEIGHT;

            mWeightTextField.Delegate = mTextFieldDelegate;
            mWeightTextField.Tag = (int)InputMedicalField.Weight;
            mWeightTextField.StringValue = mMedicalData.WEIGHT;

            mHairTextField.Delegate = mTextFieldDelegate;
            mHairTextField.Tag = (int)InputMedicalField.Hair;
            mHairTextField.StringValue = mMedicalData.HAIR;

            mEyesTextField.Delegate = mTextFieldDelegate;
            mEyesTextField.Tag = (int)InputMedicalField.Eyes;
            mEyesTextField.StringValue = mMedicalData.EYES;

            mLimitationsTextField.Delegate = mTextFieldDelegate;
            mLimitationsTextField.Tag = (int)InputMedicalField.Limitations;
            mLimitationsTextField.StringValue = mMedicalData.LIMITATIONS;

            mCommentsTextField.Delegate = mTextFieldDelegate;
            mCommentsTextField.Tag = (int)InputMedicalField.Comments;
            mCommentsTextField.StringValue = mMedicalData.NOTES;
        }
        #endregion

        #region Scans Tab
        private void InitScansTab()
        {
            mOpenScanButton.Activated += (e, i) =>
            {
                OpenChooseScanDialog();
            };
        }

        /// <summary>
        /// Initializes open scan dialog to select scanned document
        /// </summary>
        private void OpenChooseScanDialog()
        {
            // Files and directories may be chosen, and the extension list limits files to common
            // image types. On completion a non-empty URL path is loaded into the image view and
            // shown in the path field.
            NSOpenPanel openDialog = new NSOpenPanel();

            openDialog.CanChooseFiles = true;
            openDialog.CanChooseDirectories = true;

            openDialog.BeginSheet("", "", new string[] { "jpg", "jpeg", "gif", "bmp", "png", "tif", "tiff" }, Window, () =>
                {
                    if (!string.IsNullOrEmpty(openDialog.Url.Path))
                    {
                        NSUrl url = openDialog.Url;
                        NSImage scan = new NSImage(url.Path);
                        mFilePathTextField.StringValue = url.Path;
                        mScanImageView.Image = scan;
                    }
                });
        }
        #endregion

        #region SaveCancelCapability implementation

        /// <summary>
        /// Used to test if the events can be saved. If they cannot, the cause of the error must be written here.
        /// </summary>
        /// <returns></returns>
        public string CanSave()
        {
            // Returns an empty string in every case, so no field-level problem is reported from
            // here.
            return string.Empty;
        }

        /// <summary>
        /// Saves the current medical data.
        /// </summary>
        public void DoSave()
        {
            
            // Persists first, then passes the receiver the record's ID as it stands after Save,
            // then closes the window, which ends the modal session through
            // WindowDelegate.WillClose.
            mMedicalData.Save();
            if (mMedicalUpdatedReceiver != null)
                mMedicalUpdatedReceiver.MedicalUpdated(mMedicalData.ID);

            Close();
        }

        /// <summary>
        /// Used to test if the data of focus has changed since the last save.
        /// </summary>
        public bool IsDirty()
        {
            // With no record there is nothing to lose, so it reports clean.
            return mMedicalData != null ? mMedicalData.IsDirty : false;
        }

        /// <summary>
        /// Called to discard any changes made to the data of focus.
        /// </summary>
        public void DoCancel()
        {
            // Closes without touching mMedicalData; edits already copied into the object are not
            // saved on this path.
            Close();
        }
        #endregion


        #region delegates

        /// <summary>
        /// One instance serves every text field in the window; the field's Tag selects the limit
        /// and the target property.
        /// </summary>
        public class TextFieldDelegate : NSTextFieldDelegate
        {
            private MedicalWindowController mMedicalWindowController;
            public TextFieldDelegate(MedicalWindowController pMedicalWindowController)
			{
                mMedicalWindowController = pMedicalWindowController;
            }
            public override void EditingBegan(MonoMac.Foundation.NSNotification notification)
            {
            }

            public override void Changed(MonoMac.Foundation.NSNotification notification)
            {
                bool valid = true;
                NSTextField obj = (NSTextField)notification.Object;
                string text = obj.StringValue;

                // Limits: 20 for height and weight; 50 for the certificate number, custom type,
                // examiner certificate, hair and eyes; 100 for the doctor; 250 for limitations and
                // comments. A tag outside the enum passes as valid and matches no field below.
                switch ((InputMedicalField)obj.Tag)
                {
                    case InputMedicalField.MedicalCertificationId: valid = text.Length <= 50; break;
                    case InputMedicalField.CustomType: valid = text.Length <= 50; break;
                    case InputMedicalField.Doctor: valid = text.Length <= 100; break;
                    case InputMedicalField.ExaminerCertificate: valid = text.Length <= 50; break;
                    case InputMedicalField.Height: valid = text.Length <= 20; break;
                    case InputMedicalField.Weight: valid = text.Length <= 20; break;
                    case InputMedicalField.Hair: valid = text.Length <= 50; break;
                    case InputMedicalField.Eyes: valid = text.Length <= 50; break;
                    case InputMedicalField.Limitations: valid = text.Length <= 250; break;
                    case InputMedicalField.Comments: valid = text.Length <= 250; break;

                }

                if (!valid)
                {
                    // Over the limit, the last character is cut and the model keeps its previous
                    // value. For example, a 21st character typed at the end of Height trims the
                    // text back to 20 characters, and HEIGHT is not updated for that edit.
                    obj.StringValue = obj.StringValue.Remove(obj.StringValue.Length - 1);
                }
                else
                {
                    switch ((InputMedicalField)obj.Tag)
                    {
                        // Valid text is stored on every change, so MedicalData follows the field
                        // without waiting for editing to end.
                        case InputMedicalField.MedicalCertificationId: mMedicalWindowController.MedicalData.DOCNUMBER = text; break;
                        case InputMedicalField.CustomType: mMedicalWindowController.MedicalData.CUSTOMTYPE = text; break;
                        case InputMedicalField.Doctor: mMedicalWindowController.MedicalData.DOCTORNAME = text; break;
                        case InputMedicalField.ExaminerCertificate: mMedicalWindowController.MedicalData.DOCTORCERTIFICATE = text; break;
                        case InputMedicalField.Height: mMedicalWindowController.MedicalData.HEIGHT = text; break;
                        case InputMedicalField.Weight: mMedicalWindowController.MedicalData.WEIGHT = text; break;
                        case InputMedicalField.Hair: mMedicalWindowController.MedicalData.HAIR = text; break;
                        case InputMedicalField.Eyes: mMedicalWindowController.MedicalData.EYES = text; break;
                        case InputMedicalField.Limitations: mMedicalWindowController.MedicalData.LIMITATIONS = text; break;
                        case InputMedicalField.Comments: mMedicalWindowController.MedicalData.NOTES = text; break;
                    
                    }
                }
            }
        }

        /// <summary>
        /// Supplies a word-wrapping text cell for every column and row, so long event captions
        /// break over several lines.
        /// </summary>
        public class TableViewDelegate : NSTableViewDelegate
        {
            private MedicalWindowController mMedicalWindowController;
            public TableViewDelegate(MedicalWindowController pMedicalWindowController)
			{
                mMedicalWindowController = pMedicalWindowController;
            }

            [Export("tableView:dataCellForTableColumn:row:")]
            public NSCell DataCellForTableColumn(NSTableView table, NSTableColumn col, int row)
            {
                return new NSTextFieldCell () { LineBreakMode = NSLineBreakMode.ByWordWrapping };
            }

             [Export("tableView:tableViewSelected:")]
             public void TableViewSelected(NSObject sender)
             {
                 
             }
        }

        public class TableDataSource : NSTableViewDataSource
        {

            private MedicalWindowController mMedicalWindowController;
            private MedicalData mMedicalData;
            public TableDataSource(MedicalWindowController pMedicalWindowController)
			{
                mMedicalWindowController = pMedicalWindowController;
                // Holds the record the controller had when this source was built.
                mMedicalData = mMedicalWindowController.mMedicalData;
                // A user-set expiry counts only for EUROPEAN_JAA, CANADA and AUSTRALIA records.
                bool isDateExpiresSet = mMedicalData.ISDATEEXPIREDSETBYUSER &&
                    (mMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.EUROPEAN_JAA
                    || mMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.CANADA
                    || mMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.AUSTRALIA);

                // Expiry source: custom records use the custom date picker; other records use the
                // computed expiry from receipt date, type, class and BASEDONID; a user-set expiry
                // on the three listed types passes null.
                DateTime? dateExpires = null;
                if (mMedicalWindowController.mIsCustom)
                    dateExpires = (DateTime)mMedicalWindowController.mOtherExpiresDate.DateValue;
                else if(!isDateExpiresSet)
                    dateExpires = MedicalData.GetDateExpired(mMedicalData.DATERECEIVED, (MedicalData.MedicalDocumentType)mMedicalData.DOCTYPE, mMedicalData.DOCCLASS, mMedicalData.BASEDONID);

                // Writes straight into the controller's mEvents, so constructing this object
                // refreshes the captions; a missing receipt date counts as today.
                mMedicalWindowController.mEvents = MedicalData.GetMedicalEventCaptions(mMedicalWindowController.mAge,
                                                                                       mMedicalData.DATERECEIVED ?? DateTime.Today,
                                                                                       dateExpires,
                                                                                       (MedicalData.MedicalDocumentType)mMedicalData.DOCTYPE,
                                                                                       mMedicalData.DOCCLASS,
                                                                                       mMedicalData.ISSTUDENT,
                                                                                       mMedicalData.CUSTOMTYPE);
            }

            public override int GetRowCount(NSTableView tableView)
            {
                // Reads mEvents on each call, so the row count follows the latest rebuild.
                return mMedicalWindowController.mEvents.Length; 
            }

            [Export("tableView:objectValueForTableColumn:row:")]
            public NSObject ObjectValueForTableColumn(NSTableView table, NSTableColumn col, int row)
            {
                // The row index selects from the same array the Save handler parses.
                return new NSString(mMedicalWindowController.mEvents[row]);
            }

            public override void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, int row)
            {
            }


        }

        public class WindowDelegate : NSWindowDelegate
        {
            private MedicalWindowController mMedicalWindowController;
            public WindowDelegate(MedicalWindowController pMedicalWindowController)
			{
                mMedicalWindowController = pMedicalWindowController;
            }

            public override bool WindowShouldClose(NSObject sender)
            {
                // The close button never closes the window directly: it asks the SaveCancelManager
                // to cancel and returns false, so the window closes only through Close() in
                // DoCancel or DoSave.
                mMedicalWindowController.mSaveCancelManager.TryCancel();
                return false;
            }

            public override void WillClose(MonoMac.Foundation.NSNotification notification)
            {
                // Ends the application's modal loop whenever the window closes, so whoever started
                // the modal run regains control, whether the window was saved or cancelled.
                MonoMac.AppKit.NSApplication.SharedApplication.StopModal();
            }
        }
        #endregion
    }
}
