/*
 * Drives a web page that lists career milestones and can also serve as a picker that returns one
 * milestone to another view. Page events arrive in ProcessRequest as a dictionary and open editor
 * modals, ask for delete confirmation, store filter settings or report a selection.
 * LoadMilestonesList builds the list HTML on a pool thread and pushes it into the page through a
 * script function. The id from each request is kept in a field, so a later confirmation request
 * acts on the milestone chosen earlier.
 */
namespace Dallatix
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using Vici.CoolStorage;

    using Dallatix.Core;
    using Dallatix.Core.DataModels;

    #endregion

    public class MilestonesListView : BaseWebView, IMilestoneUpdatedReceiver, IFlightSelectedReceiver
    {
        #region Instance Variables

        /// <summary>
        /// Holds the id from the latest request carrying MILESTONEID. The delete confirmation
        /// arrives as a separate request without an id, so it relies on this stored value.
        /// </summary>
        private int mCurrentMilestoneId;
        private Milestone mMilestone;

        /// <summary>
        /// Changed only by the MilestoneSelectedReceiver setter. Url, Path and the generated HTML
        /// all read it.
        /// </summary>
        private bool mInSelectMode;
        private IMilestoneSelectedReceiver mMilestoneSelectedReceiver;

        #endregion

        #region Public - Properties

        public override string Url
        {
            get
            {
                return mInSelectMode ? AssetHelper.SelectMilestoneViewUrl : AssetHelper.MilestoneListViewUrl;
            }
        }

        public override string Path
        {
            get
            {
                return mInSelectMode ? AssetHelper.SelectMilestoneViewPath : AssetHelper.MilestoneListViewPath;
            }
        }

        public IMilestoneSelectedReceiver MilestoneSelectedReceiver
        {
            set
            {
                this.mMilestoneSelectedReceiver = value;
                // A non-null receiver turns select mode on; null turns it off.
                this.mInSelectMode = this.mMilestoneSelectedReceiver != null;
            }
        }

        #endregion

        #region Public - Constructors

        public MilestonesListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        #endregion

        #region Public - Api - Functions

        public void MilestonesListView_Loaded()
        {
            this.LoadMilestonesList();
        }

        #endregion

        #region Public - Functions

        public void LoadMilestonesList()
        {
            // The indicator is shown before the work is queued and cleared inside the worker, so
            // it stays up until the HTML has been inserted.
            this.ShowActivityIndicator("Please wait ...");

            // Generation runs on a pool thread, and the mode flag is read when that thread runs,
            // not when the call is made.
            ThreadPool.QueueUserWorkItem(v =>
            {
                string html = CareerMilestonesPageGenerator.GetCareerMilestonesPage(this.mInSelectMode);

                if(this.mInSelectMode)
                {
                    // Each mode loads a different page, so each needs its own insert function.
                    this.CallJS("selectMilestonesView_InsertMilestonesList", new object[] { html }, false);
                }
                else
                {
                    this.CallJS("milestonesListView_InsertMilestonesList", new object[] { html }, false);
                }

                this.DisableActivityIndicator(true);
            });
        }

        #endregion

        #region Public - Overrides

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            // An empty dictionary is ignored. Any other dictionary must contain ACTION, or the
            // indexer throws KeyNotFoundException.
            if(pActionType.Count == 0) return;

            // Convert.ToInt32 throws FormatException on non-numeric text. For
            // {"ACTION":"EDIT","MILESTONEID":"42"}, 42 is stored and the editor opens for 42. If
            // the key is absent, the previously stored id is used.
            if(pActionType.ContainsKey("MILESTONEID"))
            {
                this.mCurrentMilestoneId = Convert.ToInt32(pActionType["MILESTONEID"]);
            }

            switch (pActionType["ACTION"])
            {
                case "NEW":
                    // Id 0 marks a new record, and EditSingleRecord shows the "Add" title for it.
                    this.EditSingleRecord(0);
                    break;

                case "EDIT":
                    this.EditSingleRecord(this.mCurrentMilestoneId);
                    break;

                case "DELETE":
                    // Only the question is shown here. Deletion happens when the page sends
                    // FIRSTALERTBUTTONCLICKED, using the id stored by this request.
                    this.ShowAlertNotification("Dallatix", "Are you sure you want to delete this Career Milestone / event?", "Delete", "Cancel", ViewName);
                    break;

                case "SELECTED":
                    // The receiver is told only if one is set. The modal closes either way.
                    if(this.mMilestoneSelectedReceiver != null)
                    {
                        this.mMilestoneSelectedReceiver.MilestoneSelected(this.mCurrentMilestoneId);
                    }

                    this.CloseModal(true);
                    break;

                case "CHANGECURENTRECENTEXPIRED":
                    // The value arrives URL-escaped. A key not among the known variants is
                    // replaced by an empty string, so the stored setting is always a listed key or
                    // empty.
                    var currentRecentExpired = Uri.UnescapeDataString(pActionType["VALUE"]);

                    if(!Milestone.GetCurrentRecentExpiredSearchVariants().Any(x => x.Key == currentRecentExpired))
                    {
                        currentRecentExpired = String.Empty;
                    }

                    Setting.MILESTONELIST_CURRENTRECENTEXPIRED = currentRecentExpired;

                    this.LoadMilestonesList();
                    break;

                case "CHANGEAGENCY":
                    // Same check as above, against the agency variants.
                    var agency = Uri.UnescapeDataString(pActionType["VALUE"]);

                    if(!Milestone.GetAgencySearchVariants().Any(x => x.Key == agency))
                    {
                        agency = String.Empty;
                    }

                    Setting.MILESTONELIST_AGENCY = agency;

                    this.LoadMilestonesList();
                    break;

                case "CHANGETYPE":
                    var type = Uri.UnescapeDataString(pActionType["VALUE"]);

                    if(!Milestone.GetAgencySearchVariants().Any(x => x.Key == type))
                    {
                        agency = String.Empty;
                    }

                    Setting.MILESTONELIST_TYPE = type;

                    this.LoadMilestonesList();
                    break;

                case "FIRSTALERTBUTTONCLICKED":
                    this.FirstAlertButtonClicked();
                    break;

                case "SHOWSCANS":
                    // Opens the editor for the stored id on the scans tab instead of the basic
                    // tab.
                    this.EditSingleRecord(this.mCurrentMilestoneId, (int) MilestoneView.MilestoneViewTabs.SCANS);
                    break;
            }
        }

        #endregion

        #region Private - Functions

        private void EditSingleRecord(int pMilestoneId)
        {
            this.EditSingleRecord(pMilestoneId, (int) MilestoneView.MilestoneViewTabs.BASIC);
        }

        /// <summary>
        /// Registers this view as the update receiver, so saving in the editor calls
        /// MilestoneUpdated and reloads the list.
        /// </summary>
        private void EditSingleRecord(int pMilestoneId, int pSelectedTab)
        {
            var milestoneView = new MilestoneView(this.CurrentWebForm, true);
            milestoneView.MilestoneId = pMilestoneId;
            milestoneView.SelectedTab = pSelectedTab;
            milestoneView.MilestoneUpdatedReceiver = this;

            string title = pMilestoneId == 0 ? "Add Career Milestone" : "Edit Career Milestone";

            // The editor opens as an 850 by 520 modal.
            milestoneView.ShowModal(title, 850, 520);
        }

        private void OpenSelectFlightView()
        {
            var selectFlightView = new SelectFlightView(this.CurrentWebForm, true);
            selectFlightView.FlightSelectedReceiver = this;
            selectFlightView.ShowModal("Select Flight", 820, 450);
        }

        #endregion

        #region Public - Api - Functions

        public void MilestonesListView_Close()
        {
            this.CloseModal(true);
        }

        /// <summary>
        /// Called for the first alert button, which is the delete confirmation. It removes the
        /// milestone with the stored id and then rebuilds the list.
        /// </summary>
        public void FirstAlertButtonClicked()
        {
            Milestone.DeleteMilestoneWithId(this.mCurrentMilestoneId);

            this.LoadMilestonesList();
        }

        public void MilestoneListView_SortByChanged()
        {
            // Takes the first entry of the form's parameter array and converts it to an int as the
            // sort choice. A non-numeric value throws before the list reloads.
            Setting.DSV_W_MILESTONE = Convert.ToInt32(this.CurrentWebForm.ParametersHolderArray[0].ToString());

            this.LoadMilestonesList();
        }

        #endregion

        #region Public - Api - Interfaces - IMilestoneUpdatedReceiver

        public void MilestoneUpdated(int pMilestoneId)
        {
            this.LoadMilestonesList();
        }

        #endregion

        #region Public - Api - Interfaces - IFlightSelectedReceiver

        public void FlightSelected(int pFlightId)
        {
            // Nothing changes unless both the flight and the milestone exist. The milestone takes
            // the flight's date before it is saved.
            var flight = Flight.ReadSafe(pFlightId);

            if(flight != null && this.mMilestone != null)
            {
                this.mMilestone.AssociatedFlight = flight;
                this.mMilestone.AssociatedDate = flight.FLIGHTDATE;
                this.mMilestone.Save();

                this.LoadMilestonesList();
            }
        }

        #endregion
    }
}
