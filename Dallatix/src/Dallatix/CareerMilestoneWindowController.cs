/*
 * Drives a Cocoa window that edits one career milestone record held in mMilestone, which the
 * MilestoneId setter loads or creates before the NIB wakes. AwakeFromNib builds the save/cancel
 * manager and the shared text delegate, then wires every control of the basic, extended and notes
 * tabs so that each edit writes straight into the milestone object. Flights, milestones, aircraft,
 * aircraft types and people are chosen in separate selector windows. Before each selector opens,
 * this window is pushed onto the application's modal stack, and the choice comes back through the
 * receiver interfaces, routed by slot indexes stored in fields. Saving persists the milestone and
 * reports its ID to an optional receiver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Timers;
using TinyIoC;
using Dallatix;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using Vici.Core;
using Vici.CoolStorage;
using TextConstants = Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants;

using MonoMac.Foundation;
using MonoMac.AppKit;    

namespace Dallatix
{
    // =======================================================================
    //
    // This is the controller for an editor for given milestone.
    //
    // =======================================================================

    [Register ("CareerMilestoneWindowController")]
    public class CareerMilestoneWindowController : NSWindowController, ISaveCancelManageable, IAircraftSelectedReceiver, IAircraftTypeSelectedReceiver, IPersonSelectedReceiver, IMilestoneSelectedReceiver, IFlightSelectedReceiver
    {
        // -------------------------------------------------------------------
        #region Constans
        // -------------------------------------------------------------------

        public enum InputMilestoneField
        {
            /// <summary>
            /// Each value doubles as the Tag of one input control, and TextFieldDelegate.Changed
            /// casts the Tag back to this enum to pick the length limit and the milestone property,
            /// so the numbers must stay unique and match the tags set in the Init methods.
            /// </summary>
            Description = 0,
            LicenseNumber = 1,
            MilestoneType = 2,
            Agency = 3,
            Notes = 4
        };
        #endregion
        // -------------------------------------------------------------------



        // -------------------------------------------------------------------
        #region Private Data
        // -------------------------------------------------------------------

        private ApplicationData mApplicationData;
        /// <summary>
        /// The milestone being edited; every control handler reads and writes this object directly,
        /// so it must be non-null by the time AwakeFromNib runs.
        /// </summary>
        private Milestone mMilestone;
        /// <summary>
        /// Optional listener that is given the milestone ID after a save; when it is null, nobody
        /// is notified.
        /// </summary>
        private IMilestoneUpdatedReceiver mMilestoneUpdatedReceiver;

        /// <summary>
        /// Which of the three Extends slots (1 to 3) the next MilestoneSelected callback fills. A
        /// select button sets it just before the picker opens; it is 0 until then, and 0 matches no
        /// slot.
        /// </summary>
        private int mExtendedMilestoneIndex;
        /// <summary>
        /// Which of the four person-role slots (1 to 4) the next PersonSelected callback fills, set
        /// the same way as mExtendedMilestoneIndex.
        /// </summary>
        private int mPersonSelectIndex;
        /// <summary>
        /// Twenty-one candidate expiry ranges, indexed by the Tag of the matching quick-date button
        /// and rebuilt whenever the associated date changes.
        /// </summary>
        private Dallatix.Core.DateRange[] mDateRanges;
        /// <summary>
        /// Replaced with a fresh controller on every help request.
        /// </summary>
        private HelpWindowController mHelpWindowController;
        /// <summary>
        /// Each selector controller below is created anew every time its picker opens and is held
        /// in a field for as long as this controller lives.
        /// </summary>
        private SelectFlightViewController mSelectFlightViewController; 
        private CareerMilestonesViewController mCareerMilestonesViewController;
        private AircraftListViewController mAircraftListViewController;
        private AircraftTypeListViewController mAircraftTypeListViewController;
        private PeopleListViewController mPeopleListViewController;
        /// <summary>
        /// One shared delegate serves description, license number, type, agency and notes, telling
        /// them apart by Tag.
        /// </summary>
        private TextFieldDelegate mTextFieldDelegate;
        /// <summary>
        /// Receives this controller as its ISaveCancelManageable and handles the save and cancel
        /// buttons as well as close requests from WindowDelegate.
        /// </summary>
        private SaveCancelManager mSaveCancelManager;        
        #endregion
        // -------------------------------------------------------------------

        #region Shared Destination Callbacks
        private int lastAircraftSelectedTag;
        /// <summary>
        /// These fields store the tags last handed over through SetAircraftSelectedTag,
        /// SetAircraftTypeSelectedTag and SetPersonSelectedTag.
        /// </summary>
        private int lastAircraftTypeSelectedTag;
        private int lastPersonSelectedTag;      

        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region Initialization
        // -------------------------------------------------------------------

        #region Constructors

        // Called when created from unmanaged code
        public CareerMilestoneWindowController (IntPtr handle) : base (handle)
        {
            // All three construction paths funnel into Initialize, which does nothing; the real
            // setup waits for AwakeFromNib, when the outlets exist.
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public CareerMilestoneWindowController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        // Call to load from the XIB/NIB file
        public CareerMilestoneWindowController () : base ("CareerMilestoneWindow")
        {
            // Names the NIB to load; the outlets are connected only once it has loaded and
            // AwakeFromNib fires.
            Initialize ();
        }
        #endregion


        /// <summary>
        /// Private accessor used by the nested TextFieldDelegate, which as a nested type may reach
        /// the private members of this controller.
        /// </summary>
        private Milestone Milestone 
        {
            get
            {
                return mMilestone;
            }
            set
            {
                mMilestone = value;
            }
        }

        public int MilestoneId
        {
            set
            {
                // An ID of 0 means a new milestone: a fresh record with default values is created
                // instead of a database read.
                if (value == 0)
                {
                    mMilestone = CSObject<Milestone>.New ().PopulateDefaultValues ();
                }
                else if (mMilestone == null || mMilestone.ID != value)
                {
                    // The record is re-read only when the ID differs from the loaded one, so
                    // setting the same ID again keeps the current object and its unsaved edits.
                    mMilestone = CSObject<Milestone, int>.ReadSafe (value);
                    // When ReadSafe gives back null for the ID, the editor falls back to a blank
                    // default milestone instead of leaving mMilestone empty.
                    if (mMilestone == null)
                    {
                        mMilestone = CSObject<Milestone>.New ().PopulateDefaultValues ();
                    }
                }
            }
        }

        /// <summary>
        /// Write-only; the receiver is used only in DoSave.
        /// </summary>
        public IMilestoneUpdatedReceiver MilestoneUpdatedReceiver
        {
            set 
            {
                mMilestoneUpdatedReceiver = value;
            }
        }

        /// <summary>
        /// Left empty; every constructor calls it.
        /// </summary>
        void Initialize ()
        {
        }        
        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region NIB-event handling

        public new CareerMilestoneWindow Window
        {
            // Hides the base property with a typed view of the same window; the cast throws if the
            // NIB's window is of another class.
            get { return (CareerMilestoneWindow)base.Window; }
        }

        public override void AwakeFromNib ()
        {
			// Window setup only touches the window itself and can run first.
			InitWindow ();
            // InitControllers must run before InitControls because the controls take
            // mTextFieldDelegate as their delegate and the buttons call mSaveCancelManager; in the
            // other order they would get null.
            InitControllers ();
            InitControls ();
        }

        private void InitWindow ()
        {
            Window.BackgroundColor = NSColor.White;
            Window.Title = "Career Milestone";
            // Routes close requests through WindowDelegate, which turns them into a cancel attempt
            // and resumes the previous modal window when this one closes.
            Window.Delegate = new WindowDelegate (this);
        }

        private void InitControllers ()
        {
            // Created before any control is wired, since InitSaveCancelButtons and WindowDelegate
            // both call into it.
            mSaveCancelManager = new SaveCancelManager (this, Window);
            // Shared by all five text inputs; it takes this controller so it can reach the private
            // Milestone property.
            mTextFieldDelegate = new TextFieldDelegate (this);

            // Resolved from the process-wide TinyIoC container.
            mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData> ();
        }

        private void InitControls ()
        {
            InitSaveCancelButtons ();
            InitMilestoneHelp ();
            InitTabView ();
        }

        private void InitSaveCancelButtons ()
        {
            // Both buttons hand the request to the manager instead of saving or closing directly.
            mSaveButton.Activated += delegate {
                mSaveCancelManager.TrySave ();
            };        
            mCancelButton.Activated += delegate {
                mSaveCancelManager.TryCancel ();
            };  
        }

        private void InitMilestoneHelp ()
        {
            // The general help label and button are shown only when the general help text constant
            // is non-empty.
            bool hidden = ( TextConstants.HELP_MILESTONEGENERALHELP_HTML == string.Empty );
            mMilestoneHelpLabel.Hidden = hidden;
            mMilestoneHelp.Hidden = hidden;

            mMilestoneHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - General Help", TextConstants.HELP_MILESTONEGENERALHELP_HTML);
            };
        }
        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region Tab - Basic Information
        // -------------------------------------------------------------------

        private void InitTabView ()
        {
            // The three tabs share only the mMilestone object; each one reads its fields and wires
            // handlers that write back into it.
            InitBasicInformationTab ();
            InitExtendedInformationTab ();
            InitNotesTab ();
        }

        private void InitBasicInformationTab ()
        {
            InitMilestoneType ();        
            InitDescription ();
            InitLicenseNumber ();
            InitAgency ();
            // InitWhenGroup runs before InitExpiresGroup because it settles AssociatedDate, which
            // InitDateRanges uses as the basis for the quick expiry ranges.
            InitWhenGroup ();
            InitExpiresGroup ();
            InitBasicHelpButtons ();
        }

        private void InitMilestoneType ()
        {
            // Builds the combo box items from the predefined type names.
            var milestoneTypeObjects = new NSString[Milestone.PredifinedMilestoneTypes.Length];
            milestoneTypeObjects = Milestone.PredifinedMilestoneTypes.Select(item => new NSString(item)).ToArray();
            mMilestoneType.Add (milestoneTypeObjects);

            // A stored type name that is not empty is appended to the items so that Select below
            // can find it.
            if (!string.IsNullOrEmpty(mMilestone.TypeName))
            {
                mMilestoneType.Add(new NSString(mMilestone.TypeName));
            }

            // The Tag and delegate make free typing go through TextFieldDelegate with its
            // 50-character limit, while picking from the list goes through Activated below.
            mMilestoneType.Tag = (int)InputMilestoneField.MilestoneType;
            mMilestoneType.Delegate = mTextFieldDelegate;
            
            // A null TypeName is turned into an empty string before it is wrapped.
            mMilestoneType.Select (new NSString(mMilestone.TypeName ?? string.Empty));
            mMilestoneType.Activated += delegate {
                // SelectedValue is null when no list entry is selected; in that case the milestone
                // keeps its type.
                if (mMilestoneType.SelectedValue != null)
                {
                    // Copies the list choice into TypeName; text typed by hand reaches the
                    // milestone through TextFieldDelegate instead.
                    mMilestone.TypeName = mMilestoneType.SelectedValue.ToString();
                }
            };
        }

        private void InitDescription ()
        {
            mDescription.Delegate = mTextFieldDelegate;
            mDescription.Tag = (int)InputMilestoneField.Description;
            // Loads the stored text; later edits flow back through TextFieldDelegate.Changed,
            // which caps them at 250 characters.
            mDescription.StringValue = mMilestone.Description;
        }

        private void InitLicenseNumber ()
        {
            mLicenseNumber.Delegate = mTextFieldDelegate;
            mLicenseNumber.Tag = (int)InputMilestoneField.LicenseNumber;
            // Edits are capped at 50 characters by TextFieldDelegate.
            mLicenseNumber.StringValue = mMilestone.LicenseNumber;
        }

        private void InitAgency ()
        {
            // Follows the same pattern as InitMilestoneType: the predefined authorities, plus the
            // stored agency when it is not empty.
            var agencyObjects = new NSString[Milestone.PredifinedAuthorityTypes.Length];
            agencyObjects = Milestone.PredifinedAuthorityTypes.Select(item => new NSString(item)).ToArray();
            mAgency.Add(agencyObjects);

            if (!string.IsNullOrEmpty(mMilestone.Agency))
            {
                mAgency.Add(new NSString(mMilestone.Agency));
            }

            mAgency.Tag = (int)InputMilestoneField.Agency;
            mAgency.Delegate = mTextFieldDelegate;
            mAgency.Select (new NSString(mMilestone.Agency ?? string.Empty));

            mAgency.Activated += delegate {
                if (mAgency.SelectedValue != null)
                {
                    // A list choice is copied into Agency; typed text arrives through
                    // TextFieldDelegate under the Agency tag.
                    mMilestone.Agency = mAgency.SelectedValue.ToString();
                }
            };
        }

        private void InitWhenGroup ()
        {
            // Row 1 of the When group means the milestone is tied to a flight; with no flight, the
            // row the NIB left selected is kept.
            if (mMilestone.AssociatedFlight != null)
            {
                // SelectCell(1, 0) picks row 1, column 0 of the radio matrix.
                mWhenRadioGroup.SelectCell (1, 0);
            }

            // The picker starts on the stored date, or on today when none is stored.
            mWhenDate.DateValue = mMilestone.AssociatedDate != null ? (DateTime)mMilestone.AssociatedDate : DateTime.Today;

            // This runs before the enable logic below and writes to the milestone. In row 0 it
            // clears any flight and stores the picker's date, so a milestone with no date is given
            // today's date here.
            InitWhenGroupButtonsVisibility ();

            // In date mode the picker is editable; in flight mode the date comes from the flight
            // and the picker is locked.
            if (mWhenRadioGroup.SelectedRow == 0)
            {
                if (mMilestone.AssociatedDate != null)
                {
                    mWhenDate.DateValue = (DateTime)mMilestone.AssociatedDate;
                }

                mWhenDate.Enabled = true;
            }
            else
            {
                mWhenDate.Enabled = false;
            }

            // Switching rows re-runs the same mode logic, which may clear the flight or replace
            // the date.
            mWhenRadioGroup.Activated += delegate  {
                InitWhenGroupButtonsVisibility ();
            };

            // A new date moves the basis for the quick expiry ranges, so they are rebuilt.
            mWhenDate.Activated += delegate {
                mMilestone.AssociatedDate = DateFromDatePicker( mWhenDate );
                InitDateRanges ();
            };

            // The label text comes from the model whether or not flight mode is currently showing
            // it.
            InitFlightLabel ();

            mSelectFlight.Activated += delegate {
                OpenSelectFlightWindow ();
            };

            // Clear buttons use the shared Delete image from ResourceHelper.
            mClearFlight.Image = ResourceHelper.Delete;
            // Clearing the flight leaves AssociatedDate as it was; only the label is refreshed.
            mClearFlight.Activated += delegate {
                mMilestone.AssociatedFlight = null;
                InitFlightLabel ();
            };
        }

        private void InitWhenGroupButtonsVisibility ()
        {
            // Row 0 is date mode and row 1 is flight mode; any other row changes nothing here, but
            // the two refresh calls at the end still run.
            switch (mWhenRadioGroup.SelectedRow)
            {
                case 0:
                    mSelectFlight.Hidden = true;
                    mClearFlight.Hidden = true;
                    mAssociatedFlightLabel.Hidden = true;
                    // Leaving flight mode drops the flight link, so going back to row 1 needs a
                    // new selection.
                    mMilestone.AssociatedFlight = null;
                    
                    mWhenDate.Enabled = true;
                    // In date mode the date comes from the picker.
                    mMilestone.AssociatedDate = DateFromDatePicker(mWhenDate);

                    break;

                case 1:
                    mSelectFlight.Hidden = false;
                    mClearFlight.Hidden = false;
                    mAssociatedFlightLabel.Hidden = false;
                    mWhenDate.Enabled = false;

                    // In flight mode the date mirrors the flight's FLIGHTDATE, or becomes null
                    // while no flight is chosen.
                    mMilestone.AssociatedDate = mMilestone.AssociatedFlight != null ? mMilestone.AssociatedFlight.FLIGHTDATE : null;

                    break;
            }

            // Both refreshes follow because the date and the flight may just have changed.
            InitDateRanges ();
            InitFlightLabel ();
        }

        private void InitFlightLabel ()
        {
            // AssociatedFlightDescription is supplied by the milestone model.
            mAssociatedFlightLabel.StringValue = mMilestone.AssociatedFlightDescription;
        }

        private void OpenSelectFlightWindow ()
        {
            // The selector is opened from a pool thread after a 100 ms sleep and marshalled back
            // with InvokeOnMainThread. It therefore appears after the current click handler has
            // returned, and on the main thread, where AppKit work must happen.
            ThreadPool.QueueUserWorkItem ((v) => {
                Thread.Sleep (100);
                InvokeOnMainThread (() => {
                    // A new selector controller is created each time, with this controller
                    // registered to receive FlightSelected.
                    mSelectFlightViewController = new SelectFlightViewController ();
                    mSelectFlightViewController.FlightSelectedReceiver = this;
                    // This window is pushed onto the shared modal stack before the selector runs;
                    // WindowDelegate.WillClose pops that stack to resume the earlier modal
                    // session.
                    AppDelegate.SharedDelegate.ModalWindows.Push (Window);
                    WindowHelper.ShowSelectWindowWithView ("Select flight", mSelectFlightViewController);
                });
            });
        }

        private void InitExpiresGroup ()
        {
            // Row 1 of the Expires group means an expiry date is set; row 0 means there is none.
            if (mMilestone.ExpiresDate != null)
            {
                mExpiresRadioGroup.SelectCell (1, 0);
            }

            // The picker defaults to today and shows the stored expiry only in row 1.
            mExpiresDate.DateValue = DateTime.Today;

            if (mExpiresRadioGroup.SelectedRow == 1)
            {
                if (mMilestone.ExpiresDate != null)
                {
                    mExpiresDate.DateValue = (DateTime)mMilestone.ExpiresDate;
                }

                mExpiresDate.Enabled = true;
            }
            else
            {
                mExpiresDate.Enabled = false;
            }

            // Switching rows updates both the picker's enabled state and the stored expiry at
            // once.
            mExpiresRadioGroup.Activated += delegate  {
                switch (mExpiresRadioGroup.SelectedRow)
                {
                    case 0:
                        mExpiresDate.Enabled = false;
                        // Choosing row 0 removes the expiry entirely.
                        mMilestone.ExpiresDate = null;

                        break;

                    case 1:
                        mExpiresDate.Enabled = true;
                        // Choosing row 1 stores whatever date the picker shows at that moment,
                        // which is today unless it was changed.
                        mMilestone.ExpiresDate = DateFromDatePicker (mExpiresDate);

                        break;
                }
            };

            // Dates edited in the picker are normalized through DateFromDatePicker before they are
            // stored.
            mExpiresDate.Activated += delegate {
                mMilestone.ExpiresDate = DateFromDatePicker (mExpiresDate);
            };

            // Builds the quick-date ranges now that the When group has settled AssociatedDate.
            InitDateRanges ();
        }

        private void InitDateRanges ()
        {            
            // There is one range per quick-date button, so the count must match the 21 mDateButton
            // outlets.
            var numberOfDateRanges = 21;
            mDateRanges = new Dallatix.Core.DateRange[numberOfDateRanges];

            // Use the associated date if any otherwise use today's date"
            var dateBasis = DateTime.Today;
            // Because the basis follows AssociatedDate, the date handlers and FlightSelected call
            // this method again after they change it.
            if( mMilestone.AssociatedDate != null )
                dateBasis = (DateTime)mMilestone.AssociatedDate;

            // Index 0 lies six calendar months after the basis; DateButtonClicked later uses only
            // each range's MaxDate.
            mDateRanges[0] = new Dallatix.Core.DateRange( dateBasis.AddMonths(6), dateBasis );
            // Each button's Tag is its index in mDateRanges, which DateButtonClicked uses to look
            // up the range.
            mDateButton1.Tag = 0;
            mDateButton1.Activated += DateButtonClicked;

            // This is the month-end form: AddMonths(7) and then minus the basis day. For a basis
            // on day 15 of month M, AddMonths(7) gives day 15 of M+7, and subtracting 15 days
            // gives the last day of month M+6.
            mDateRanges[1] = new Dallatix.Core.DateRange( dateBasis.AddMonths(7).AddDays( -dateBasis.Day ), dateBasis );
            mDateButton2.Tag = 1;
            mDateButton2.Activated += DateButtonClicked;

            // Indexes 2 to 5 repeat the pattern at 12 and 24 months, each plain offset followed by
            // its month-end form.
            mDateRanges[2] = new Dallatix.Core.DateRange( dateBasis.AddMonths(12), dateBasis );
            mDateButton3.Tag = 2;
            mDateButton3.Activated += DateButtonClicked;

            mDateRanges[3] = new Dallatix.Core.DateRange( dateBasis.AddMonths(13).AddDays( -dateBasis.Day ), dateBasis );
            mDateButton4.Tag = 3;
            mDateButton4.Activated += DateButtonClicked;

            mDateRanges[4] = new Dallatix.Core.DateRange( dateBasis.AddMonths(24), dateBasis );
            mDateButton5.Tag = 4;
            mDateButton5.Activated += DateButtonClicked;

            mDateRanges[5] = new Dallatix.Core.DateRange( dateBasis.AddMonths(25).AddDays( -dateBasis.Day ), dateBasis );
            mDateButton6.Tag = 5;
            mDateButton6.Activated += DateButtonClicked;

            // Indexes 6 to 15 are fixed day counts after the basis: 7, 14, 21, 30, 60, 90, 100,
            // 120, 180 and 365 days.
            mDateRanges[6] = new Dallatix.Core.DateRange( dateBasis.AddDays(7), dateBasis );
            mDateButton7.Tag = 6;
            mDateButton7.Activated += DateButtonClicked;

            mDateRanges[7] = new Dallatix.Core.DateRange( dateBasis.AddDays(14), dateBasis );
            mDateButton8.Tag = 7;
            mDateButton8.Activated += DateButtonClicked;

            mDateRanges[8] = new Dallatix.Core.DateRange( dateBasis.AddDays(21), dateBasis );
            mDateButton9.Tag = 8;
            mDateButton9.Activated += DateButtonClicked;

            mDateRanges[9] = new Dallatix.Core.DateRange( dateBasis.AddDays(30), dateBasis );
            mDateButton10.Tag = 9;
            mDateButton10.Activated += DateButtonClicked;

            mDateRanges[10] = new Dallatix.Core.DateRange( dateBasis.AddDays(60), dateBasis );
            mDateButton11.Tag = 10;
            mDateButton11.Activated += DateButtonClicked;

            mDateRanges[11] = new Dallatix.Core.DateRange( dateBasis.AddDays(90), dateBasis );
            mDateButton12.Tag = 11;
            mDateButton12.Activated += DateButtonClicked;

            mDateRanges[12] = new Dallatix.Core.DateRange( dateBasis.AddDays(100), dateBasis );
            mDateButton13.Tag = 12;
            mDateButton13.Activated += DateButtonClicked;

            mDateRanges[13] = new Dallatix.Core.DateRange( dateBasis.AddDays(120), dateBasis );
            mDateButton14.Tag = 13;
            mDateButton14.Activated += DateButtonClicked;

            mDateRanges[14] = new Dallatix.Core.DateRange( dateBasis.AddDays(180), dateBasis );
            mDateButton15.Tag = 14;
            mDateButton15.Activated += DateButtonClicked;

            mDateRanges[15] = new Dallatix.Core.DateRange( dateBasis.AddDays(365), dateBasis );
            mDateButton16.Tag = 15;
            mDateButton16.Activated += DateButtonClicked;

            // Indexes 16, 17 and 19 add 25, 36 and 48 months; indexes 18 and 20 use the month-end
            // form after 36 and 48 months.
            mDateRanges[16] = new Dallatix.Core.DateRange( dateBasis.AddMonths(25), dateBasis );
            mDateButton17.Tag = 16;
            mDateButton17.Activated += DateButtonClicked;

            mDateRanges[17] = new Dallatix.Core.DateRange( dateBasis.AddMonths(36), dateBasis );
            mDateButton18.Tag = 17;
            mDateButton18.Activated += DateButtonClicked;

            mDateRanges[18] = new Dallatix.Core.DateRange( dateBasis.AddMonths(37).AddDays( -dateBasis.Day ), dateBasis );
            mDateButton19.Tag = 18;
            mDateButton19.Activated += DateButtonClicked;

            mDateRanges[19] = new Dallatix.Core.DateRange( dateBasis.AddMonths(48), dateBasis );
            mDateButton20.Tag = 19;
            mDateButton20.Activated += DateButtonClicked;

            mDateRanges[20] = new Dallatix.Core.DateRange( dateBasis.AddMonths(49).AddDays( -dateBasis.Day ), dateBasis );
            mDateButton21.Tag = 20;
            mDateButton21.Activated += DateButtonClicked;
        }

        /// <summary>
        /// Shared handler for all 21 quick-date buttons, attached in InitDateRanges.
        /// </summary>
        public void DateButtonClicked (object sender, EventArgs e) 
        {
            // Quick-date buttons act only in the expires row; in row 0 a click is ignored, so no
            // expiry is set behind the user's back.
            if (mExpiresRadioGroup.SelectedRow == 1)
            {
                NSButton obj = (NSButton) sender;

                // The button's Tag picks the range. Its MaxDate goes into the picker and is then
                // read back through DateFromDatePicker, so the stored value has the same day-only
                // form as a manual pick.
                mExpiresDate.DateValue = mDateRanges[obj.Tag].MaxDate;
                mMilestone.ExpiresDate = DateFromDatePicker (mExpiresDate);
            }
        }

        private DateTime DateFromDatePicker( NSDatePicker pDatePicker )
        {
            // Formats the picker's date as a month/day/year string in the system time zone, then
            // parses it back; this strips the time of day and yields the local calendar date at
            // midnight.
            var dateFormatter = new NSDateFormatter ();
            dateFormatter.TimeZone = NSTimeZone.SystemTimeZone;
            dateFormatter.DateFormat = "MM/dd/yyyy";

            // StringFor renders the NSDate with the formatter's pattern and time zone.
            string value = dateFormatter.StringFor(pDatePicker.DateValue);

            DateTime date;
            // The invariant culture makes the parse independent of the user's locale. If parsing
            // fails, the method returns today instead of throwing.
            return DateTime.TryParseExact(
                value.Trim(),
                "MM/dd/yyyy",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out date) ? date : DateTime.Today;
        }

        private void InitBasicHelpButtons ()
        {
            // Each field help button hides itself when its help text is empty and opens a titled
            // help window when clicked.
            mMilestonesTypeHelp.Hidden = ( TextConstants.HELP_MILESTONETYPE_HTML == string.Empty );
            mMilestonesTypeHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Type", TextConstants.HELP_MILESTONETYPE_HTML);
            };

            mDescriptionHelp.Hidden = ( TextConstants.HELP_MILESTONEDESCRIPTION_HTML == string.Empty );
            mDescriptionHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Description", TextConstants.HELP_MILESTONEDESCRIPTION_HTML);
            };

            mLicenseNumberHelp.Hidden = ( TextConstants.HELP_MILESTONECERTIFICATENUMBER_HTML == string.Empty );
            mLicenseNumberHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Certificate Number", TextConstants.HELP_MILESTONECERTIFICATENUMBER_HTML);
            };

            mAgencyHelp.Hidden = ( TextConstants.HELP_MILESTONEAGENCY_HTML == string.Empty );
            mAgencyHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Agency", TextConstants.HELP_MILESTONEAGENCY_HTML);
            };

            mWhenHelp.Hidden = ( TextConstants.HELP_MILESTONEWHEN_HTML == string.Empty );
            mWhenHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - When (Date)", TextConstants.HELP_MILESTONEWHEN_HTML);
            };

            mExpiresHelp.Hidden = ( TextConstants.HELP_MILESTONEEXPIRATION_HTML == string.Empty );
            mExpiresHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Expiration", TextConstants.HELP_MILESTONEEXPIRATION_HTML);
            };
        }

        private void ShowHelpWindow( string pTitle, string pText )
        {
            // Each request creates a new help controller and shows it centred in a modal session
            // through WindowHelper.
            mHelpWindowController = new HelpWindowController ();
            mHelpWindowController.HelpCaption = pTitle;
            mHelpWindowController.HelpText = pText;
            mHelpWindowController.Window.Center();
            WindowHelper.RunModalSessionForWindow (mHelpWindowController.Window);
        }
        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region Tab - Extended Information
        // -------------------------------------------------------------------

        private void InitExtendedInformationTab ()
        {
            // The extended tab covers the milestones this one extends, the aircraft scope, the
            // people and the FAA IFR currency flags.
            InitExtendsMilestoneExpiration ();
            InitAircraft ();
            InitPerson ();
            InitCurrency ();
            InitExtendedHelpButtons ();
        }

        private void InitExtendsMilestoneExpiration ()
        {
            // Buttons are wired once; labels are filled here and refreshed after every select or
            // clear.
            InitExtendsMilestoneButtons ();
            InitExtendsMilestoneLabels ();
        }

        private void InitExtendsMilestoneButtons ()
        {
            mSelectMilestone1.Activated += delegate {
                // The slot number is stored before the picker opens so that MilestoneSelected
                // knows which Extends field to fill.
                mExtendedMilestoneIndex = 1;
                OpenSelectMilestoneWindow ();
            };

            mSelectMilestone2.Activated += delegate {
                mExtendedMilestoneIndex = 2;
                OpenSelectMilestoneWindow ();
            };

            mSelectMilestone3.Activated += delegate {
                mExtendedMilestoneIndex = 3;
                OpenSelectMilestoneWindow ();
            };

            mClearMilestone1.Image = ResourceHelper.Delete;
            mClearMilestone1.Activated += delegate {
                // Clearing a slot only nulls that reference and refreshes the three labels.
                mMilestone.Extends1 = null;
                InitExtendsMilestoneLabels ();
            };

            mClearMilestone2.Image = ResourceHelper.Delete;
            mClearMilestone2.Activated += delegate {
                mMilestone.Extends2 = null;
                InitExtendsMilestoneLabels ();
            };

            mClearMilestone3.Image = ResourceHelper.Delete;
            mClearMilestone3.Activated += delegate {
                mMilestone.Extends3 = null;
                InitExtendsMilestoneLabels ();
            };
        }

        /// <summary>
        /// Called at init, after each clear and from MilestoneSelected to keep the three labels in
        /// step with Extends1 to Extends3.
        /// </summary>
        private void InitExtendsMilestoneLabels ()
        {
            // Empty slots show empty text; filled ones show the linked milestone's
            // DescriptionLong.
            mSelectedMilestoneLabel1.StringValue = mMilestone.Extends1 != null ? mMilestone.Extends1.DescriptionLong : string.Empty; 
            mSelectedMilestoneLabel2.StringValue = mMilestone.Extends2 != null ? mMilestone.Extends2.DescriptionLong : string.Empty; 
            mSelectedMilestoneLabel3.StringValue = mMilestone.Extends3 != null ? mMilestone.Extends3.DescriptionLong : string.Empty; 
        }

        private void OpenSelectMilestoneWindow ()
        {
            // Same deferred, main-thread opening sequence as OpenSelectFlightWindow, with this
            // controller as the milestone receiver.
            ThreadPool.QueueUserWorkItem ((v) => {
                Thread.Sleep (100);
                InvokeOnMainThread (() => {
                    mCareerMilestonesViewController = new CareerMilestonesViewController ();
                    mCareerMilestonesViewController.MilestoneSelectedReceiver = this;
                    AppDelegate.SharedDelegate.ModalWindows.Push (Window);
                    WindowHelper.ShowSelectWindowWithView ("Select milestone", mCareerMilestonesViewController);
                });
            });
        }

        private void InitAircraft ()
        {
            // The radio row is first picked from the stored data; then the matching controls are
            // shown and the labels filled, and only after that are the handlers attached, so the
            // initial selection triggers none of them.
            SelectAircraftField ();
            InitAircraftButtonsVisibility ();
            InitAircraftLabels ();
            SetAircraftClickListeners ();
        }

        private void SelectAircraftField ()
        {
            // A specific aircraft wins over an aircraft type when both are set; with neither set,
            // the NIB's selected row stays.
            if (mMilestone.Aircraft != null)
            {
                mAircraftRadioGroup.SelectCell (1, 0);
            }
            else if (mMilestone.AircraftType != null)
            {
                mAircraftRadioGroup.SelectCell (2, 0);
            }
        }

        /// <summary>
        /// Only visibility changes here; the milestone is not modified, unlike in the row handler
        /// in SetAircraftClickListeners.
        /// </summary>
        private void InitAircraftButtonsVisibility ()
        {
            // Row 0 hides both pickers, row 1 shows only the specific-aircraft controls, and row 2
            // shows only the aircraft-type controls.
            switch (mAircraftRadioGroup.SelectedRow)
            {
                case 0:
                    mSelectSpecificAircraft.Hidden = true;
                    mSpecificAircraftLabel.Hidden = true;

                    mSelectSpecificAircraftType.Hidden = true;
                    mSpecificAircraftTypeLabel.Hidden = true;
                    
                    break;
                    
                case 1:
                    mSelectSpecificAircraft.Hidden = false;
                    mSpecificAircraftLabel.Hidden = false;

                    mSelectSpecificAircraftType.Hidden = true;
                    mSpecificAircraftTypeLabel.Hidden = true;
                    
                    break;

                case 2:
                    mSelectSpecificAircraft.Hidden = true;
                    mSpecificAircraftLabel.Hidden = true;

                    mSelectSpecificAircraftType.Hidden = false;
                    mSpecificAircraftTypeLabel.Hidden = false;
                    
                    break;
            }
        }

        private void InitAircraftLabels ()
        {
            // The labels show the linked aircraft's registration and the linked type's formatted
            // manufacturer and model, or empty text when nothing is linked.
            mSpecificAircraftLabel.StringValue = 
                mMilestone.Aircraft != null ? mMilestone.Aircraft.Registration : string.Empty; 

            mSpecificAircraftTypeLabel.StringValue = 
                mMilestone.AircraftType != null ? mMilestone.AircraftType.FormattedManufacturerModel : string.Empty; 
        }

        private void SetAircraftClickListeners ()
        {
            // Changing the row clears whatever the new row does not use, so after a row change at
            // most one of Aircraft and AircraftType is set, and row 0 clears both.
            mAircraftRadioGroup.Activated += delegate  {
                switch (mAircraftRadioGroup.SelectedRow)
                {
                    case 0:
                        mMilestone.Aircraft = null;
                        mMilestone.AircraftType = null;

                        break;
                        
                    case 1:
                        mMilestone.AircraftType = null;

                        break;

                    case 2:
                        mMilestone.Aircraft = null;
                        
                        break;
                }

                // The labels are rebuilt afterwards so a cleared aircraft or type disappears from
                // its label.
                InitAircraftButtonsVisibility ();
                InitAircraftLabels ();
            };
            
            mSelectSpecificAircraft.Activated += delegate {
                OpenSelectAircraftWindow ();
            };

            mSelectSpecificAircraftType.Activated += delegate {
                OpenSelectAircraftTypeWindow ();
            };
        }

        private void OpenSelectAircraftWindow ()
        {
            ThreadPool.QueueUserWorkItem ((v) => {
                Thread.Sleep (100);
                InvokeOnMainThread (() => {
                    mAircraftListViewController = new AircraftListViewController ();
                    mAircraftListViewController.AircraftSelectedReceiver = this;
                    AppDelegate.SharedDelegate.ModalWindows.Push (Window);
                    WindowHelper.ShowSelectWindowWithView ("Select aircraft", mAircraftListViewController);
                });
            });
        }

        private void OpenSelectAircraftTypeWindow ()
        {
            ThreadPool.QueueUserWorkItem ((v) => {
                Thread.Sleep (100);
                InvokeOnMainThread (() => {

                    // Same deferred opening sequence as the other pickers, with
                    // AircraftTypeSelected as the return path.
                    mAircraftTypeListViewController = new AircraftTypeListViewController ();
                    mAircraftTypeListViewController.AircraftTypeSelectedReceiver = this;
                    // Unlike the other pickers, this one has IsClosing set to true before it is
                    // shown.
                    mAircraftTypeListViewController.IsClosing = true;
                    AppDelegate.SharedDelegate.ModalWindows.Push (Window);
                    WindowHelper.ShowSelectWindowWithView ("Select aircraft type", mAircraftTypeListViewController);
                });
            });
        }

        private void InitPerson ()
        {
            InitPersonRoles ();
            InitPersonButtons ();
        }

        private void InitPersonRoles ()
        {
            // Populate the popup button list with role names
            var activeRolesList = CSObject<Role,int>.List ("Name<>'' AND Name NOT LIKE 'Configure me%'");
            // The query above keeps roles whose Name is not empty and does not start with
            // 'Configure me'; their names become the popup items.
            string[] roles = activeRolesList.ToArray (item => item.Name);
            
            // Each of the four role popups gets a blank first item followed by the role names, so
            // InitPersonLabels can select the empty string for a slot with no role.
            mPersonRole1.AddItem (string.Empty);
            mPersonRole1.AddItems (roles);
            
            mPersonRole2.AddItem (string.Empty);
            mPersonRole2.AddItems (roles);
            
            mPersonRole3.AddItem (string.Empty);
            mPersonRole3.AddItems (roles);

            mPersonRole4.AddItem (string.Empty);
            mPersonRole4.AddItems (roles);
        }

        private void InitPersonButtons ()
        {
            // Labels and popup selections are filled before the handlers are attached.
            InitPersonLabels ();

            mSelectPerson1.Activated += delegate {
                // The slot number is remembered for PersonSelected, as with the milestone slots.
                mPersonSelectIndex = 1;
                OpenSelectPersonWindow ();
            };

            mSelectPerson2.Activated += delegate {
                mPersonSelectIndex = 2;
                OpenSelectPersonWindow ();
            };

            mSelectPerson3.Activated += delegate {
                mPersonSelectIndex = 3;
                OpenSelectPersonWindow ();
            };

            mSelectPerson4.Activated += delegate {
                mPersonSelectIndex = 4;
                OpenSelectPersonWindow ();
            };


            mClearPerson1.Image = ResourceHelper.Delete;
            mClearPerson1.Activated += delegate {
                // Clearing drops the slot's whole PersonRole, person and role alike, then resyncs
                // the labels and popups.
                mMilestone.PersonRole1 = null;
                InitPersonLabels ();
            };

            mClearPerson2.Image = ResourceHelper.Delete;
            mClearPerson2.Activated += delegate {
                mMilestone.PersonRole2 = null;
                InitPersonLabels ();
            };

            mClearPerson3.Image = ResourceHelper.Delete;
            mClearPerson3.Activated += delegate {
                mMilestone.PersonRole3 = null;
                InitPersonLabels ();
            };

            mClearPerson4.Image = ResourceHelper.Delete;
            mClearPerson4.Activated += delegate {
                mMilestone.PersonRole4 = null;
                InitPersonLabels ();
            };


            mPersonRole1.Activated += delegate {
                // Picking a role for an empty slot first creates a PersonRole, so a role can be
                // set before a person is chosen.
                if (mMilestone.PersonRole1 == null)
                {
                    mMilestone.PersonRole1 = new PersonRole ();
                }
                    
                // The role record is looked up by name, with the popup's selected title as the
                // query parameter.
                mMilestone.PersonRole1.Role = CSObject<Role>.ReadFirst("Name=@RoleName", "@RoleName", mPersonRole1.TitleOfSelectedItem);
            };

            mPersonRole2.Activated += delegate {
                if (mMilestone.PersonRole2 == null)
                {
                    mMilestone.PersonRole2 = new PersonRole ();
                }
                    
                mMilestone.PersonRole2.Role = CSObject<Role>.ReadFirst("Name=@RoleName", "@RoleName", mPersonRole2.TitleOfSelectedItem);
            };

            mPersonRole3.Activated += delegate {
                if (mMilestone.PersonRole3 == null)
                {
                    mMilestone.PersonRole3 = new PersonRole ();
                }
                    
                mMilestone.PersonRole3.Role = CSObject<Role>.ReadFirst("Name=@RoleName", "@RoleName", mPersonRole3.TitleOfSelectedItem);
            };

            mPersonRole4.Activated += delegate {
                if (mMilestone.PersonRole4 == null)
                {
                    mMilestone.PersonRole4 = new PersonRole ();
                }
                    
                mMilestone.PersonRole4.Role = CSObject<Role>.ReadFirst("Name=@RoleName", "@RoleName", mPersonRole4.TitleOfSelectedItem);
            };
        }

        private void InitPersonLabels ()
        {
            // A slot's label shows the person's DisplayName only when both the PersonRole and its
            // Person exist.
            mPersonLabel1.StringValue = 
                mMilestone.PersonRole1 != null && mMilestone.PersonRole1.Person != null ? 
                    mMilestone.PersonRole1.Person.DisplayName : string.Empty; 

            mPersonLabel2.StringValue = 
                mMilestone.PersonRole2 != null && mMilestone.PersonRole2.Person != null ? 
                    mMilestone.PersonRole2.Person.DisplayName : string.Empty; 

            mPersonLabel3.StringValue = 
                mMilestone.PersonRole3 != null && mMilestone.PersonRole3.Person != null ? 
                    mMilestone.PersonRole3.Person.DisplayName: string.Empty; 

            mPersonLabel4.StringValue = 
                mMilestone.PersonRole4 != null && mMilestone.PersonRole4.Person != null ? 
                    mMilestone.PersonRole4.Person.DisplayName: string.Empty; 

            // The popups are resynced as well; a slot without a role selects the blank item added
            // in InitPersonRoles.
            mPersonRole1.SelectItem (
                mMilestone.PersonRole1 != null && mMilestone.PersonRole1.Role != null ? 
                    mMilestone.PersonRole1.Role.Name : string.Empty);

            mPersonRole2.SelectItem (
                mMilestone.PersonRole2 != null && mMilestone.PersonRole2.Role != null ? 
                    mMilestone.PersonRole2.Role.Name : string.Empty);

            mPersonRole3.SelectItem (
                mMilestone.PersonRole3 != null && mMilestone.PersonRole3.Role != null ? 
                    mMilestone.PersonRole3.Role.Name : string.Empty);

            mPersonRole4.SelectItem (
                mMilestone.PersonRole4 != null && mMilestone.PersonRole4.Role != null ? 
                    mMilestone.PersonRole4.Role.Name : string.Empty);
        }

        /// <summary>
        /// Same deferred opening sequence as the other pickers; PersonSelected receives the choice.
        /// </summary>
        private void OpenSelectPersonWindow ()
        {
            ThreadPool.QueueUserWorkItem ((v) => {
                Thread.Sleep (100);
                InvokeOnMainThread (() => {
                    mPeopleListViewController = new PeopleListViewController ();
                    mPeopleListViewController.PersonSelectedReceiver = this;
                    AppDelegate.SharedDelegate.ModalWindows.Push (Window);
                    WindowHelper.ShowSelectWindowWithView ("Select person", mPeopleListViewController);
                });
            });
        }

        private void InitCurrency ()
        {
            // Each checkbox mirrors one FAA IFR renewal flag; On maps to true, and any other
            // state, mixed included, maps to false.
            mAirplanesCheck.State = mMilestone.IsFaaIfrRenewalAirplane ? NSCellStateValue.On : NSCellStateValue.Off;                        
            mAirplanesCheck.Activated += delegate  {
                mMilestone.IsFaaIfrRenewalAirplane = ( mAirplanesCheck.State == NSCellStateValue.On ) ? true : false;
            };
            
            mHelicoptersCheck.State = mMilestone.IsFaaIfrRenewalHelicopter ? NSCellStateValue.On : NSCellStateValue.Off;                            
            mHelicoptersCheck.Activated += delegate  {
                mMilestone.IsFaaIfrRenewalHelicopter = ( mHelicoptersCheck.State == NSCellStateValue.On ) ? true : false;
            };
        }

        private void InitExtendedHelpButtons ()
        {
            // Same hide-when-empty rule as the basic help buttons.
            mIrrelevantHelp.Hidden = ( TextConstants.HELP_MILESTONEMAKESIRRELEVANT_HTML == string.Empty );
            mIrrelevantHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Makes Irrelevant", TextConstants.HELP_MILESTONEMAKESIRRELEVANT_HTML);
            };
            
            mAircraftHelp.Hidden = ( TextConstants.HELP_MILESTONEAIRCRAFT_HTML == string.Empty );
            mAircraftHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Aircraft", TextConstants.HELP_MILESTONEAIRCRAFT_HTML);
            };

            // The people help button is never hidden and shows a fixed inline message instead of a
            // help constant.
            mPeopleHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - People", "You can associate a given milestone with individual people.");
            };
            
            mCurrencyHelp.Hidden = ( TextConstants.HELP_MILESTONERESTOREFAAIFR_HTML == string.Empty );
            mCurrencyHelp.Activated += delegate {
                ShowHelpWindow ("Career Milestones - Restores FAA IFR Currency", TextConstants.HELP_MILESTONERESTOREFAAIFR_HTML);
            };
        }
        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region Tab - Comments
        // -------------------------------------------------------------------

        private void InitNotesTab ()
        {
            // Notes have no length limit in TextFieldDelegate and are stored in the milestone's
            // Comment.
            mNotes.Delegate = mTextFieldDelegate;
            mNotes.Tag = (int)InputMilestoneField.Notes;
            mNotes.StringValue = mMilestone.Comment;
        }
        #endregion
        // -------------------------------------------------------------------


        // -------------------------------------------------------------------
        #region Nested Types
        // -------------------------------------------------------------------
        
        public class WindowDelegate : NSWindowDelegate {
            
            /// <summary>
            /// Back-reference used to reach the save/cancel manager and the window.
            /// </summary>
            private CareerMilestoneWindowController mCareerMilestoneWindowController;
            
            public WindowDelegate (CareerMilestoneWindowController pCareerMilestoneWindowController) {
                mCareerMilestoneWindowController = pCareerMilestoneWindowController;
            }

            public override bool WindowShouldClose (NSObject sender) {
                // A close request never closes the window directly: it asks the manager to cancel
                // and returns false, leaving the actual close to the cancel path.
                mCareerMilestoneWindowController.mSaveCancelManager.TryCancel ();
                return false;
            }

            public override void WillClose (NSNotification notification)
            {
                // Ends the modal run loop this window was running in before anything else is
                // resumed.
                NSApplication.SharedApplication.StopModal ();

                // When the shared stack holds an earlier window, this window is hidden and that
                // window's modal session is restarted; with an empty stack, the modal session
                // simply ends.
                if (AppDelegate.SharedDelegate.ModalWindows.Count > 0)
                {
                    NSWindow lastModalWindow = AppDelegate.SharedDelegate.ModalWindows.Pop ();
                    mCareerMilestoneWindowController.Window.OrderOut (this);
                    WindowHelper.RunModalSessionForWindow (lastModalWindow);
                }
            }
        }

        public class TextFieldDelegate : NSTextFieldDelegate
        {
            private CareerMilestoneWindowController mCareerMilestoneWindowController;

            public TextFieldDelegate(CareerMilestoneWindowController pCareerMilestoneWindowController)
            {
                mCareerMilestoneWindowController = pCareerMilestoneWindowController;
            }

            /// <summary>
            /// Runs on each text change of any field that uses this delegate and has an
            /// InputMilestoneField value as its Tag.
            /// </summary>
            public override void Changed(NSNotification notification)
            {
                // Starts as true, so a tag outside the enum is not trimmed; such a field is also
                // not stored anywhere below.
                bool isWithinFieldSizeLimits = true;
                // Every control wired to this delegate must be an NSTextField; NSComboBox
                // qualifies as a subclass.
                NSTextField nsTextField = (NSTextField)notification.Object;
                string text = nsTextField.StringValue;

                switch ((InputMilestoneField)nsTextField.Tag)
                {
                    case InputMilestoneField.Description:
                        // Limits: the description allows 250 characters, the license number, type
                        // and agency 50 each, and the notes any length.
                        isWithinFieldSizeLimits = text.Length <= (250);
                        break;
                    case InputMilestoneField.LicenseNumber:
                        isWithinFieldSizeLimits = text.Length <= (50);
                        break;
                    case InputMilestoneField.MilestoneType:
                        isWithinFieldSizeLimits = text.Length <= (50);
                        break;
                    case InputMilestoneField.Agency:
                        isWithinFieldSizeLimits = text.Length <= (50);
                        break;
                    case InputMilestoneField.Notes:
                        isWithinFieldSizeLimits = (true);
                        break;
                }

                if (!isWithinFieldSizeLimits)
                {
                    // Over the limit, only the final character is removed and the milestone keeps
                    // the value from the last accepted change; for example, a 251-character
                    // description is cut back to 250.
                    nsTextField.StringValue = nsTextField.StringValue.Remove(nsTextField.StringValue.Length - 1);
                }
                else
                {
                    // Within the limit, the full text is copied into the matching milestone
                    // property on each change notification.
                    switch ((InputMilestoneField)nsTextField.Tag)
                    {
                        case InputMilestoneField.Description:
                            mCareerMilestoneWindowController.Milestone.Description = text;
                            break;
                        case InputMilestoneField.LicenseNumber:
                            mCareerMilestoneWindowController.Milestone.LicenseNumber = text;
                            break;
                        case InputMilestoneField.MilestoneType:
                            mCareerMilestoneWindowController.Milestone.TypeName = text;
                            break;
                        case InputMilestoneField.Agency:
                            mCareerMilestoneWindowController.Milestone.Agency = text;
                            break;
                        case InputMilestoneField.Notes:
                            mCareerMilestoneWindowController.Milestone.Comment = text;
                            break;
                    }
                }
            }
        }

        #endregion
        // -------------------------------------------------------------------


        #region ISaveCancelManageable implementations

        // -----------------------------------------------------------------------
        public string CanSave()
        {
            // Returns an empty string whatever the milestone holds; no field is checked here.
            return string.Empty;
        }
        
        // -----------------------------------------------------------------------
        public void DoSave()
        {
            // Now save it to the database
            mMilestone.Save();

            // Send it back if necessary
            if (mMilestoneUpdatedReceiver != null)
            {
                // The notification comes after Save, so the receiver gets the milestone's ID as it
                // stands once saved.
                mMilestoneUpdatedReceiver.MilestoneUpdated( mMilestone.ID );
            }

            // Closing the window leads to WindowDelegate.WillClose, which ends the modal session
            // and resumes any earlier modal window.
            Close ();
        }
        
        // -----------------------------------------------------------------------
        public bool IsDirty ()
        {
            // With no milestone there is nothing to lose, so the editor reports clean.
            return mMilestone != null ? mMilestone.IsDirty : false;
        }
        
        // -----------------------------------------------------------------------
        public void DoCancel ()
        {
            // Closes without saving; edits already written into mMilestone stay on that in-memory
            // object.
            Close ();
        }
        #endregion

        #region IMilestoneSelectedReceiver implementation

        public void MilestoneSelected (int pMilestoneId)
        {
            // Reads the chosen milestone and stores it in the slot held in
            // mExtendedMilestoneIndex; any other index leaves every slot unchanged.
            var milestone = CSObject<Milestone,int>.ReadSafe (pMilestoneId);

            switch (mExtendedMilestoneIndex)
            {
                case 1:
                    mMilestone.Extends1 = milestone;
                    break;

                case 2:
                    mMilestone.Extends2 = milestone;
                    break;

                case 3:
                    mMilestone.Extends3 = milestone;
                    break;
            }

            InitExtendsMilestoneLabels ();
        }
        #endregion

        #region IAircraftSelectedReceiver implementation

        public void AircraftSelected (int pAircraftId)
        {
            // The chosen aircraft replaces any earlier one; AircraftType is not touched here,
            // because the radio row handler already cleared it.
            var aircraft = CSObject<Aircraft,int>.ReadSafe (pAircraftId);            
            mMilestone.Aircraft = aircraft;
            InitAircraftLabels ();
        }

        public void SetAircraftSelectedTag( int pTag )
        {
            // Only stores the tag.
            lastAircraftSelectedTag = pTag;
        }
        #endregion

        #region IAircraftTypeSelectedReceiver implementation

        public void AircraftTypeSelected (int pAircraftTypeId, bool pIsMasterType )
        {
            // Non-positive IDs are ignored, which leaves the current type in place.
            if (pAircraftTypeId > 0)
            {
                if( pIsMasterType )
                {
                    // Master types are read from their own table and converted with ToAircraftType
                    // before they are stored; other IDs are read directly as AircraftType.
                    var masterAircraftType = CSObject<MasterAircraftType,int>.ReadSafe (pAircraftTypeId);
                    var mAircraftType = masterAircraftType.ToAircraftType ();
                    mMilestone.AircraftType = mAircraftType;
                }
                else
                {
                    var acft = CSObject<AircraftType,int>.ReadSafe (pAircraftTypeId);
                    mMilestone.AircraftType = acft;
                }
                InitAircraftLabels ();
            }
        }
        
        public void SetAircraftTypeSelectedTag( int pTag )
        {
            lastAircraftTypeSelectedTag = pTag;
        }

        #endregion
        #region IPersonSelectedReceiver implementation

        public void PersonSelected (int pPersonId)
        {
            var person = CSObject<Person,int>.ReadSafe (pPersonId);

            // Creates the slot's PersonRole on demand, as the role popups do, so a person can be
            // chosen before a role.
            switch (mPersonSelectIndex)
            {
                case 1:
                    if (mMilestone.PersonRole1 == null)
                    {
                        mMilestone.PersonRole1 = new PersonRole ();
                    }

                    mMilestone.PersonRole1.Person = person;
                    break;

                case 2:
                    if (mMilestone.PersonRole2 == null)
                    {
                        mMilestone.PersonRole2 = new PersonRole ();
                    }

                    mMilestone.PersonRole2.Person = person;
                    break;

                case 3:
                    if (mMilestone.PersonRole3 == null)
                    {
                        mMilestone.PersonRole3 = new PersonRole ();
                    }

                    mMilestone.PersonRole3.Person = person;
                    break;

                case 4:
                    if (mMilestone.PersonRole4 == null)
                    {
                        mMilestone.PersonRole4 = new PersonRole ();
                    }

                    mMilestone.PersonRole4.Person = person;
                    break;
            }

            // The refresh covers both the labels and the role popups.
            InitPersonLabels ();
        }
        
        public void SetPersonSelectedTag (int pTag)
        {
            lastPersonSelectedTag = pTag;
        }
        #endregion

        #region IFlightSelectedReceiver implementation

        public void FlightSelected (int pFlightId)
        {
            var mMilestoneFlight = CSObject<Flight,int>.ReadSafe (pFlightId);
            mMilestone.AssociatedFlight = mMilestoneFlight;
            // Linking a flight also copies its FLIGHTDATE into AssociatedDate, so the quick ranges
            // are then rebuilt from the flight's date.
            mMilestone.AssociatedDate = mMilestoneFlight.FLIGHTDATE;
            InitDateRanges ();
            InitFlightLabel ();
        }

        #endregion


        #region Outlets

        /// <summary>
        /// The NIB loader connects outlets to the XIB controls of the same name; they stay null
        /// until the NIB has loaded.
        /// </summary>
        [Outlet]
        NSTextField mAssociatedFlightLabel { get; set; }

        /// <summary>
        /// The 21 quick-date buttons get their Tags from InitDateRanges, from 0 for mDateButton1 up
        /// to 20 for mDateButton21.
        /// </summary>
        [Outlet]
        NSButton mDateButton1 { get; set; }

        [Outlet]
        NSButton mDateButton2 { get; set; }

        [Outlet]
        NSButton mDateButton3 { get; set; }

        [Outlet]
        NSButton mDateButton4 { get; set; }

        [Outlet]
        NSButton mDateButton5 { get; set; }

        [Outlet]
        NSButton mDateButton6 { get; set; }

        [Outlet]
        NSButton mDateButton7 { get; set; }

        [Outlet]
        NSButton mDateButton8 { get; set; }

        [Outlet]
        NSButton mDateButton9 { get; set; }

        [Outlet]
        NSButton mDateButton10 { get; set; }

        [Outlet]
        NSButton mDateButton11 { get; set; }

        [Outlet]
        NSButton mDateButton12 { get; set; }

        [Outlet]
        NSButton mDateButton13 { get; set; }

        [Outlet]
        NSButton mDateButton14 { get; set; }

        [Outlet]
        NSButton mDateButton15 { get; set; }

        [Outlet]
        NSButton mDateButton16 { get; set; }

        [Outlet]
        NSButton mDateButton17 { get; set; }

        [Outlet]
        NSButton mDateButton18 { get; set; }

        [Outlet]
        NSButton mDateButton19 { get; set; }

        [Outlet]
        NSButton mDateButton20 { get; set; }

        [Outlet]
        NSButton mDateButton21 { get; set; }

        [Outlet]
        NSTextField mNotes { get; set; }

        [Outlet]
        NSButton mAirplanesCheck { get; set; }

        [Outlet]
        NSButton mHelicoptersCheck { get; set; }

        /// <summary>
        /// Role popups for the four person slots, filled from the role table in InitPersonRoles.
        /// </summary>
        [Outlet]
        NSPopUpButton mPersonRole1 { get; set; }

        [Outlet]
        NSPopUpButton mPersonRole2 { get; set; }

        [Outlet]
        NSPopUpButton mPersonRole3 { get; set; }

        [Outlet]
        NSPopUpButton mPersonRole4 { get; set; }

        /// <summary>
        /// Select buttons for the four person slots; each number suffix matches the value the
        /// button stores in mPersonSelectIndex.
        /// </summary>
        [Outlet]
        NSButton mSelectPerson1 { get; set; }

        [Outlet]
        NSButton mSelectPerson2 { get; set; }

        [Outlet]
        NSButton mSelectPerson3 { get; set; }

        [Outlet]
        NSButton mSelectPerson4 { get; set; }

        [Outlet]
        NSTextField mPersonLabel1 { get; set; }

        [Outlet]
        NSTextField mPersonLabel2 { get; set; }

        [Outlet]
        NSTextField mPersonLabel3 { get; set; }

        [Outlet]
        NSTextField mPersonLabel4 { get; set; }

        [Outlet]
        NSButton mClearPerson1 { get; set; }

        [Outlet]
        NSButton mClearPerson2 { get; set; }

        [Outlet]
        NSButton mClearPerson3 { get; set; }

        [Outlet]
        NSButton mClearPerson4 { get; set; }

        /// <summary>
        /// Rows: 0 means no aircraft link, 1 a specific aircraft, 2 an aircraft type, as handled in
        /// SetAircraftClickListeners.
        /// </summary>
        [Outlet]
        NSMatrix mAircraftRadioGroup { get; set; }

        [Outlet]
        NSButton mSelectSpecificAircraft { get; set; }

        [Outlet]
        NSTextField mSpecificAircraftLabel { get; set; }

        [Outlet]
        NSButton mSelectSpecificAircraftType { get; set; }

        [Outlet]
        NSTextField mSpecificAircraftTypeLabel { get; set; }

        /// <summary>
        /// Select buttons that set mExtendedMilestoneIndex to their suffix, 1 to 3.
        /// </summary>
        [Outlet]
        NSButton mSelectMilestone1 { get; set; }

        [Outlet]
        NSButton mSelectMilestone2 { get; set; }

        [Outlet]
        NSButton mSelectMilestone3 { get; set; }

        [Outlet]
        NSButton mClearMilestone1 { get; set; }

        [Outlet]
        NSButton mClearMilestone2 { get; set; }

        [Outlet]
        NSButton mClearMilestone3 { get; set; }

        [Outlet]
        NSTextField mSelectedMilestoneLabel1 { get; set; }

        [Outlet]
        NSTextField mSelectedMilestoneLabel2 { get; set; }

        [Outlet]
        NSTextField mSelectedMilestoneLabel3 { get; set; }

        /// <summary>
        /// Combo box, so text typed here goes through TextFieldDelegate while list choices go
        /// through Activated.
        /// </summary>
        [Outlet]
        NSComboBox mMilestoneType { get; set; }

        [Outlet]
        NSComboBox mAgency { get; set; }

        [Outlet]
        NSTextField mDescription { get; set; }

        [Outlet]
        NSTextField mLicenseNumber { get; set; }

        /// <summary>
        /// Row 0 is date mode and row 1 is flight mode.
        /// </summary>
        [Outlet]
        NSMatrix mWhenRadioGroup { get; set; }

        /// <summary>
        /// Row 0 means no expiry; row 1 takes the expiry from mExpiresDate.
        /// </summary>
        [Outlet]
        NSMatrix mExpiresRadioGroup { get; set; }

        [Outlet]
        NSDatePicker mWhenDate { get; set; }

        [Outlet]
        NSDatePicker mExpiresDate { get; set; }

        /// <summary>
        /// Save and cancel buttons forward to mSaveCancelManager.
        /// </summary>
        [Outlet]
        NSButton mSaveButton { get; set; }

        [Outlet]
        NSButton mCancelButton { get; set; }

        [Outlet]
        NSButton mSelectFlight { get; set; }

        [Outlet]
        NSButton mClearFlight { get; set; }

        /// <summary>
        /// General help button and its label, both hidden when the general help text is empty.
        /// </summary>
        [Outlet]
        NSButton mMilestoneHelp { get; set; }

        [Outlet]
        NSTextField mMilestoneHelpLabel { get; set; }

        [Outlet]
        NSButton mMilestonesTypeHelp { get; set; }

        [Outlet]
        NSButton mDescriptionHelp { get; set; }

        [Outlet]
        NSButton mLicenseNumberHelp { get; set; }

        [Outlet]
        NSButton mAgencyHelp { get; set; }

        [Outlet]
        NSButton mWhenHelp { get; set; }

        [Outlet]
        NSButton mExpiresHelp { get; set; }

        [Outlet]
        NSButton mIrrelevantHelp { get; set; }

        [Outlet]
        NSButton mAircraftHelp { get; set; }

        [Outlet]
        NSButton mPeopleHelp { get; set; }

        [Outlet]
        NSButton mCurrencyHelp { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null only if it is still set, so a second call finds
        /// nothing left to release.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (mAssociatedFlightLabel != null) {
                mAssociatedFlightLabel.Dispose ();
                mAssociatedFlightLabel = null;
            }

            if (mDateButton1 != null) {
                mDateButton1.Dispose ();
                mDateButton1 = null;
            }

            if (mDateButton2 != null) {
                mDateButton2.Dispose ();
                mDateButton2 = null;
            }

            if (mDateButton3 != null) {
                mDateButton3.Dispose ();
                mDateButton3 = null;
            }

            if (mDateButton4 != null) {
                mDateButton4.Dispose ();
                mDateButton4 = null;
            }

            if (mDateButton5 != null) {
                mDateButton5.Dispose ();
                mDateButton5 = null;
            }

            if (mDateButton6 != null) {
                mDateButton6.Dispose ();
                mDateButton6 = null;
            }

            if (mDateButton7 != null) {
                mDateButton7.Dispose ();
                mDateButton7 = null;
            }

            if (mDateButton8 != null) {
                mDateButton8.Dispose ();
                mDateButton8 = null;
            }

            if (mDateButton9 != null) {
                mDateButton9.Dispose ();
                mDateButton9 = null;
            }

            if (mDateButton10 != null) {
                mDateButton10.Dispose ();
                mDateButton10 = null;
            }

            if (mDateButton11 != null) {
                mDateButton11.Dispose ();
                mDateButton11 = null;
            }

            if (mDateButton12 != null) {
                mDateButton12.Dispose ();
                mDateButton12 = null;
            }

            if (mDateButton13 != null) {
                mDateButton13.Dispose ();
                mDateButton13 = null;
            }

            if (mDateButton14 != null) {
                mDateButton14.Dispose ();
                mDateButton14 = null;
            }

            if (mDateButton15 != null) {
                mDateButton15.Dispose ();
                mDateButton15 = null;
            }

            if (mDateButton16 != null) {
                mDateButton16.Dispose ();
                mDateButton16 = null;
            }

            if (mDateButton17 != null) {
                mDateButton17.Dispose ();
                mDateButton17 = null;
            }

            if (mDateButton18 != null) {
                mDateButton18.Dispose ();
                mDateButton18 = null;
            }

            if (mDateButton19 != null) {
                mDateButton19.Dispose ();
                mDateButton19 = null;
            }

            if (mDateButton20 != null) {
                mDateButton20.Dispose ();
                mDateButton20 = null;
            }

            if (mDateButton21 != null) {
                mDateButton21.Dispose ();
                mDateButton21 = null;
            }

            if (mNotes != null) {
                mNotes.Dispose ();
                mNotes = null;
            }

            if (mAirplanesCheck != null) {
                mAirplanesCheck.Dispose ();
                mAirplanesCheck = null;
            }

            if (mHelicoptersCheck != null) {
                mHelicoptersCheck.Dispose ();
                mHelicoptersCheck = null;
            }

            if (mPersonRole1 != null) {
                mPersonRole1.Dispose ();
                mPersonRole1 = null;
            }

            if (mPersonRole2 != null) {
                mPersonRole2.Dispose ();
                mPersonRole2 = null;
            }

            if (mPersonRole3 != null) {
                mPersonRole3.Dispose ();
                mPersonRole3 = null;
            }

            if (mPersonRole4 != null) {
                mPersonRole4.Dispose ();
                mPersonRole4 = null;
            }

            if (mSelectPerson1 != null) {
                mSelectPerson1.Dispose ();
                mSelectPerson1 = null;
            }

            if (mSelectPerson2 != null) {
                mSelectPerson2.Dispose ();
                mSelectPerson2 = null;
            }

            if (mSelectPerson3 != null) {
                mSelectPerson3.Dispose ();
                mSelectPerson3 = null;
            }

            if (mSelectPerson4 != null) {
                mSelectPerson4.Dispose ();
                mSelectPerson4 = null;
            }

            if (mPersonLabel1 != null) {
                mPersonLabel1.Dispose ();
                mPersonLabel1 = null;
            }

            if (mPersonLabel2 != null) {
                mPersonLabel2.Dispose ();
                mPersonLabel2 = null;
            }

            if (mPersonLabel3 != null) {
                mPersonLabel3.Dispose ();
                mPersonLabel3 = null;
            }

            if (mPersonLabel4 != null) {
                mPersonLabel4.Dispose ();
                mPersonLabel4 = null;
            }

            if (mClearPerson1 != null) {
                mClearPerson1.Dispose ();
                mClearPerson1 = null;
            }

            if (mClearPerson2 != null) {
                mClearPerson2.Dispose ();
                mClearPerson2 = null;
            }

            if (mClearPerson3 != null) {
                mClearPerson3.Dispose ();
                mClearPerson3 = null;
            }

            if (mClearPerson4 != null) {
                mClearPerson4.Dispose ();
                mClearPerson4 = null;
            }

            if (mAircraftRadioGroup != null) {
                mAircraftRadioGroup.Dispose ();
                mAircraftRadioGroup = null;
            }

            if (mSelectSpecificAircraft != null) {
                mSelectSpecificAircraft.Dispose ();
                mSelectSpecificAircraft = null;
            }

            if (mSpecificAircraftLabel != null) {
                mSpecificAircraftLabel.Dispose ();
                mSpecificAircraftLabel = null;
            }

            if (mSelectSpecificAircraftType != null) {
                mSelectSpecificAircraftType.Dispose ();
                mSelectSpecificAircraftType = null;
            }

            if (mSpecificAircraftTypeLabel != null) {
                mSpecificAircraftTypeLabel.Dispose ();
                mSpecificAircraftTypeLabel = null;
            }

            if (mSelectMilestone1 != null) {
                mSelectMilestone1.Dispose ();
                mSelectMilestone1 = null;
            }

            if (mSelectMilestone2 != null) {
                mSelectMilestone2.Dispose ();
                mSelectMilestone2 = null;
            }

            if (mSelectMilestone3 != null) {
                mSelectMilestone3.Dispose ();
                mSelectMilestone3 = null;
            }

            if (mClearMilestone1 != null) {
                mClearMilestone1.Dispose ();
                mClearMilestone1 = null;
            }

            if (mClearMilestone2 != null) {
                mClearMilestone2.Dispose ();
                mClearMilestone2 = null;
            }

            if (mClearMilestone3 != null) {
                mClearMilestone3.Dispose ();
                mClearMilestone3 = null;
            }

            if (mSelectedMilestoneLabel1 != null) {
                mSelectedMilestoneLabel1.Dispose ();
                mSelectedMilestoneLabel1 = null;
            }

            if (mSelectedMilestoneLabel2 != null) {
                mSelectedMilestoneLabel2.Dispose ();
                mSelectedMilestoneLabel2 = null;
            }

            if (mSelectedMilestoneLabel3 != null) {
                mSelectedMilestoneLabel3.Dispose ();
                mSelectedMilestoneLabel3 = null;
            }

            if (mMilestoneType != null) {
                mMilestoneType.Dispose ();
                mMilestoneType = null;
            }

            if (mAgency != null) {
                mAgency.Dispose ();
                mAgency = null;
            }

            if (mDescription != null) {
                mDescription.Dispose ();
                mDescription = null;
            }

            if (mLicenseNumber != null) {
                mLicenseNumber.Dispose ();
                mLicenseNumber = null;
            }

            if (mWhenRadioGroup != null) {
                mWhenRadioGroup.Dispose ();
                mWhenRadioGroup = null;
            }

            if (mExpiresRadioGroup != null) {
                mExpiresRadioGroup.Dispose ();
                mExpiresRadioGroup = null;
            }

            if (mWhenDate != null) {
                mWhenDate.Dispose ();
                mWhenDate = null;
            }

            if (mExpiresDate != null) {
                mExpiresDate.Dispose ();
                mExpiresDate = null;
            }

            if (mSaveButton != null) {
                mSaveButton.Dispose ();
                mSaveButton = null;
            }

            if (mCancelButton != null) {
                mCancelButton.Dispose ();
                mCancelButton = null;
            }

            if (mSelectFlight != null) {
                mSelectFlight.Dispose ();
                mSelectFlight = null;
            }

            if (mClearFlight != null) {
                mClearFlight.Dispose ();
                mClearFlight = null;
            }

            if (mMilestoneHelp != null) {
                mMilestoneHelp.Dispose ();
                mMilestoneHelp = null;
            }

            if (mMilestoneHelpLabel != null) {
                mMilestoneHelpLabel.Dispose ();
                mMilestoneHelpLabel = null;
            }

            if (mMilestonesTypeHelp != null) {
                mMilestonesTypeHelp.Dispose ();
                mMilestonesTypeHelp = null;
            }

            if (mDescriptionHelp != null) {
                mDescriptionHelp.Dispose ();
                mDescriptionHelp = null;
            }

            if (mLicenseNumberHelp != null) {
                mLicenseNumberHelp.Dispose ();
                mLicenseNumberHelp = null;
            }

            if (mAgencyHelp != null) {
                mAgencyHelp.Dispose ();
                mAgencyHelp = null;
            }

            if (mWhenHelp != null) {
                mWhenHelp.Dispose ();
                mWhenHelp = null;
            }

            if (mExpiresHelp != null) {
                mExpiresHelp.Dispose ();
                mExpiresHelp = null;
            }

            if (mIrrelevantHelp != null) {
                mIrrelevantHelp.Dispose ();
                mIrrelevantHelp = null;
            }

            if (mAircraftHelp != null) {
                mAircraftHelp.Dispose ();
                mAircraftHelp = null;
            }

            if (mPeopleHelp != null) {
                mPeopleHelp.Dispose ();
                mPeopleHelp = null;
            }

            if (mCurrencyHelp != null) {
                mCurrencyHelp.Dispose ();
                mCurrencyHelp = null;
            }
        }
        #endregion
    }
}
