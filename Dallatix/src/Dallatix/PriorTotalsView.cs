/*
 * Runs the prior-totals page, a web view that lists prior-total records and lets the user add,
 * edit or delete them. When the page reports it has loaded, every TtdTable row is first converted
 * into a prior-totals record and deleted. The table is then built from the prior-total flights and
 * the totals and passed to page script. Page requests carry an ACTION and may carry an XID. The
 * XID is kept in a field, so the delete confirmation, which arrives as a later request, removes
 * the record that was picked.
 */
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Network;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Dallatix
{
    public class PriorTotalsView : BaseWebView
    {
        public override string Url
        {
            get
            {
                return AssetHelper.PriorTotalsViewUrl;
            }
        }

        public override string Path
        {
            get
            {
                return AssetHelper.PriorTotalsViewPath;
            }
        }

        /// <summary>
        /// Holds the XID from the latest request that had one, so it survives until the
        /// FIRSTALERTBUTTONCLICKED request acts on it.
        /// </summary>
        private int mCurrentPriorTotalsId;

        public PriorTotalsView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
        }

        public void ShowInMainView()
        {
            // Asks the page script to load the view's content, then shows the view.
            CallJS("priorTotalsView_LoadPriorTotalsView", new object[] { }, false);
            Show(false);
        }

        public void PriorTotalsView_Loaded()
        {
            // Conversion runs before the table is built, so records converted here can appear in
            // the first table shown.
            ConvertTtdTableToPriorTotalsRecord();
            InitPriorTotalsTable();
        }

        private void ConvertTtdTableToPriorTotalsRecord()
        {
            var ttdTables = TtdTable.List();
            // Ids are copied out first because the second loop deletes rows, and it should not
            // walk the list it is shrinking.
            var ids = new int[ttdTables.CountFast];
            for (int i = 0; i < ttdTables.CountFast; i++)
            {
                ids[i] = ttdTables[i].ID;
            }
            for (int i = 0; i < ids.Length; i++)
            {
                var ttdTable = TtdTable.ReadSafe(ids[i]);
                ttdTable.ConvertToPriorTotalsRecord();
                ttdTable.Delete();
            }
        }

        private void InitPriorTotalsTable()
        {
            var flights = Flight.FlightsByRecordType(RecordTypeHelper.PriorTotal);
            // GetTotals yields an object array whose first element must be a string array, or
            // these casts throw.
            var totals = (string[])((object[])Flight.GetTotals(0, null, true, true))[0];
            var priorTotalsTable = PriorTotalsPageGenerator.GetPriorTotalsPage(flights, totals);
            CallJS("priorTotalsView_InitPriorTotalsTable", new object[] { priorTotalsTable }, false);
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            // An empty request is ignored; a non-empty one with no ACTION key throws at the
            // switch, and a non-numeric XID throws in int.Parse.
            if (pActionType.Count > 0)
            {
                if (pActionType.ContainsKey("XID"))
                {
                    mCurrentPriorTotalsId = int.Parse(pActionType["XID"]);
                }

                switch (pActionType["ACTION"])
                {
                    case "NEW":
                        // Id 0 means a new record, which EditSingleRecord checks against the demo
                        // limit.
                        EditSingleRecord(0);
                        break;
                    case "EDIT":
                        EditSingleRecord(mCurrentPriorTotalsId);
                        break;
                    case "DELETE":
                        var msg = "Are you sure you want to delete this recort? <br/><br/> Click 'OK' if you are SURE you want to delete this record permanently from your logbook.";
                        // Nothing is deleted yet; only the first alert button, which comes back as
                        // FIRSTALERTBUTTONCLICKED, deletes the stored id.
                        ShowAlertNotification("Dallatix", msg, "OK", "Cancel", ViewName);
                        break;
                    case "HELP":
                        ShowHelp();
                        break;
                    case "FIRSTALERTBUTTONCLICKED":
                        Flight.DeleteFlightWithId(mCurrentPriorTotalsId);
                        // The table is rebuilt so the deleted record disappears from the page.
                        InitPriorTotalsTable();
                        break;
                }
            }
        }

        private void EditSingleRecord(int pId)
        {
            // Only new records are blocked by the demo limit; existing ones can still be edited.
            if(pId == 0 && DataManager.DisallowNewFlightEntry)
            {
                ShowDemoSubscriptionView();
                return;
            }

            var flightView = new FlightView(CurrentWebForm, false)
            {
                RecordType = RecordTypeHelper.PriorTotal,
                FlightId = pId,
            };
            flightView.Show(false);
        }


        private void ShowDemoSubscriptionView()
        {
            var reachability = TinyIoC.TinyIoCContainer.Current.Resolve<Reachability>();
            // The subscription wizard is shown only when the host answers; otherwise a static
            // message explains the demo limit.
            if (reachability.IsHostReachable("www.logbookservice.example"))
            {
                var mode = WizardHelper.NORMAL_DISPLAY_MODE;
                WizardView.ShowSubscriptionStatusWizard(
                    WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(
                    AppDelegate.Instance.ProductDetailsString, WizardView.StoreName, mode), new string[] { "SubscriptionStatusWizard", "main", "spin" });
            }
            else
            {
                var warning = "<p>Welcome back!</p>" +
                              "<p>You have now reached the limit of flights allowed under a demo account.</p>" +
                              "<p>To continue using Dallatix, please purchase a subscription today. After you do, the flights " +
                              "you have already entered will remain intact and you can start adding more flights right away.</p>";
                ShowMessage("Dallatix", warning);
            }
        }

        private void ShowHelp()
        {
            var view = new HelpView(CurrentWebForm, true)
            {
                HelpText = TextConstants.HELP_PRIORTOTALS_HTML
            };
            view.ShowModalSuccessTitle("Help - Prior Totals", 800, 444);
        }
    }
}
