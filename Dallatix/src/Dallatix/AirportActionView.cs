/*
 * Shows the page for a bulk action on selected airports and carries it out. SelectedAction and
 * ArrayOfSelectedAirports must be set before the page loads. For Delete, loading checks each id
 * with Airport.CanDelete and passes the id→deletable map to AirportActionGenerator to build the
 * page. Page requests either return to the airport list or delete the selected ids on a pool
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using Dallatix.Core;
using System.Threading;

namespace Dallatix
{
    public class AirportActionView: BaseWebView
    {
        #region -- Constructor and overrides --

        public override string Url  { get { return AssetHelper.AirportActionViewUrl; } }
        public override string Path { get { return AssetHelper.AirportActionViewPath; } }
        private Airport.Action mSelectedAction; public Airport.Action SelectedAction { set { mSelectedAction = value; } }
        private int[] mArrayOfSelectedAirports; public int[] ArrayOfSelectedAirports { set { mArrayOfSelectedAirports = value; } }
        /// <summary>
        /// Not read anywhere in this view.
        /// </summary>
        private int mSelectedAirportId;
        public override void Show(bool pIsLoadOnly)
        {
            // Tells the page to load its view before the base class shows it.
            CallJS("airportActionView_LoadAirportActionView", new object[] { }, false);
            base.Show(pIsLoadOnly);
        }

        public AirportActionView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
        }
        #endregion

        public void AirportActionView_Loaded()
        {
            LoadAirportAction();
        }

        private Dictionary<int, bool> mAirportDeleteDictionary;
        private void FormAirportDeleteDictionary()
        {
            // Rebuilt on every load; ids must be distinct, since Dictionary.Add throws on a
            // repeated key.
            mAirportDeleteDictionary = new Dictionary<int, bool>();

            foreach (var currentAirportId in mArrayOfSelectedAirports)
            {
                var errorString = Airport.CanDelete(currentAirportId);
                // An airport is deletable when CanDelete returns null or an empty error string.
                mAirportDeleteDictionary.Add(currentAirportId, string.IsNullOrEmpty(errorString));
            }
        }

        private void LoadAirportAction()
        {
            // Only Delete builds a page; any other action leaves the page without action content.
            if (mSelectedAction == Airport.Action.Delete)
            {
                FormAirportDeleteDictionary();
                var page = AirportActionGenerator.GetActionDeletePage(mAirportDeleteDictionary);
                CallJS("airportActionView_InsertActionPage", new object[] { page }, false);
            }
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0) { return; }

            switch (pActionType["ACTION"])
            {
                case "RETURNTOLIST":
                    ReturnToList();
                    break;
                case "DELETE":
                    DeleteSelectedAirports();
                    break;
                default: 
                    break;
            }
        }

        private void ReturnToList()
        {
            var airportsListView = new AirportsListView(CurrentWebForm, false);
            airportsListView.ShowInMainView();
        }

        private void DeleteSelectedAirports()
        {
            ShowActivityIndicator("Please wait ...");
            ThreadPool.QueueUserWorkItem(v =>
            {
                // Every selected id is passed, whatever CanDelete reported for it; the success
                // message follows the call.
                Airport.DeleteAirportsByIdArray(mArrayOfSelectedAirports);
                DisableActivityIndicator(true);
                ShowMessage("Dallatix", "The selected airport(s) have been successfully deleted from your logbook.");
            });
        }
    }
}
